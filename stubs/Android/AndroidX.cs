// Stand-in for the AndroidX bindings (AppCompat, RecyclerView, ViewPager2, DrawerLayout, Core, Fragment,
// Browser custom tabs, ConstraintLayout, CardView): the members the app calls, run plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using StandIn;

namespace AndroidX.Core.App
{
    public class ComponentActivity : Activity { }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Android.App.ActivityManager.RequestPermissions(activity, permissions, requestCode);
        /// <summary>
        /// Always false in this stub, so no rationale path runs; the real call returns true after
        /// the person has denied the permission once without choosing never to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
        public static void FinishAffinity(Activity activity) => activity.FinishAffinity();
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => StandIn.Res.Color(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => Android.Graphics.Drawables.Drawable.FromResource(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => Android.Content.Res.ColorStateList.ValueOf(new Android.Graphics.Color(GetColor(context, id)));
        public static Permission CheckSelfPermission(Context context, string permission) => Android.App.ActivityManager.Check(permission);
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The stub puts the file's absolute path straight after the authority; the real
        /// FileProvider maps the file to a root name from its paths XML and returns a path relative
        /// to that root.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => Android.Graphics.Drawables.Drawable.FromResource(id);
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => StandIn.Res.Color(id);
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
    }

    public static class ViewCompat
    {
        public static void SetBackgroundTintList(Android.Views.View view, Android.Content.Res.ColorStateList tint) => view.BackgroundTintList = tint;
        /// <summary>
        /// Ignored here; the real call turns nested scrolling on or off for the view.
        /// </summary>
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) { }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : ScrollView
    {
        public NestedScrollView(Context context) : base(context) { }
    }

    public static class CompoundButtonCompat
    {
        public static void SetButtonTintList(CompoundButton button, Android.Content.Res.ColorStateList tint) => button.ButtonTintList = tint;
    }
}

namespace AndroidX.Core.OS
{
    public class CancellationSignal : Android.OS.CancellationSignal { }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    /// <summary>A fingerprint sensor with one enrolled finger; a scan waits for the device's "finger ok|bad".</summary>
    public class FingerprintManagerCompat : Java.Lang.Object
    {
        public static FingerprintManagerCompat From(Context context) => new();
        /// <summary>
        /// Both always true in this stub; the real manager asks the device whether a sensor exists
        /// and whether any finger is enrolled.
        /// </summary>
        public bool IsHardwareDetected => true;
        public bool HasEnrolledFingerprints => true;

        public void Authenticate(CryptoObject crypto, int flags, AndroidX.Core.OS.CancellationSignal cancel, AuthenticationCallback callback, Android.OS.Handler handler)
        {
            // The cancellation signal and handler are ignored, and a lockout lasts until a
            // success. On the real sensor the signal stops a scan and the temporary lockout ends
            // after a while.
            if (Host.FingerFailures >= 5) { callback.OnAuthenticationError(7, new Java.Lang.String("Too many attempts. Try again later.")); return; }
            Host.PendingFinger = ok =>
            {
                if (ok) { Host.PendingFinger = null; Host.FingerFailures = 0; callback.OnAuthenticationSucceeded(new AuthenticationResult(crypto)); return; }
                if (++Host.FingerFailures >= 5) { Host.PendingFinger = null; callback.OnAuthenticationError(7, new Java.Lang.String("Too many attempts. Try again later.")); }
                else callback.OnAuthenticationFailed();
            };
        }

        public class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Javax.Crypto.Cipher cipher) { Cipher = cipher; }
            public Javax.Crypto.Cipher Cipher { get; }
        }

        public class AuthenticationResult : Java.Lang.Object
        {
            public AuthenticationResult(CryptoObject crypto) { CryptoObject = crypto; }
            public CryptoObject CryptoObject { get; }
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
            public virtual void OnAuthenticationFailed() { }
            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString) { }
            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString) { }
        }
    }
}

