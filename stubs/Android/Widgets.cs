// Stand-in for Mono.Android's Android.Widget and Android.Webkit: text, buttons, checks, images, layouts,
// adapter views that ask their adapters for rows, toasts, popup menus, the date picker and the web view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    /// <summary>
    /// Imitates Android's text, button, image, layout, list, menu, toast, date picker and web view
    /// widgets for a host that has no device, keeping state in plain properties and raising the
    /// same events. Many setters are empty and only record or drop their value, while adapter views
    /// build their rows from the adapter when asked and report selections through posted callbacks.
    /// </summary>
    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        Java.Lang.ICharSequence text = new Java.Lang.String("");

        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        readonly List<ITextWatcher> watchers = new();

        public string Text { get => text.ToString(); set => SetText(new Java.Lang.String(value ?? "")); }
        public Java.Lang.ICharSequence TextFormatted { get => text; set => SetText(value ?? new Java.Lang.String("")); }
        public IEditable EditableText => new Editable(this);
        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => new Java.Lang.String(Hint ?? ""); set => Hint = value?.ToString(); }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public float TextSize { get; set; } = 14;
        public Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public int ImeOptions { get; set; }
        public string Error { get; set; }
        public bool LinksClickable { get; set; }
        public int MaxLines { get; set; }
        public int Length() => text.Length();
        public Android.Content.Res.ColorStateList TextColors => null;
        public int CurrentTextColor { get; private set; }
        public IInputFilter[] GetFilters() => filters;
        IInputFilter[] filters = System.Array.Empty<IInputFilter>();

        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => SetText(value);
        public void SetText(int resId) => Text = Context.GetString(resId);

        /// <summary>
        /// Only length filters run here, and spanned text is never cut; Android runs every filter
        /// set with SetFilters on new text.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence value)
        {
            var before = text.ToString();
            foreach (var f in filters.OfType<InputFilterLengthFilter>())
                if (value.Length() > f.Max && !(value is ISpanned)) value = new Java.Lang.String(value.ToString()[..f.Max]);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(before, 0, before.Length, value.Length()));
            foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(before), 0, before.Length, value.Length());
            text = value;
            TextChanged?.Invoke(this, new TextChangedEventArgs(value.ToString(), 0, before.Length, value.Length()));
            foreach (var w in watchers.ToList()) w.OnTextChanged(value, 0, before.Length, value.Length());
            var editable = new Editable(this);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
        }

        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        public void SetFilters(IInputFilter[] value) => filters = value;
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        /// <summary>
        /// This overload is ignored, so CurrentTextColor keeps its old value; Android takes the
        /// list's default color.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
        public void SetHintTextColor(Color color) { }
        public void SetLinkTextColor(Color color) { }
        public void SetHighlightColor(Color color) { }
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = typeface;
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        public void SetLines(int lines) { }
        public void SetMaxLines(int lines) => MaxLines = lines;
        public void SetSingleLine(bool singleLine) { }
        public void SetError(string error, Drawable icon) => Error = error;
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        /// <summary>
        /// Gives four fresh empty color drawables whatever was set; Android gives the drawables
        /// that were set, with null where none was.
        /// </summary>
        public Drawable[] GetCompoundDrawablesRelative() => new Drawable[] { new ColorDrawable(0), new ColorDrawable(0), new ColorDrawable(0), new ColorDrawable(0) };
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }

        /// <summary>The person pressed the keyboard's action key.</summary>
        internal bool RaiseEditorAction(Android.Views.InputMethods.ImeAction action)
        {
            if (EditorAction == null) return false;
            EditorAction(this, new EditorActionEventArgs(action));
            return true;
        }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            if (Attr(e, "text") is string t) text = new Java.Lang.String(Res.Resolve(t));
            Hint = Res.Resolve(Attr(e, "hint"));
            var input = Attr(e, "inputType") ?? "";
            if (input.Contains("Password") || Attr(e, "password") == "true") InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            else if (input.Contains("number")) InputType = InputTypes.ClassNumber;
            if (Attr(e, "maxLength") is string max) filters = new IInputFilter[] { new InputFilterLengthFilter(int.Parse(max)) };
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(Android.Views.InputMethods.ImeAction actionId) { ActionId = actionId; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event => null;
            public bool Handled { get; set; } = true;
        }

        sealed class Editable : Java.Lang.Object, IEditable
        {
            readonly TextView view;
            public Editable(TextView view) { this.view = view; }
            public int Length() => view.Text.Length;
            public char CharAt(int index) => view.Text[index];
            public override string ToString() => view.Text;
            public void Clear() => view.Text = "";
            public IEditable Append(string s) { view.Text += s; return this; }
            public IEditable Replace(int start, int end, string s) { view.Text = view.Text[..start] + s + view.Text[end..]; return this; }
            public IEnumerator<char> GetEnumerator() => view.Text.GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public void SetSelection(int index) { }
        public void SetSelection(int start, int stop) { }
        public void SelectAll() { }
        /// <summary>
        /// Both ends always sit at the end of the text and SetSelection is ignored, unlike Android,
        /// which tracks the real cursor and selection.
        /// </summary>
        public int SelectionStart => Text.Length;
        public int SelectionEnd => Text.Length;
        public Android.Text.Method.IKeyListener KeyListener { get; set; }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; }
        public void SetAdapter<T>(T adapter) where T : IListAdapter => Adapter = adapter;
        public void ShowDropDown() { }
        public void DismissDropDown() { }

        /// <summary>The person chose suggestion N of the drop-down (the device's "pick"): its text fills the field.</summary>
        internal void Choose(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) throw new ArgumentOutOfRangeException(nameof(position), "the drop-down has " + (Adapter?.Count ?? 0) + " entries");
            Text = Adapter.GetItem(position)?.ToString();
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, Adapter.GetItemId(position)));
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ImageView : View
    {
        public enum ScaleType { FitCenter, CenterCrop, CenterInside, FitXy, Center, Matrix }

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public Drawable Drawable { get; private set; }
        public Android.Content.Res.ColorStateList ImageTintList { get; set; }
        public void SetImageResource(int resId) => Drawable = Drawable.FromResource(resId);
        public void SetImageBitmap(Bitmap bitmap) => Drawable = bitmap == null ? null : new BitmapDrawable(bitmap);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetImageURI(Android.Net.Uri uri) => Drawable = new BitmapDrawable(BitmapFactory.DecodeFile(uri.Path));
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void SetColorFilter(ColorFilter filter) { }
        public void ClearColorFilter() { }
        public void SetScaleType(ScaleType type) { }
        public void SetAdjustViewBounds(bool adjust) { }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            if ((Attr(e, "src") ?? Attr(e, "srcCompat")) is string src) Drawable = Drawable.FromValue(src);
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                if (value && ParentGroup is RadioGroup group) group.Checked(this);
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        public void SetChecked(bool value) => Checked = value;

        /// <summary>
        /// A disabled button returns false here without toggling; Android's CompoundButton toggles
        /// on PerformClick whether or not it is enabled.
        /// </summary>
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public void SetButtonDrawable(int resId) { }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            isChecked = Attr(e, "checked") == "true";
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class RadioGroup : LinearLayout
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId => ChildList.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;
        public void Check(int id) => (FindViewById(id) as RadioButton)?.SetChecked(true);
        public void ClearCheck() { foreach (var r in ChildList.OfType<RadioButton>()) r.Checked = false; }

        internal void Checked(CompoundButton button)
        {
            foreach (var r in ChildList.OfType<RadioButton>().Where(r => r != button)) r.Checked = false;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public Android.Content.Res.ColorStateList ThumbTintList { get; set; }
        public Android.Content.Res.ColorStateList TrackTintList { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public Orientation Orientation { get; set; }
        /// <summary>
        /// Ignored in this stub; Android changes how children are placed.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
        public float WeightSum { get; set; }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
            public void RemoveRule(LayoutRules verb) { }
        }

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public enum LayoutRules { AlignParentBottom = 12, AlignParentTop = 10, CenterInParent = 13, Below = 3, Above = 2, AlignParentEnd = 21, AlignParentStart = 20, CenterHorizontal = 14, CenterVertical = 15, RightOf = 1, LeftOf = 0 }

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }

        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        /// <summary>
        /// Scrolling calls do nothing here; the view has no scroll position.
        /// </summary>
        public void ScrollTo(int x, int y) { }
        public void SmoothScrollTo(int x, int y) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public enum FocusSearchDirection { Down = 130, Up = 33 }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public bool Indeterminate { get; set; } = true;
        public Drawable IndeterminateDrawable { get; set; } = new ColorDrawable(Color.Gray);
        public Drawable ProgressDrawable { get; set; } = new ColorDrawable(Color.Gray);
        public Android.Content.Res.ColorStateList IndeterminateTintList { get; set; }
        public Android.Content.Res.ColorStateList ProgressTintList { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        /// <summary>
        /// Year, Month and DayOfMonth stay zero until UpdateDate is called, so this throws before
        /// then; Android's picker starts on the current date. Month is zero-based as on Android, so
        /// month 0 with day 5 gives January 5.
        /// </summary>
        public DateTime DateTime => new(Year, Month + 1, DayOfMonth);
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new(context.GetString(resId));
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new(text?.ToString());
        /// <summary>
        /// Passes the text to the host instead of showing anything on a screen; SetGravity and
        /// Cancel do nothing.
        /// </summary>
        public void Show() => Host.Toast(text);
        public void SetGravity(GravityFlags gravity, int x, int y) { }
        public void Cancel() { }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
            public bool Handled { get; set; } = true;
        }

        public PopupMenu(Context context, View anchor) { Context = anchor?.Context ?? context; Menu = new Android.Views.Menu(context); }   // it shows over the anchor's screen
        /// <summary>
        /// The gravity argument is ignored here.
        /// </summary>
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor) { }
        internal Context Context { get; }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new(Context);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler DismissEvent;
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public void Show() => Host.ShowDialog(this);
        public void Dismiss() { Host.HideDialog(this); DismissEvent?.Invoke(this, EventArgs.Empty); }

        internal void Choose(IMenuItem item)
        {
            Host.HideDialog(this);
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool HasStableIds => false;
        public virtual bool IsEnabled(int position) => true;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
        /// <summary>
        /// Same as NotifyDataSetChanged in this stub: rows are rebuilt on next use.
        /// </summary>
        public void NotifyDataSetInvalidated() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly System.Collections.IList Items;   // the caller's list, as Android keeps it
        readonly Context context;
        readonly int resource, textViewId;
        int dropDownResource;

        public ArrayAdapter(Context context, int resource, System.Collections.IEnumerable items, int textViewId = 0)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            this.textViewId = textViewId;
            Items = items as System.Collections.IList ?? items.Cast<object>().ToList();
        }

        public Context Context => context;
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.String(Items[position]?.ToString());
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        public void Clear() { Items.Clear(); NotifyDataSetChanged(); }
        /// <summary>
        /// Ignored: Add, AddAll, Remove, Insert and Clear always notify here, whereas Android stops
        /// notifying after SetNotifyOnChange(false).
        /// </summary>
        public void SetNotifyOnChange(bool notify) { }

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(dropDownResource, position);

        /// <summary>
        /// Inflates a new row on every call and ignores convertView; Android reuses the recycled
        /// view when one is given.
        /// </summary>
        View Row(int layout, int position)
        {
            var view = LayoutInflater.From(context).Inflate(layout, null, false);
            var text = textViewId != 0 ? view.FindViewById<TextView>(textViewId) : view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null) text.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource, new List<T>()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, objects, textViewResourceId) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, objects, textViewResourceId) { }
        public new T GetItem(int position) => (T)Items[position];
        public int GetPosition(T item) => Items.IndexOf(item);
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> items) { foreach (var item in items) Items.Add(item); NotifyDataSetChanged(); }
        public void Remove(T item) { Items.Remove(item); NotifyDataSetChanged(); }
        public void Insert(T item, int index) { Items.Insert(index, item); NotifyDataSetChanged(); }
    }

    /// <summary>A view that shows rows its adapter makes: rows are asked for when the screen is printed or a row is tapped.</summary>
    public abstract class AdapterView : ViewGroup
    {
        public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class NothingSelectedEventArgs : EventArgs { }
        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
            public bool Handled { get; set; } = true;
        }

        IAdapter adapter;
        internal List<View> Rows;
        int selected = -1;
        int reported = -1;   // the position last reported: like Android, a selection is reported once however often it is set before then

        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Invalidate;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += Invalidate;
                Rows = null;
                selected = adapter?.Count > 0 ? 0 : -1;
                reported = -1;
                if (this is Spinner) Host.Post(ReportFirstSelection);
            }
        }

        void Invalidate()
        {
            Rows = null;
            if (adapter != null && selected >= adapter.Count) selected = adapter.Count - 1;
            if (selected < 0 && adapter?.Count > 0) { selected = 0; if (this is Spinner) Host.Post(ReportFirstSelection); }
        }

        void ReportFirstSelection()
        {
            if (selected < 0 || selected == reported) return;
            RaiseSelected(selected);
        }

        public int Count => adapter?.Count ?? 0;
        public int SelectedItemPosition => selected;
        public long SelectedItemId => selected < 0 ? long.MinValue : adapter.GetItemId(selected);
        public Java.Lang.Object SelectedItem => selected < 0 ? null : adapter.GetItem(selected);
        public View SelectedView => selected < 0 ? null : adapter.GetView(selected, null, this);
        public Java.Lang.Object GetItemAtPosition(int position) => adapter.GetItem(position);
        public long GetItemIdAtPosition(int position) => adapter.GetItemId(position);

        public void SetSelection(int position) => SetSelection(position, false);

        public void SetSelection(int position, bool animate)
        {
            if (position < 0 || position >= Count) return;
            selected = position;
            if (this is Spinner) Host.Post(() => { if (selected == position && reported != position) RaiseSelected(position); });
        }

        /// <summary>The person chose entry N (the device's "pick").</summary>
        internal void Pick(int position)
        {
            if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException(nameof(position), "the spinner has " + Count + " entries");
            selected = position;
            RaiseSelected(position);
        }

        void RaiseSelected(int position)
        {
            reported = position;
            var view = adapter.GetView(position, null, this);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, adapter.GetItemId(position)));
            OnItemSelectedListener?.OnItemSelected(this, view, position, adapter.GetItemId(position));
        }

        internal List<View> GetRows()
        {
            if (Rows == null && adapter != null)
            {
                Rows = new List<View>();
                for (int i = 0; i < adapter.Count; i++)
                {
                    var row = adapter.GetView(i, null, this);
                    if (row.ParentGroup != null) row.ParentGroup.RemoveView(row);
                    row.ParentGroup = this;
                    Rows.Add(row);
                }
            }
            return Rows ?? new List<View>();
        }

        /// <summary>The person tapped row N (the device's "item").</summary>
        internal void ClickRow(int position)
        {
            var row = GetRows()[position];
            if (ItemClick != null || OnItemClickListener != null)
            {
                ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, adapter.GetItemId(position)));
                OnItemClickListener?.OnItemClick(this, row, position, adapter.GetItemId(position));
            }
            else
                StandIn.Taps.ClickRow(row);
        }

        internal override IEnumerable<View> Children => ChildList.Concat(Rows ?? Enumerable.Empty<View>());
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        public bool SmoothScrollbar { get; set; }
        public void SmoothScrollToPosition(int position) { }
        public ChoiceMode ChoiceMode { get; set; }
        /// <summary>
        /// Ignored in this stub: no row is ever marked as checked.
        /// </summary>
        public void SetItemChecked(int position, bool value) { }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        /// <summary>
        /// Header and footer views are dropped here, so row positions never shift; on Android they
        /// become extra rows counted in positions.
        /// </summary>
        public void AddHeaderView(View v) { }
        public void AddFooterView(View v) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
        public int NumColumns { get; set; }
        public void SetNumColumns(int n) => NumColumns = n;
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
        public string Prompt { get; set; }
        public int DropDownVerticalOffset { get; set; }
        public void SetPopupBackgroundResource(int resId) { }
        public void SetPopupBackgroundDrawable(Drawable drawable) { }
        /// <summary>
        /// Opens no drop-down; choosing an entry goes through Pick.
        /// </summary>
        public override bool PerformClick() { base.PerformClick(); return true; }

        protected internal override void Inflate(XElement e)
        {
            base.Inflate(e);
            if (Attr(e, "entries") is string entries)
                RawAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, Res.Array(Res.Ref(entries)));
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Widget.FrameLayout
    {
        WebViewClient client;
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public WebSettings Settings { get; } = new();
        public string Url { get; private set; }
        internal string Html { get; private set; }
        /// <summary>
        /// There is no history here, so going back never happens and GoBack does nothing.
        /// </summary>
        public bool CanGoBack() => false;
        public void GoBack() { }
        public void Reload() { }
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() { }
        public void SetWebViewClient(WebViewClient c) => client = c;
        public void SetWebChromeClient(WebChromeClient c) { }
        public void SetDownloadListener(IDownloadListener listener) { }
        /// <summary>
        /// The script is not run and the callback is never called; there is no JavaScript engine
        /// here.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback callback) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }

        /// <summary>
        /// Nothing is fetched: only Url and Html are recorded, and the client gets a posted
        /// page-started then page-finished pair with a null icon. ShouldOverrideUrlLoading is never
        /// asked.
        /// </summary>
        public void LoadUrl(string url) { Url = url; Html = null; Loaded(); }
        public void LoadData(string data, string mimeType, string encoding) { Url = "data:" + mimeType; Html = data; Loaded(); }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl; Html = data; Loaded(); }

        void Loaded()
        {
            var c = client;
            var url = Url;
            Host.Post(() => { c?.OnPageStarted(this, url, null); c?.OnPageFinished(this, url); });
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public int TextZoom { get; set; } = 100;
        public CacheModes CacheMode { get; set; }
        public MixedContentHandling MixedContentMode { get; set; }
        public string DefaultTextEncodingName { get; set; }
        public void SetSupportZoom(bool support) { }
        public void SetAppCacheEnabled(bool flag) { }
        public void SetPluginState(int state) { }
    }

    public enum CacheModes { Default = -1, NoCache = 2 }
    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    public interface IWebResourceRequest { Android.Net.Uri Url { get; } }
    public interface IValueCallback { }
    public interface IDownloadListener { }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new();
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url).TrimStart('.').ToLower();
        /// <summary>
        /// Only these six entries are known and anything else gives null; Android's table covers
        /// many more types.
        /// </summary>
        public string GetMimeTypeFromExtension(string extension) => extension switch
        {
            "pdf" => "application/pdf", "png" => "image/png", "jpg" or "jpeg" => "image/jpeg", "gif" => "image/gif", "txt" => "text/plain", "html" => "text/html", _ => null
        };
        /// <summary>
        /// Gives the part after the slash, so "image/jpeg" yields "jpeg" and "text/plain" yields
        /// "plain", and an unknown type still yields its subtype; Android looks the type up in its
        /// table and gives null for an unknown one.
        /// </summary>
        public string GetExtensionFromMimeType(string mime) => mime?.Split('/').Last();
    }
}
