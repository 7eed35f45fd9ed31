/*
 * Shows receipt files as RecyclerView rows, each with a preview and its file name. Names ending in
 * ".pdf" get a fixed PDF icon, and any other name gets a scaled copy of its bitmap. The list lives
 * in a static field, so every adapter instance and every holder's click handler reads the same
 * list. UpdateList swaps that list and tells the RecyclerView to redraw. A row tap goes from the
 * holder's Click handler through OnClick to the ItemClick event, carrying the receipt at the
 * tapped position.
 */
using System.Collections.Generic;
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Activities;
using static Android.Graphics.Bitmap;
using Uri = Android.Net.Uri;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters;

public class ReceiptAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// Static, so a new adapter or an UpdateList call replaces the list seen by all instances and
    /// by the handlers in ReceiptAdapterViewHolder.
    /// </summary>
    public static List<ReceiptImage> receipts;

    public event EventHandler<ReceiptImage> ItemClick;

    public ReceiptAdapter(List<ReceiptImage> receiptsList)
    {
        receipts = receiptsList;
    }

    private void OnClick(ReceiptImage item)
    {
        ItemClick?.Invoke(this, item);
    }

    public void UpdateList(List<ReceiptImage> list)
    {
        receipts = list;
        NotifyDataSetChanged();
    }

    public override int ItemCount => receipts.Count;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ReceiptAdapterViewHolder view = holder as ReceiptAdapterViewHolder;

        ImageView receiptImage = (ImageView)view.ItemViewLayout.FindViewById(Resource.Id.receiptImage);

        TextView fileNameTextView = (TextView)view.ItemViewLayout.FindViewById(Resource.Id.receiptFileNameTextView);

        // The check ignores case, so "scan.PDF" also gets the icon. Any other name is treated as
        // an image, and its ReceiptFile bitmap must be present.
        if (!receipts[position].ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            // Scales to exactly 1024×768 whatever the source aspect ratio, without filtering. With
            // ScaleType.Center the bitmap is then drawn unscaled and centred, so a smaller view
            // crops it.
            receiptImage.SetImageBitmap(Bitmap.CreateScaledBitmap(receipts[position].ReceiptFile, 1024, 768, false));
            receiptImage.SetAdjustViewBounds(true);
            receiptImage.SetScaleType(ImageView.ScaleType.Center);
        }
        else
        {
            receiptImage.SetImageResource(Resource.Mipmap.PDFIcon);
            receiptImage.SetAdjustViewBounds(true);
            receiptImage.SetScaleType(ImageView.ScaleType.Center);
        }

        fileNameTextView.Text = receipts[position].ReceiptFileName;
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        LinearLayout itemView = (LinearLayout)LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemReceipt, parent, false);

        return new ReceiptAdapterViewHolder(itemView, OnClick, receipts);
    }
}

public class ReceiptAdapterViewHolder : RecyclerView.ViewHolder
{
    public LinearLayout ItemViewLayout { get; set; }

    public ReceiptAdapterViewHolder(LinearLayout view, Action<ReceiptImage> listener, List<ReceiptImage> receipts) : base(view)
    {
        ItemViewLayout = view;

        view.Click += (sender, e) =>
        {
            // Reads the static list at tap time by the current LayoutPosition, so a tap after
            // UpdateList reports the receipt from the new list.
            listener(ReceiptAdapter.receipts[LayoutPosition]);
        };
    }
}