namespace Javax.Crypto
{
    public class Cipher : Java.Lang.Object { }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Core.App.ComponentActivity
    {
        public FragmentManager SupportFragmentManager => new(this);
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public Android.Views.View View { get; internal set; }
        public virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public Android.Content.Res.Resources Resources => Activity.Resources;
    }

    public class DialogFragment : Fragment
    {
        /// <summary>
        /// Empty here; the real DialogFragment dismisses its dialog and removes the fragment.
        /// </summary>
        public virtual void Dismiss() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        internal FragmentManager(Activity activity) { Activity = activity; }
        public FragmentTransaction BeginTransaction() => new(Activity);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Action> steps = new();
        internal FragmentTransaction(Activity activity) { this.activity = activity; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                var container = activity.FindViewById<ViewGroup>(containerViewId);
                fragment.Activity = activity;
                fragment.OnCreate(null);
                container.RemoveAllViews();
                fragment.View = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
                if (fragment.View != null) { container.AddView(fragment.View); fragment.OnViewCreated(fragment.View, null); }
                fragment.OnResume();
            });
            return this;
        }

        /// <summary>
        /// Unlike the real Add, which keeps fragments already in the container, this clears the
        /// container as Replace does.
        /// </summary>
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment);
        /// <summary>
        /// Ignored, so the back button never pops a transaction here, unlike the real back stack.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;
        public int Commit() { foreach (var s in steps) Host.Post(s); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar bar)
        {
            toolbar = bar;
            SupportActionBar = bar == null ? null : new ActionBar(this, bar);
        }

        public virtual bool OnSupportNavigateUp() => false;
        public override string Title { get => toolbar?.Title ?? base.Title; set { base.Title = value; if (toolbar != null) toolbar.Title = value; } }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly AppCompatActivity activity;
        readonly AndroidX.AppCompat.Widget.Toolbar toolbar;
        internal ActionBar(AppCompatActivity activity, AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            this.activity = activity;
            this.toolbar = toolbar;
        }

        internal bool HomeAsUp;
        public string Title { get => toolbar.Title; set => toolbar.Title = value; }
        public void SetDisplayHomeAsUpEnabled(bool enabled)
        {
            HomeAsUp = enabled;
            toolbar.NavigationAction = enabled ? () => { if (!activity.CallOptionsItemSelectedHome() && !activity.OnSupportNavigateUp()) { } } : null;
        }
        /// <summary>
        /// These display options, Hide and Show do nothing in this stub; on a real action bar they
        /// change what is drawn or hide the bar.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool enabled) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetTitle(int resId) => Title = activity.GetString(resId);
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void Hide() { }
        public void Show() { }
    }

    /// <summary>Opens and closes the drawer when the toolbar's navigation button is pressed.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawer, AndroidX.AppCompat.Widget.Toolbar toolbar, int openRes, int closeRes)
        {
            this.toolbar = toolbar;
            if (toolbar != null)
                toolbar.DrawerAction = () => { if (drawer.IsDrawerOpen(Core.View.GravityCompat.Start)) drawer.CloseDrawer(Core.View.GravityCompat.Start); else drawer.OpenDrawer(Core.View.GravityCompat.Start); };
        }

        readonly AndroidX.AppCompat.Widget.Toolbar toolbar;
        public bool DrawerIndicatorEnabled { get => toolbar?.DrawerIndicator ?? false; set { if (toolbar != null) toolbar.DrawerIndicator = value; } }
        /// <summary>
        /// Empty here. The real toggle syncs its drawer or arrow icon with the drawer's state.
        /// </summary>
        public void SyncState() { }
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        /// <summary>
        /// Always false here. The real toggle opens or closes the drawer for the home item while
        /// its indicator is enabled and returns true, so in this stub only the toolbar's
        /// DrawerAction toggles the drawer.
        /// </summary>
        public bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        internal readonly StandIn.Alert Alert;
        internal AlertDialog(Context context, StandIn.Alert alert) : base(context) { Alert = alert; Alert.Dialog = this; Content = alert.View; Cancelable = alert.Cancelable; }

        public Button GetButton(int whichButton) => Alert.Button(whichButton);
        public override void SetTitle(string title) => Alert.Title = title;
        public void SetMessage(string message) => Alert.Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Alert.Message = message?.ToString();
        public void SetView(Android.Views.View view) { Alert.View = view; Content = view; }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, handler);

        public class Builder : Java.Lang.Object
        {
            internal readonly StandIn.Alert alert;
            public Builder(Context context) { Context = context; alert = new StandIn.Alert(context); }
            /// <summary>
            /// The theme is dropped here; the real builder styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context { get; }
            public virtual Builder SetTitle(string title) { alert.Title = title; return this; }
            public virtual Builder SetTitle(int titleId) { alert.Title = Context.GetString(titleId); return this; }
            public virtual Builder SetTitle(Java.Lang.ICharSequence title) { alert.Title = title?.ToString(); return this; }
            public virtual Builder SetMessage(string message) { alert.Message = message; return this; }
            public virtual Builder SetMessage(int messageId) { alert.Message = Context.GetString(messageId); return this; }
            public virtual Builder SetMessage(Java.Lang.ICharSequence message) { alert.Message = message?.ToString(); return this; }
            /// <summary>
            /// Ignored; the real builder shows the icon beside the title.
            /// </summary>
            public virtual Builder SetIcon(int iconId) => this;
            public virtual Builder SetCancelable(bool cancelable) { alert.Cancelable = cancelable; return this; }
            public virtual Builder SetView(Android.Views.View view) { alert.View = view; return this; }
            public virtual Builder SetView(int layoutResId) { alert.View = LayoutInflater.From(Context).Inflate(layoutResId, null); return this; }
            public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, text, handler); return this; }
            public virtual Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-1, Context.GetString(textId), handler); return this; }
            public virtual Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-1, text, listener); return this; }
            public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, text, handler); return this; }
            public virtual Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-2, Context.GetString(textId), handler); return this; }
            public virtual Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-2, text, listener); return this; }
            public virtual Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, text, handler); return this; }
            public virtual Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { alert.SetButton(-3, Context.GetString(textId), handler); return this; }
            public virtual Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-1, Context.GetString(textId), listener); return this; }
            public virtual Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-2, Context.GetString(textId), listener); return this; }
            public virtual Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) { alert.SetButton(-3, Context.GetString(textId), listener); return this; }
            public virtual Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) { alert.SetButton(-3, text, listener); return this; }
            public virtual Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { alert.SetItems(items, handler); return this; }
            public virtual Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { alert.DismissListener = listener; return this; }
            public AlertDialog Create() { var d = new AlertDialog(Context, alert); if (alert.DismissListener != null) d.SetOnDismissListener(alert.DismissListener); return d; }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }
}

