// Stand-in for Mono.Android's Android.Views: the view tree built from layout XML, events, focus, menus
// (from Resources/menu), the window and the layout inflater (tag -> stand-in type).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using StandIn;

namespace Android.Views
{
    /// <summary>
    /// Builds and manages a view tree in memory. LayoutInflater turns layout XML from Res into View
    /// objects, finding classes by tag among non-abstract View types. Each view reads its own
    /// attributes in Inflate, and merge and include elements are flattened into the parent. Focus
    /// is tracked on Host.Top, and menus load their items from menu XML. Geometry, drawing,
    /// animation and window settings are mostly fixed values or no-ops.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum SoftInput { StateHidden = 2, StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

    [Flags]
    public enum WindowManagerFlags { Secure = 0x2000, KeepScreenOn = 0x80, Fullscreen = 0x400, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 0x4000000 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
        /// <summary>
        /// Coordinates are always -1 here, whereas Android reports the touch position.
        /// </summary>
        public float RawX => -1;
        public float RawY => -1;
        public float GetX() => -1;
        public float GetY() => -1;
    }

    public enum Keycode { Back = 4, Enter = 66, Del = 67 }

    public class KeyEvent : Java.Lang.Object
    {
        public Keycode KeyCode { get; set; }
        public KeyEventActions Action { get; set; }
    }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public interface IViewParent { }

    public class View : Java.Lang.Object, IViewParent
    {
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public class LongClickEventArgs : EventArgs { public bool Handled { get; set; } = true; }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(MotionEvent e) { Event = e; } public MotionEvent Event { get; } public bool Handled { get; set; } = true; }
        public class KeyEventArgs : EventArgs { public Keycode KeyCode { get; set; } public KeyEvent Event { get; set; } public bool Handled { get; set; } }

