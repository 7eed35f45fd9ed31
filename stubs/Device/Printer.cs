// Stand-in for what a person sees on the phone: the screen print of DESIGN.md (activity, dialogs, toasts,
// outside intents, then every shown view indented by depth, list rows under their list).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Widget;
using StandIn;

namespace LantaZa.Device
{
    internal static class Printer
    {
        public static IEnumerable<object> Dialogs() => Host.Dialogs.Where(d => d switch
        {
            Dialog dialog => dialog.Owner == null || dialog.Owner == Host.Top,
            PopupMenu popup => popup.Context == Host.Top,
            _ => true
        }).ToList();

        public static Alert AlertOf(object dialog) => dialog switch
        {
            Android.App.AlertDialog a => a.Alert,
            AndroidX.AppCompat.App.AlertDialog b => b.Alert,
            _ => null
        };

        public static View ContentOf(object dialog) => (dialog as Dialog)?.Content;

        public static bool Shown(View view)
        {
            for (var v = view; v != null; v = v.ParentGroup)
            {
                // Unlike Android's View.isShown, which gives false once the parent chain ends
                // without reaching a window, a view whose chain of ParentGroup ends here counts as
                // shown if every view on the way is visible.
                if (v.Visibility != ViewStates.Visible) return false;
                if (v.ParentGroup != null && !v.ParentGroup.ShownChildren.Contains(v)) return false;
            }
            return true;
        }

        public static string Print()
        {
            var s = new StringBuilder();
            var activity = Host.Top;
            s.AppendLine(activity == null ? "(no activity: the app is closed)" : activity.GetType().Name + (activity.Title is string t && t.Length > 0 ? " \"" + t + "\"" : ""));
            foreach (var dialog in Dialogs())
                Dialog(s, dialog);
            foreach (var toast in Host.Toasts) s.AppendLine("toast \"" + toast + "\"");
            foreach (var opened in Host.Opened) s.AppendLine(opened);
            // Each toast is printed once and then dropped, so a second print right after shows
            // none; on a phone a toast stays on the screen for its short or long duration whatever
            // happens in between.
            Host.Toasts.Clear();
            Host.Opened.Clear();
            if (Host.PendingAttach != null) s.AppendLine("waiting for a file (attach PATH)");
            if (Host.PendingFinger != null) s.AppendLine("waiting for a finger (finger ok|bad)");
            if (activity?.OptionsMenu != null)
                s.AppendLine("options menu: " + string.Join(", ", Items(activity.OptionsMenu)));
            if (activity?.Content != null) View(s, activity.Content, 0);
            return s.ToString().TrimEnd();
        }

        static IEnumerable<string> Items(IMenu menu) =>
            Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(i => i.IsVisible).Select(i => Res.Name(i.ItemId) + " \"" + i.TitleFormatted + "\"" + (i.IsChecked ? " [x]" : ""));

        static void Dialog(StringBuilder s, object dialog)
        {
            switch (dialog)
            {
                case PopupMenu popup:
                    s.AppendLine("popup menu: " + string.Join(", ", Items(popup.Menu)));
                    return;
                case DatePickerDialog picker:
                    s.AppendLine("date picker " + picker.DatePicker.DateTime.ToString("yyyy-MM-dd") + " (date YYYY-MM-DD)");
                    return;
            }
            var alert = AlertOf(dialog);
            var line = new StringBuilder("dialog");
            var title = alert?.Title ?? (dialog as Dialog)?.TitleText;
            if (!string.IsNullOrEmpty(title)) line.Append(" \"" + title + "\"");
            if (!string.IsNullOrEmpty(alert?.Message)) line.Append(" \"" + alert.Message + "\"");
            foreach (var (which, button) in alert?.Buttons ?? new SortedDictionary<int, Button>())
                line.Append(" [" + StandIn.Alert.Name(which) + " " + button.Text + "]");
            s.AppendLine(line.ToString());
            if (alert?.Items != null)
                for (int i = 0; i < alert.Items.Length; i++) s.AppendLine("  " + i + ": " + alert.Items[i]);
            if (ContentOf(dialog) is View content) View(s, content, 1);
        }

