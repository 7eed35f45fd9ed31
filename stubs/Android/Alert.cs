// Stand-in for the part of Android's AlertController that both AlertDialog classes share: title, message,
// buttons (a button's own Click replaces the builder's handler, which otherwise runs and dismisses), items
// and a custom view. Also how a tap on an adapter row reaches the view that listens.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    internal sealed class Alert
    {
        readonly Context context;
        public readonly SortedDictionary<int, Button> Buttons = new();   // -3 neutral, -2 negative, -1 positive
        public string Title, Message;
        public View View;
        public bool Cancelable = true;
        public string[] Items;
        public IDialogInterface Dialog;
        public IDialogInterfaceOnDismissListener DismissListener;
        EventHandler<DialogClickEventArgs> itemHandler;

        public Alert(Context context) { this.context = context; }

        public Button Button(int which) => Buttons.TryGetValue(which, out var b) ? b : null;

        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) =>
            Buttons[which] = new Button(context) { Text = text, DefaultClick = () => { handler?.Invoke(Dialog, new DialogClickEventArgs(which)); Dialog.Dismiss(); } };

        public void SetButton(int which, string text, IDialogInterfaceOnClickListener listener) =>
            Buttons[which] = new Button(context) { Text = text, DefaultClick = () => { listener?.OnClick(Dialog, which); Dialog.Dismiss(); } };

        public void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { Items = items; itemHandler = handler; }

        public void ChooseItem(int index)
        {
            itemHandler?.Invoke(Dialog, new DialogClickEventArgs(index));
            Dialog.Dismiss();
        }

        public static string Name(int which) => which switch { -1 => "positive", -2 => "negative", _ => "neutral" };
    }

    internal static class Taps
    {
        /// <summary>A tap on a row goes to the row if it listens, else to the first view inside it that does.</summary>
        public static void ClickRow(View row)
        {
            var target = Flatten(row).FirstOrDefault(v => v.HasClick && v.IsShown) ?? row;
            target.PerformClick();
        }

        public static IEnumerable<View> Flatten(View v) => new[] { v }.Concat(v.Children.SelectMany(Flatten));
    }
}
