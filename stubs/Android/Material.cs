// Stand-in for Xamarin.Google.Android.Material: the navigation drawer's view (menu from Resources/menu),
// tabs with their mediator for ViewPager2, the material alert builder, text input layouts and snackbars.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem menuItem);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem item) { MenuItem = item; }
            public IMenuItem MenuItem { get; }
            public bool Handled { get; set; } = true;
        }

        readonly List<View> headers = new();
        IOnNavigationItemSelectedListener listener;

        public NavigationView(Context context) : base(context) { Menu = new global::Android.Views.Menu(context); }
        public NavigationView(Context context, global::Android.Util.IAttributeSet attrs) : this(context) { }

        public IMenu Menu { get; }
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public global::Android.Content.Res.ColorStateList ItemTextColor { get; set; }
        public int HeaderCount => headers.Count;
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public View GetHeaderView(int index) => headers[index];
        public View InflateHeaderView(int res) { var v = LayoutInflater.From(Context).Inflate(res, this, false); headers.Add(v); AddView(v, 0); return v; }
        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener l) => listener = l;
        public void SetCheckedItem(int id) => Menu.FindItem(id)?.SetChecked(true);
        public void InflateMenu(int res) => new MenuInflater(Context).Inflate(res, Menu);

        /// <summary>The person chose a drawer item.</summary>
        internal bool Choose(IMenuItem item)
        {
            if (NavigationItemSelected != null) { NavigationItemSelected(this, new NavigationItemSelectedEventArgs(item)); return true; }
            return listener?.OnNavigationItemSelected(item) ?? false;
        }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            if (Attr(e, "headerLayout") is string header) InflateHeaderView(Res.Ref(header));
            if (Attr(e, "menu") is string menu) InflateMenu(Res.Ref(menu));
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
            void OnTabReselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            public string Text { get; set; }
            public int Position => Parent?.tabs.IndexOf(this) ?? -1;
            public View CustomView { get; private set; }
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) { Text = Parent.Context.GetString(resId); return this; }
            /// <summary>
            /// The resource id is ignored and no icon is set, unlike the library's Tab.setIcon,
            /// which shows the drawable on the tab.
            /// </summary>
            public Tab SetIcon(int resId) => this;
            public Tab SetCustomView(View view) { CustomView = view; return this; }
            public Tab SetCustomView(int layout) { CustomView = LayoutInflater.From(Parent.Context).Inflate(layout, null); return this; }
            public bool IsSelected => Parent?.selected == this;
            public void Select() => Parent?.Select(this);
        }

        public const int ModeFixed = 1;
        public const int ModeScrollable = 0;
        public const int GravityFill = 0;

        readonly List<Tab> tabs = new();
        readonly List<IOnTabSelectedListener> listeners = new();
        Tab selected;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabSelectedEventArgs> TabUnselected;
        public event EventHandler<TabSelectedEventArgs> TabReselected;
        public int TabCount => tabs.Count;
        public int SelectedTabPosition => selected?.Position ?? -1;
        public int TabMode { get; set; }
        public int TabGravity { get; set; }
        internal IReadOnlyList<Tab> Tabs => tabs;

        public Tab NewTab() => new() { Parent = this };
        public void AddTab(Tab tab) { tab.Parent = this; tabs.Add(tab); if (selected == null) Select(tab); }
        public void AddTab(Tab tab, bool setSelected) { tab.Parent = this; tabs.Add(tab); if (setSelected) Select(tab); }
        public void RemoveAllTabs() { tabs.Clear(); selected = null; }
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Add(listener);
        /// <summary>
        /// Both colour setters do nothing in this stub, while the library repaints the selection
        /// indicator and the tab text.
        /// </summary>
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetTabTextColors(int normal, int selectedColor) { }
        public void SelectTab(Tab tab) => Select(tab);

        internal void Select(Tab tab)
        {
            if (selected == tab)
            {
                TabReselected?.Invoke(this, new TabSelectedEventArgs(tab));
                foreach (var l in listeners.ToList()) l.OnTabReselected(tab);
                return;
            }
            var old = selected;
            selected = tab;
            if (old != null) { TabUnselected?.Invoke(this, new TabSelectedEventArgs(old)); foreach (var l in listeners.ToList()) l.OnTabUnselected(old); }
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            foreach (var l in listeners.ToList()) l.OnTabSelected(tab);
        }
    }

    /// <summary>Makes one tab per page and keeps the selected tab and the current page together.</summary>
    public class TabLayoutMediator : Java.Lang.Object
    {
        public interface ITabConfigurationStrategy
        {
            void OnConfigureTab(TabLayout.Tab tab, int position);
        }

        readonly TabLayout tabs;
        readonly AndroidX.ViewPager2.Widget.ViewPager2 pager;
        readonly ITabConfigurationStrategy strategy;

        public TabLayoutMediator(TabLayout tabLayout, AndroidX.ViewPager2.Widget.ViewPager2 viewPager, ITabConfigurationStrategy strategy)
        {
            tabs = tabLayout;
            pager = viewPager;
            this.strategy = strategy;
        }

        public void Attach()
        {
            tabs.RemoveAllTabs();
            // Tabs are built once from PageCount. Unlike the library's mediator, later adapter
            // changes don't rebuild them, and a second Attach isn't refused: it adds another
            // handler and page callback.
            for (int i = 0; i < pager.PageCount; i++)
            {
                var tab = tabs.NewTab();
                strategy.OnConfigureTab(tab, i);
                tabs.AddTab(tab, i == pager.CurrentItem);
            }
            tabs.TabSelected += (s, e) => pager.SetCurrentItem(e.Tab.Position, true);
            pager.RegisterOnPageChangeCallback(new Sync(tabs));
        }

        sealed class Sync : AndroidX.ViewPager2.Widget.ViewPager2.OnPageChangeCallback
        {
            readonly TabLayout tabs;
            public Sync(TabLayout tabs) { this.tabs = tabs; }
            public override void OnPageSelected(int position) { var tab = tabs.GetTabAt(position); if (tab != null && !tab.IsSelected) tab.Select(); }
        }
    }
}

namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : AndroidX.AppCompat.App.AlertDialog.Builder
    {
        public MaterialAlertDialogBuilder(Context context) : base(context) { }
        /// <summary>
        /// The theme resource id is ignored here, while the library applies it as the dialog's
        /// theme overlay.
        /// </summary>
        public MaterialAlertDialogBuilder(Context context, int overrideThemeResId) : base(context) { }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public string Hint { get; set; }
        public string HelperText { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public EditText EditText => ChildList.OfType<EditText>().FirstOrDefault() ?? ChildList.SelectMany(c => c is ViewGroup g ? g.ChildList : new List<View>()).OfType<EditText>().FirstOrDefault();
        /// <summary>
        /// Both setters are empty here. The library recolours the error text and the box outline.
        /// </summary>
        public void SetErrorTextColor(global::Android.Content.Res.ColorStateList colors) { }
        public void SetBoxStrokeColorStateList(global::Android.Content.Res.ColorStateList colors) { }
        public int BoxStrokeColor { get; set; }
        public global::Android.Content.Res.ColorStateList DefaultHintTextColor { get; set; }
        public global::Android.Content.Res.ColorStateList HintTextColor { get; set; }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            Hint = Res.Resolve(Attr(e, "hint"));
        }
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A snackbar is kept for the screen print like a toast.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;
        public const int LengthIndefinite = -2;
        readonly string text;
        Snackbar(string text) { this.text = text; }
        /// <summary>
        /// The view and the duration are ignored. The library anchors the bar to a parent of the
        /// view and hides it after the chosen length.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new(text);
        /// <summary>
        /// The action is dropped and never called, unlike the library, which shows a button that
        /// runs it.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> action) => this;
        public Snackbar SetActionTextColor(global::Android.Graphics.Color color) => this;
        public void Show() => Host.Toast(text);
    }
}

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context) : base(context) { }
        public MaterialButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        public global::Android.Content.Res.ColorStateList StrokeColor { get; set; }
        public global::Android.Content.Res.ColorStateList IconTint { get; set; }
    }
}