        static void View(StringBuilder s, View view, int depth, string prefix = "")
        {
            if (view.Visibility != ViewStates.Visible) return;
            s.Append(new string(' ', depth * 2)).Append(prefix).AppendLine(Describe(view));
            switch (view)
            {
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    Rows(s, rv.Rows, depth);
                    break;
                case Spinner:
                    break;
                case AdapterView av:
                    Rows(s, av.GetRows(), depth);
                    break;
                case Google.Android.Material.Navigation.NavigationView nav:
                    foreach (var child in nav.ShownChildren) View(s, child, depth + 1);
                    foreach (var item in Items(nav.Menu)) s.Append(new string(' ', depth * 2 + 2)).AppendLine("item " + item);
                    break;
                case OxyPlot.Xamarin.Android.PlotView plot:
                    foreach (var series in plot.Model?.Series ?? Enumerable.Empty<OxyPlot.Series.Series>())
                        if (series is OxyPlot.Series.PieSeries pie)
                            foreach (var slice in pie.Slices) s.Append(new string(' ', depth * 2 + 2)).AppendLine("slice \"" + slice.Label + "\" " + slice.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        else
                            s.Append(new string(' ', depth * 2 + 2)).AppendLine(series.GetType().Name + " \"" + series.Title + "\"");
                    break;
                default:
                    foreach (var child in view.ShownChildren.ToList()) View(s, child, depth + 1);
                    break;
            }
        }

        static void Rows(StringBuilder s, List<View> rows, int depth)
        {
            for (int i = 0; i < rows.Count; i++) View(s, rows[i], depth + 1, "[" + i + "] ");
        }

        static string Describe(View view)
        {
            var s = new StringBuilder(view.GetType().Name);
            if (view.Id != -1 && Res.Name(view.Id) is string id) s.Append(' ').Append(id);
            switch (view)
            {
                case CompoundButton check:
                    s.Append(check.Checked ? " [x]" : " [ ]");
                    if (check.Text.Length > 0) s.Append(" \"" + check.Text + "\"");
                    break;
                case EditText edit:
                    bool password = edit.TransformationMethod is Android.Text.Method.PasswordTransformationMethod
                        || (edit.InputType & Android.Text.InputTypes.TextVariationVisiblePassword) == Android.Text.InputTypes.TextVariationPassword;
                    s.Append(" \"" + (password ? new string('•', edit.Text.Length) : edit.Text) + "\"");
                    if (edit.Text.Length == 0 && !string.IsNullOrEmpty(edit.Hint)) s.Append(" (" + edit.Hint + ")");
                    break;
                case TextView text:
                    s.Append(" \"" + text.Text + "\"");
                    if (text.TextFormatted is Android.Text.SpannableString spans && spans.Links.Any())
                        s.Append(" links: " + string.Join(", ", spans.Links.Select(l => "\"" + l.text + "\"")));
                    break;
                case ImageView image when (image.Drawable ?? image.Background)?.Name != null:
                    s.Append(" (" + (image.Drawable ?? image.Background).Name + ")");
                    break;
                case ImageView image when image.Drawable is Android.Graphics.Drawables.BitmapDrawable { Bitmap: not null } bitmap:
                    s.Append(" (image " + bitmap.Bitmap.Width + "x" + bitmap.Bitmap.Height + ")");
                    break;
                case Spinner spinner:
                    var selected = spinner.SelectedItemPosition;
                    var label = selected < 0 ? "" : string.Join(" ", Taps.Flatten(spinner.Adapter.GetView(selected, null, spinner)).OfType<TextView>().Select(t => t.Text).Where(t => t.Length > 0));
                    s.Append(" \"" + label + "\" (" + (selected + 1) + " of " + spinner.Count + ")");
                    break;
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    s.Append(" " + rv.Rows.Count + " rows");
                    break;
                case AdapterView list:
                    s.Append(" " + list.GetRows().Count + " rows");
                    break;
                case Android.Webkit.WebView web:
                    s.Append(" " + (web.Html == null ? web.Url : "\"" + Regex.Replace(Regex.Replace(web.Html, "<[^>]+>", " "), @"\s+", " ").Trim() + "\""));
                    break;
                case Google.Android.Material.Tabs.TabLayout tabs:
                    s.Append(" " + string.Join(" ", tabs.Tabs.Select(t => t.IsSelected ? "[" + t.Text + "]" : "\"" + t.Text + "\"")));
                    break;
                case AndroidX.AppCompat.Widget.Toolbar toolbar when !string.IsNullOrEmpty(toolbar.Title):
                    s.Append(" \"" + toolbar.Title + "\"");
                    break;
                case Google.Android.Material.TextField.TextInputLayout layout when !string.IsNullOrEmpty(layout.Error):
                    s.Append(" error \"" + layout.Error + "\"");
                    break;
            }
            if (view is TextView { Error: not null } withError) s.Append(" error \"" + withError.Error + "\"");
            if (!view.Enabled) s.Append(" (disabled)");
            return s.ToString();
        }
    }
}
