// Stand-in for Google Play services (Xamarin.GooglePlayServices.Base/Tasks), Firebase Messaging and
// Xamarin.Essentials: Play services answer "available", Firebase answers a token generated per device,
// Preferences and SecureStorage keep their values in memory for the device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using StandIn;

namespace Android.Gms.Common
{
    /// <summary>
    /// Google Play services, Firebase Messaging, Xamarin.Essentials and OxyPlot's PlotView are
    /// imitated for a simulated device held in Host. Play services always report available, and
    /// their tasks are already complete. Preferences, SecureStorage and granted permissions live in
    /// Host's in-memory collections. The file picker parks a callback in Host.PendingAttach and
    /// counts a user wait until the device supplies a path or null.
    /// </summary>
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new();
        /// <summary>
        /// Always Success here, whereas Google Play services checks what is installed on the device
        /// and can report missing or outdated services.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Android.Content.Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => false;
        public string GetErrorString(int errorCode) => "SERVICE_MISSING";
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        public ApiException(string message) : base(message) { }
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result) { Result = result; }
        public Java.Lang.Object Result { get; }
        /// <summary>
        /// Tasks here are complete and successful from creation, unlike Play services tasks, which
        /// can still be pending or end in failure.
        /// </summary>
        public bool IsComplete => true;
        public bool IsSuccessful => true;
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static TaskAwaiter<Java.Lang.Object> GetAwaiter(this Android.Gms.Tasks.Task task) => System.Threading.Tasks.Task.FromResult(task.Result).GetAwaiter();
        public static Task<T> AsAsync<T>(this Android.Gms.Tasks.Task task) where T : Java.Lang.Object => System.Threading.Tasks.Task.FromResult((T)task.Result);
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Android.Content.Context context) => new();
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        static string token;
        static string dataDir;
        public static FirebaseMessaging Instance { get; } = new();

        /// <summary>The device's registration token: made once per device.</summary>
        public Android.Gms.Tasks.Task GetToken()
        {
            // The token is generated locally and kept until Host.DataDir changes, rather than
            // being issued by Firebase's servers.
            if (dataDir != Host.DataDir) { dataDir = Host.DataDir; token = "standin-fcm-" + Guid.NewGuid().ToString("N"); }
            return new Android.Gms.Tasks.Task(new Java.Lang.String(token));
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Both methods do nothing here, whereas Xamarin.Essentials uses Init to track the current
        /// activity and OnRequestPermissionsResult to complete pending permission requests.
        /// </summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public static Android.App.Activity CurrentActivity => Host.Top;
    }

    public static class Preferences
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static string Read(string key) => Host.Preferences.TryGetValue(key, out var v) ? v : null;
        public static bool ContainsKey(string key) => Host.Preferences.ContainsKey(key);
        public static void Remove(string key) => Host.Preferences.Remove(key);
        public static void Clear() => Host.Preferences.Clear();
        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => Read(key) is string v ? bool.Parse(v) : defaultValue;
        public static int Get(string key, int defaultValue) => Read(key) is string v ? int.Parse(v, Inv) : defaultValue;
        public static long Get(string key, long defaultValue) => Read(key) is string v ? long.Parse(v, Inv) : defaultValue;
        public static double Get(string key, double defaultValue) => Read(key) is string v ? double.Parse(v, Inv) : defaultValue;
        public static float Get(string key, float defaultValue) => Read(key) is string v ? float.Parse(v, Inv) : defaultValue;
        public static DateTime Get(string key, DateTime defaultValue) => Read(key) is string v ? DateTime.FromBinary(long.Parse(v, Inv)) : defaultValue;
        public static void Set(string key, string value) { if (value == null) Remove(key); else Host.Preferences[key] = value; }
        public static void Set(string key, bool value) => Host.Preferences[key] = value.ToString();
        public static void Set(string key, int value) => Host.Preferences[key] = value.ToString(Inv);
        public static void Set(string key, long value) => Host.Preferences[key] = value.ToString(Inv);
        public static void Set(string key, double value) => Host.Preferences[key] = value.ToString("R", Inv);
        public static void Set(string key, float value) => Host.Preferences[key] = value.ToString("R", Inv);
        public static void Set(string key, DateTime value) => Host.Preferences[key] = value.ToBinary().ToString(Inv);
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    /// <summary>Every permission asked for is granted.</summary>
    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(Host.Granted.Contains(typeof(T).Name) ? PermissionStatus.Granted : PermissionStatus.Denied);
        /// <summary>
        /// Every request is granted and remembered with no dialog, unlike Android, where the user
        /// may deny it.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() { Host.Granted.Add(typeof(T).Name); return Task.FromResult(PermissionStatus.Granted); }
    }

    public class FilePickerFileType
    {
        public static FilePickerFileType Pdf { get; } = new();
        public static FilePickerFileType Images { get; } = new();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public string FileName => System.IO.Path.GetFileName(FullPath);
        public string ContentType => Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(FullPath).TrimStart('.').ToLower());
        public Task<System.IO.Stream> OpenReadAsync() => Task.FromResult<System.IO.Stream>(System.IO.File.OpenRead(FullPath));
    }

    /// <summary>The picker waits for the device's "attach PATH".</summary>
    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync(PickOptions options = null) => (await PickMultipleAsync(options)).FirstOrDefault();

        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var answer = new TaskCompletionSource<IEnumerable<FileResult>>();
            System.Threading.Interlocked.Increment(ref Host.UserWaits);
            Host.PendingAttach = path =>
            {
                System.Threading.Interlocked.Decrement(ref Host.UserWaits);
                Host.PendingAttach = null;
                answer.SetResult(path == null ? Enumerable.Empty<FileResult>() : new[] { new FileResult(path) });
            };
            return answer.Task;
        }
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept unencrypted in memory, whereas Xamarin.Essentials encrypts them with the
        /// Android KeyStore.
        /// </summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(Host.SecureStorage.TryGetValue(key, out var v) ? v : null);
        public static Task SetAsync(string key, string value) { Host.SecureStorage[key] = value; return Task.CompletedTask; }
        public static bool Remove(string key) => Host.SecureStorage.Remove(key);
        public static void RemoveAll() => Host.SecureStorage.Clear();
    }
}

namespace OxyPlot.Xamarin.Android
{
    /// <summary>Holds a real OxyPlot model; the screen print lists its series (a pie's slices).</summary>
    public class PlotView : global::Android.Views.View
    {
        public PlotView(global::Android.Content.Context context) : base(context) { }
        public PlotView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        public OxyPlot.PlotModel Model { get; set; }
        /// <summary>
        /// Does nothing here, whereas OxyPlot redraws the plot.
        /// </summary>
        public void InvalidatePlot(bool updateData = true) { }
    }
}
