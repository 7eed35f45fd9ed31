// Stand-in for the Android system around the app: the one UI thread with its SynchronizationContext and
// message queue, the activity stack, and what the screen shows beside the views (dialogs, toasts, outside
// intents, a pending pick, date picker or fingerprint scan). The device (stubs/Device) drives it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Activity = Android.App.Activity;
using Android.Content;

namespace StandIn
{
    internal sealed class UiContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Host.Run(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref Host.Outstanding);
        public override void OperationCompleted() => Interlocked.Decrement(ref Host.Outstanding);
        public override SynchronizationContext CreateCopy() => this;
    }

    internal static class Host
    {
        internal static int Outstanding;
        static int httpInFlight;
        static volatile bool executing;
        static long sequence;
        static readonly SortedDictionary<(long due, long seq), Action> queue = new();
        static readonly Thread uiThread;
        static readonly UiContext context = new();

        public static readonly List<Activity> Stack = new();
        public static readonly List<object> Dialogs = new();      // AlertDialog, Dialog or DialogFragment, newest last
        public static readonly List<string> Toasts = new();
        public static readonly List<string> Opened = new();
        public static readonly List<string> Crashes = new();
        public static readonly HashSet<string> Granted = new();
        public static readonly Dictionary<string, string> Preferences = new();
        public static readonly Dictionary<string, string> SecureStorage = new();
        public static Action<string> PendingAttach;   // a camera, gallery or file pick waiting for a file (null: cancelled)
        internal static int UserWaits;
        public static Action<bool> PendingFinger;
        public static int FingerFailures;
        public static string DataDir;

        static Host()
        {
            uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            uiThread.Start();
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref httpInFlight);
                        else if (e.Key.EndsWith("HttpRequestOut.Stop")) Interlocked.Decrement(ref httpInFlight);
                    }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        public static bool OnUiThread => Thread.CurrentThread == uiThread;

        public static void Post(Action action, long delayMs = 0)
        {
            lock (queue)
            {
                queue[(Environment.TickCount64 + Math.Max(0, delayMs), sequence++)] = action;
                Monitor.PulseAll(queue);
            }
        }

        public static void RemoveCallbacks(Action action)
        {
            lock (queue)
                foreach (var key in queue.Where(e => e.Value == action).Select(e => e.Key).ToList())
                    queue.Remove(key);
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception comes back to the caller.</summary>
        public static void Run(Action action)
        {
            if (OnUiThread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error.Message, error);
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() => { result = func(); });
            return result;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (true)
                    {
                        if (queue.Count > 0)
                        {
                            var first = queue.First();
                            long wait = first.Key.due - Environment.TickCount64;
                            if (wait <= 0) { queue.Remove(first.Key); next = first.Value; break; }
                            Monitor.Wait(queue, (int)Math.Min(wait, 1000));
                        }
                        else
                            Monitor.Wait(queue);
                    }
                }
                executing = true;
                // An exception is added to Crashes and the loop goes on with the next message,
                // where an uncaught exception on Android's main thread ends the app.
                try { next(); }
                catch (Exception e) { Crashes.Add(e.ToString()); Console.Error.WriteLine("crash: " + e); }
                finally { executing = false; }
            }
        }

        /// <summary>Waits until no async void method is running, no request is in flight and no queued work is due within the cap.</summary>
        public static bool WaitIdle(TimeSpan cap)
        {
            var end = Environment.TickCount64 + (long)cap.TotalMilliseconds;
            int quiet = 0;
            while (Environment.TickCount64 < end)
            {
                bool busy;
                lock (queue)
                    busy = executing || Volatile.Read(ref Outstanding) - Volatile.Read(ref UserWaits) > 0 || Volatile.Read(ref httpInFlight) > 0
                        || (queue.Count > 0 && queue.First().Key.due <= end);
                quiet = busy ? 0 : quiet + 1;
                if (quiet >= 3)
                    return true;
                Thread.Sleep(busy ? 5 : 10);
            }
            return false;
        }

        /// <summary>A new device: nothing on the stack or showing, empty preferences and storage.</summary>
        public static void Reset(Assembly app)
        {
            Run(() =>
            {
                lock (queue) queue.Clear();
                Outstanding = 0;
                foreach (var list in new System.Collections.IList[] { Stack, Dialogs, Toasts, Opened, Crashes })
                    list.Clear();
                Granted.Clear(); Preferences.Clear(); SecureStorage.Clear();
                PendingAttach = null; UserWaits = 0; PendingFinger = null; FingerFailures = 0;
                DataDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lantaza-device-" + Guid.NewGuid().ToString("N")[..8]);
                System.IO.Directory.CreateDirectory(DataDir);
                Res.Load(app);
            });
        }

        public static Activity Top => Stack.LastOrDefault(a => !a.IsFinishing) ?? Stack.LastOrDefault();

        public static void Toast(string text) => Toasts.Add(text);

        public static void ShowDialog(object dialog) { Dialogs.Remove(dialog); Dialogs.Add(dialog); }
        public static void HideDialog(object dialog) => Dialogs.Remove(dialog);
    }
}
