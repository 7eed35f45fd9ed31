// Stand-in for Mono.Android and Material namespaces that the app names in using lines and calls nothing
// from: each holds the one type it is known by, so the using compiles.
namespace Android.Nfc { public class NfcAdapter : Java.Lang.Object { } }
namespace Android.Appwidget { public class AppWidgetManager : Java.Lang.Object { } }
namespace Android.Database.Sqlite { public class SQLiteDatabase : Java.Lang.Object { } }
namespace Java.Util.Zip { public class ZipFile : Java.Lang.Object { } }
namespace Android.Text { public class Layout : Java.Lang.Object { } }
namespace Android.Gms.Tasks { public static class Tasks { } }
namespace Com.Google.Android.Material.BottomNavigation { public class BottomNavigationView : Java.Lang.Object { } }
namespace Com.Google.Android.Material.NavigationRail { public class NavigationRailView : Java.Lang.Object { } }
