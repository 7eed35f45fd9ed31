/*
 * Lets the user gather receipt images and PDFs from the camera, the gallery or a file picker,
 * shows them in a two-column grid, and on Done writes them back to the local SQLite store. The
 * shared receipts list is loaded from the database in OnCreate. OnActivityResult and
 * OpenFilePicker append to it, an entry is removed when the viewer reports a deleted name, and the
 * whole list replaces the stored set on Done. Images are held as downsampled Bitmaps and PDFs as
 * raw bytes, and a ".pdf" file-name suffix decides which. Permission flags set asynchronously by
 * CheckPermissions gate the camera and gallery buttons. CaptureImage stores its target URI in
 * cameraImageUri, and the camera result handler reads it from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Database.Sqlite;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Dialog = Android.App.Dialog;
using Fragment = AndroidX.Fragment.App.Fragment;
using Stream = System.IO.Stream;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Uri = Android.Net.Uri;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Portrait-only, single-task screen. Camera, gallery and viewer results all return through
    /// OnActivityResult and are told apart by request code.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class SnapclaimReceiptActivity : AppCompatActivity
    {
        /// <summary>
        /// Used as the log tag when the permission checks throw. Only this class can set it.
        /// </summary>
        public String Tag { get; private set; }

        private Button cameraBtn, galleryBtn, fileBtn, doneBtn;
        private RecyclerView receiptsGrid;
        private ReceiptAdapter receiptAdapter;
        /// <summary>
        /// Working set of receipts shown in the grid and saved on Done. The file name acts as the
        /// key for duplicate checks and for removal after the viewer deletes an entry.
        /// </summary>
        private List<ReceiptImage> receipts;
        /// <summary>
        /// Target URI handed to the camera app. It is kept between CaptureImage and
        /// OnActivityResult so the result handler can read the photo or delete the pending entry.
        /// </summary>
        private Uri cameraImageUri = null;
        /// <summary>
        /// isSnapClaim selects which stored receipt set is loaded and replaced. Both permission
        /// flags start false and stay false until CheckPermissions finishes its awaits.
        /// </summary>
        private bool isSnapClaim, hasCameraPermission, hasMediaPermission;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Xamarin.Essentials needs this initialisation before Permissions and FilePicker
                // can be used from this activity.
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                SetContentView(Resource.Layout.snapclaimreceipt_layout);

                Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                if (SupportActionBar != null)
                {
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                }

                // Defaults to false when the starting intent carries no such extra.
                isSnapClaim = Intent.GetBooleanExtra("IsFromSnapClaimKey", false);

                // CheckPermissions is async void and is not awaited, so OnCreate keeps wiring
                // buttons while permission prompts may still be open. A tap before they finish
                // sees false flags and gets the permission dialog.
                CheckPermissions();

                cameraBtn = FindViewById<Button>(Resource.Id.cameraBtn);
                // The camera launches only when permission was granted. Otherwise an explanation
                // dialog appears instead of a silent failure.
                cameraBtn.Click += (sender, args) =>
                {
                    if(hasCameraPermission)
                    {
                        CaptureImage();
                    }
                    else
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_application_permissions), Resources.GetString(Resource.String.please_allow_camera));
                    }
                    
                };

                fileBtn = FindViewById<Button>(Resource.Id.fileBtn);
                // The PDF picker is not gated by either permission flag.
                fileBtn.Click += (sender, args) =>
                {
                    OpenFilePicker();
                };

                galleryBtn = FindViewById<Button>(Resource.Id.galleryBtn);
                galleryBtn.Click += (sender, args) =>
                {
                    if (hasMediaPermission)
                    {
                        OpenPhotoPicker();
                    }
                    else
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_application_permissions), Resources.GetString(Resource.String.please_allow_images));
                    }
                };

                receiptsGrid = FindViewById<RecyclerView>(Resource.Id.receiptsGrid);
                // Two columns per row.
                receiptsGrid.SetLayoutManager(new GridLayoutManager(this, 2));

                // Stored receipts are split by extension. PDFs keep their raw bytes in pdfFile,
                // and any other file is decoded into a Bitmap, so each entry has only one of the
                // two populated.
                receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(isSnapClaim)
                .Select(x => new ReceiptImage
                {
                    ReceiptFileName = x.ReceiptFileName,
                    ReceiptFile = x.ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? null : AndroidUtils.ConvertByteArrayToBitmap(x.ReceiptFile),
                    pdfFile = x.ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? x.ReceiptFile : null,
                })
                .ToList();
                receiptAdapter = new ReceiptAdapter(receipts);
                // Tapping a tile opens the viewer, which can report a deletion back to this
                // screen.
                receiptAdapter.ItemClick += OnReceiptItemClick;
                receiptsGrid.SetAdapter(receiptAdapter);

                doneBtn = FindViewById<Button>(Resource.Id.finishSnapclaimBtn);
                doneBtn.Click += (sender, args) =>
                {
                    // More than 30 entries blocks saving; exactly 30 is accepted.
                    if(receipts.Count() > 30)
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "You have exceeded the maximum number of files/images that can be attached to a claim. You can select up to 30 files.");
                    }
                    else
                    {
                        // Delete-then-insert replaces the stored set for this claim type with the
                        // in-memory list. Entries the user removed therefore vanish from the
                        // database too.
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);

                        List<LantaZa.Data.Database.Models.Receipt> dbReceipts = new List<LantaZa.Data.Database.Models.Receipt>();
                        foreach (ReceiptImage receiptImage in receipts)
                        {
                            // Non-PDF entries whose bitmap failed to decode (null) are skipped
                            // rather than saved.
                            if (!receiptImage.ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && receiptImage.ReceiptFile == null)
                            {
                                continue;
                            }
                            LantaZa.Data.Database.Models.Receipt receipt = new LantaZa.Data.Database.Models.Receipt();
                            receipt.ReceiptFileName = receiptImage.ReceiptFileName;
                            // Images are re-encoded as JPEG at quality 100, so the stored bytes
                            // are not the original file bytes. PDFs are stored unchanged.
                            receipt.ReceiptFile = receiptImage.ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? receiptImage.pdfFile : ConvertBitmapToByteArray(receiptImage.ReceiptFile, 100);
                            receipt.IsSnapClaim = isSnapClaim;
                            receipt.IsUploaded = false;
                            dbReceipts.Add(receipt);
                        }
                        SQLiteDBHelper.GetInstance.InsertReceipts(dbReceipts);
                        // Result.Ok tells the calling screen that the receipts were saved.
                        this.SetResult(Result.Ok);
                        Finish();
                    }

                };
                // Branding applies only when a positive customisation ID exists. Color.ParseColor
                // throws on a malformed colour string, and the catch below would log that.
                if(Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
                }


            }
            catch (Exception ex) {
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }
        }

        /// <summary>
        /// Tints all four buttons with the same iconColor.
        /// </summary>
        private void ApplyPageCustomization(String iconColor, String textLinkColor)
        {
            this.cameraBtn.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            this.galleryBtn.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            this.fileBtn.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            this.doneBtn.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up arrow behaves exactly like the back key.
            if(item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        private void OpenPhotoPicker()
        {
            try
            {
                Intent intent;
                // API 33 and above uses the system photo picker action. Older versions use
                // ACTION_PICK filtered to images. Both return under GALLERY_REQUEST_CODE.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
                {
                    intent = new Intent(MediaStore.ActionPickImages);

                }
                else
                {
                    intent = new Intent(Intent.ActionPick);
                    intent.SetType("image/*");
                }
                StartActivityForResult(intent, AndroidConstants.GALLERY_REQUEST_CODE);
            }
            catch (Exception ex)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "There is something wrong with your application, please contact your administrator.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }
        }

        private void CaptureImage()
        {
            try
            {
                // If no URI can be created, the camera simply is not launched.
                cameraImageUri = CreateImageUri();
                if (cameraImageUri != null)
                {
                    Intent intent = new Intent(MediaStore.ActionImageCapture);
                    intent.PutExtra(MediaStore.ExtraOutput, cameraImageUri);
                    // The grant flags let the external camera app write the photo into this URI.
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    StartActivityForResult(intent, AndroidConstants.CAMERA_REQUEST_CODE);
                }
            }
            catch (Exception ex)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "There is something wrong with your application, please contact your administrator.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }

        }

        private Uri CreateImageUri()
        {
            // Name pattern is IMG_yyyyMMdd_HHmmss.jpg, so two captures within the same second get
            // the same name.
            string fileName = $"IMG_{DateTime.Today.ToString("yyyyMMdd")}_{DateTime.Now.ToString("HHmmss")}.jpg";
            // On API 29 and above, a MediaStore row is inserted under Pictures/ on the primary
            // external volume. The camera writes into the returned content URI, and Insert can
            // return null.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
            {
                ContentValues values = new ContentValues();
                values.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, fileName);
                values.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "image/jpeg");
                values.Put(Android.Provider.MediaStore.IMediaColumns.RelativePath, "Pictures/");

                var collection = Android.Provider.MediaStore.Images.Media.GetContentUri(Android.Provider.MediaStore.VolumeExternalPrimary);
                var imageUri = ContentResolver.Insert(collection, values);

                return imageUri;
            }
            else
            {
                // Before API 29, the file path lives in the public Pictures directory and is
                // exposed through FileProvider with the package name as its authority. The media
                // scan broadcast is sent before the camera has written the file.
                var externalStoragePath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                var imageFile = new Java.IO.File(externalStoragePath, fileName);

                PerformMediaScan(imageFile);

                Android.Net.Uri contentUri = AndroidX.Core.Content.FileProvider.GetUriForFile(this, PackageName, imageFile);
                return contentUri;
            }
        }

        /// <summary>
        /// Dispatch by request code. The gallery and viewer branches need a non-null data intent.
        /// The camera branch does not, because the photo is written to cameraImageUri.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                if (requestCode == AndroidConstants.GALLERY_REQUEST_CODE && data != null)
                {
                    var alertDialog = AndroidUtils.GetProgressBar(this, "Loading..");
                    // A multi-select pick arrives as ClipData, while a single pick fills only
                    // Data. The single URI is wrapped into a one-item ClipData so one loop handles
                    // both.
                    ClipData clipData = data.ClipData;
                    if (clipData == null && data.Data != null)
                    {
                        clipData = ClipData.NewRawUri("", data.Data);
                    }
                    if (clipData != null)
                    {
                        alertDialog.Show();
                        int addedFileCount = 0;
                        int duplicateFileCount = 0;
                        for (int i = 0; i < clipData.ItemCount; i++)
                        {
                            Android.Net.Uri pickedFileUri = clipData.GetItemAt(i).Uri;
                            if (pickedFileUri != null)
                            {
                                var fileName = GetFileName(pickedFileUri);
                                // Duplicates are detected by display name only, so two different
                                // files with the same name count as duplicates.
                                if (!receipts.Any(x => x.ReceiptFileName == fileName))
                                {

                                    // ConvertImageUriToBitmap can return null. Such an entry is
                                    // still listed here but is dropped when saving.
                                    receipts.Add(
                                        new ReceiptImage
                                        {
                                            ReceiptFileName = fileName, 
                                            ReceiptFile = ConvertImageUriToBitmap(pickedFileUri), 
                                            pdfFile = null
                                        });
                                        addedFileCount++;
                                }
                                else
                                {
                                    duplicateFileCount++;
                                }
                            }
                        }
                        // Example: three picked, two new and one duplicate updates the grid and
                        // shows a toast. Zero new with duplicates shows a dialog. Zero new and no
                        // duplicates reports "Image not found". The progress dialog is dismissed
                        // on every path through this block.
                        if (addedFileCount > 0)
                        {
                            receiptAdapter.UpdateList(receipts);
                            AndroidUtils.DismissDialog(alertDialog);
                            if (duplicateFileCount > 0)
                            {
                                Toast.MakeText(this, "Duplicate image files found were not added.", ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            AndroidUtils.DismissDialog(alertDialog);
                            if (duplicateFileCount > 0)
                            {
                                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "Duplicate image files found were not added.");
                            }
                            else
                            {
                                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "Image not found");
                            }
                        }
                    }
                    else
                    {
                        // Reached when the result carried neither ClipData nor a Data URI.
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "Image not selected");
                    }
                }
                else if (requestCode == AndroidConstants.CAMERA_REQUEST_CODE)
                {
                    // On cancel or failure on API 29 and above, the pending MediaStore row created
                    // in CreateImageUri is deleted so no empty picture remains.
                    if (resultCode != Result.Ok && cameraImageUri != null && (int)Android.OS.Build.VERSION.SdkInt >= 29)
                    {
                        ContentResolver.Delete(cameraImageUri, null, null);
                    }
                    // The photo is added only when the camera reported OK and the file can
                    // actually be opened. This path does no duplicate-name check.
                    if (resultCode == Result.Ok && cameraImageUri != null && IsFileAvailable(cameraImageUri))
                    {
                        receipts.Add(new ReceiptImage { ReceiptFileName = GetFileName(cameraImageUri), ReceiptFile = ConvertImageUriToBitmap(cameraImageUri), pdfFile = null });
                        receiptAdapter.UpdateList(receipts);
                    }
                    else
                    {
                        // Any camera outcome other than a readable photo, including a user cancel,
                        // ends in this dialog.
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "Image not found");
                    }
                }

                else if (requestCode == AndroidConstants.VIEW_OR_DELETE_RECEIPT_IMAGE_REQUEST_CODE && data != null)
                {
                    // The viewer returns the name of the receipt it deleted.
                    string deletedFileName = data.GetStringExtra("DeletedReceiptImageKey");
                    // SingleOrDefault gives null when nothing matches and throws when several
                    // entries share the name. A throw lands in the catch below.
                    var receiptToRemove = receipts.SingleOrDefault(r => r.ReceiptFileName == deletedFileName);
                    if(receiptToRemove != null)
                    {
                        receipts.Remove(receiptToRemove);
                    }
                    // The grid refreshes even when nothing was removed.
                    receiptAdapter.UpdateList(receipts);
                }
            }
            catch (Exception ex)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "There is something wrong with your application, please contact your administrator.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }


        }

        /// <summary>
        /// Asks the media scanner to index the file's path. This is used only on the pre-API-29
        /// capture path.
        /// </summary>
        private void PerformMediaScan(Java.IO.File file)
        {
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            mediaScanIntent.SetData(Uri.FromFile(file));
            SendBroadcast(mediaScanIntent);
        }

        /// <summary>
        /// On API 29 and above, success means a content stream opens. Older versions resolve a real
        /// path and check File.Exists, and fall back to opening a stream when no path is found. Any
        /// exception yields false.
        /// </summary>
        private bool IsFileAvailable(Android.Net.Uri uri)
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    using (var inputStream = ContentResolver.OpenInputStream(uri))
                    {
                        return inputStream != null;
                    }
                }
                else
                {
                    var filePath = GetRealPathFromUri(uri);
                    if (filePath == null)
                    {
                        using (var inputStream = ContentResolver.OpenInputStream(uri))
                        {
                            return inputStream != null;
                        }
                    }
                    return System.IO.File.Exists(filePath);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("IsFileAvailable", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the Data column value for content URIs, or the path of a file URI. Returns null
        /// for other schemes, an empty cursor or a missing column.
        /// </summary>
        private string GetRealPathFromUri(Android.Net.Uri uri)
        {
            string filePath = null;

            if (uri.Scheme.Equals("content"))
            {
                string[] projection = { MediaStore.Images.Media.InterfaceConsts.Data };
                using (ICursor cursor = ContentResolver.Query(uri, projection, null, null, null))
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        int columnIndex = cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data);
                        if (columnIndex >= 0)
                        {
                            filePath = cursor.GetString(columnIndex);
                        }
                    }
                }
            }
            else if (uri.Scheme.Equals("file"))
            {
                filePath = uri.Path;
            }

            return filePath;
        }

        /// <summary>
        /// The viewer always receives the file name. Images also get JPEG bytes at quality 60,
        /// while PDFs pass only the name. Its answer comes back under
        /// VIEW_OR_DELETE_RECEIPT_IMAGE_REQUEST_CODE.
        /// </summary>
        private void OnReceiptItemClick(object sender, ReceiptImage e)
        {
            try
            {
                var viewImageIntent = new Intent(this, typeof(ViewImageActivity));
                viewImageIntent.PutExtra("SelectedImageFilenameForViewKey", e.ReceiptFileName);
                if (!e.ReceiptFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    viewImageIntent.PutExtra("SelectedImageBitmapForViewKey", ConvertBitmapToByteArray(e.ReceiptFile, 60));
                }
                StartActivityForResult(viewImageIntent, AndroidConstants.VIEW_OR_DELETE_RECEIPT_IMAGE_REQUEST_CODE);
            }
            catch (Exception ex)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "There is something wrong with your application, please contact your administrator.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }


        }

        /// <summary>
        /// async void runs detached from the button handler, so every failure must be caught here.
        /// Any exception, from the picker or from reading a file, is reported as "File not
        /// selected".
        /// </summary>
        private async void OpenFilePicker()
        {
            var options = new PickOptions
            {
                PickerTitle = "Please select a pdf file",
                FileTypes = FilePickerFileType.Pdf
            };
            try
            {
                var fileResults = await FilePicker.PickMultipleAsync(options);
                if (fileResults.Count() > 0)
                {
                    bool hasLargeFiles = false;
                    int addedFileCount = 0;
                    int duplicateFileCount = 0;
                    foreach (FileResult file in fileResults)
                    {
                        if (file != null)
                        {
                            // Same name-only duplicate rule as the gallery path, using the
                            // picker's file name.
                            if (!receipts.Any(x => x.ReceiptFileName == file.FileName))
                            {
                                // The whole file is read into memory before its size is checked.
                                var stream = await file.OpenReadAsync();
                                byte[] documentBytes = GetByteArrayFromStream(stream);
                                // Empty files and files at or above the byte limit are rejected
                                // and flagged as too large rather than added.
                                if (documentBytes.Length > 0 && documentBytes.Length < 25214400)
                                {
                                    receipts.Add(new ReceiptImage { ReceiptFileName = file.FileName, ReceiptFile = null, pdfFile = documentBytes });
                                    addedFileCount++;
                                }
                                else
                                {
                                    hasLargeFiles = true;
                                }
                            }
                            else
                            {
                                duplicateFileCount++;
                            }
                        }
                    }
                    // The size warning shows regardless of the other outcomes. When nothing was
                    // added only because of size, the later "File not found" message is
                    // suppressed.
                    if (hasLargeFiles)
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "One or more file(s) that you selected exceeded the maximum size limit of 25MB. Those file(s) were not added.");
                    }
                    if (addedFileCount > 0)
                    {
                        receiptAdapter.UpdateList(receipts);
                        if (duplicateFileCount > 0)
                        {
                            Toast.MakeText(this, "Duplicate file(s) found were not added.", ToastLength.Long).Show();

                        }
                    }
                    else
                    {
                        if (duplicateFileCount > 0)
                        {
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "Duplicate file(s) found were not added.");
                        }
                        else if (!hasLargeFiles)
                        {
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "File not found");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "File not selected.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
            }

        }
        /// <summary>
        /// Reads the DisplayName column from the content provider. Returns null for non-content
        /// schemes or an empty result.
        /// </summary>
        private string GetFileName(Android.Net.Uri uri)
        {
            string result = null;
            if (uri.Scheme.Equals("content"))
            {
                var cursor = ContentResolver.Query(uri, null, null, null, null);
                try
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        result = cursor.GetString(cursor.GetColumnIndex(MediaStore.IMediaColumns.DisplayName));
                    }
                }
                finally
                {
                    cursor.Close();
                }
            }
            return result;
        }

        private Bitmap ConvertImageUriToBitmap(Android.Net.Uri uri)
        {

            try
            {
                // A two-pass decode. The first pass, with InJustDecodeBounds, reads only the
                // dimensions without allocating pixels.
                Stream inputStream = ContentResolver.OpenInputStream(uri);
                BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeStream(inputStream, null, options);
                inputStream.Close();

                //Check the size of the image
                if (options.OutWidth == -1 || options.OutHeight == -1)
                {
                    return null;
                }
                // Bounds of 1024x768 set the target size for downsampling.
                options.InSampleSize = CalculateInSampleSize(options.OutWidth, options.OutHeight, 1024, 768);
                options.InJustDecodeBounds = false;

                // The stream is reopened because the first decode consumed it.
                inputStream = ContentResolver.OpenInputStream(uri);
                Bitmap receiptBitmap = BitmapFactory.DecodeStream(inputStream, null, options);
                inputStream.Close();
                return receiptBitmap;
            }
            catch (Exception ex)
            {

                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title_on_response_failure), "There is something wrong with your application, please contact your administrator.");
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.SnapclaimImageSelector);
                return null;
            }

        }

        /// <summary>
        /// If either side exceeds its bound, the factor is the shorter side divided by its bound,
        /// rounded. Example: 4000x3000 gives 3000/768 = 3.9, rounded to 4, decoding to about
        /// 1000x750. A 1030x300 image gives 0.39, rounded to 0, which BitmapFactory treats as 1.
        /// </summary>
        public int CalculateInSampleSize(int width, int height, int reqWidth, int reqHeight)
        {
            int sampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                if (width > height)
                {
                    sampleSize = (int)System.Math.Round((float)height / (float)reqHeight);
                }
                else
                {
                    sampleSize = (int)System.Math.Round((float)width / (float)reqWidth);
                }
            }
            return sampleSize;
        }

        /// <summary>
        /// Encodes as JPEG at the given quality. Callers pass 100 for saving and 60 for the viewer.
        /// </summary>
        private byte[] ConvertBitmapToByteArray(Bitmap bitmap, int quality)
        {

            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                return stream.ToArray();
            }


        }

        /// <summary>
        /// Copies the entire remaining stream into memory and returns its bytes.
        /// </summary>
        public static byte[] GetByteArrayFromStream(Stream input)
        {
            using (MemoryStream memory_stream = new MemoryStream())
            {
                input.CopyTo(memory_stream);
                return memory_stream.ToArray();
            }
        }
        /// <summary>
        /// Media permission is requested first and camera permission second, one after the other. A
        /// single warning appears if either is denied.
        /// </summary>
        private async void CheckPermissions()
        {
            try
            {
                hasMediaPermission = await CheckAndRequestReadMediaImagesPermission();
                hasCameraPermission = await CheckAndRequestCameraPermission();    

                if(!hasCameraPermission || !hasMediaPermission)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_application_permissions), Resources.GetString(Resource.String.warning_permissions_not_granted));
                }
            }
            catch(Exception ex)
            {
                Log.Error(Tag, ex.Message);
            }
        }

        /// <summary>
        /// Prompts only when not already granted, and returns true only on a final Granted status.
        /// </summary>
        public async Task<bool> CheckAndRequestCameraPermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }
            return status == PermissionStatus.Granted;
        }

        public async Task<bool> CheckAndRequestReadMediaImagesPermission()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
            {
                //using Android 13 (API 33) which doesn't require READ_EXTERNAL_STORAGE permission to read images.
                return true;
            }
            else
            {
                // Before API 33, reading gallery images requires storage read permission.
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.StorageRead>();
                }
                return status == PermissionStatus.Granted;
            }


        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding results to Essentials is what lets its pending RequestAsync calls
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }



    }
}
