// Stand-in for Mono.Android's Android.OS, Android.Net, Android.Util, Android.Provider, Android.Database,
// Android.Media and Android.Preferences: bundles, the build version, handlers on the UI thread, a network
// that is always connected, logging to stderr, and files kept in the device's temp folder.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Android.OS
{
    public interface IParcelable { }

    public interface IBinder { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new();
        public Bundle() { }
        public Bundle(Bundle other) { foreach (var e in other.map) map[e.Key] = e.Value; }

        internal void Put(string key, object value) => map[key] = value;
        public object Get(string key) => map.TryGetValue(key, out var v) ? v : null;
        public ICollection<string> KeySet() => map.Keys.ToList();
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public bool IsEmpty => map.Count == 0;
        public int Size() => map.Count;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutByteArray(string key, byte[] value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value?.ToList());
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutSerializable(string key, object value) => Put(key, value);

        /// <summary>
        /// Any stored value is turned into text here. Android's Bundle gives null when the value
        /// isn't a string.
        /// </summary>
        public string GetString(string key) => Get(key)?.ToString();
        public string GetString(string key, string defaultValue) => Get(key)?.ToString() ?? defaultValue;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key) is int i ? i : defaultValue;
        public long GetLong(string key) => GetLong(key, 0);
        /// <summary>
        /// An int stored under the key is widened to long here, while Android's Bundle returns the
        /// default on any type mismatch.
        /// </summary>
        public long GetLong(string key, long defaultValue) => Get(key) switch { long l => l, int i => i, _ => defaultValue };
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key) is bool b ? b : defaultValue;
        public double GetDouble(string key) => GetDouble(key, 0);
        public double GetDouble(string key, double defaultValue) => Get(key) is double d ? d : defaultValue;
        public float GetFloat(string key) => Get(key) is float f ? f : 0;
        public byte[] GetByteArray(string key) => Get(key) as byte[];
        public Bundle GetBundle(string key) => Get(key) as Bundle;
        public string[] GetStringArray(string key) => Get(key) as string[];
        public IList<string> GetStringArrayList(string key) => Get(key) as IList<string>;
        public T GetParcelable<T>(string key) where T : class => Get(key) as T;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public const string Manufacturer = "LantaZa";
        public const string Model = "Stand-in phone";
        public static class VERSION
        {
            /// <summary>
            /// This is fixed at API 34 whatever the host, so version checks in callers always take
            /// the newest branch.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
            public static string Sdk => ((int)SdkInt).ToString();
            public const string Release = "14";
        }
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new();
        public static Looper MyLooper() => Host.OnUiThread ? MainLooper : null;
    }

    /// <summary>Posts to the one UI thread; PostDelayed runs after its delay.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper is ignored: every post from any handler goes to the host's one UI thread.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { Host.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable runnable) { Host.Post(runnable.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Host.Post(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { Host.Post(runnable.Run, delayMillis); return true; }
        public void RemoveCallbacks(Action action) => Host.RemoveCallbacks(action);
        /// <summary>
        /// This does nothing here. Android removes the pending callbacks and messages for that
        /// token, or all of them for null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
    }

    public static class Environment
    {
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDcim = "DCIM";
        public static Java.IO.File ExternalStorageDirectory => Dir("sdcard");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Dir("sdcard/" + type);
        /// <summary>
        /// The folder is created under the host's data folder, while Android's getters don't create
        /// the directory.
        /// </summary>
        static Java.IO.File Dir(string path) { var full = System.IO.Path.Combine(Host.DataDir, path); System.IO.Directory.CreateDirectory(full); return new Java.IO.File(full); }
    }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() { IsCanceled = true; Host.PendingFinger = null; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new(text);
        public static Uri FromFile(Java.IO.File file) => new("file://" + file.AbsolutePath);
        public string Scheme => text.Contains(':') ? text[..text.IndexOf(':')] : null;
        public string Path => text.StartsWith("file://") ? text[7..] : text.StartsWith("content://") ? text[text.IndexOf('/', 10)..] : new System.Uri(text, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new System.Uri(text).AbsolutePath : text;
        public string LastPathSegment => System.IO.Path.GetFileName(Path);
        public string Host => new System.Uri(text).Host;
        public string GetQueryParameter(string name) => System.Web.HttpUtility.ParseQueryString(new System.Uri(text).Query)[name];
        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// These are always true, unlike Android, where they reflect the current network state.
        /// </summary>
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// This never returns null here, while Android gives null when no network is active.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => new();
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        public string MacAddress => "02:00:00:00:00:00";
    }

    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo => new();
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// These three drop the message. Android writes it and returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string message) => 0;
        public static int Info(string tag, string message) => 0;
        public static int Verbose(string tag, string message) => 0;
        public static int Warn(string tag, string message) => Write("W", tag, message);
        public static int Error(string tag, string message) => Write("E", tag, message);
        public static int WriteLine(LogPriority priority, string tag, string message) => priority >= LogPriority.Warn ? Write(priority.ToString()[..1], tag, message) : 0;
        static int Write(string level, string tag, string message)
        {
            // Warnings and errors reach stderr only when this environment variable is "1".
            if (System.Environment.GetEnvironmentVariable("LANTAZA_DEVICE_LOG") == "1")
                Console.Error.WriteLine(level + "/" + tag + ": " + message);
            return 0;
        }
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// The metrics are fixed values and don't come from any real screen.
        /// </summary>
        public DisplayMetricsDensity DensityDpi => DisplayMetricsDensity.Xhigh;
        public float Density => 2f;
        public float ScaledDensity => 2f;
        public int WidthPixels => 1080;
        public int HeightPixels => 2340;
    }

    public interface IAttributeSet { }

    public static class Patterns
    {
        public static readonly Java.Util.Regex.Pattern EmailAddress = new(@"[a-zA-Z0-9+._%\-]{1,256}@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{0,25})+");
        public static readonly Java.Util.Regex.Pattern Phone = new(@"(\+[0-9]+[\- \.]*)?(\([0-9]+\)[\- \.]*)?([0-9][0-9\- \.]+[0-9])");
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public static class TypedValue
    {
        /// <summary>
        /// The metrics argument is ignored, and Dip and Sp are both doubled. Android scales by
        /// density and by scaledDensity, so with the metrics above a 10 dp value gives 20.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Px ? value : value * 2;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// The same value comes back for any name, where Android looks the setting up.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => "standin0000000001";
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionPickImages = "android.provider.action.PICK_IMAGES";
        public const string VolumeExternalPrimary = "external_primary";

        public static class IMediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string RelativePath = "relative_path";
        }
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static class InterfaceConsts { public const string Data = "_data"; public const string DisplayName = "_display_name"; }
                public static Android.Net.Uri GetContentUri(string volume) => Android.Net.Uri.Parse("content://media/" + volume + "/images/media");
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                /// <summary>
                /// The file at the Uri's path is decoded directly, without going through the
                /// resolver as Android does.
                /// </summary>
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver resolver, Android.Net.Uri uri) => Android.Graphics.BitmapFactory.DecodeFile(uri.Path);
            }
        }

        public static class MediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
        }
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndex(string name);
        int GetColumnIndexOrThrow(string name);
        string GetString(int column);
        long GetLong(int column);
        void Close();
        int Count { get; }
    }

    /// <summary>A one-row cursor over a picked file: its path, display name and size.</summary>
    internal sealed class FileCursor : ICursor
    {
        readonly string path;
        public FileCursor(Android.Net.Uri uri) { path = uri.Path; }
        public bool MoveToFirst() => true;
        public int GetColumnIndex(string name) => name switch { "_data" => 0, "_display_name" => 1, "_size" => 2, _ => -1 };
        public int GetColumnIndexOrThrow(string name) => GetColumnIndex(name) is var i && i >= 0 ? i : throw new ArgumentException(name);
        public string GetString(int column) => column switch { 0 => path, 1 => System.IO.Path.GetFileName(path), _ => GetLong(column).ToString() };
        public long GetLong(int column) => System.IO.File.Exists(path) ? new System.IO.FileInfo(path).Length : 0;
        public int Count => 1;
        public void Close() { }
        public void Dispose() { }
    }
}

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener { }
        /// <summary>
        /// This does nothing here. Android scans the files and calls the listener when each one is
        /// done.
        /// </summary>
        public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback) { }
    }
}

