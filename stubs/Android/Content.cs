// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents
// with extras, receivers, the package manager (version from AndroidManifest.xml) and the app's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using StandIn;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string WifiService = "wifi";
        public const string KeyguardService = "keyguard";
        public const string NotificationService = "notification";
        public const string ClipboardService = "clipboard";
        public const string DownloadService = "download";
        public const string WindowService = "window";
        public const string FingerprintService = "fingerprint";

        public virtual Res.Resources Resources => Res.Resources.Instance;
        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual string PackageName => (string)StandIn.Res.Manifest?.Root.Attribute("package") ?? "com.lantaza.androidapp";
        public virtual PM.PackageManager PackageManager => new PM.PackageManager();
        public virtual ContentResolver ContentResolver => new ContentResolver();
        public virtual Res.Resources.Theme Theme => new Res.Resources.Theme();
        public string GetString(int resId) => Resources.GetString(resId);
        public Android.Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId);
        public Android.Graphics.Color GetColor(int resId) => Resources.GetColor(resId);
        public string GetString(int resId, params object[] args) => Resources.GetString(resId, args);

        /// <summary>
        /// Names outside this switch, including the download, window and fingerprint names declared
        /// above, give null here, while Android returns a DownloadManager for "download" and a
        /// WindowManager for "window".
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            WifiService => new Android.Net.Wifi.WifiManager(),
            KeyguardService => new Android.App.KeyguardManager(),
            NotificationService => new Android.App.NotificationManager(),
            ClipboardService => new ClipboardManager(),
            _ => null
        };

        public virtual void StartActivity(Intent intent) => Android.App.ActivityManager.Start(null, intent, -1);

        /// <summary>
        /// The receiver is not recorded and null is returned, so OnReceive is never called through
        /// this stub; Android registers the receiver and delivers matching broadcasts to it.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => null;
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) { }
        /// <summary>
        /// Does nothing here, where Android delivers the intent to every registered receiver whose
        /// filter matches it.
        /// </summary>
        public virtual void SendBroadcast(Intent intent) { }

        public Java.IO.File GetExternalFilesDir(string type) => Dir("external", type);
        public Java.IO.File FilesDir => Dir("files", null);
        public Java.IO.File CacheDir => Dir("cache", null);
        public Java.IO.File ExternalCacheDir => Dir("external-cache", null);

        static Java.IO.File Dir(string root, string type)
        {
            var path = System.IO.Path.Combine(Host.DataDir, root, type ?? "");
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public class ContextWrapper : Context { }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        public class Item : Java.Lang.Object { public Android.Net.Uri Uri { get; set; } public string Text { get; set; } }
        internal readonly System.Collections.Generic.List<Item> Items = new();
        public int ItemCount => Items.Count;
        public Item GetItemAt(int index) => Items[index];
        public string Text;
        /// <summary>
        /// The label is dropped and no Item is added, so ItemCount is 0 and the text is kept only
        /// in the Text field; Android's newPlainText builds a clip with one item that holds the
        /// text.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text };
        public static ClipData NewRawUri(string label, Android.Net.Uri uri) { var clip = new ClipData(); clip.Items.Add(new Item { Uri = uri }); return clip; }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000, ClearTask = 0x8000, NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000,
        GrantReadUriPermission = 1, GrantWriteUriPermission = 2, ReorderToFront = 0x20000, NoAnimation = 0x10000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";

        internal Type Target;
        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Target = type; }
        /// <summary>
        /// Package and ClipData are not copied here, unlike Android's copy constructor, which
        /// carries both over; the extras go into a new Bundle, as on Android.
        /// </summary>
        public Intent(Intent other) { Target = other.Target; Action = other.Action; Data = other.Data; Type = other.Type; Flags = other.Flags; if (other.extras != null) extras = new Bundle(other.extras); }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public ClipData ClipData { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        internal Bundle ExtrasOrNew => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri uri, string type) { Data = uri; Type = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        /// <summary>
        /// The category is ignored here; Android adds it to the intent's set of categories.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent SetClass(Context context, Type type) { Target = type; return this; }

        public Intent PutExtra(string name, string value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, double value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, float value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, char value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { ExtrasOrNew.Put(name, value); return this; }
        public Intent PutExtras(Bundle bundle) { foreach (var key in bundle.KeySet()) ExtrasOrNew.Put(key, bundle.Get(key)); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { ExtrasOrNew.Put(name, value?.ToList()); return this; }

        public bool HasExtra(string name) => extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => extras?.Get(name) is float f ? f : defaultValue;
        public char GetCharExtra(string name, char defaultValue) => extras?.Get(name) is char c ? c : defaultValue;
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public string[] GetStringArrayExtra(string name) => extras?.Get(name) as string[];
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public T GetParcelableExtra<T>(string name) where T : class => extras?.Get(name) as T;
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get(name) as Java.Lang.Object;

        /// <summary>
        /// The title is dropped here; Android also stores it in the chooser intent under the title
        /// extra.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, (IParcelable)target);
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());
    }

    public class IntentFilter : Java.Lang.Object
    {
        public readonly List<string> Actions = new();
        public IntentFilter() { }
        public IntentFilter(string action) { Actions.Add(action); }
        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new();
        public void Put(string key, string value) => Values[key] = value;
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>A new media file in the device's pictures folder, under a content:// address as MediaStore gives.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            var path = System.IO.Path.Combine(dir, values.Values.TryGetValue("_display_name", out var name) ? name : Guid.NewGuid().ToString("N"));
            System.IO.File.WriteAllBytes(path, System.Array.Empty<byte>());
            return Android.Net.Uri.Parse("content://media" + path);
        }

        public System.IO.Stream OpenInputStream(Android.Net.Uri uri) => System.IO.File.OpenRead(uri.Path);
        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs) { if (!System.IO.File.Exists(uri.Path)) return 0; System.IO.File.Delete(uri.Path); return 1; }
        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri) => System.IO.File.Create(uri.Path);
        public string GetType(Android.Net.Uri uri) => Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(uri.Path).TrimStart('.').ToLower());
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => new Android.Database.FileCursor(uri);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { ClassName = type.FullName; }
        public string ClassName { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10 }

    [Flags]
    public enum PackageInfoFlags { None = 0, Activities = 1, MetaData = 0x80 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName;
        public string VersionName;
        public int VersionCode;
        public long LongVersionCode => VersionCode;
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var root = StandIn.Res.Manifest.Root;
            var android = StandIn.Res.AndroidNs;
            // The flags are ignored, and the version comes from the app's own manifest whatever
            // package name is asked for, where Android throws NameNotFoundException for a package
            // that is not installed; a manifest without versionCode makes the int cast throw.
            return new PackageInfo { PackageName = packageName, VersionName = (string)root.Attribute(android + "versionName"), VersionCode = (int)root.Attribute(android + "versionCode") };
        }

        /// <summary>
        /// Always true here; Android answers by what the device supports.
        /// </summary>
        public bool HasSystemFeature(string name) => true;
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new();

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object { }

        public string GetString(int id) => StandIn.Res.String(id);
        public string GetString(int id, params object[] args) => Java.Lang.StringFormat.Format(StandIn.Res.String(id), args);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        public string[] GetStringArray(int id) => StandIn.Res.Array(id);
        public int[] GetIntArray(int id) => StandIn.Res.Array(id).Select(int.Parse).ToArray();
        public Android.Graphics.Color GetColor(int id) => new(StandIn.Res.Color(id));
        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Android.Graphics.Drawables.Drawable.FromResource(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        /// <summary>
        /// Always 0 here, for this and the next method, where Android returns the dimension
        /// resource's value converted to pixels.
        /// </summary>
        public float GetDimension(int id) => 0;
        public int GetDimensionPixelSize(int id) => 0;
        public string GetResourceEntryName(int id) => StandIn.Res.Name(id);
        public string GetResourceName(int id) => StandIn.Res.Name(id);
        public int GetIdentifier(string name, string defType, string defPackage) => StandIn.Res.Ref("@" + defType + "/" + name);
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new();
        public Configuration Configuration { get; } = new();
    }

    public class Configuration : Java.Lang.Object
    {
        public float FontScale { get; set; } = 1;
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.LastOrDefault(); }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new(new[] { System.Array.Empty<int>() }, new[] { color.ToArgb() });
    }
}

namespace Java.Lang
{
    internal static class StringFormat
    {
        /// <summary>Formats a Java pattern such as "%1$s of %2$d" or "%s".</summary>
        public static string Format(string pattern, object[] args)
        {
            int next = 0;
            // Only s, d, f, x and %% are recognised; flags, width and precision are matched but
            // dropped, and each argument is printed with Convert.ToString, so "%.2f" with 3.14159
            // gives "3.14159" where Java gives "3.14", and "%x" with 255 gives "255" where Java
            // gives "ff"; a pattern naming a missing argument stays as written, where Java throws.
            return System.Text.RegularExpressions.Regex.Replace(pattern, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfx%])", m =>
            {
                if (m.Groups[2].Value == "%") return "%";
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                return index < args.Length ? Convert.ToString(args[index], System.Globalization.CultureInfo.InvariantCulture) : m.Value;
            });
        }
    }
}