        EventHandler click;
        IOnClickListener clickListener;
        internal Action DefaultClick;
        internal ViewGroup ParentGroup;
        bool clickable;

        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = -1;
        public virtual ViewStates Visibility { get; set; }
        public IViewParent Parent => ParentGroup;
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get => clickable; set => clickable = value; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public float Alpha { get; set; } = 1;
        public object Tag { get; set; }
        public string ContentDescription { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        /// <summary>
        /// All geometry and padding read 0 here, because no measure or layout pass is run, unlike
        /// Android.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => 0;
        public int Bottom => 0;
        public int Width => 0;
        public int Height => 0;
        public int MeasuredHeight => 0;
        public int MeasuredWidth => 0;
        public int PaddingLeft => 0;
        public int PaddingTop => 0;
        public int PaddingRight => 0;
        public int PaddingBottom => 0;
        public float Elevation { get; set; }
        public float TranslationY { get; set; }
        public float TranslationX { get; set; }
        public float Rotation { get; set; }
        /// <summary>
        /// Always null here, whereas Android returns the window's token once the view is attached.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public View RootView { get { View v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }
        public bool IsShown { get { for (View v = this; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        public bool IsFocused => Host.Top?.Focused == this;
        public bool HasFocus => IsFocused;
        public Android.Content.Res.Resources Resources => Context.Resources;
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public event EventHandler Click { add { click += value; clickable = true; } remove { click -= value; } }
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;

        public void SetOnClickListener(IOnClickListener listener) { clickListener = listener; clickable = listener != null; }
        /// <summary>
        /// The listener is discarded here, so touch listeners never run, unlike Android.
        /// </summary>
        public void SetOnTouchListener(IOnTouchListener listener) { }
        internal bool HasClick => click != null || clickListener != null;

        public virtual bool PerformClick()
        {
            if (!Enabled) return false;
            if (click != null) click(this, EventArgs.Empty);
            else if (clickListener != null) clickListener.OnClick(this);
            else if (DefaultClick != null) DefaultClick();
            else return false;
            return true;
        }

        public bool PerformLongClick()
        {
            if (LongClick == null) return false;
            LongClick(this, new LongClickEventArgs());
            return true;
        }

        internal void RaiseFocus(bool hasFocus) => FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));

        /// <summary>
        /// Any view takes focus here, even one that is not focusable or is hidden, whereas
        /// Android's RequestFocus returns false for such views.
        /// </summary>
        public bool RequestFocus()
        {
            var activity = Host.Top;
            if (activity == null || activity.Focused == this) return true;
            var old = activity.Focused;
            activity.Focused = this;
            old?.RaiseFocus(false);
            RaiseFocus(true);
            return true;
        }

        public void ClearFocus()
        {
            var activity = Host.Top;
            if (activity?.Focused != this) return;
            activity.Focused = null;
            RaiseFocus(false);
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id)
        {
            if (id == Id && id != -1) return this;
            foreach (var child in Children)
                if (child.FindViewById(id) is View found) return found;
            return null;
        }

        /// <summary>
        /// Tags are compared by reference here, so an equal but distinct object does not match,
        /// whereas Android compares them with equals.
        /// </summary>
        public View FindViewWithTag(Java.Lang.Object tag) => Tag == tag ? this : Children.Select(c => c.FindViewWithTag(tag)).FirstOrDefault(v => v != null);

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();
        internal virtual IEnumerable<View> ShownChildren => Children;

        /// <summary>Reads the view's own attributes from its layout element.</summary>
        protected internal virtual void Inflate(XElement e)
        {
            var visibility = Attr(e, "visibility");
            Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            Enabled = Attr(e, "enabled") != "false";
            if (Attr(e, "clickable") == "true") clickable = true;
            if (Attr(e, "background") is string bg) Background = Drawable.FromValue(bg);
            ContentDescription = Res.Resolve(Attr(e, "contentDescription"));
            if (Attr(e, "tag") is string tag) Tag = new Java.Lang.String(Res.Resolve(tag));
        }

        internal static string Attr(XElement e, string name) => (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace != XNamespace.None);

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resId) => Background = Drawable.FromResource(resId);
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        /// <summary>
        /// Padding, minimum size, invalidation, layout, layer type and measuring are ignored here.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetMinimumHeight(int h) { }
        /// <summary>
        /// Always reports 0,0, whereas Android gives the view's real position.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = 0; location[1] = 0; }
        public void GetLocationInWindow(int[] location) => GetLocationOnScreen(location);
        public bool Post(Action action) { Host.Post(action); return true; }
        public bool PostDelayed(Action action, long delay) { Host.Post(action, delay); return true; }
        public void Invalidate() { }
        public void RequestLayout() { }
        public void RefreshDrawableState() { }
        public void SetLayerType(Android.Views.LayerType type, Android.Graphics.Paint paint) { }
        public void Measure(int w, int h) { }
        public ViewPropertyAnimator Animate() => new(this);
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void ClearAnimation() { }
    }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        internal ViewPropertyAnimator(View view) { this.view = view; }
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        /// <summary>
        /// The duration is ignored, and the setters above apply their values at once instead of
        /// animating over time as Android does.
        /// </summary>
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public void Start() { }
    }

    public class ViewGroup : View
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        internal readonly List<View> ChildList = new();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        internal override IEnumerable<View> Children => ChildList;
        internal virtual void ChildInflated(View child, XElement e) { }
        public int ChildCount => ChildList.Count;
        public View GetChildAt(int index) => index >= 0 && index < ChildList.Count ? ChildList[index] : null;
        public int IndexOfChild(View child) => ChildList.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public void AddView(View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child); }
        public void AddView(View child, int index, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child, index); }
        /// <summary>
        /// Width and height are ignored here, whereas Android gives the child layout params of that
        /// size.
        /// </summary>
        public void AddView(View child, int width, int height) => AddView(child);

        public virtual void AddView(View child, int index)
        {
            if (child.ParentGroup != null) throw new Java.Lang.Exception("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.ParentGroup = this;
            if (index < 0 || index > ChildList.Count) ChildList.Add(child); else ChildList.Insert(index, child);
        }

        public void RemoveView(View child) { if (ChildList.Remove(child)) child.ParentGroup = null; }
        public void RemoveViewAt(int index) => RemoveView(ChildList[index]);
        public void RemoveAllViews() { foreach (var c in ChildList) c.ParentGroup = null; ChildList.Clear(); }
        public bool DescendantFocusability { get; set; }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> types = new(StringComparer.OrdinalIgnoreCase);
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Framework(resource) ?? Build(Res.File(resource)?.Root ?? throw new Android.Content.Res.Resources.NotFoundException("layout #0x" + resource.ToString("x") + " " + Res.Name(resource)), root, attachToRoot);
            if (root != null && attachToRoot)
            {
                if (view is Merge merge)
                {
                    foreach (var child in merge.ChildList.ToList()) { merge.RemoveView(child); root.AddView(child); }
                }
                else
                    root.AddView(view);
                return root;
            }
            return view;
        }

        View Framework(int resource)
        {
            if (resource != Android.Resource.Layout.SimpleSpinnerItem && resource != Android.Resource.Layout.SimpleSpinnerDropDownItem
                && resource != Android.Resource.Layout.SimpleDropDownItem1Line && resource != Android.Resource.Layout.SimpleListItem1)
                return null;
            return new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text1 };
        }

        View Build(XElement e, ViewGroup parent, bool attach)
        {
            if (e.Name.LocalName == "include")
            {
                var included = Build(Res.File(Res.Ref(View.Attr(e, "layout") ?? (string)e.Attribute("layout")))?.Root, parent, attach);
                if (View.Attr(e, "id") is string includeId) included.Id = Res.IdOf(includeId);
                if (View.Attr(e, "visibility") is string vis) included.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                return included;
            }
            var view = Create(e.Name.LocalName);
            if (View.Attr(e, "id") is string id) view.Id = Res.IdOf(id);
            view.Inflate(e);
            if (view is ViewGroup group)
                foreach (var childElement in e.Elements())
                {
                    var child = Build(childElement, group, true);
                    if (child is Merge merge)
                        foreach (var c in merge.ChildList.ToList()) { merge.RemoveView(c); group.AddView(c); }
                    else
                        group.AddView(child);
                    group.ChildInflated(child, childElement);
                }
            return view;
        }

        View Create(string tag)
        {
            lock (types)
                if (types.Count == 0)
                    foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a == typeof(View).Assembly || a == Res.App).SelectMany(a => a.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract))
                    {
                        types[type.FullName.Replace('+', '.')] = type;
                        if (type.Namespace is "Android.Widget" or "Android.Views" or "Android.Webkit")
                            types[type.Name] = type;
                    }
            // Tags beginning with com.google. are looked up without their first four characters,
            // and the types map is keyed by full name with nested-type plus signs replaced by
            // dots.
            var name = tag.StartsWith("com.google.") ? tag.Substring(4) : tag;
            if (tag == "merge") return new Merge(context);
            if (!types.TryGetValue(name, out var t))
                throw new Android.Views.InflateException("Binary XML file: Error inflating class " + tag);
            return (View)Activator.CreateInstance(t, context);
        }

        sealed class Merge : ViewGroup { public Merge(Context context) : base(context) { } }
    }

    public class InflateException : Java.Lang.Exception
    {
        public InflateException(string message) : base(message) { }
    }

    public interface IMenu
    {
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        int Size();
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
    }

    public interface ISubMenu : IMenu { }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsChecked { get; }
        bool IsEnabled { get; }
        Android.Graphics.Drawables.Drawable Icon { get; set; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetShowAsAction(ShowAsAction action);
    }

    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2 }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal Menu Menu;
        public int ItemId { get; set; }
        public string Title;
        public string TitleFormatted => Title;
        public bool IsVisible { get; set; } = true;
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; set; } = true;
        public Android.Graphics.Drawables.Drawable Icon { get; set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool isChecked)
        {
            // Checking an item clears every item in the menu here, whereas Android's single
            // checkable behavior clears only items in the same group.
            if (isChecked && Menu.SingleCheck) foreach (var other in Menu.Items) other.IsChecked = false;
            IsChecked = isChecked;
            return this;
        }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = Android.Graphics.Drawables.Drawable.FromResource(iconRes); return this; }
        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
        /// <summary>
        /// Ignored here, unlike Android, where it decides whether the item shows in the action bar.
        /// </summary>
        public IMenuItem SetShowAsAction(ShowAsAction action) => this;
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new();
        internal bool SingleCheck;
        internal readonly Context Context;
        public Menu(Context context) { Context = context; }
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => Items.Count;
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var item = new MenuItem { Menu = this, ItemId = itemId, Title = title }; Items.Add(item); return item; }
        public void Clear() => Items.Clear();

        internal void Load(int menuRes)
        {
            foreach (var e in Res.File(menuRes).Root.Descendants().Where(x => x.Name.LocalName == "item"))
            {
                if (View.Attr(e.Parent, "checkableBehavior") == "single") SingleCheck = true;
                Items.Add(new MenuItem
                {
                    Menu = this,
                    ItemId = Res.IdOf(View.Attr(e, "id")),
                    Title = Res.Resolve(View.Attr(e, "title")),
                    IsVisible = View.Attr(e, "visible") != "false",
                    IsChecked = View.Attr(e, "checked") == "true",
                    Icon = View.Attr(e, "icon") is string icon ? Android.Graphics.Drawables.Drawable.FromValue(icon) : null
                });
            }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public void Inflate(int menuRes, IMenu menu) => ((Menu)menu).Load(menuRes);
    }

    public class Window : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        internal Window(Android.App.Activity activity) { this.activity = activity; }
        public View CurrentFocus => activity?.CurrentFocus;
        public View DecorView => activity?.Content;
        /// <summary>
        /// Soft input mode, flags, status bar colour, background, size and gravity are all ignored
        /// here.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
        public void SetBackgroundDrawable(Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags gravity) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public enum ShowSoftInputFlags { None = 0, Implicit = 1 }
    public enum ImeAction { Done = 6, Next = 5, Go = 2, Search = 3 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Every call does nothing and reports success here, whereas Android shows or hides the
        /// keyboard and reports whether it did.
        /// </summary>
        public bool IsAcceptingText => true;
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, int flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The id is ignored and an empty animation is returned, whereas Android loads the
        /// animation from its resource.
        /// </summary>
        public static Animation LoadAnimation(Android.Content.Context context, int id) => new();
    }
}
