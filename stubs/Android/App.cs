// Stand-in for Mono.Android's Android.App: activities with their lifecycle on a plain stack, the [Activity]
// attribute, dialogs (kept for the screen print), fragments, notifications and the keyguard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
        public override void StartActivity(Intent intent) => ActivityManager.Start(Host.Top, intent, -1);
    }

    public partial class Activity : ContextWrapper
    {
        internal (Activity from, int requestCode) Caller;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Started, Resumed, Destroyed;
        internal View Content;
        internal View Focused;
        internal IMenu OptionsMenu;
        Window window;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => Destroyed;
        public virtual string Title { get; set; }
        public Window Window => window ??= new Window(this);
        public View CurrentFocus => Focused;
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => new(this);
        /// <summary>
        /// This stub always gives null here, unlike Android, which returns the window's action bar
        /// when the theme provides one.
        /// </summary>
        public ActionBar ActionBar => null;
        public Activity Parent => null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnUserInteraction() { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        /// <summary>
        /// Only the ACTION_DOWN call to OnUserInteraction is kept here. Android also passes the
        /// event to the window's views and falls back to OnTouchEvent, while this stub reports
        /// every event as handled and touches no view.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down) OnUserInteraction();
            return true;
        }

        internal void CallCreate(Bundle state) { OnCreate(state); }
        internal void CallStart() { if (!Started) { Started = true; OnStart(); } }
        internal void CallPostCreate() => OnPostCreate(null);
        internal void CallRestart() { if (!Started) { OnRestart(); CallStart(); } }
        internal void CallResume() { if (!Resumed) { Resumed = true; OnResume(); OnPostResume(); } }
        internal void CallPause() { if (Resumed) { Resumed = false; OnPause(); } }
        internal void CallStop() { if (Started) { Started = false; OnStop(); } }
        internal void CallDestroy() { if (!Destroyed) { Destroyed = true; OnDestroy(); } }
        internal void CallNewIntent(Intent intent) => OnNewIntent(intent);
        internal void CallResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutInflater.Inflate(layoutResId, null));
        public virtual void SetContentView(View view) { Content = view; }
        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);
        public View FindViewById(int id) => Content?.FindViewById(id);

        public override void StartActivity(Intent intent) => ActivityManager.Start(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(this, intent, requestCode);
        public void SetResult(Result resultCode) { ResultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => ActivityManager.Finish(this);
        public void FinishAffinity() => ActivityManager.FinishAffinity(this);
        public void FinishAndRemoveTask() => FinishAffinity();
        public void RunOnUiThread(Action action) { if (Host.OnUiThread) action(); else Host.Post(action); }
        public void RequestPermissions(string[] permissions, int requestCode) => ActivityManager.RequestPermissions(this, permissions, requestCode);
        /// <summary>
        /// Always false in this stub, unlike Android, which returns true after the person has
        /// denied the permission once.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void InvalidateOptionsMenu() => ActivityManager.MakeMenu(this);
        /// <summary>
        /// The theme is ignored here, unlike Android, which applies it to views inflated
        /// afterwards.
        /// </summary>
        public void SetTheme(int resId) { }
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        /// <summary>
        /// In this stub the receiver is never stored or called and null is returned. On Android it
        /// receives every matching broadcast until it is unregistered, so a receiver such as
        /// ScreenReceiver never runs here.
        /// </summary>
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => null;
        public override void UnregisterReceiver(BroadcastReceiver receiver) { }
        public void SetTitle(int resId) => Title = GetString(resId);
        internal bool CallOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);
        internal bool CallCreateOptionsMenu(IMenu menu) => OnCreateOptionsMenu(menu) && OnPrepareOptionsMenu(menu);
    }

    /// <summary>The activity stack: starts, results, finishing, launch modes and the Clear* flags, as Android does plainly.</summary>
    internal static class ActivityManager
    {
        static readonly string[] PickActions = { Android.Provider.MediaStore.ActionPickImages, Intent.ActionGetContent, Intent.ActionPick, Intent.ActionOpenDocument, Android.Provider.MediaStore.ActionImageCapture };
        static readonly string[] Dangerous = { "android.permission.POST_NOTIFICATIONS", "android.permission.CAMERA", "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_MEDIA_IMAGES", "android.permission.CALL_PHONE" };

        public static void Start(Activity from, Intent intent, int requestCode) => Host.Post(() => Launch(from, intent, requestCode));

        public static Type MainLauncher(Assembly app) =>
            app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        static void Launch(Activity from, Intent intent, int requestCode)
        {
            if (intent.Target == null)
            {
                var inner = intent.Action == Intent.ActionChooser ? intent.GetParcelableExtra(Intent.ExtraIntent) as Intent : intent;
                if (PickActions.Contains(inner?.Action) && from != null)
                    Host.PendingAttach = path => Attach(from, requestCode, inner, path);
                else
                    Host.Opened.Add("opened: " + (inner ?? intent).Action + " " + (inner ?? intent).Data + Describe(inner ?? intent));
                return;
            }
            var mode = intent.Target.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            var flags = intent.Flags;
            var top = Host.Top;
            if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask))
            {
                foreach (var a in Host.Stack.AsEnumerable().Reverse().ToList())
                    Remove(a, deliver: false);
                top = null;
            }
            else
            {
                if (top != null && top.GetType() == intent.Target && (mode != LaunchMode.Multiple || flags.HasFlag(ActivityFlags.SingleTop)))
                {
                    top.CallPause();
                    top.Intent = top.Intent;
                    top.CallNewIntent(intent);
                    top.CallResume();
                    return;
                }
                var existing = Host.Stack.LastOrDefault(a => a.GetType() == intent.Target && !a.IsFinishing);
                // Here a non-Multiple launch mode brings an earlier instance forward and removes
                // every activity above it, even for SingleTop. On Android, SingleTop reuses only
                // an instance already on top and otherwise creates a new one.
                if (existing != null && (mode != LaunchMode.Multiple || flags.HasFlag(ActivityFlags.ClearTop)))
                {
                    foreach (var a in Host.Stack.Skip(Host.Stack.IndexOf(existing) + 1).Reverse().ToList())
                        Remove(a, deliver: false);
                    if (mode != LaunchMode.Multiple || flags.HasFlag(ActivityFlags.SingleTop))
                    {
                        existing.CallNewIntent(intent);
                        existing.CallRestart();
                        existing.CallResume();
                        return;
                    }
                    Remove(existing, deliver: false);
                }
                top = Host.Top;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Target);
            activity.Intent = intent;
            activity.Caller = (from, requestCode);
            top?.CallPause();
            Host.Stack.Add(activity);
            activity.CallCreate(null);
            if (!activity.IsFinishing)
            {
                activity.CallStart();
                activity.CallPostCreate();
                MakeMenu(activity);
                activity.CallResume();
            }
            if (top != null && !top.Destroyed) top.CallStop();
        }

        static string Describe(Intent intent)
        {
            var extras = intent.Extras;
            if (extras == null) return "";
            return string.Concat(extras.KeySet().Select(k => " " + k + "=" + (extras.Get(k) is string[] a ? string.Join(",", a) : extras.Get(k))));
        }

        internal static void MakeMenu(Activity activity)
        {
            var menu = new Menu(activity);
            if (activity.CallCreateOptionsMenu(menu) && menu.Items.Count > 0)
                activity.OptionsMenu = menu;
        }

        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            Host.Post(() => Remove(activity, deliver: true));
        }

        public static void FinishAffinity(Activity activity)
        {
            var index = Host.Stack.IndexOf(activity);
            foreach (var a in Host.Stack.Take(index + 1).Reverse().ToList())
                if (!a.IsFinishing)
                {
                    a.IsFinishing = true;
                    Host.Post(() => Remove(a, deliver: false));
                }
        }

        static void Remove(Activity activity, bool deliver)
        {
            if (!Host.Stack.Contains(activity)) return;
            activity.IsFinishing = true;
            bool wasTop = Host.Stack.Last() == activity;
            activity.CallPause();
            Host.Stack.Remove(activity);
            Host.Dialogs.RemoveAll(d => d is Dialog dialog && dialog.Owner == activity || d is DialogFragment f && f.Activity == activity);
            var (caller, requestCode) = activity.Caller;
            if (deliver && requestCode >= 0 && caller != null && Host.Stack.Contains(caller))
                caller.CallResult(requestCode, activity.ResultCode, activity.ResultData);
            var next = Host.Top;
            if (wasTop && next != null && !next.IsFinishing)
            {
                next.CallRestart();
                next.CallResume();
            }
            activity.CallStop();
            activity.CallDestroy();
        }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // Every requested permission is granted at once, with no prompt, unlike Android, which
            // asks the person and can report a denial.
            foreach (var p in permissions) Host.Granted.Add(p);
            Host.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));
        }

        public static Permission Check(string permission) =>
            !Dangerous.Contains(permission) || Host.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>Answers a camera, gallery or file pick with a file, as the picker app would (null: the person went back).</summary>
        static void Attach(Activity from, int requestCode, Intent intent, string path)
        {
            Host.PendingAttach = null;
            if (path == null) { from.CallResult(requestCode, Result.Canceled, null); return; }
            var data = new Intent();
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                if (intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output)
                    System.IO.File.Copy(path, output.Path, true);
                else
                    data.PutExtra("data", Android.Graphics.BitmapFactory.DecodeFile(path));
            }
            else
            {
                var copy = System.IO.Path.Combine(Host.DataDir, "picked", System.IO.Path.GetFileName(path));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
                System.IO.File.Copy(path, copy, true);
                data.SetData(Android.Net.Uri.Parse("content://media" + copy));   // a picker answers with a content:// address, also as its clip
                data.ClipData = new ClipData();
                data.ClipData.Items.Add(new ClipData.Item { Uri = data.Data });
            }
            from.CallResult(requestCode, Result.Ok, data);
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal Activity Owner;
        internal DialogFragment Fragment;
        internal View Content;
        internal bool Cancelable = true;
        internal string TitleText;
        Window window;

        public Dialog(Context context) { Context = context; Owner = context as Activity ?? Host.Top; }
        public Dialog(Context context, int themeResId) : this(context) { }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public Window Window => window ??= new Window(Owner);
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        IDialogInterfaceOnDismissListener dismissListener;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        bool created;

        public virtual void Show()
        {
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true;
            Host.ShowDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.HideDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        public void Hide() { IsShowing = false; Host.HideDialog(this); }
        public virtual void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public bool RequestWindowFeature(int featureId) => true;
        public virtual void SetTitle(string title) => TitleText = title;
        public virtual void SetTitle(int titleId) => TitleText = Context.GetString(titleId);
        public void SetContentView(int layoutResId) => Content = LayoutInflater.From(Context).Inflate(layoutResId, null);
        public void SetContentView(View view) => Content = view;
        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
    }


    public class AlertDialog : Dialog
    {
        internal readonly StandIn.Alert Alert;

        internal AlertDialog(Context context, StandIn.Alert alert) : base(context) { Alert = alert; Alert.Dialog = this; Content = alert.View; Cancelable = alert.Cancelable; }
        protected AlertDialog(Context context) : this(context, new StandIn.Alert(context)) { }

        public Button GetButton(int whichButton) => Alert.Button(whichButton);
        public override void SetTitle(string title) => Alert.Title = title;
        public void SetTitle(Java.Lang.ICharSequence title) => Alert.Title = title?.ToString();
        public void SetMessage(string message) => Alert.Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Alert.Message = message?.ToString();
        public void SetView(View view) { Alert.View = view; Content = view; }
        public void SetIcon(int iconId) { }
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(-1, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(-2, text, handler);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(-3, text, handler);
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, handler);
        public ListView ListView => null;

        public class Builder : Java.Lang.Object
        {
            readonly StandIn.Alert alert;
            public Builder(Context context) { Context = context; alert = new StandIn.Alert(context); }
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context { get; }
            public Builder SetTitle(string title) { alert.Title = title; return this; }
            public Builder SetTitle(int titleId) { alert.Title = Context.GetString(titleId); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { alert.Title = title?.ToString(); return this; }
            public Builder SetMessage(string message) { alert.Message = message; return this; }
            public Builder SetMessage(int messageId) { alert.Message = Context.GetString(messageId); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence message) { alert.Message = message?.ToString(); return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { alert.Cancelable = cancelable; return this; }
            public Builder SetView(View view) { alert.View = view; return this; }
            public Builder SetView(int layoutResId) { alert.View = LayoutInflater.From(Context).Inflate(layoutResId, null); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, Context.GetString(textId), handler); return this; }
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-1, text, listener); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, Context.GetString(textId), handler); return this; }
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-2, text, listener); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, Context.GetString(textId), handler); return this; }
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-3, text, listener); return this; }
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-1, Context.GetString(textId), listener); return this; }
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-2, Context.GetString(textId), listener); return this; }
            public Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-3, Context.GetString(textId), listener); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { alert.SetItems(items, handler); return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { alert.DismissListener = listener; return this; }
            public AlertDialog Create() { var d = new AlertDialog(Context, alert); if (alert.DismissListener != null) d.SetOnDismissListener(alert.DismissListener); return d; }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public void SetMessage(int messageId) => Alert.Message = Context.GetString(messageId);
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public bool Indeterminate { get; set; }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener { void OnDateSet(DatePicker view, int year, int month, int dayOfMonth); }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new(Year, MonthOfYear + 1, DayOfMonth);
        }

        public event EventHandler<DateSetEventArgs> DateSet;
        readonly IOnDateSetListener listener;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DateSet += callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
        }

        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context, callBack, year, monthOfYear, dayOfMonth) { }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : this(context, (EventHandler<DateSetEventArgs>)null, year, monthOfYear, dayOfMonth) { this.listener = listener; }

        public DatePicker DatePicker { get; }

        /// <summary>The person chose a date (the device's "date" command).</summary>
        internal void Answer(DateTime date)
        {
            if (DatePicker.MinDate > 0 && date < DateTimeOffset.FromUnixTimeMilliseconds(DatePicker.MinDate).Date
                || DatePicker.MaxDate > 0 && date > DateTimeOffset.FromUnixTimeMilliseconds(DatePicker.MaxDate).Date)
                throw new InvalidOperationException("the picker does not offer " + date.ToString("yyyy-MM-dd"));
            DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
            Dismiss();
            DateSet?.Invoke(this, new DateSetEventArgs(DatePicker, date.Year, date.Month - 1, date.Day));
            listener?.OnDateSet(DatePicker, date.Year, date.Month - 1, date.Day);
        }
    }

    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>
        /// Both are fixed at true here, whereas Android reports whether a screen lock is actually
        /// set.
        /// </summary>
        public bool IsKeyguardSecure => true;
        public bool IsDeviceSecure => true;
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Channels are not kept and cancelling does nothing in this stub. On Android a created
        /// channel is stored and can be looked up afterwards.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
        public void Cancel(int id) { }
        public void CancelAll() { }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public string Tag { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public Android.Content.Res.Resources Resources => Activity.Resources;
        public string GetString(int resId) => Activity.GetString(resId);
    }

    /// <summary>A fragment shown as a dialog: its view or the dialog it makes is kept for the screen print.</summary>
    public class DialogFragment : Fragment, IDialogInterface
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new(Activity);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }

        /// <summary>
        /// This stub runs OnCreate, OnCreateDialog, OnStart, the dialog's Show and OnResume
        /// synchronously inside Show. Android commits a fragment transaction and runs them later on
        /// the main thread, so callers here see the fragment already resumed when Show returns.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            Tag = tag;
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog.Fragment = this;
            var view = OnCreateView(LayoutInflater.From(Activity), null, null);
            if (view != null) { Dialog.SetContentView(view); OnViewCreated(view, null); }
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => OnDismiss(this);
            Dialog.CancelEvent += (s, e) => OnCancel(this);
            OnStart();
            Dialog.Show();
            OnResume();
        }

        /// <summary>
        /// OnPause, OnStop and OnDestroy run at once, and Activity stays set afterwards. On
        /// Android, Dismiss removes the fragment through a transaction that runs later and detaches
        /// it from its activity.
        /// </summary>
        public void Dismiss()
        {
            if (Dialog == null || !Dialog.IsShowing) return;
            OnPause();
            Dialog.Dismiss();
            OnStop();
            OnDestroy();
        }

        public void DismissAllowingStateLoss() => Dismiss();
        public void Cancel() => Dialog?.Cancel();
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        internal FragmentManager(Activity activity) { Activity = activity; }
        /// <summary>
        /// Only fragments whose dialog is still showing are found here. Android finds any fragment
        /// added under the tag, whether or not its dialog is visible.
        /// </summary>
        public Fragment FindFragmentByTag(string tag) => Host.Dialogs.OfType<Dialog>().Select(d => d.Fragment).FirstOrDefault(f => f?.Tag == tag);
    }

    public class ActionBar : Java.Lang.Object { }
}