namespace Android.App
{
    public partial class Activity
    {
        internal bool CallOptionsItemSelectedHome() => OnOptionsItemSelected(new Android.Views.MenuItem { ItemId = Android.Resource.Id.Home, Menu = new Android.Views.Menu(this) });
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        internal Action NavigationAction, DrawerAction;   // the up button's action; a drawer toggle's, which wins while its indicator shows
        internal bool DrawerIndicator = true;
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public IMenu Menu { get; } = new Android.Views.Menu(null);
        public void SetNavigationIcon(int resId) => NavigationIcon = Android.Graphics.Drawables.Drawable.FromResource(resId);
        /// <summary>
        /// Ignored; the real toolbar recolours its title text.
        /// </summary>
        public void SetTitleTextColor(Android.Graphics.Color color) { }
        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetNavigationOnClickListener(IOnClickListener listener) => NavigationAction = () => listener.OnClick(this);

        /// <summary>The person pressed the navigation (hamburger or up) button.</summary>
        internal bool PressNavigation()
        {
            if (NavigationClick != null) { NavigationClick(this, new NavigationClickEventArgs()); return true; }
            var action = DrawerAction != null && DrawerIndicator ? DrawerAction : NavigationAction;
            if (action == null) return false;
            action();
            return true;
        }

        public class NavigationClickEventArgs : EventArgs { }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            Title = Res.Resolve(Attr(e, "title"));
        }
    }

    public class AppCompatButton : Button { public AppCompatButton(Context context) : base(context) { } }
    public class AppCompatEditText : EditText { public AppCompatEditText(Context context) : base(context) { } }
    public class AppCompatTextView : TextView { public AppCompatTextView(Context context) : base(context) { } }
    public class AppCompatImageView : ImageView { public AppCompatImageView(Context context) : base(context) { } }
    public class AppCompatImageButton : ImageButton { public AppCompatImageButton(Context context) : base(context) { } }
    public class AppCompatCheckBox : CheckBox { public AppCompatCheckBox(Context context) : base(context) { } }
    public class AppCompatRadioButton : RadioButton { public AppCompatRadioButton(Context context) : base(context) { } }
    public class AppCompatSpinner : Spinner { public AppCompatSpinner(Context context) : base(context) { } }
    public class AppCompatAutoCompleteTextView : AutoCompleteTextView { public AppCompatAutoCompleteTextView(Context context) : base(context) { } }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public Android.Content.Res.ColorStateList ThumbTintList { get; set; }
        public Android.Content.Res.ColorStateList TrackTintList { get; set; }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>The content and a drawer (the child with layout_gravity start); the drawer is shown only while open.</summary>
    public class DrawerLayout : ViewGroup
    {
        public interface IDrawerListener
        {
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        readonly List<IDrawerListener> listeners = new();
        internal Android.Views.View Drawer;
        internal bool Open;

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        internal override void ChildInflated(Android.Views.View child, XElement e)
        {
            if (Attr(e, "layout_gravity") is "start" or "left") Drawer = child;
        }

        internal override IEnumerable<Android.Views.View> ShownChildren => ChildList.Where(c => c != Drawer || Open);

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);
        public void RemoveDrawerListener(IDrawerListener listener) => listeners.Remove(listener);
        public bool IsDrawerOpen(int gravity) => Open;
        public bool IsDrawerOpen(Android.Views.View drawer) => Open;
        /// <summary>
        /// The stub opens at once and calls only OnDrawerOpened. The real layout animates, so
        /// listeners also get OnDrawerSlide and OnDrawerStateChanged calls.
        /// </summary>
        public void OpenDrawer(int gravity) { if (Open) return; Open = true; foreach (var l in listeners.ToList()) l.OnDrawerOpened(Drawer); }
        public void OpenDrawer(Android.Views.View drawer) => OpenDrawer(0);
        public void CloseDrawer(int gravity) { if (!Open) return; Open = false; foreach (var l in listeners.ToList()) l.OnDrawerClosed(Drawer); }
        public void CloseDrawer(Android.Views.View drawer) => CloseDrawer(0);
        public void CloseDrawers() => CloseDrawer(0);
        /// <summary>
        /// The mode is ignored here; the real layout uses it to stop the person from opening or
        /// closing the drawer.
        /// </summary>
        public void SetDrawerLockMode(int mode) { }
        public const int LockModeLockedClosed = 1;
        public const int LockModeUnlocked = 0;
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Asks its adapter for every row (OnCreateViewHolder, OnBindViewHolder) when the screen is printed or a row is tapped.</summary>
    public class RecyclerView : ViewGroup
    {
        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public bool HasStableIds { get; set; }
            public void NotifyDataSetChanged() => Changed?.Invoke();
            public void NotifyItemChanged(int position) => Changed?.Invoke();
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Changed?.Invoke();
            public void NotifyItemInserted(int position) => Changed?.Invoke();
            public void NotifyItemRemoved(int position) => Changed?.Invoke();
            public void NotifyItemRangeChanged(int start, int count) => Changed?.Invoke();
            public void NotifyItemRangeInserted(int start, int count) => Changed?.Invoke();
            public void NotifyItemRangeRemoved(int start, int count) => Changed?.Invoke();
            public void NotifyItemMoved(int from, int to) => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null"); }
            public Android.Views.View ItemView { get; }
            internal int position = -1;
            public int LayoutPosition => position;
            public int AdapterPosition => position;
            public int BindingAdapterPosition => position;
            public int AbsoluteAdapterPosition => position;
            public int Position => position;
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; }
            public bool IsRecyclable { get; set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView recyclerView;
            public virtual void ScrollToPosition(int position) { }
            public Android.Views.View FindViewByPosition(int position) => recyclerView?.GetChildAt(position);
        }

        public abstract class ItemDecoration : Java.Lang.Object { }
        public abstract class OnScrollListener : Java.Lang.Object { }
        public class ItemAnimator : Java.Lang.Object { }

        Adapter adapter;
        internal List<ViewHolder> Holders;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public bool NestedScrollingEnabled { get; set; } = true;
        public bool HasFixedSize { get; set; }
        public ItemAnimator ItemAnimator2 { get; set; }
        public LayoutManager GetLayoutManager() => layoutManager;
        LayoutManager layoutManager;
        public void SetLayoutManager(LayoutManager manager) { layoutManager = manager; if (manager != null) manager.recyclerView = this; }
        public void SetHasFixedSize(bool fixedSize) => HasFixedSize = fixedSize;
        public void SetItemAnimator(ItemAnimator animator) { }
        public void AddItemDecoration(ItemDecoration decoration) { }
        public void AddOnScrollListener(OnScrollListener listener) { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }
        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter value)
        {
            if (adapter != null) adapter.Changed -= Invalidate;
            adapter = value;
            if (adapter != null) adapter.Changed += Invalidate;
            Invalidate();
        }

        void Invalidate() => Holders = null;

        internal List<ViewHolder> GetHolders()
        {
            if (Holders == null && adapter != null)
            {
                var holders = new List<ViewHolder>();
                // Unlike the real RecyclerView, which creates and binds only the rows on screen
                // and reuses holders, this creates and binds a holder for every item each time the
                // list is invalidated.
                for (int i = 0; i < adapter.ItemCount; i++)
                {
                    int type = adapter.GetItemViewType(i);
                    var holder = adapter.OnCreateViewHolder(this, type);
                    holder.ItemViewType = type;
                    holder.position = i;
                    holder.ItemId = adapter.GetItemId(i);
                    adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                    holder.ItemView.ParentGroup?.RemoveView(holder.ItemView);
                    holder.ItemView.ParentGroup = this;
                    holders.Add(holder);
                }
                Holders = holders;
                foreach (var h in holders) adapter.OnViewAttachedToWindow(h);
            }
            return Holders ?? new List<ViewHolder>();
        }

        internal List<Android.Views.View> Rows => GetHolders().Select(h => h.ItemView).ToList();
        internal override IEnumerable<Android.Views.View> Children => ChildList.Concat(Holders?.Select(h => h.ItemView) ?? Enumerable.Empty<Android.Views.View>());
        public new Android.Views.View GetChildAt(int index) { var rows = Rows; return index >= 0 && index < rows.Count ? rows[index] : null; }
        public ViewHolder FindViewHolderForAdapterPosition(int position) => GetHolders().ElementAtOrDefault(position);
        public ViewHolder FindViewHolderForLayoutPosition(int position) => GetHolders().ElementAtOrDefault(position);
        public int GetChildAdapterPosition(Android.Views.View child) => GetHolders().FindIndex(h => h.ItemView == child);
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;
        public const int Horizontal = 0;
        public LinearLayoutManager(Context context) { }
        /// <summary>
        /// Orientation and reverseLayout are ignored, so Orientation stays Vertical even when
        /// Horizontal is passed; the real manager stores both.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
        public int Orientation { get; set; } = Vertical;
        /// <summary>
        /// Always 0 here; the real manager reports the first row actually on screen.
        /// </summary>
        public int FindFirstVisibleItemPosition() => 0;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Vertical = 1;
        public const int Horizontal = 0;
        public DividerItemDecoration(Context context, int orientation) { }
        /// <summary>
        /// Ignored; the real decoration draws dividers with this drawable.
        /// </summary>
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) { }
    }
}

