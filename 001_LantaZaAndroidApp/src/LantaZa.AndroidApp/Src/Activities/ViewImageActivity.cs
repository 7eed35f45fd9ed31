/*
 * Shows one receipt chosen on an earlier screen and lets the user ask to delete it, reporting the
 * outcome through the activity result. OnCreate reads the file name from the launching intent. For
 * non-PDF files it also reads the image bytes; a ".pdf" name shows a fixed PDF icon instead. The
 * delete icon opens a Yes/No dialog whose Yes button returns Result.Ok with the file name. Back
 * and up return Canceled, and No only closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using LantaZa.AndroidApp.Src.Utilities;
using System;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class ViewImageActivity : AppCompatActivity
    {
        ImageView imgDelete, imgSelectedImage;
        TextView txtFileName;
        /// <summary>
        /// Decoded once in OnCreate from the intent bytes and left null for PDF files.
        /// </summary>
        Bitmap selectedReceiptBitmap;
        /// <summary>
        /// Echoed back under DeletedReceiptImageKey when the user confirms a delete.
        /// </summary>
        string selectedFileName;

        const string Tag = "***LantaZa.ViewImageActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_view_image);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgDelete = FindViewById<ImageView>(Resource.Id.img_delete);
            imgSelectedImage = FindViewById<ImageView>(Resource.Id.img_selected);
            txtFileName = FindViewById<TextView>(Resource.Id.txt_file_name);
            imgDelete.Click += OnDeleteButtonClicked;
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                imgDelete.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            try
            {
                selectedFileName = Intent.GetStringExtra("SelectedImageFilenameForViewKey");
                txtFileName.Text = selectedFileName;
                // The comparison is case-insensitive, so "Scan.PDF" also counts as a PDF. If the
                // name extra is absent this call throws, and the catch below only logs it.
                if (selectedFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    imgSelectedImage.SetImageResource(Resource.Drawable.icon_pdf_viewer);
                }
                else
                {
                    var bitmapAsByteArray = Intent.GetByteArrayExtra("SelectedImageBitmapForViewKey");
                    // DecodeByteArray reads the whole array from offset 0. Bytes that are not a
                    // decodable image give null, and the ImageView then shows nothing.
                    selectedReceiptBitmap = BitmapFactory.DecodeByteArray(bitmapAsByteArray, 0, bitmapAsByteArray.Length);
                    imgSelectedImage.SetImageBitmap(selectedReceiptBitmap);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
            }
        }

        private void OnDeleteButtonClicked(object sender, EventArgs e)
        {
            DisplayCustomDialog(this,
                Resources.GetString(Resource.String.confirm_delete_file_title),
                Resources.GetString(Resource.String.confirm_delete_file_message));  
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up and back both report Canceled, so the result carries no file name and no
                    // delete request.
                    SetResult(Result.Canceled);
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Overridden so that the system back button also sets Canceled explicitly before
        /// finishing.
        /// </summary>
        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// Builds the delete confirmation. An empty title is left off rather than set. The Yes and
        /// No buttons get null listeners here, so their handlers can be attached to the button
        /// views once the dialog exists.
        /// </summary>
        public void DisplayCustomDialog(Context context, string title, string message)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context, Resource.Style.DialogTheme);
            if (!title.Equals(string.Empty))
                builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton("Yes", (EventHandler<DialogClickEventArgs>)null);
            builder.SetNegativeButton("No", (EventHandler<DialogClickEventArgs>)null);

            // Create the Dialog here
            Android.App.AlertDialog dialog = builder.Create();

            //Cancellable = false
            dialog.SetCanceledOnTouchOutside(false);

            //Prevent Window Leaks
            if (!((Activity)context).IsFinishing)
            {
                //Show Dialog
                dialog.Show();
            }

            // GetButton returns the buttons only after the dialog has been shown, which is why the
            // handlers are wired here rather than on the builder. Subscribing to Click replaces
            // the dialog's own button listener, so each handler dismisses the dialog itself.
            var btnPositive = dialog.GetButton((int)DialogButtonType.Positive);
            btnPositive.Click += (object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                // Yes hands the file name back with Result.Ok and closes this screen; this
                // activity deletes nothing itself.
                Intent intent = new Intent();
                intent.PutExtra("DeletedReceiptImageKey", selectedFileName);
                SetResult(Result.Ok, intent);
                Finish();
            };

            var btnNegative = dialog.GetButton((int)DialogButtonType.Negative);
            // No only closes the dialog and keeps the receipt on screen.
            btnNegative.Click += (object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };

            //Apply Page Customization
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Both button labels take the login's icon colour when a customization element is
                // set.
                btnPositive.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                btnNegative.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }
    }
}
