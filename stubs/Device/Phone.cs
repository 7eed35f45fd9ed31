// Stand-in for a phone, in process: a fresh device (empty activity stack, preferences, secure storage,
// dialogs, toasts) that starts the app's MainLauncher activity and runs the commands of DESIGN.md.
// The device program (Program.cs) and the tests use the same class.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace LantaZa.Device
{
    public class Phone
    {
        static readonly Assembly App = typeof(LantaZa.AndroidApp.Resource).Assembly;

        /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
        public TimeSpan IdleCap { get; set; } = TimeSpan.FromSeconds(20);

        public Phone()
        {
            Host.Reset(App);
        }

        /// <summary>Starts the MainLauncher activity, waits for idle and returns the screen print.</summary>
        public string Start()
        {
            var launcher = ActivityManager.MainLauncher(App);
            Host.Run(() => Application.Context.StartActivity(new Intent(Application.Context, launcher)));
            return Settle();
        }

        /// <summary>Runs one command of DESIGN.md, waits for idle and returns the screen print.</summary>
        public string Run(string command)
        {
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Screen();
            Host.Run(() => Execute(parts[0], parts.Skip(1).ToArray(), command.Trim()));
            return Settle();
        }

        /// <summary>The screen print, without running anything.</summary>
        public string Screen() => Host.Run(Printer.Print);

        string Settle()
        {
            Host.WaitIdle(IdleCap);
            return Screen();
        }

        static void Execute(string verb, string[] args, string line)
        {
            var activity = Host.Top;
            switch (verb)
            {
                case "screen":
                    return;
                case "tap":
                    Touch(activity);
                    Find(args).PerformClick();
                    return;
                case "type":
                    Touch(activity);
                    var field = Find(args) as TextView ?? throw new ArgumentException(args[0] + " is no text field");
                    field.RequestFocus();
                    // The whole text is set in one step, so a text watcher sees a single change;
                    // on a phone the keyboard enters it one character at a time and fires a change
                    // for each key.
                    field.Text = line.Split(' ', 3).Length > 2 ? line.Split(' ', 3)[2] : "";
                    return;
                case "check":
                    Touch(activity);
                    (Find(args) as CompoundButton ?? throw new ArgumentException(args[0] + " is no check box")).PerformClick();
                    return;
                case "pick":
                    Touch(activity);
                    Pick(Find(args), Number(args, 1));
                    return;
                case "item":
                    Touch(activity);
                    Item(Find(args), Number(args, 1), args.Length > 1 && args[1].Split(' ').Length > 1 ? args[1].Split(' ')[1] : null);
                    return;
                case "link":
                    Touch(activity);
                    var text = Find(args) as TextView;
                    var links = (text?.TextFormatted as Android.Text.SpannableString)?.Links.ToList() ?? new();
                    int n = args.Length > 1 ? Number(args, 1) : 0;
                    if (n >= links.Count) throw new ArgumentException(args[0] + " has " + links.Count + " links");
                    links[n].span.OnClick(text);
                    return;
                case "menu":
                    Touch(activity);
                    Menu(activity, args.Length > 0 ? args[0] : null);
                    return;
                case "button":
                    var alert = Printer.Dialogs().OfType<Dialog>().LastOrDefault(d => Printer.AlertOf(d) != null) ?? throw new ArgumentException("no dialog is showing");
                    int which = args.FirstOrDefault() switch { "positive" => -1, "negative" => -2, "neutral" => -3, _ => throw new ArgumentException("button positive|negative|neutral") };
                    (Printer.AlertOf(alert).Button(which) ?? throw new ArgumentException("the dialog has no " + args[0] + " button")).PerformClick();
                    return;
                case "date":
                    var picker = Printer.Dialogs().OfType<DatePickerDialog>().LastOrDefault() ?? throw new ArgumentException("no date picker is showing");
                    picker.Answer(DateTime.ParseExact(args[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    return;
                case "attach":
                    var path = System.IO.Path.GetFullPath(line.Split(' ', 2)[1]);
                    if (!System.IO.File.Exists(path)) throw new ArgumentException("no file " + path);
                    (Host.PendingAttach ?? throw new ArgumentException("nothing is waiting for a file"))(path);
                    return;
                case "finger":
                    (Host.PendingFinger ?? throw new ArgumentException("no fingerprint scan is waiting"))(args.FirstOrDefault() == "ok");
                    return;
                case "back":
                    Back(activity);
                    return;
                default:
                    throw new ArgumentException("unknown command " + verb);
            }
        }

        /// <summary>A touch reaches the activity first (OnUserInteraction, DispatchTouchEvent), as on a phone.</summary>
        static void Touch(Activity activity)
        {
            // These two events carry no position and stop at the activity; on a phone the window
            // routes a tap to the view under the finger, while here the command then acts on the
            // found view directly, for example through PerformClick.
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down));
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up));
        }

        static int Number(string[] args, int index) =>
            args.Length > index && int.TryParse(args[index].Split(' ')[0], out var n) ? n : throw new ArgumentException("a number is missing");

        /// <summary>The shown view with that id name: in the newest dialog first, then on the activity.</summary>
        static View Find(string[] args)
        {
            if (args.Length == 0) throw new ArgumentException("an id is missing");
            var name = args[0];
            // A field tapped in a list row has the focus: typing goes there, not to the first row's field of that id.
            if (Host.Top?.Focused is View focused && focused.Id != -1 && Res.Name(focused.Id) == name && Printer.Shown(focused)) return focused;
            var roots = Printer.Dialogs().Select(Printer.ContentOf).Reverse().Append(Host.Top?.Content).Where(r => r != null);
            var view = roots.SelectMany(Taps.Flatten).FirstOrDefault(v => v.Id != -1 && Res.Name(v.Id) == name && Printer.Shown(v));
            return view ?? throw new ArgumentException("no view " + name + " on the screen");
        }

        static void Pick(View view, int n)
        {
            switch (view)
            {
                case Spinner spinner: spinner.Pick(n); break;
                case AutoCompleteTextView field: field.Choose(n); break;
                case Google.Android.Material.Tabs.TabLayout tabs: (tabs.GetTabAt(n) ?? throw new ArgumentException("no tab " + n)).Select(); break;
                case AndroidX.ViewPager2.Widget.ViewPager2 pager: pager.SetCurrentItem(n, true); break;
                default: throw new ArgumentException("pick needs a spinner, a drop-down field, tabs or pages");
            }
        }

        static void Item(View view, int n, string child)
        {
            var rows = view switch
            {
                AndroidX.RecyclerView.Widget.RecyclerView rv => rv.Rows,
                AdapterView av => av.GetRows(),
                _ => throw new ArgumentException("item needs a list")
            };
            if (n < 0 || n >= rows.Count) throw new ArgumentException("the list has " + rows.Count + " rows");
            if (child != null)
            {
                var target = Taps.Flatten(rows[n]).FirstOrDefault(v => v.Id != -1 && Res.Name(v.Id) == child) ?? throw new ArgumentException("no " + child + " in row " + n);
                if (target is EditText) target.RequestFocus();   // a tap on a text field focuses it, as on a phone
                target.PerformClick();
            }
            else if (view is AdapterView adapterView)
                adapterView.ClickRow(n);
            else
                Taps.ClickRow(rows[n]);
        }

        static void Menu(Activity activity, string id)
        {
            var popup = Printer.Dialogs().OfType<PopupMenu>().LastOrDefault();
            var drawer = activity?.Content == null ? null : Taps.Flatten(activity.Content).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault();
            var toolbar = activity?.Content == null ? null : Taps.Flatten(activity.Content).OfType<AndroidX.AppCompat.Widget.Toolbar>().FirstOrDefault(Printer.Shown);
            if (id == null || id == "home")
            {
                if (id == null && toolbar != null && toolbar.PressNavigation()) return;
                if (!activity.CallOptionsItemSelectedHome()) throw new ArgumentException("nothing answers the menu button");
                return;
            }
            int itemId = Res.Id("Id", id);
            if (popup != null && popup.Menu.FindItem(itemId) is IMenuItem popupItem) { popup.Choose(popupItem); return; }
            var nav = drawer?.Drawer as Google.Android.Material.Navigation.NavigationView;
            if (nav?.Menu.FindItem(itemId) is IMenuItem navItem && navItem.IsVisible) { nav.Choose(navItem); return; }
            if (activity.OptionsMenu?.FindItem(itemId) is IMenuItem optionItem && optionItem.IsVisible) { activity.CallOptionsItemSelected(optionItem); return; }
            throw new ArgumentException("no menu item " + id + " to choose");
        }

        static void Back(Activity activity)
        {
            var top = Printer.Dialogs().LastOrDefault();
            switch (top)
            {
                case PopupMenu popup: popup.Dismiss(); return;
                case Dialog dialog: if (dialog.Cancelable) dialog.Cancel(); return;
            }
            if (Host.PendingAttach != null) { Host.PendingAttach(null); return; }
            // OnBackPressed is called directly; on a phone the back key first passes through
            // DispatchKeyEvent, which also calls OnUserInteraction, and then OnKeyDown and
            // OnKeyUp, none of which run here.
            activity?.OnBackPressed();
        }
    }
}
