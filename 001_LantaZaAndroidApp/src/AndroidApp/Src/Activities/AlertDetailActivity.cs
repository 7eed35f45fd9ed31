/*
 * Shows the details of one alert, which arrives as JSON in the intent extra "SelectedAlertItem".
 * OnCreate picks a layout by alert type and fills it. Ineligible-expense and receipt-request
 * alerts share one layout, debit-card alerts use a second and message alerts use a third. If the
 * alert was not yet acknowledged, it sets static reload flags on the home and alerts screens, and
 * it sends an acknowledgement for every type except ineligible expenses. The action button either
 * opens the repayment screen or opens receipt capture for a result. A successful result uploads
 * every locally stored receipt to the alert's claim.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using System;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using Xamarin.Essentials;
using LantaZa.Data.Interfaces;
using LantaZa.Data;
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Views;
using static LantaZa.Business.AppConstants.AppEnums;
using System.Collections.Generic;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using Android.Graphics;
using System.Linq;
using Android.Content.Res;
using static LantaZa.Business.Utilities.AppUtils;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop means a launch while this screen is already on top of the task reuses it instead
    /// of stacking a second copy.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlertDetailActivity : AppCompatActivity
    {
        private ImageView imgAlertsIcon;
        /// <summary>
        /// Which of these views get looked up depends on the layout chosen in OnCreate, so views
        /// that belong to another alert type's layout stay null.
        /// </summary>
        private TextView txtPageTitle, txtAlertDetailTypeTitle, txtLine1, txtLine2, txtLine3, txtLine4;
        private Button btnAction;

        // for decline and claim tape
        private TextView txtProviderOrMerchantValue, txtDateValue, txtAmountValue, txtStatusValue, txtReasonForDeclineValue;

        //for message tape
        LinearLayout lytWebView, lytNonHtml;
        /// <summary>
        /// Set only for AlertMessage alerts; the other layouts never look it up.
        /// </summary>
        WebView webViewContent;

        /// <summary>
        /// Deserialized once in OnCreate; every UI setter, the acknowledgement, the action button
        /// and the upload read their IDs and text from it.
        /// </summary>
        private AlertDTO selectedAlertItem;

        private const string Tag = "***LantaZa.AlertDetailActivity***";
        /// <summary>
        /// Matched in OnActivityResult to recognise the result coming back from the receipt capture
        /// screen.
        /// </summary>
        private const int ReceiptActivityRequestCode = 6005;
        /// <summary>
        /// Shared by AcknowledgeAlert and UploadAsync; each assigns a new dialog before showing it.
        /// </summary>
        private Android.App.AlertDialog progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            selectedAlertItem = JsonConvert.DeserializeObject<AlertDTO>(Intent.GetStringExtra("SelectedAlertItem"));

            // The views looked up in each branch must exist in that branch's layout, so each
            // branch finds only its own views before calling its setter.
            if (selectedAlertItem.AlertType == MobileAlertType.IneligibleExpense || 
                selectedAlertItem.AlertType == MobileAlertType.RequestReceipt)
            {
                SetContentView(Resource.Layout.AlertDetailPage1Layout);

                txtLine1 = FindViewById<TextView>(Resource.Id.txtLine1);
                txtLine2 = FindViewById<TextView>(Resource.Id.txtLine2);
                txtLine3 = FindViewById<TextView>(Resource.Id.txtLine3);
                btnAction = FindViewById<Button>(Resource.Id.btnAction);
                // Only this layout has an action button, so the click handler is attached only
                // here.
                btnAction.Click += ActionButtonOnClick;
                txtAlertDetailTypeTitle = FindViewById<TextView>(Resource.Id.txtAlertDetailTypeTitle);

                SetActionPageUI();
            }
            else if (selectedAlertItem.AlertType == MobileAlertType.DebitCardAlert)
            {
                SetContentView(Resource.Layout.AlertDetailPage3Layout);
                txtAlertDetailTypeTitle = FindViewById<TextView>(Resource.Id.txtAlertDetailTypeTitle);
                txtProviderOrMerchantValue = FindViewById<TextView>(Resource.Id.txtProviderOrMerchantValue);
                txtDateValue = FindViewById<TextView>(Resource.Id.txtDateValue);
                txtAmountValue = FindViewById<TextView>(Resource.Id.txtAmountValue);
                txtStatusValue = FindViewById<TextView>(Resource.Id.txtStatusValue);
                txtReasonForDeclineValue = FindViewById<TextView>(Resource.Id.txtReasonForDeclineValue);

                SetDebitCardAlertUI();
            }
            else if (selectedAlertItem.AlertType == MobileAlertType.AlertMessage)
            {
                SetContentView(Resource.Layout.AlertDetailMessage);
                txtAlertDetailTypeTitle = FindViewById<TextView>(Resource.Id.txtAlertDetailTypeTitle);
                lytWebView = FindViewById<LinearLayout>(Resource.Id.lytWebView);
                webViewContent = FindViewById<WebView>(Resource.Id.webViewContent);

                SetAlertMessage();
            }

            // The toolbar is looked up after a layout is set because FindViewById searches the
            // current content view.
            AndroidX.AppCompat.Widget.Toolbar toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolBar);

            //Create Action bar with back button
            SetSupportActionBar(toolBar);
            if (SupportActionBar != null)
            {
                // Shows the up arrow; pressing it arrives in OnOptionsItemSelected as
                // Android.Resource.Id.Home.
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Icon and title are looked up after the branches and before ApplyPageCustomization,
            // which recolours them.
            imgAlertsIcon = FindViewById<ImageView>(Resource.Id.imgAlertsIcon);
            txtPageTitle = FindViewById<TextView>(Resource.Id.txtPageTitle);

            //page customizations
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);

            // The reload flags are set even for ineligible expenses; only the server
            // acknowledgement below is skipped for that type.
            if (!selectedAlertItem.IsAcknowledged)
            {
                //For when we navigate back to alert list/home, we can see that some of them are acknowledged now
                HomeActivity.isBackFromAlertsPage = true;
                AlertsActivity.shouldReload = true;

                if (selectedAlertItem.AlertType != MobileAlertType.IneligibleExpense)
                {
                    // AcknowledgeAlert is async void, so OnCreate returns without waiting for the
                    // network call.
                    AcknowledgeAlert(Singleton.Instance.LoginDetails.UserID);
                }
            }
        }

        /// <summary>
        /// iconColor must be a string Color.ParseColor accepts. The button is tinted only for the
        /// two types whose layout has btnAction, since it is null otherwise.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgAlertsIcon.SetColorFilter(Color.ParseColor($"{iconColor}"));
            txtPageTitle.SetTextColor(Color.ParseColor($"{iconColor}"));

            if (selectedAlertItem.AlertType == MobileAlertType.IneligibleExpense ||
                selectedAlertItem.AlertType == MobileAlertType.RequestReceipt)
            {
                btnAction.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor($"{iconColor}"));
            }
        }

        /// <summary>
        /// Builds a one-item list for the repository, taking the alert ID from a different field
        /// for each type. A message uses MessageID, a receipt request uses ClaimDetailID, an
        /// ineligible expense uses ClaimProcessID and a debit-card alert uses DebitCardAlertID.
        /// When offline it returns without showing the dialog or any message. Success only
        /// dismisses the dialog, while a false response or an exception shows an error dialog.
        /// </summary>
        private async void AcknowledgeAlert(long userID)
        {
            List<SaveAlertAcknowledgementDTO> alertAcknowledgementsList = new List<SaveAlertAcknowledgementDTO>();
            var alertAcknowledgement = new SaveAlertAcknowledgementDTO();
            alertAcknowledgement.AlertType = selectedAlertItem.AlertType;

            if (selectedAlertItem.AlertType == MobileAlertType.AlertMessage)
                alertAcknowledgement.AlertID = selectedAlertItem.MessageID;

            if (selectedAlertItem.AlertType == MobileAlertType.RequestReceipt)
                alertAcknowledgement.AlertID = selectedAlertItem.ClaimDetailID;

            if (selectedAlertItem.AlertType == MobileAlertType.IneligibleExpense)
                alertAcknowledgement.AlertID = selectedAlertItem.ClaimProcessID;

            if (selectedAlertItem.AlertType == MobileAlertType.DebitCardAlert)
                alertAcknowledgement.AlertID = selectedAlertItem.DebitCardAlertID;

            alertAcknowledgementsList.Clear();
            alertAcknowledgementsList.Add(alertAcknowledgement);

            // The dialog is created before the network check but shown only once the device is
            // known to be online.
            progressDialog = AndroidUtils.GetProgressBar(this, $"Acknowledging this Alert..");

            try
            {
                if (!AndroidUtils.IsNetworkAvailable(this))
                {
                    return;
                }
                else
                {
                    progressDialog.Show();
                    // A false response means the server did not record the acknowledgement; the
                    // local alert object is not changed either way.
                    var response = await NotificationRepository.SaveAlertAcknowledgementAsync(userID, alertAcknowledgementsList);

                    if (!response)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), $"There was a problem acknowledging this alert.");
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 18);

                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Only the two types whose layout has the button are handled. Ineligible expenses go to
        /// repayment, and receipt requests go to receipt capture, which returns its result to
        /// OnActivityResult.
        /// </summary>
        void ActionButtonOnClick(object sender, EventArgs e)
        {
            if (selectedAlertItem.AlertType == MobileAlertType.IneligibleExpense)
            {
                var provider = selectedAlertItem.MerchantName;

                //calling make a repayment activity
                var makeARepaymentIntent = new Intent(this, typeof(MakeARepaymentActivity));
                // The service date goes in the MM/DD/YYYY format, TransactionAmount as currency
                // text, and BalanceDue as its raw ToString value.
                makeARepaymentIntent.PutExtra("RepaymentServiceDateKey", ConvertNullableDateTimeToMMDDYYYY(selectedAlertItem.TransactionDate));
                makeARepaymentIntent.PutExtra("RepaymentProviderKey", provider);
                makeARepaymentIntent.PutExtra("RepaymentTxnAmountKey", AppUtils.ConvertToCurrency(selectedAlertItem.TransactionAmount)); //this is shown in repayment page
                makeARepaymentIntent.PutExtra("RepaymentBalanceDueKey", selectedAlertItem.BalanceDue.ToString());
                makeARepaymentIntent.PutExtra("RepaymentClaimProcessIdKey", selectedAlertItem.ClaimProcessID);
                StartActivity(makeARepaymentIntent);

                // The alert list is marked for reload, and this screen finishes so that back from
                // repayment skips the detail page.
                AlertsActivity.shouldReload = true;
                this.Finish();
            }
            else if (selectedAlertItem.AlertType == MobileAlertType.RequestReceipt)
            {
                var receiptUploadIntent = new Intent(this, typeof(SnapclaimReceiptActivity));
                StartActivityForResult(receiptUploadIntent, ReceiptActivityRequestCode);
            }
        }

        /// <summary>
        /// Maps the toolbar up arrow to the same behaviour as the system back button; other items
        /// fall through to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {

                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// An upload starts only when the receipt capture returns Result.Ok; a cancelled capture
        /// leaves the locally stored receipts untouched.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == ReceiptActivityRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    UploadAsync();
                }
            }
        }

        //uploading snapclaim receipts
        private async void UploadAsync()
        {
            //local db
            List<Receipt> receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(false);

            // Replaced with a new instance on every loop pass, so each upload gets its own DTO.
            ReceiptDTO receiptData;

            // Receipts come from the local database; if there are none, nothing happens and the
            // screen stays open.
            if (receipts.Count > 0)
            {
                // Success is all-or-nothing. With 3 receipts where 2 uploads return true, the
                // count is 2, not 3, so the warning dialog appears, no receipts are deleted and
                // the screen stays open.
                int uploadedImageCount = 0;
                try
                {
                    if (!AndroidUtils.IsNetworkAvailable(this))
                    {
                        return;
                    }

                    progressDialog = AndroidUtils.GetProgressBar(this, $"Uploading receipts..");
                    progressDialog.Show();
                    foreach (var receipt in receipts)
                    {
                        receiptData = new ReceiptDTO();
                        receiptData.ReceiptFileName = receipt.ReceiptFileName;
                        receiptData.ReceiptFile = receipt.ReceiptFile;

                        // Each receipt goes in its own request with the participant and employer
                        // from the login details and the claim detail ID of this alert.
                        var response = await ClaimRepository.UploadReceiptAsync(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.EmployerID, selectedAlertItem.ClaimDetailID, receiptData);
                        if (response)
                        {
                            uploadedImageCount++;
                        }
                    }

                    if (uploadedImageCount == receipts.Count)
                    {
                        // Local receipts are deleted only after every upload succeeded; then the
                        // list is flagged for reload and this screen closes.
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);

                        AlertsActivity.shouldReload = true;

                        Finish();
                    }
                    else
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), $"Some of the images that you've selected were not uploaded.");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, ex.Message);
                    AndroidUtils.LogLocalException(this, ex, 18);

                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
                }
                finally
                {
                    // Runs on every exit from the try, including the offline early return,
                    // dismissing whatever dialog the field holds at that point.
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
        }

        /// <summary>
        /// For an ineligible expense, the third line is the provider description, or the merchant
        /// name when the description is null, followed by the balance due. For example, it reads
        /// "Clinic: &lt;amount&gt;(Ineligible)" with no space before the parenthesis. For a receipt
        /// request, the label is the provider description on manual entries and the merchant name
        /// otherwise. An empty label leaves only "&lt;amount&gt; (&lt;status&gt;)".
        /// </summary>
        public void SetActionPageUI()
        {
            if (selectedAlertItem.AlertType == MobileAlertType.IneligibleExpense)
            {
                txtAlertDetailTypeTitle.Text = "Ineligible Expense";
                
                if (selectedAlertItem.ProviderDescription != null)
                {
                    txtLine3.Text = $"{selectedAlertItem.ProviderDescription}: {AppUtils.ConvertToCurrency(selectedAlertItem.BalanceDue)}{"(Ineligible)"}";
                }
                else
                {
                    txtLine3.Text = $"{selectedAlertItem.MerchantName}: {AppUtils.ConvertToCurrency(selectedAlertItem.BalanceDue)}{"(Ineligible)"}";
                }
                btnAction.Text = "Repay Now";
                txtLine1.Text = ConvertDateTimeToFullDateString(selectedAlertItem.TransactionDate);
                txtLine2.Text = "Repayment Required";
            }
            else if (selectedAlertItem.AlertType == MobileAlertType.RequestReceipt)
            {
                txtAlertDetailTypeTitle.Text = "Online Claim";
                txtLine1.Text = ConvertDateTimeToFullDateString(selectedAlertItem.ClaimReceivedDate);
                txtLine2.Text = "Receipt Needed";                

                if (selectedAlertItem.IsManualEntry)
                {
                    var convertedApprovedAmount = AppUtils.ConvertToCurrency(selectedAlertItem.ApprovedAmount);
                    string txtLine3Value = string.IsNullOrEmpty(selectedAlertItem.ProviderDescription) ? $"{convertedApprovedAmount} ({selectedAlertItem.TransactionStatus})" :
                    $"{selectedAlertItem.ProviderDescription}: {convertedApprovedAmount} ({selectedAlertItem.TransactionStatus})";

                    txtLine3.SetText(txtLine3Value, TextView.BufferType.Normal);
                }
                else
                {
                    var convertedApprovedAmount3 = AppUtils.ConvertToCurrency(selectedAlertItem.ApprovedAmount);
                    string txtLine3Value3 = string.IsNullOrEmpty(selectedAlertItem.MerchantName) ? $"{convertedApprovedAmount3} ({selectedAlertItem.TransactionStatus})" :
                    $"{selectedAlertItem.MerchantName}: {convertedApprovedAmount3} ({selectedAlertItem.TransactionStatus})";

                    txtLine3.SetText(txtLine3Value3, TextView.BufferType.Normal);
                }
                btnAction.Text = "Upload Receipt";
            }
        }

        /// <summary>
        /// The title falls back to "Alert" when MessageTitle is null. The body is loaded as UTF-8
        /// HTML with a null base URL, then the WebView container is made visible.
        /// </summary>
        private void SetAlertMessage()
        {
            if (selectedAlertItem.MessageTitle != null)
            {
                txtAlertDetailTypeTitle.Text = selectedAlertItem.MessageTitle;
            }
            else
            {
                txtAlertDetailTypeTitle.Text = "Alert";
            }

            //set message body from the API
            webViewContent.LoadDataWithBaseURL(null, selectedAlertItem.MessageBody, "text/html", "UTF-8", null);
            lytWebView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// The spaces inside the interpolation braces are not printed, so a status of "Declined"
        /// gives the title "Card Transaction Declined". The date uses the nullable MM/DD/YYYY
        /// converter.
        /// </summary>
        private void SetDebitCardAlertUI()
        {
            txtAlertDetailTypeTitle.Text = $"Card Transaction { selectedAlertItem.TransactionStatus}";
            txtProviderOrMerchantValue.Text = selectedAlertItem.MerchantName;
            txtDateValue.Text = ConvertNullableDateTimeToMMDDYYYY(selectedAlertItem.TransactionDate);
            txtAmountValue.Text = AppUtils.ConvertToCurrency(selectedAlertItem.TransactionAmount);
            txtStatusValue.Text = selectedAlertItem.TransactionStatus;
            txtReasonForDeclineValue.Text = selectedAlertItem.ReasonForDecline;
        }

        /// <summary>
        /// Both repositories are resolved from the IoC container on every property access rather
        /// than being cached in a field.
        /// </summary>
        private INotificationRepository NotificationRepository => IocRegistration.Instance.GetInstance<INotificationRepository>();
        private IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();
    }
}