namespace Android.Preferences
{
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        void Apply();
        bool Commit();
    }

    public interface ISharedPreferences
    {
        int GetInt(string key, int defaultValue);
        string GetString(string key, string defaultValue);
        bool GetBoolean(string key, bool defaultValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defaultValues);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>Shared preferences kept beside Xamarin.Essentials' Preferences, in memory for the device.</summary>
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => new Shared();

        sealed class Shared : ISharedPreferences, ISharedPreferencesEditor
        {
            static Dictionary<string, string> Map => Host.Preferences;
            public int GetInt(string key, int defaultValue) => Map.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
            public string GetString(string key, string defaultValue) => Map.TryGetValue(key, out var v) ? v : defaultValue;
            public bool GetBoolean(string key, bool defaultValue) => Map.TryGetValue(key, out var v) ? bool.Parse(v) : defaultValue;
            public ICollection<string> GetStringSet(string key, ICollection<string> defaultValues) => Map.TryGetValue(key, out var v) ? v.Split('\u001f') : defaultValues;
            /// <summary>
            /// The editor is this same object and each Put writes straight into the shared map, so
            /// Apply and Commit have nothing to do. On Android, changes stay pending until one of
            /// them is called.
            /// </summary>
            public ISharedPreferencesEditor Edit() => this;
            public ISharedPreferencesEditor PutInt(string key, int value) { Map[key] = value.ToString(); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { Map[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { Map[key] = value.ToString(); return this; }
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) { Map[key] = string.Join('\u001f', values); return this; }
            public void Apply() { }
            public bool Commit() => true;
        }
    }
}

namespace Java.Util.Regex
{
    public class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;
        internal Pattern(string pattern) { regex = new("^(?:" + pattern + ")$"); }
        public Matcher Matcher(string input) => new(regex.IsMatch(input ?? ""));
        public Matcher Matcher(Java.Lang.ICharSequence input) => Matcher(input?.ToString());
    }

    public class Matcher : Java.Lang.Object
    {
        readonly bool matches;
        internal Matcher(bool matches) { this.matches = matches; }
        public bool Matches() => matches;
    }
}