namespace AndroidX.ViewPager2.Widget
{
    /// <summary>Pages made by a RecyclerView adapter; only the current page is shown.</summary>
    public class ViewPager2 : ViewGroup
    {
        public abstract class OnPageChangeCallback : Java.Lang.Object
        {
            public virtual void OnPageSelected(int position) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageScrollStateChanged(int state) { }
        }

        readonly AndroidX.RecyclerView.Widget.RecyclerView pages;
        readonly List<OnPageChangeCallback> callbacks = new();
        int current;

        public ViewPager2(Context context) : base(context) { pages = new AndroidX.RecyclerView.Widget.RecyclerView(context); }
        public ViewPager2(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public AndroidX.RecyclerView.Widget.RecyclerView.Adapter Adapter
        {
            get => pages.GetAdapter();
            // The current page goes back to 0 without calling OnPageSelected.
            set { pages.SetAdapter(value); current = 0; }
        }

        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        public int OffscreenPageLimit { get; set; }
        public bool UserInputEnabled { get; set; } = true;
        public int Orientation { get; set; }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            int count = Adapter?.ItemCount ?? 0;
            item = Math.Max(0, Math.Min(item, count - 1));
            if (item == current || count == 0) return;
            current = item;
            // Only OnPageSelected is ever called here; the real pager also reports OnPageScrolled
            // and OnPageScrollStateChanged while it moves.
            foreach (var c in callbacks.ToList()) c.OnPageSelected(item);
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Add(callback);
        public void UnregisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Remove(callback);

        internal int PageCount => Adapter?.ItemCount ?? 0;
        // The pages hang under the pager (not its inner list), so only the current one counts as shown.
        List<Android.Views.View> Pages() { var rows = pages.Rows; rows.ForEach(r => r.ParentGroup = this); return rows; }
        internal override IEnumerable<Android.Views.View> Children => ChildList.Concat(Pages());
        internal override IEnumerable<Android.Views.View> ShownChildren => ChildList.Concat(Pages().Skip(current).Take(1));
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabColorSchemeParams : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetToolbarColor(int color) => this;
            public CustomTabColorSchemeParams Build() => new();
        }
    }

