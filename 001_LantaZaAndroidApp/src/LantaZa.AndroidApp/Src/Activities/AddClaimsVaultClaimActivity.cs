/*
 * Collects a new claim for the claims vault. It loads the logged-in participant's claimants, lets
 * the user pick service start and end dates, and takes the amount, provider, description and
 * notes. Receipt files are held in a local SQLite store. On submit the form is validated, then
 * each pending receipt is uploaded one at a time and its server file ID is written back locally.
 * Only when every upload succeeds are those IDs attached to the claim and the claim saved through
 * the claim repository. Leaving the page asks for confirmation, then removes uploaded files on the
 * server and clears the local receipts.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using OxyPlot;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Portrait-only. SingleTask keeps at most one instance of this screen in its task, so
    /// launching it again reuses the existing instance.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class AddClaimsVaultClaimActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag built from names, giving "***LantaZa.AddClaimsVaultClaimActivity***" in Android
        /// log output.
        /// </summary>
        private const string Tag = "***" + nameof(LantaZa) + "." + nameof(AddClaimsVaultClaimActivity) + "***";

        //Fields Declaration
        private TextView txtClaimTitle, txtServiceStartDate, txtServiceEndDate, txtAddedImageCount, txtClaimantTitle, txtServiceDatesTitles;
        /// <summary>
        /// Material input wrappers. Only their hint colour is changed, by ApplyPageCustomization.
        /// </summary>
        private Google.Android.Material.TextField.TextInputLayout amountLayout, providerLayout, descriptionLayout, notesLayout;
        private Spinner claimantSpinner;
        private EditText edtClaimAmount, edtProviderName, edtServiceDescription, edtNotes;
        private LinearLayout lytAddReceipt;
        private Button btnSubmit, btnCancel;
        private ImageView imgClaim, imgCameraIcon;
        private AlertDialog progressDialog;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached, so each repository
        /// call asks the container again.
        /// </summary>
        private IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();
        /// <summary>
        /// Filled by GetClaimPageDetails. The spinner adapter is built from this same list, so a
        /// spinner position indexes straight into it when the claim is built on submit.
        /// </summary>
        private List<ClaimantDTO> claimants;
        /// <summary>
        /// Default(DateTime) until the user picks a date. OnStartDateSet also copies the start into
        /// endDateTime while no end date has been chosen.
        /// </summary>
        private DateTime startDateTime;
        private DateTime endDateTime;
        /// <summary>
        /// These two flags decide whether choosing a start date also resets the end date, and
        /// whether the end picker gets a minimum date.
        /// </summary>
        private bool isStartDatePicked;
        private bool isEndDatePicked;

        /// <summary>
        /// Binds every view and hooks up the receipt, submit and cancel handlers. It then starts
        /// the asynchronous claimant load; the date pickers are only wired once that load
        /// completes.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_add_claims_vault_claim);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolBar);
            // Registers the toolbar as the action bar so the home/up arrow arrives in
            // OnOptionsItemSelected.
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }
            imgClaim = FindViewById<ImageView>(Resource.Id.imgClaim);
            txtClaimTitle = FindViewById<TextView>(Resource.Id.txtClaimTitle);
            imgCameraIcon = FindViewById<ImageView>(Resource.Id.imgCameraIcon);
            lytAddReceipt = FindViewById<LinearLayout>(Resource.Id.lytAddReceipt);
            lytAddReceipt.Click += AddReceiptClicked;         
            txtAddedImageCount = FindViewById<TextView>(Resource.Id.txtAddedImageCount);
            txtClaimantTitle = FindViewById<TextView>(Resource.Id.txtClaimantTitle);
            claimantSpinner = FindViewById<Spinner>(Resource.Id.claimantSpinner);
            txtServiceDatesTitles = FindViewById<TextView>(Resource.Id.txtServiceDatesTitles);
            txtServiceStartDate = FindViewById<TextView>(Resource.Id.txtServiceStartDate);
            txtServiceEndDate = FindViewById<TextView>(Resource.Id.txtServiceEndDate);
            // The end date stays disabled until a start date is chosen in OnStartDateSet.
            txtServiceEndDate.Enabled = false;
            amountLayout = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.amountLayout);
            edtClaimAmount = FindViewById<EditText>(Resource.Id.edtClaimAmount);
            providerLayout = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.providerLayout);
            edtProviderName = FindViewById<EditText>(Resource.Id.edtProviderName);
            descriptionLayout = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.descriptionLayout);
            edtServiceDescription = FindViewById<EditText>(Resource.Id.edtServiceDescription);
            notesLayout = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.notesLayout);
            edtNotes = FindViewById<EditText>(Resource.Id.edtNotes);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += SubmitButtonClicked;
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += CancelButtonClicked;

            // Branding colours are applied only when the login carries a customization record ID
            // above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // This is an async void call, so OnCreate returns before the claimants arrive.
            GetClaimPageDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.OrganizationID);
        }

        /// <summary>
        /// The toolbar up arrow goes through the same exit confirmation as the back key and the
        /// cancel button. Other menu items fall through to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Android.Resource.Id.Home:
                    ConfirmBeforeExit();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Both parameters must be colour strings that Color.ParseColor accepts. The icon colour
        /// tints icons, titles, hints and both buttons; textLinkColor is passed in but not used
        /// here.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgClaim.SetColorFilter(Color.ParseColor(iconColor));
            txtClaimTitle.SetTextColor(Color.ParseColor(iconColor));
            imgCameraIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtClaimantTitle.SetTextColor(Color.ParseColor(iconColor));
            txtServiceDatesTitles.SetTextColor(Color.ParseColor(iconColor));

            amountLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            providerLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            descriptionLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            notesLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            btnSubmit.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Shows a progress dialog while claimants are fetched. An empty or null result shows a
        /// message and stops, so the layout is never set up. With no network the method does
        /// nothing, leaving the spinner and date fields unwired. Any exception closes the dialog,
        /// is logged locally under this page's ID, and shows a generic error.
        /// </summary>
        private async void GetClaimPageDetails(long participantID, long organizationID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var claimantResult = await ClaimRepository.GetClaimantsAsync(participantID);

                    if (claimantResult == null || !claimantResult.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "No details to display");
                        return;
                    }

                    // Materialised once so the adapter and the submit code share a fixed,
                    // indexable list.
                    claimants = claimantResult.ToList();

                    // Dismissed before SetClaimPageLayout so the dialog is not left up while views
                    // are bound.
                    AndroidUtils.DismissDialog(progressDialog);

                    //Set the view
                    SetClaimPageLayout();
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AddClaimsVaultClaim);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Runs only after claimants load successfully. It fills the spinner, sets placeholder text
        /// on both date fields, attaches the picker handlers and shows how many receipts are
        /// already stored locally for a non-SnapClaim flow.
        /// </summary>
        private void SetClaimPageLayout()
        {
            ClaimantSpinnerAdapter claimantSpinnerAdapter = new ClaimantSpinnerAdapter(this, claimants);
            claimantSpinner.Adapter = claimantSpinnerAdapter;

            txtServiceStartDate.Text = "Start Date";
            txtServiceEndDate.Text = "End Date";

            //Getting today's date.
            DateTime dateTimeNow = DateTime.Now;

            //Start Date Clicked
            txtServiceStartDate.Click += (object sender, EventArgs args) =>
            {
                // DatePickerDialog takes a zero-based month while DateTime.Month is one-based,
                // hence the minus one; for example, March (3) opens the picker on month index 2.
                // The picker always opens on today, captured when the layout was set.
                DatePickerDialog date = new DatePickerDialog(this, OnStartDateSet, dateTimeNow.Year, dateTimeNow.Month - 1, dateTimeNow.Day);
                date.Show();
                return;
            };

            //End Date Clicked
            txtServiceEndDate.Click += (object sender, EventArgs args) =>
            {
                // The end picker also opens on today, not on the chosen start date.
                DatePickerDialog date = new DatePickerDialog(this, OnEndDateSet, dateTimeNow.Year, dateTimeNow.Month - 1, dateTimeNow.Day);
                if (isStartDatePicked)
                {
                    // DatePicker.MinDate wants milliseconds since the Unix epoch, so the start is
                    // turned into an offset from 1970-01-01; a start one day after the epoch gives
                    // 86,400,000. This stops the picker offering end dates before the chosen
                    // start.
                    date.DatePicker.MinDate = (long)(startDateTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
                }
                date.Show();
                return;
            };

            //Get local Receipts
            List<Receipt> receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(isSnapClaim: false);
            // The count covers all locally stored non-SnapClaim receipts, uploaded or not.
            txtAddedImageCount.Text = "You have added " + receipts.Count.ToString() + " file(s).";
        }

        /// <summary>
        /// The back key goes to the exit confirmation instead of closing the screen straight away.
        /// </summary>
        public override void OnBackPressed()
        {
            ConfirmBeforeExit();
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            ConfirmBeforeExit();
        }

        /// <summary>
        /// When the receipt screen started by AddReceiptClicked returns OK, the local store is read
        /// again so the displayed file count matches what was added there.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE && resultCode == Result.Ok)
            {
                List<Receipt> receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(isSnapClaim: false);
                txtAddedImageCount.Text = "You have added " + receipts.Count.ToString() + " file(s).";
            }
        }

        /// <summary>
        /// The first start date picked while no end date exists sets both dates to the same day and
        /// enables the end field; a single-day service therefore needs only one pick. Once an end
        /// date exists, a new start only updates the start and rechecks the order. If the start is
        /// later than the end, submit is disabled until a valid pair is chosen.
        /// </summary>
        private void OnStartDateSet(object sender, DatePickerDialog.DateSetEventArgs startDateEventArgs)
        {
            isStartDatePicked = true;
            if (!isEndDatePicked)
            {
                txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                startDateTime = startDateEventArgs.Date;
                endDateTime = startDateEventArgs.Date;
                txtServiceEndDate.Enabled = true;
            }
            else
            {
                txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                startDateTime = startDateEventArgs.Date;

                if (startDateTime > endDateTime)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Start Date cannot fall after End Date.");
                    btnSubmit.Enabled = false;
                }
                else
                {
                    btnSubmit.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Stores the end date and turns submit on or off using the same start-after-end check as
        /// OnStartDateSet. The picker's MinDate usually prevents an earlier end being chosen.
        /// </summary>
        private void OnEndDateSet(object sender, DatePickerDialog.DateSetEventArgs endDateEventArgs)
        {
            isEndDatePicked = true;
            txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateEventArgs.Date);
            endDateTime = endDateEventArgs.Date;
            if (startDateTime > endDateTime)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Start Date cannot fall after End Date.");
                btnSubmit.Enabled = false;
            }
            else
            {
                btnSubmit.Enabled = true;
            }
        }

        /// <summary>
        /// The false flag tells SnapclaimReceiptActivity this is not the SnapClaim flow, matching
        /// the isSnapClaim: false queries used here. The request code is what OnActivityResult
        /// checks to refresh the count.
        /// </summary>
        private void AddReceiptClicked(object sender, EventArgs e)
        {
            //Take the user to the Camera Screen
            Intent addReceiptIntent = new Intent(this, typeof(SnapclaimReceiptActivity));
            addReceiptIntent.PutExtra("IsFromSnapClaimKey", false);
            StartActivityForResult(addReceiptIntent, AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE);
        }

        /// <summary>
        /// Builds the claim only after validation passes. The amount is parsed with the invariant
        /// culture, the claimant is taken from the spinner position in the claimants list, and text
        /// fields are trimmed. The uploaded file IDs are filled in later by SubmitClaimReceipts.
        /// </summary>
        private void SubmitButtonClicked(object sender, EventArgs e)
        {
            if (ValidateClaimForm())
            {
                SaveClaimsVaultClaimDTO saveClaimsVaultClaim = new SaveClaimsVaultClaimDTO()
                {
                    Amount = Convert.ToDecimal(edtClaimAmount.Text, System.Globalization.CultureInfo.InvariantCulture),
                    ClaimantUserID = claimants[claimantSpinner.SelectedItemPosition].ClaimantUserID,
                    Note = edtNotes.Text.Trim(),
                    OrganizationID = Singleton.Instance.LoginDetails.OrganizationID,
                    ParticipantID = Singleton.Instance.LoginDetails.ParticipantID,
                    ProviderDescription = edtProviderName.Text.Trim(),
                    ServiceDescription = edtServiceDescription.Text.Trim(),
                    ServiceEndDate = endDateTime,
                    ServiceStartDate = startDateTime
                };
                SubmitClaimReceipts(saveClaimsVaultClaim);
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure, showing one message
        /// each time. The dates are judged by comparing the field text with string resources and
        /// then by their order. The amount passes when it parses to a value other than zero; empty
        /// or unparseable text becomes 0 and is rejected. The description must be non-blank after
        /// trimming; the provider and notes are optional.
        /// </summary>
        private bool ValidateClaimForm()
        {
            if (txtServiceStartDate.Text.Equals(Resources.GetString(Resource.String.enter_date)))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Please select a start date.");
                return false;
            }

            if (txtServiceEndDate.Text.Equals(Resources.GetString(Resource.String.select_end_date)))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Please select an end date.");
                return false;
            }

            if (startDateTime > endDateTime)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Start Date cannot fall after End Date.");
                return false;
            }

            decimal claimAmount = new decimal();
            decimal.TryParse(edtClaimAmount.Text.Trim(), out claimAmount);
            if (claimAmount == 0)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Please enter a valid amount.");
                return false;
            }

            if (edtServiceDescription.Text.Trim().Equals(string.Empty))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "Please enter a Description of Service.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads pending local receipts in sequence, awaiting each one, and counts the calls that
        /// return a positive file ID. The claim is sent only when that count equals the number of
        /// pending receipts. For example, three pending and two uploaded gives 3 ≠ 2, so the retry
        /// dialog appears. With no pending receipts, 0 equals 0 and the claim is sent straight
        /// away. Nothing happens when there is no network.
        /// </summary>
        private async void SubmitClaimReceipts(SaveClaimsVaultClaimDTO saveClaimsVaultClaim)
        {
            //Check for internet connection
            if (AndroidUtils.IsNetworkAvailable(this))
            {
                //Busy Indicator
                progressDialog = AndroidUtils.GetProgressBar(this, "Uploading receipts..");
                progressDialog.Show();
                long participantID = Singleton.Instance.LoginDetails.ParticipantID;
                long employerID = Singleton.Instance.LoginDetails.EmployerID;

                // Counts only uploads that returned an ID above zero; UploadZipLineFile returns 0
                // on any exception.
                int uploadedImageCount = 0;

                //Upload images one at a time
                List<Receipt> receiptsToUpload = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(isSnapClaim: false);

                foreach (var receipt in receiptsToUpload)
                {
                    long uploadResult = await UploadZipLineFile(receipt, participantID, employerID);
                    if (uploadResult > 0)
                    {
                        //Increment the counter
                        uploadedImageCount += 1;
                    }
                }

                //End the busy indicator
                AndroidUtils.DismissDialog(progressDialog);

                //Proceed to Claim
                if (receiptsToUpload.Count == uploadedImageCount)
                {
                    // IDs are read back from the local store after the uploads, so they include
                    // every receipt marked uploaded, including ones uploaded before a retry. A
                    // missing ID becomes 0.
                    List<long> uploadedZipLineFileIDs = SQLiteDBHelper.GetInstance.GetAllUploadedReceipts(isSnapClaim: false).Select(x => x.ClaimZipLineFileID ?? 0).ToList();
                    saveClaimsVaultClaim.UploadedZipLineFileIDs = uploadedZipLineFileIDs;
                    SubmitClaim(saveClaimsVaultClaim);
                }
                else
                {
                    //Upload Failed. Give the user the option to retry.
                    DisplayRetryDialog(this, "Upload Failed", "Some of the receipts that you selected were not uploaded. Do you want to retry?", saveClaimsVaultClaim);
                }
            }
        }

        /// <summary>
        /// Sends one receipt's name and contents to the repository. A positive result is the server
        /// file ID, which is saved against the local receipt so later reads of uploaded receipts
        /// can find it. Exceptions are logged and turned into 0, which the caller counts as a
        /// failed upload.
        /// </summary>
        private async Task<long> UploadZipLineFile(Receipt receipt, long participantID, long employerID)
        {
            long returnedFileId = 0;
            try
            {
                ReceiptDTO zipLineReceipt = new ReceiptDTO()
                {
                    ReceiptFileName = receipt.ReceiptFileName,
                    ReceiptFile = receipt.ReceiptFile
                };

                long result = await ClaimRepository.UploadZipLineFileAsync(participantID, employerID, zipLineReceipt);
                returnedFileId = result;

                if (result > 0)
                {
                    //Update the zipline id for this local file
                    SQLiteDBHelper.GetInstance.UpdateReceipt(result, receipt.ReceiptID);
                }

                return result;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AddClaimsVaultClaim);
                returnedFileId = 0;
                return returnedFileId;
            }
        }

        /// <summary>
        /// Saves the finished claim. A positive result counts as success: local receipts are
        /// cleared, the vault list is flagged to reload, and a success alert is shown. A result of
        /// zero or less shows a failure message and keeps the local receipts for another attempt.
        /// Exceptions are split by inner type, so API and web connection errors get a connectivity
        /// message while everything else gets a generic one.
        /// </summary>
        private async void SubmitClaim(SaveClaimsVaultClaimDTO saveClaimsVaultClaim)
        {
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    //Busy Indicator
                    progressDialog = AndroidUtils.GetProgressBar(this, "Adding claim to vault..");
                    progressDialog.Show();

                    //Save the claim
                    long newWaterMarkedImageFileId = await ClaimRepository.SaveClaimsVaultClaimAsync(saveClaimsVaultClaim);

                    if (newWaterMarkedImageFileId > 0)
                    {
                        AndroidUtils.DismissDialog(progressDialog);

                        //Clear the local image file list
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);

                        //Go back to claim's vault page
                        ClaimsVaultActivity.shouldReload = true;
                        AndroidUtils.DisplayAlert(this, Resources.GetString(Resource.String.txt_app_name), "Claim added to vault successfully.", true);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "There was a problem adding your claim to vault. Please try again later.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AddClaimsVaultClaim);

                if ((ex.InnerException is Android.Gms.Common.Apis.ApiException) ||
                    (ex.InnerException is System.Net.WebException))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.");
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "There was a problem adding your claim to vault. Please try again later.");
                }
            }
        }

        /// <summary>
        /// Asks the server to delete files already uploaded for a claim that is being abandoned.
        /// This is async void, so the caller does not wait for it, and failures are only logged.
        /// The list is cleared only when the server reports success.
        /// </summary>
        private async void DeleteOrphanedImages(List<long> uploadedZipLineFileIDs)
        {
            try
            {
                bool success = await ClaimRepository.DeleteZipLineFilesAsync(uploadedZipLineFileIDs);
                if (success)
                {
                    uploadedZipLineFileIDs.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AddClaimsVaultClaim);
            }
        }

        /// <summary>
        /// The retry button reruns SubmitClaimReceipts with the same claim, so the upload loop
        /// starts again from the local store's pending list. Cancel just closes the dialog and
        /// leaves the form and receipts as they are.
        /// </summary>
        public void DisplayRetryDialog(Context context, string title, string message, SaveClaimsVaultClaimDTO saveClaimsVaultClaim)
        {
            //Dialog
            var builder = new AlertDialog.Builder(context, Resource.Style.AlertDialogStyle);
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);
            // Null listeners are passed so the buttons exist. Their Click handlers are attached
            // after Show, since AlertDialog.GetButton only returns them once the dialog is shown;
            // these handlers therefore close the dialog themselves.
            builder.SetPositiveButton("Retry", (EventHandler<DialogClickEventArgs>)null);
            builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
            AlertDialog dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // Skips showing the dialog when the activity is already closing, since a window cannot
            // be attached to a finishing activity.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            //OK Button
            var dialogBtnOK = dialog.GetButton((int)DialogButtonType.Positive);
            dialogBtnOK.Click += (object sender, EventArgs args) =>
            {
                SubmitClaimReceipts(saveClaimsVaultClaim);

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                return;
            };

            //Cancel Button
            var dialogBtnCancel = dialog.GetButton((int)DialogButtonType.Negative);
            dialogBtnCancel.Click += (object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                return;
            };
        }

        /// <summary>
        /// Confirmation shown by the back key, the up arrow and the cancel button. Exit discards
        /// the claim: the server IDs of uploaded receipts are read first, before the local rows are
        /// deleted, and passed to DeleteOrphanedImages. The local non-SnapClaim receipts are then
        /// cleared and the activity finishes. Cancel only dismisses the dialog.
        /// </summary>
        public void ConfirmBeforeExit()
        {
            try
            {
                AlertDialog dialog;

                //Dialog
                var builder = new AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                builder.SetTitle("Alert");
                builder.SetMessage("Any data that you've entered will be lost. Are you sure you want to exit this page?");
                builder.SetPositiveButton("Exit", (EventHandler<DialogClickEventArgs>)null);
                builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
                dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(false);

                if (IsFinishing)
                {
                    return;
                }
                dialog.Show();

                //OK Button
                var dialogBtnOK = dialog.GetButton((int)DialogButtonType.Positive);
                dialogBtnOK.Click += (object sender, EventArgs args) =>
                {
                    List<long> uploadedZipLineFileIDs = SQLiteDBHelper.GetInstance.GetAllUploadedReceipts(isSnapClaim: false).Select(x => x.ClaimZipLineFileID ?? 0).ToList();
                    // Fire-and-forget: the screen closes without waiting for the server deletion
                    // to finish.
                    this.DeleteOrphanedImages(uploadedZipLineFileIDs);

                    //Clear the local image file list
                    SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim: false);

                    if (dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }
                    this.Finish();

                    return;
                };

                //Cancel Button
                var dialogBtnCancel = dialog.GetButton((int)DialogButtonType.Negative);
                dialogBtnCancel.Click += (object sender, EventArgs args) =>
                {
                    if (dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }

                    return;
                };
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AddClaimsVaultClaim);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// ClickableSpan subclass that forwards a click on spanned text to whatever Action is
        /// assigned to Click. Nothing happens when no action is set.
        /// </summary>
        private class MyClickableSpan : ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                if (Click != null)
                    Click(widget);
            }
        }
    }
}