    public class CustomTabsIntent : Java.Lang.Object
    {
        public const int ShareStateOff = 2;
        public const int ShareStateOn = 1;
        public const int ShareStateDefault = 0;

        public Intent Intent { get; } = new(Intent.ActionView);

        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            Intent.SetData(url);
            context.StartActivity(Intent);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder SetDefaultColorSchemeParams(CustomTabColorSchemeParams p) => this;
            public Builder SetToolbarColor(int color) => this;
            public Builder SetShowTitle(bool show) => this;
            public Builder SetShareState(int state) => this;
            public Builder SetStartAnimations(Context context, int enter, int exit) => this;
            public Builder SetExitAnimations(Context context, int enter, int exit) => this;
            public Builder SetUrlBarHidingEnabled(bool enabled) => this;
            public Builder AddDefaultShareMenuItem() => this;
            /// <summary>
            /// Every builder setting above is discarded, so Build gives a plain ACTION_VIEW intent.
            /// The real builder puts the toolbar colour, title, share state and animations into the
            /// intent's extras.
            /// </summary>
            public CustomTabsIntent Build() => new();
        }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        /// <summary>
        /// Ignored; the real card repaints its background.
        /// </summary>
        public void SetCardBackgroundColor(Android.Graphics.Color color) { }
        public float Radius { get; set; }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        /// <summary>
        /// Never raised in this stub, and setting Refreshing shows nothing. The real layout raises
        /// Refresh when the person pulls down and shows a spinner while Refreshing is true.
        /// </summary>
        public event EventHandler Refresh;
    }
}
