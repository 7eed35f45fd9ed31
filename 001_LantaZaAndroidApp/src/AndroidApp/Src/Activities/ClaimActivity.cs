/*
 * Edits an existing claim that arrives as JSON in the launching intent: it downloads that claim's
 * receipt files into the local SQLite receipt table, fills the form from the claim and from server
 * page details, and lets the user resubmit or delete the claim. Control runs OnCreate →
 * GetClaimPageDetails → SetClaimPageLayout, then through cascading spinners (category → code →
 * GetPlansForClaim), and on submit through ValidateClaimForm → SubmitClaimReceipts →
 * UploadZipLineFile per receipt → SubmitClaim. The spinners are backed by lists that hold a
 * placeholder at index 0, so a spinner's SelectedItemPosition is used directly as an index into
 * its list. The local receipt table, the reused progressDialog field and uploadedZipLineFiles are
 * shared across these async steps, and every receipt-table call here passes false.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.TextField;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using Exception = System.Exception;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTask keeps at most one instance of this screen in its task, and the orientation is
    /// fixed to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClaimActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag written with every caught exception in this activity.
        /// </summary>
        const string Tag = "***LantaZa.ClaimActivity***";
        /// <summary>
        /// Section headings that ApplyPageCustomization recolors, plus the dates, terms link,
        /// bank-account note and receipt-count labels that handlers update.
        /// </summary>
        TextView txtClaimTitle, txtServiceStartDate, txtServiceEndDate, txtTermAndConditionsLink, txtNoBankAccText, txtsetOneUpNowLink,
            txtAddedImageCount, txtClaimantTitle, txtServiceDatesTitles, txtRequestedPlanTitle, txtReimbursementMethodTitle,
            txtServiceCategoryTitle, txtServiceCodeTitle;
        TextInputLayout amountLayout, providerLayout, descriptionLayout, notesLayout;
        Spinner claimantSpinner, planSpinner, reimbursementMethodSpinner, serviceCodeSpinner, serviceCategorySpinner;
        EditText edtClaimAmount, edtProviderName, edtServiceDescription, edtNotes;
        CheckBox cbTermsAndConditions;
        LinearLayout lytAddReceipt, lytNoBankAccountNote;
        Button btnSubmit, btnCancel, btnDelete;
        ImageView imgClaim, imgCameraIcon;
        AlertDialog progressDialog;
        /// <summary>
        /// Category list behind serviceCategorySpinner. Once SetClaimPageLayout fills it, index 0
        /// is the "Select -" placeholder with ID 0, so position 0 always means nothing is chosen.
        /// </summary>
        List<ServiceCategoryDTO> serviceCategories = new List<ServiceCategoryDTO>();
        /// <summary>
        /// Code list behind serviceCodeSpinner. It is rebuilt for each chosen category, with the
        /// same "Select -" placeholder at index 0.
        /// </summary>
        List<ServiceCodeDTO> serviceCodes = new List<ServiceCodeDTO>();
        /// <summary>
        /// Plan list behind planSpinner, filled by GetPlansForClaim with a placeholder at index 0.
        /// It is cleared whenever the category or code goes back to its placeholder.
        /// </summary>
        List<DestinationPlanDTO> destinantionPlans = new List<DestinationPlanDTO>();
        ServiceCategorySpinnerAdapter serviceCategorySpinnerAdapter;
        ServiceCodeSpinnerAdapter serviceCodeSpinnerAdapter;
        DestinationPlanSpinnerAdapter planSpinnerAdapter;

        /// <summary>
        /// Claimants and services for this participant. It stays null until GetClaimPageDetails
        /// gets a non-null response, and SetClaimPageLayout and the spinner handlers read it only
        /// after that.
        /// </summary>
        private SnapClaimPageDetailDTO claimPageDetail;
        /// <summary>
        /// The claim being edited, taken from the launch intent. It supplies the initial form
        /// values, the receipt files to download, and the ClaimDetailID used for resubmission and
        /// deletion.
        /// </summary>
        private ClaimsVaultClaimDTO claim;
        /// <summary>
        /// Payload built in SubmitButtonClicked. SubmitClaimReceipts later adds the uploaded file
        /// IDs before SubmitClaim sends it.
        /// </summary>
        private ReimburseClaimDTO reimburseClaimsVaultClaim;
        /// <summary>
        /// Service dates behind both date pickers. GetPlansForClaim sends them in the plan lookup
        /// and SubmitButtonClicked copies them into the payload.
        /// </summary>
        private DateTime startDateTime;
        private DateTime endDateTime;
        /// <summary>
        /// Set only by OnReimbursementMethodSpinnerItemSelected and OnActivityResult, from the enum
        /// values DirectDeposit or Check. Selecting position 0 leaves it unchanged.
        /// </summary>
        private int selectedReimbursementMethod;
        /// <summary>
        /// While false, picking a start date also moves the end date to match. Once an end date
        /// exists, the two dates are edited independently.
        /// </summary>
        private bool isEndDatePicked;
        /// <summary>
        /// Server file IDs uploaded during the latest SubmitClaimReceipts pass. The exit path hands
        /// them to DeleteOrphanedImages so that uploads from an abandoned edit are removed from the
        /// server.
        /// </summary>
        private List<long> uploadedZipLineFiles = new List<long>();

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        IClaimRepository ClaimRepository
        {
            get
            {
                return IocRegistration.Instance.GetInstance<IClaimRepository>();
            }
        }

        /// <summary>
        /// Inflates the layout, wires every handler, disables the controls that depend on loaded
        /// data, and starts the asynchronous page load. The load returns before any data arrives,
        /// so the form stays mostly disabled until SetClaimPageLayout runs.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_claim_page);
            var toolbar = FindViewById<Toolbar>(Resource.Id.my_toolbar);

            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Every later step reads fields of this deserialized claim, starting with its receipt
            // list in GetClaimPageDetails.
            claim = JsonConvert.DeserializeObject<ClaimsVaultClaimDTO>(Intent.GetStringExtra("ClaimsVaultClaim"));

            lytAddReceipt = FindViewById<LinearLayout>(Resource.Id.lytAddReceipt);
            lytNoBankAccountNote = FindViewById<LinearLayout>(Resource.Id.lytNoBankAccountMessage);
            txtClaimTitle = FindViewById<TextView>(Resource.Id.txt_claim_title);
            txtServiceStartDate = FindViewById<TextView>(Resource.Id.txt_service_start_date);
            txtServiceEndDate = FindViewById<TextView>(Resource.Id.txt_service_end_date);
            txtTermAndConditionsLink = FindViewById<TextView>(Resource.Id.txt_terms_and_conditions);
            txtServiceCategoryTitle = FindViewById<TextView>(Resource.Id.txt_service_category);
            txtServiceCodeTitle = FindViewById<TextView>(Resource.Id.txt_service_code);
            txtNoBankAccText = FindViewById<TextView>(Resource.Id.txt_no_bank_account);
            txtsetOneUpNowLink = FindViewById<TextView>(Resource.Id.txt_set_one_up_now);
            txtAddedImageCount = FindViewById<TextView>(Resource.Id.txt_receipt_count);           
            txtClaimantTitle = FindViewById<TextView>(Resource.Id.txtClaimantTitle);
            txtServiceDatesTitles = FindViewById<TextView>(Resource.Id.txtServiceDatesTitles);
            txtRequestedPlanTitle = FindViewById<TextView>(Resource.Id.txtRequestedPlanTitle);
            txtReimbursementMethodTitle = FindViewById<TextView>(Resource.Id.txtReimbursementMethodTitle);
            amountLayout = FindViewById<TextInputLayout>(Resource.Id.tilAmount);
            providerLayout = FindViewById<TextInputLayout>(Resource.Id.tilProviderName);
            descriptionLayout = FindViewById<TextInputLayout>(Resource.Id.tilDescription);
            notesLayout = FindViewById<TextInputLayout>(Resource.Id.tilNotes);
            claimantSpinner = FindViewById<Spinner>(Resource.Id.claimantSpinner);
            planSpinner = FindViewById<Spinner>(Resource.Id.planSpinner);
            reimbursementMethodSpinner = FindViewById<Spinner>(Resource.Id.reimbursementMethodSpinner);
            serviceCategorySpinner = FindViewById<Spinner>(Resource.Id.serviceCategorySpinner);
            serviceCodeSpinner = FindViewById<Spinner>(Resource.Id.serviceCodeSpinner);
            // The spinner handlers are attached before any adapter exists. Later adapter
            // assignments and SetSelection(0) calls then run the cascading clear logic in these
            // handlers.
            serviceCategorySpinner.ItemSelected += ServiceCategorySpinner_ItemSelected;
            serviceCodeSpinner.ItemSelected += ServiceCodeSpinner_ItemSelected;
            edtClaimAmount = FindViewById<EditText>(Resource.Id.edtClaimAmount);
            edtProviderName = FindViewById<EditText>(Resource.Id.edtProviderName);
            edtServiceDescription = FindViewById<EditText>(Resource.Id.edtServiceDescription);
            edtNotes = FindViewById<EditText>(Resource.Id.edtNotes);
            cbTermsAndConditions = FindViewById<CheckBox>(Resource.Id.cbTermsAndConditions);
            imgClaim = FindViewById<ImageView>(Resource.Id.imgClaim);
            imgCameraIcon = FindViewById<ImageView>(Resource.Id.imgCameraIcon);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += SubmitButtonClicked;
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += CancelButtonClicked;
            btnDelete = FindViewById<Button>(Resource.Id.btnDelete);
            btnDelete.Click += DeleteButtonClicked;
            lytAddReceipt.Click += AddReceiptClicked;
            reimbursementMethodSpinner.ItemSelected += OnReimbursementMethodSpinnerItemSelected;
            txtTermAndConditionsLink.Click += ShowTermsAndConditions;
            // These controls open up in stages. SetClaimPageLayout enables the end date and the
            // category spinner, a real category enables the code spinner, and a non-empty plan
            // lookup enables the plan spinner.
            txtServiceEndDate.Enabled = false;
            serviceCategorySpinner.Enabled = false;
            serviceCodeSpinner.Enabled = false;
            planSpinner.Enabled = false;
            // Branding colors apply only when the login carries a positive customization element
            // ID. Otherwise the layout's own colors remain.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            GetClaimPageDetails();
        }

        /// <summary>
        /// The toolbar Up button goes through the same exit confirmation as Back and Cancel. That
        /// way local receipts and uploaded files are cleaned up before the page closes.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    ConfirmationDialog("Any data that you've entered will be lost. Are you sure you want to exit this page?", "Exit", true);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Recolors icons, section titles, hints, the checkbox and the buttons with iconColor, and
        /// the two links with textLinkColor. Both strings must be in a format that Color.ParseColor
        /// accepts, such as "#RRGGBB", and this runs outside any try block.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgClaim.SetColorFilter(Color.ParseColor(iconColor));
            imgCameraIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtClaimTitle.SetTextColor(Color.ParseColor(iconColor));
            txtClaimantTitle.SetTextColor(Color.ParseColor(iconColor));
            txtServiceDatesTitles.SetTextColor(Color.ParseColor(iconColor));
            txtRequestedPlanTitle.SetTextColor(Color.ParseColor(iconColor));
            txtReimbursementMethodTitle.SetTextColor(Color.ParseColor(iconColor));
            txtServiceCategoryTitle.SetTextColor(Color.ParseColor(iconColor));
            txtServiceCodeTitle.SetTextColor(Color.ParseColor(iconColor));

            // The note's background is cast to GradientDrawable, so the layout must give
            // lytNoBankAccountNote a shape drawable. It gets the icon color tinted by
            // AndroidUtils.TintAndParseColor with a factor of 0.5.
            var customDrawable = (GradientDrawable)lytNoBankAccountNote.Background;
            customDrawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytNoBankAccountNote.Background = customDrawable;

            amountLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            providerLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            descriptionLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            notesLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            txtTermAndConditionsLink.SetTextColor(Color.ParseColor(textLinkColor));
            txtsetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));
            cbTermsAndConditions.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));          
            btnSubmit.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnDelete.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Loads page details, then downloads every receipt file attached to the claim, then fills
        /// the form. When the network is unavailable, no dialog or message appears and the form
        /// stays disabled. Any exception is logged and ends in a generic error dialog.
        /// </summary>
        async void GetClaimPageDetails()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    long participantID = Singleton.Instance.LoginDetails.ParticipantID;
                    long organizationID = Singleton.Instance.LoginDetails.OrganizationID;
                    // The participant and organization IDs come from the login details held in
                    // Singleton.
                    var response = await ClaimRepository.GetSnapClaimPageDetailsAsync(participantID, organizationID);
                    if (response == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "No details to display");
                        return;
                    }

                    claimPageDetail = response;

                    List<Receipt> receiptFiles = new List<Receipt>();
                    // Files are fetched one at a time, by GUID and name. A null result is skipped,
                    // and the count check below catches it.
                    foreach (var receipt in claim.ClaimZipLineFiles)
                    {
                        var file = await ClaimRepository.GetUploadedReceiptFileAsync(receipt.FileGUID.ToString(), receipt.FileName);
                        if (file != null)
                        {
                            // IsUploaded is true and the existing ClaimZipLineFileID is kept.
                            // These server files therefore already count as uploaded, and their
                            // IDs go into the resubmission without a new upload.
                            Receipt r = new Receipt { IsSnapClaim = false, IsUploaded = true, ReceiptFile = file, ReceiptFileName = receipt.FileName, ClaimZipLineFileID = receipt.ClaimZipLineFileID };
                            receiptFiles.Add(r);
                        }
                    }

                    // All or nothing: the local table is replaced only when every file downloaded.
                    // For example, if the claim lists 3 files and 2 arrive, nothing is stored and
                    // the retry dialog appears.
                    if (claim.ClaimZipLineFiles.Count() == receiptFiles.Count)
                    {
                        // The table is cleared before inserting, so receipts from an earlier visit
                        // or an earlier retry cannot mix into this claim.
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
                        SQLiteDBHelper.GetInstance.InsertReceipts(receiptFiles);
                        AndroidUtils.DismissDialog(progressDialog);
                        SetClaimPageLayout();
                    }                 
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // Retry reruns this whole method, including the page-details request, and
                        // downloads all files again. Cancel finishes the activity.
                        DisplayRetryDialog(true, this, "Download Failed", "Some of the receipts were not downloaded. Do you want to retry?");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 57);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Fills the form from claimPageDetail and claim, so it must run only after
        /// GetClaimPageDetails has stored a response. It can run more than once, because each
        /// download retry ends here.
        /// </summary>
        private void SetClaimPageLayout()
        {
            var receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(false);
            txtAddedImageCount.Text = "You have added " + receipts.Count.ToString() + " file(s).";

            // The adapter is built on claimPageDetail.Claimants, so a claimant spinner position
            // indexes that same list in GetPlansForClaim and SubmitButtonClicked.
            ClaimantSpinnerAdapter claimantSpinnerAdapter = new ClaimantSpinnerAdapter(this, claimPageDetail.Claimants);
            claimantSpinner.Adapter = claimantSpinnerAdapter;

            // FindIndex returns -1 when the claim's claimant is not among the page's claimants.
            var claimantPosition = claimPageDetail.Claimants.FindIndex(x => x.ClaimantUserID == claim.ClaimantUserID);
            claimantSpinner.SetSelection(claimantPosition);

            startDateTime = claim.ServiceStartDate;
            // Removing the handler before adding it keeps one subscription when a retry runs this
            // method again. Without the removal, one tap would open two date pickers.
            txtServiceStartDate.Click -= ServiceStartDateClicked;
            txtServiceStartDate.Click += ServiceStartDateClicked;

            endDateTime = claim.ServiceEndDate;
            txtServiceEndDate.Click -= ServiceEndDateClicked;
            txtServiceEndDate.Click += ServiceEndDateClicked;

            txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateTime);
            txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateTime);
            // An existing claim already has both dates, so later start-date picks no longer
            // overwrite the end date.
            isEndDatePicked = true;
            txtServiceEndDate.Enabled = true;
            // The amount is written with the invariant culture, the same culture
            // SubmitButtonClicked uses to convert it back to a decimal.
            edtClaimAmount.Text = claim.TotalClaimAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            edtProviderName.Text = claim.ProviderDescription;
            edtServiceDescription.Text = claim.ServiceDescription;
            edtNotes.Text = claim.Note;

            IList<ServiceDTO> serviceDTO = claimPageDetail.Services;
            // With no services, the category and code spinners keep no adapter and stay disabled.
            // The claim's stored category, code and plan are never preselected; the user always
            // picks them again.
            if (serviceDTO != null && serviceDTO.Any())
            {
                serviceCategories.Clear();
                ServiceCategoryDTO selectServiceCategoryDTO = new ServiceCategoryDTO(0, null, "Select -");
                
                // Service rows are grouped on (ServiceCategoryID, CategoryID, CategoryType) so
                // that each category appears once, however many service codes it has. The result
                // is sorted by CategoryID with StringAndNumericComparer.
                serviceCategories = serviceDTO.GroupBy(x => new { x.ServiceCategoryID, x.CategoryID, x.CategoryType })
                                      .Select(x => new ServiceCategoryDTO(x.Key.ServiceCategoryID, x.Key.CategoryID, x.Key.CategoryType))
                                      .OrderBy(x => x.CategoryID, new StringAndNumericComparer()).ToList();

                // The placeholder is inserted after sorting so that it stays at position 0, which
                // the handlers and ValidateClaimForm treat as "nothing chosen".
                serviceCategories.Insert(0, selectServiceCategoryDTO);
                serviceCategorySpinnerAdapter = new ServiceCategorySpinnerAdapter(this, serviceCategories);
                serviceCategorySpinner.Adapter = serviceCategorySpinnerAdapter;
                serviceCategorySpinner.Enabled = true;

                // The code spinner starts with only the placeholder.
                // ServiceCategorySpinner_ItemSelected fills it once a real category is picked.
                serviceCodes.Clear();
                ServiceCodeDTO selectServiceCodeDTO = new ServiceCodeDTO(0, null, "Select -");                
                serviceCodes.Insert(0, selectServiceCodeDTO);              
                serviceCodeSpinnerAdapter = new ServiceCodeSpinnerAdapter(this, serviceCodes);
                serviceCodeSpinner.Adapter = serviceCodeSpinnerAdapter;
            }
            // The position meanings come from this string array: 0 is the unselected prompt that
            // validation rejects, 1 is handled as direct deposit, and 2 as check.
            var reimbursementMethods = this.Resources.GetStringArray(Resource.Array.reimbursement_methods);
            var reimbursementMethodAdapter = new DistributionAdapter(this, reimbursementMethods);
            reimbursementMethodSpinner.Adapter = reimbursementMethodAdapter;
            SetReimbursementMethodSpinnerDefaults();
        }

        /// <summary>
        /// DatePickerDialog takes a zero-based month, so a start date in March (Month 3) opens the
        /// picker at index 2.
        /// </summary>
        void ServiceStartDateClicked(object sender, System.EventArgs args)
        {
            var serviceStartDatePicker = new DatePickerDialog(this, OnStartDateSet, this.startDateTime.Year, this.startDateTime.Month - 1, this.startDateTime.Day);
            serviceStartDatePicker.Show();
        }

        /// <summary>
        /// Opens on the current end date, with the month converted to zero-based the same way as
        /// the start picker.
        /// </summary>
        void ServiceEndDateClicked(object sender, System.EventArgs args)
        {
            var serviceEndDatePicker = new DatePickerDialog(this, OnEndDateSet, this.endDateTime.Year, this.endDateTime.Month - 1, this.endDateTime.Day);
            serviceEndDatePicker.Show();
        }

        /// <summary>
        /// Maps the claim's stored ReimbursementMethodID to a spinner position: 1 selects position
        /// 1, 3 selects position 2, and 2 selects position 1 when the user has bank details or
        /// position 2 otherwise. Any other ID leaves the spinner at position 0. The selection
        /// handler then sets selectedReimbursementMethod from the position.
        /// </summary>
        private void SetReimbursementMethodSpinnerDefaults()
        {
            if (claim.ReimbursementMethodID == 1)
            {
                reimbursementMethodSpinner.SetSelection(1);
            }
            else if (claim.ReimbursementMethodID == 3)
            {
                reimbursementMethodSpinner.SetSelection(2);
            }
            else if (claim.ReimbursementMethodID == 2)
            {
                if (Singleton.Instance.UserBankDetails.Count > 0)
                {
                    reimbursementMethodSpinner.SetSelection(1);
                }
                else
                {
                    reimbursementMethodSpinner.SetSelection(2);
                }
            }
        }

        /// <summary>
        /// Keeps the later choices consistent with the category. The placeholder resets and
        /// disables the code spinner and empties the plans, while a real category rebuilds the code
        /// list for that category. In both cases the plan spinner goes back to its placeholder.
        /// </summary>
        void ServiceCategorySpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var position = e.Position;
            if (position == 0)
            {
                if(this.serviceCodeSpinnerAdapter != null)
                {
                    this.serviceCodeSpinner.SetSelection(0);
                    this.serviceCodeSpinner.Enabled = false;
                }

                if(this.planSpinnerAdapter != null)
                {
                    destinantionPlans.Clear();
                    this.planSpinnerAdapter.UpdateList(destinantionPlans);
                    this.planSpinnerAdapter.NotifyDataSetChanged();
                }                
            }
            else
            {
                serviceCodeSpinner.Enabled = true;
                // Indexing serviceCategories by position works because the spinner's adapter was
                // built on this same list.
                var selectedServiceCategoryID = serviceCategories[position].ServiceCategoryID;
                ServiceCodeDTO selectServiceCodeDTO = new ServiceCodeDTO(0, null, "Select -");
                serviceCodes.Clear();
                // Only services in the chosen category are kept. They are grouped on
                // (ServiceCodeID, Code, Description) to remove duplicates and sorted by Code with
                // StringAndNumericComparer.
                serviceCodes = claimPageDetail.Services.Where(x => x.ServiceCategoryID == selectedServiceCategoryID).GroupBy(x => new { x.ServiceCodeID, x.Code, x.Description })
                                      .Select(x => new ServiceCodeDTO(x.Key.ServiceCodeID, x.Key.Code, x.Key.Description))
                                      .OrderBy(x => x.Code, new StringAndNumericComparer()).ToList();

                serviceCodes.Insert(0, selectServiceCodeDTO);

                // A new adapter is needed because serviceCodes now refers to a new list that the
                // old adapter does not hold.
                serviceCodeSpinnerAdapter = new ServiceCodeSpinnerAdapter(this, serviceCodes);
                serviceCodeSpinner.Adapter = serviceCodeSpinnerAdapter;
            }
            // Plans were looked up for the previous category, so a category change always sends
            // the plan choice back to its placeholder.
            if (planSpinner.Adapter != null)
            {
                planSpinner.SetSelection(0);
            }
        }


        /// <summary>
        /// The placeholder code empties the plan list. Any real code starts a fresh plan lookup.
        /// </summary>
        void ServiceCodeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var position = e.Position;
            if (position == 0)
            {
                if (this.planSpinnerAdapter != null)
                {
                    destinantionPlans.Clear();
                    this.planSpinnerAdapter.UpdateList(destinantionPlans);
                    this.planSpinnerAdapter.NotifyDataSetChanged();
                }
            }
            else
            {
                GetPlansForClaim();
            }
        }

        /// <summary>
        /// Asks the server for plans that match the chosen claimant, both service dates (as
        /// yyyyMMdd) and the service category. The selected service code is not part of the
        /// request. When the network is unavailable nothing happens, and exceptions end in the
        /// generic error dialog.
        /// </summary>
        async void GetPlansForClaim()
        {
            string startDate = AppUtils.FormatDateToyyyyMMdd(startDateTime);
            string endDate = AppUtils.FormatDateToyyyyMMdd(endDateTime);

            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching plans..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // The claimant and category positions index claimPageDetail.Claimants and
                    // serviceCategories, the lists their adapters were built on.
                    var response = await ClaimRepository.GetDestinationPlansAsync(Singleton.Instance.LoginDetails.ParticipantID, claimPageDetail.Claimants[claimantSpinner.SelectedItemPosition].ClaimantUserID, startDate, endDate, serviceCategories[serviceCategorySpinner.SelectedItemPosition].ServiceCategoryID);
                    DestinationPlanDTO selectDestinationPlanDTO = new DestinationPlanDTO { PlanName = this.Resources.GetString(Resource.String.select_title) };
                    // With plans, the spinner shows the placeholder followed by the plans and is
                    // enabled. With none, it keeps only the placeholder, so ValidateClaimForm
                    // stops at "Please select a plan".
                    if (response != null && response.Count > 0)
                    {
                        this.destinantionPlans.Clear();
                        // destinantionPlans is replaced by a new list, so a new adapter is built
                        // on it rather than refreshing the old one.
                        this.destinantionPlans = response.ToList();
                        this.destinantionPlans.Insert(0, selectDestinationPlanDTO);
                        this.planSpinnerAdapter = new DestinationPlanSpinnerAdapter(this, this.destinantionPlans);
                        this.planSpinner.Adapter = planSpinnerAdapter;
                        this.planSpinner.Enabled = true;
                        AndroidUtils.DismissDialog(progressDialog);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "There are no plans available for the selected Service details.");
                        this.destinantionPlans.Clear();
                        this.destinantionPlans.Insert(0, selectDestinationPlanDTO);
                        this.planSpinnerAdapter = new DestinationPlanSpinnerAdapter(this, this.destinantionPlans);
                        this.planSpinner.Adapter = planSpinnerAdapter;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 57);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Base is not called, so Back only leaves the page through the confirmation dialog and its
        /// cleanup.
        /// </summary>
        public override void OnBackPressed()
        {
            ConfirmationDialog("Any data that you've entered will be lost. Are you sure you want to exit this page?", "Exit", true);
        }

        void CancelButtonClicked(object sender, EventArgs e)
        {
            ConfirmationDialog("Any data that you've entered will be lost. Are you sure you want to exit this page?", "Exit", true);
        }

        /// <summary>
        /// ConfirmationDialog with isExit false routes the positive button to DeleteClaim.
        /// </summary>
        void DeleteButtonClicked(object sender, EventArgs e)
        {
            ConfirmationDialog("Are you sure you want to delete this claim?", "Continue", false);
        }

        /// <summary>
        /// Handles the two child screens. After the receipt selector returns Ok, the count is
        /// re-read from the local table. After banking setup returns Ok,
        /// Singleton.Instance.UserBankDetails is checked again so that a newly added account can
        /// unblock direct deposit.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE && resultCode == Result.Ok)
            {
                var storedImageCount = SQLiteDBHelper.GetInstance.GetAllReceipts(false);
                txtAddedImageCount.Text = "You have added " + storedImageCount.Count.ToString() + " file(s).";
            }

            if (requestCode == AndroidConstants.ADD_BANKING_REQUEST_CODE && resultCode == Result.Ok)
            {
                // The unblock happens only while direct deposit (position 1) is still selected and
                // at least one bank detail now exists. Otherwise the state set by the spinner
                // handler stays as it is.
                if (reimbursementMethodSpinner.SelectedItemPosition == 1 && Singleton.Instance.UserBankDetails.Count > 0)
                {
                    btnSubmit.Clickable = true;
                    lytNoBankAccountNote.Visibility = ViewStates.Gone;
                    selectedReimbursementMethod = (int)Business.AppConstants.AppEnums.ReimbursementMethod.DirectDeposit;
                }
            }
        }

        /// <summary>
        /// Shows the receipt terms text in a dialog that ignores outside touches.
        /// </summary>
        private void ShowTermsAndConditions(object sender, System.EventArgs e)
        {
            AlertDialog.Builder termAndConditionsAlert = new AlertDialog.Builder(this, Resource.Style.PhotosClaimsDialogTheme);
            termAndConditionsAlert.SetTitle(this.Resources.GetString(Resource.String.Terms_and_Conditions));
            termAndConditionsAlert.SetMessage(this.Resources.GetString(Resource.String.receipt_terms_and_conditions));

            // The button is registered without a handler and given one after Show, because
            // AlertDialog.GetButton returns null until the dialog has been shown.
            termAndConditionsAlert.SetNeutralButton(Resource.String.ok, (EventHandler<DialogClickEventArgs>)null);

            var dialog = termAndConditionsAlert.Create();
            dialog.SetCanceledOnTouchOutside(false);
            dialog.Show();

            Button okButton = dialog.GetButton((int)DialogButtonType.Neutral);
            okButton.Click += (senders, arguments) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }

        /// <summary>
        /// Keeps Submit and the no-bank-account note in step with the chosen method. Position 1
        /// (direct deposit) with no bank details blocks Submit and explains how to proceed.
        /// Position 1 with bank details, or position 2 (check), unblocks Submit and records the
        /// method. Position 0 changes nothing.
        /// </summary>
        private void OnReimbursementMethodSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position == 1)
            {
                if (Singleton.Instance.UserBankDetails.Count == 0)
                {
                    // Clickable false makes Submit ignore taps, so the chosen method is not
                    // recorded as direct deposit while no account exists.
                    btnSubmit.Clickable = false;
                    lytNoBankAccountNote.Visibility = ViewStates.Visible;

                    // When the user may change bank details, the note offers a link to
                    // AddBankingActivity. Otherwise the word "contact" in the message becomes a
                    // link to ContactActivity.
                    if (Singleton.Instance.IsBankDetailChangeAllowed)
                    {
                        txtNoBankAccText.Text = Resources.GetString(Resource.String.receipt_lytNoBankAccountMessage_enabled);
                        txtsetOneUpNowLink.Visibility = ViewStates.Visible;

                        // The handler is removed before it is added so that reselecting direct
                        // deposit does not stack handlers and open the banking screen twice.
                        txtsetOneUpNowLink.Click -= SetOneUpNowClicked;
                        txtsetOneUpNowLink.Click += SetOneUpNowClicked;
                    }
                    else
                    {
                        txtsetOneUpNowLink.Visibility = ViewStates.Gone;

                        string text = Resources.GetString(Resource.String.receipt_lytNoBankAccountMessage_disabled);

                        // The span covers the word "contact": end is start plus 7, the length of
                        // "contact". For example, a start of 20 styles characters 20 through 26.
                        int start = text.IndexOf("contact");
                        int end = start + 7;

                        SpannableString spannableString = new SpannableString(text);

                        // The nested MyClickableSpan forwards its click to this lambda, which
                        // opens the contact screen.
                        var myClickableSpan = new MyClickableSpan();
                       
                        myClickableSpan.Click += v => {
                            this.StartActivity(new Intent(this, typeof(ContactActivity)));
                        };


                        spannableString.SetSpan(myClickableSpan, start, end, SpanTypes.ExclusiveExclusive);
                        spannableString.SetSpan(new UnderlineSpan(), start, end, 0);

                        // The link color follows the customized text-link color when customization
                        // is active, and the summit_secondary resource color otherwise.
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            spannableString.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), start, end, SpanTypes.ExclusiveExclusive); // Highlight specific part of the string
                        }
                        else
                        {
                            spannableString.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.summit_secondary))), start, end, SpanTypes.ExclusiveExclusive); // Highlight specific part of the string
                        }

                        spannableString.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.InclusiveInclusive); // Highlight specific part of the string

                        txtNoBankAccText.TextFormatted = spannableString;
                        // Spans in a TextView only receive taps when a LinkMovementMethod is set,
                        // so without this line the "contact" link would not respond.
                        txtNoBankAccText.MovementMethod = new LinkMovementMethod();
                    }

                }
                else
                {
                    btnSubmit.Clickable = true;
                    lytNoBankAccountNote.Visibility = ViewStates.Gone;
                    selectedReimbursementMethod = (int)Business.AppConstants.AppEnums.ReimbursementMethod.DirectDeposit;
                }
            }
            else if (e.Position == 2)
            {
                btnSubmit.Clickable = true;
                lytNoBankAccountNote.Visibility = ViewStates.Gone;
                selectedReimbursementMethod = (int)Business.AppConstants.AppEnums.ReimbursementMethod.Check;
            }
        }

        /// <summary>
        /// Opens the banking screen for a result. OnActivityResult then re-checks the bank details.
        /// </summary>
        void SetOneUpNowClicked(object sender, EventArgs args)
        {
            Intent addBankingActivity = new Intent(this, typeof(AddBankingActivity));
            StartActivityForResult(addBankingActivity, AndroidConstants.ADD_BANKING_REQUEST_CODE);
        }

        /// <summary>
        /// Before an end date exists, the start pick also becomes the end date and enables the
        /// end-date field. After that, only the start changes, and a start later than the end shows
        /// a message and returns early. A successful pick resets the category spinner to its
        /// placeholder, which clears the code and plans, because plans depend on the dates.
        /// </summary>
        void OnStartDateSet(object sender, DatePickerDialog.DateSetEventArgs startDateEventArgs)
        {
            if (!this.isEndDatePicked)
            {
                txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                this.startDateTime = startDateEventArgs.Date;
                this.endDateTime = startDateEventArgs.Date;
                this.txtServiceEndDate.Enabled = true;
                this.serviceCategorySpinner.Enabled = true;
                this.serviceCategorySpinner.SetSelection(0);
            }
            else
            {
                txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
                this.startDateTime = startDateEventArgs.Date;
                // For example, an end date of 03/05 and a new start of 03/10 triggers this
                // message. The category is then not reset, and ValidateClaimForm blocks submission
                // until the dates are in order.
                if (this.startDateTime > this.endDateTime)
                {
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Start Date cannot fall after End Date.");
                    return;
                }
                this.btnSubmit.Enabled = true;
                this.serviceCategorySpinner.Enabled = true;
                this.serviceCategorySpinner.SetSelection(0);
            }
        }

        /// <summary>
        /// Records the end date. A date earlier than the start disables Submit and leaves the
        /// category as it is. A valid date re-enables Submit and resets the category to its
        /// placeholder, which forces a new plan lookup.
        /// </summary>
        void OnEndDateSet(object sender, DatePickerDialog.DateSetEventArgs endDateEventArgs)
        {
            this.isEndDatePicked = true;
            this.txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateEventArgs.Date);
            this.endDateTime = endDateEventArgs.Date;
            if (this.startDateTime > this.endDateTime)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Start Date cannot fall after End Date.");
                this.btnSubmit.Enabled = false;
                return;
            }
            this.btnSubmit.Enabled = true;
            this.serviceCategorySpinner.Enabled = true;
            this.serviceCategorySpinner.SetSelection(0);
        }

        /// <summary>
        /// Opens the receipt selector with IsFromSnapClaimKey set to false. That screen edits the
        /// same local receipt rows, and OnActivityResult re-counts them.
        /// </summary>
        void AddReceiptClicked(object sender, EventArgs e)
        {
            Intent client = new Intent(this, typeof(SnapclaimReceiptActivity));
            client.PutExtra("IsFromSnapClaimKey", false);
            StartActivityForResult(client, AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE);
        }

        /// <summary>
        /// Builds the resubmission payload only after validation passes. Each SelectedItemPosition
        /// indexes the list its spinner's adapter was built on, and validation has already rejected
        /// every placeholder position. ExistingClaimDetailID ties the payload to the claim being
        /// edited.
        /// </summary>
        void SubmitButtonClicked(object sender, EventArgs e)
        {
            if (ValidateClaimForm())
            {
                reimburseClaimsVaultClaim = new ReimburseClaimDTO
                {
                    Amount = System.Convert.ToDecimal(edtClaimAmount.Text, System.Globalization.CultureInfo.InvariantCulture),
                    ClaimantUserID = claimPageDetail.Claimants[claimantSpinner.SelectedItemPosition].ClaimantUserID,
                    ClaimReceivedDate = claim.ClaimReceivedDate,
                    DestinationPlanID = this.destinantionPlans[this.planSpinner.SelectedItemPosition].PlanID,
                    ExistingClaimDetailID = claim.ClaimDetailID,
                    Note = edtNotes.Text.Trim(),
                    ProviderDescription = edtProviderName.Text.Trim(),
                    ReimbursementMethodID = selectedReimbursementMethod,
                    ServiceCategoryID = this.serviceCategories[this.serviceCategorySpinner.SelectedItemPosition].ServiceCategoryID,
                    ServiceCodeID = this.serviceCodes[this.serviceCodeSpinner.SelectedItemPosition].ServiceCodeID,
                    ServiceDescription = edtServiceDescription.Text.Trim(),
                    ServiceEndDate = this.endDateTime,
                    ServiceStartDate = this.startDateTime,
                    UserID = Singleton.Instance.LoginDetails.UserID
                };
                SubmitClaimReceipts();
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure with a dialog: receipts,
        /// both dates, date order, category and code, plan, reimbursement method, amount,
        /// description, and terms. It returns true only if every check passes.
        /// </summary>
        private bool ValidateClaimForm()
        {
            List<Receipt> receiptList = SQLiteDBHelper.GetInstance.GetAllReceipts(false);
            if (receiptList == null || receiptList.Count == 0)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please include a receipt for your claim.");
                return false;
            }

            // A date label that still shows its placeholder string resource means that date was
            // never chosen.
            if (this.txtServiceStartDate.Text.Equals(this.Resources.GetString(Resource.String.receipt_service_start_date)))
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please select a start date.");
                return false;
            }

            if (this.txtServiceEndDate.Text.Equals(this.Resources.GetString(Resource.String.receipt_service_end_date)))
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please select an end date.");
                return false;
            }

            if (this.startDateTime > this.endDateTime)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Start Date cannot fall after End Date.");
                return false;
            }

            if (this.serviceCategorySpinner.SelectedItemPosition == 0 || this.serviceCodeSpinner.SelectedItemPosition == 0)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please select a Service Category and Service Code for your claim.");
                return false;
            }

            if (this.planSpinner.SelectedItemPosition == 0)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please select a plan.");
                return false;
            }

            if (this.reimbursementMethodSpinner.SelectedItemPosition == 0)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please select a Reimbursement Method.");
                return false;
            }

            // TryParse leaves the amount at 0 on failure, so "abc" and "0.00" are both rejected.
            // Only an exact zero is tested here.
            decimal amount = 0;
            decimal.TryParse(edtClaimAmount.Text.Trim(), out amount);
            if (amount == decimal.Zero)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please enter a valid amount.");
                return false;
            }

            // Trim makes a description of only spaces count as empty.
            if (this.edtServiceDescription.Text.Trim().Equals(string.Empty))
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please enter a Description of Service.");
                return false;
            }

            if (!this.cbTermsAndConditions.Checked)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Please acknowledge the Terms & Conditions.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads the local receipts returned by GetAllReceiptsForUpload one at a time, and
        /// submits the claim only if every upload succeeded. Otherwise a retry dialog reruns this
        /// method. When the network is unavailable, nothing happens.
        /// </summary>
        private async void SubmitClaimReceipts()
        {
            if (AndroidUtils.IsNetworkAvailable(this))
            {
                progressDialog = AndroidUtils.GetProgressBar(this, "Uploading receipts..");
                this.progressDialog.Show();

                var participantID = Singleton.Instance.LoginDetails.ParticipantID;
                var employerID = Singleton.Instance.LoginDetails.EmployerID;

                int uploadedImageCount = 0;
                // Each pass starts with an empty list, so uploadedZipLineFiles holds only the IDs
                // from this pass.
                this.uploadedZipLineFiles.Clear();

                List<Receipt> receiptsToUpload = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(false);
                foreach (Receipt receipt in receiptsToUpload)
                {
                    long fileID = await this.UploadZipLineFile(receipt, participantID, employerID);
                    if (fileID > 0)
                    {
                        uploadedImageCount++;
                        this.uploadedZipLineFiles.Add(fileID);
                    }
                }

                AndroidUtils.DismissDialog(this.progressDialog);
                // For example, with 3 receipts to upload and 2 successes, no submission happens
                // and the retry dialog appears.
                if (receiptsToUpload.Count == uploadedImageCount)
                {
                    // The file IDs come from every uploaded row, covering the files downloaded
                    // with the claim and the ones just uploaded. A row without an ID contributes 0
                    // through GetValueOrDefault.
                    List<long> uploadedZipLineIDs = SQLiteDBHelper.GetInstance.GetAllUploadedReceipts(false).Select(x => x.ClaimZipLineFileID.GetValueOrDefault()).ToList();
                    this.reimburseClaimsVaultClaim.UploadedZipLineFileIDs = uploadedZipLineIDs;
                    SubmitClaim();
                }
                else
                {
                    this.DisplayRetryDialog(false, this, "Upload Failed", "Some of the receipts that you selected were not uploaded. Do you want to retry?");
                }
            }
        }

        /// <summary>
        /// Sends one receipt to the server and returns its new file ID, or 0 on failure. A positive
        /// ID is written back to the receipt's local row with UpdateReceipt. Exceptions are logged
        /// and turned into 0, so one bad file does not stop the loop in SubmitClaimReceipts.
        /// </summary>
        private async Task<long> UploadZipLineFile(Receipt receipt, long participantID, long employerID)
        {
            try
            {
                ReceiptDTO receiptInformation = new ReceiptDTO()
                {
                    ReceiptFileName = receipt.ReceiptFileName,
                    ReceiptFile = receipt.ReceiptFile
                };
                long response = await this.ClaimRepository.UploadZipLineFileAsync(participantID, employerID, receiptInformation);
                if (response > 0)
                {
                    SQLiteDBHelper.GetInstance.UpdateReceipt(response, receipt.ReceiptID);
                }
                return response;
            }
            catch (Exception exception)
            {
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this, exception, 57);
                return 0;
            }
        }

        /// <summary>
        /// Sends the prepared payload. On success it clears the local receipts, flags the claims
        /// list for reload and shows the success alert. A false result, or any exception, shows an
        /// error dialog and leaves the form and local receipts in place.
        /// </summary>
        private async void SubmitClaim()
        {
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your claim..");
                    this.progressDialog.Show();             

                    var isClaimSubmitted = await ClaimRepository.SubmitClaimForReimbursementAsync(this.reimburseClaimsVaultClaim);
                    if (isClaimSubmitted)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
                        ClaimsVaultActivity.shouldReload = true; //Reload flag is set so that the list of claims will be refreshed with updated information when redirected to the first page.
                        AndroidUtils.DisplayAlert(this, this.Resources.GetString(Resource.String.alert_title), "Claim submitted successfully.", true);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "There was a problem submitting your claim. Please try again later.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.LogLocalException(this, ex, 57);

                // When the inner exception is an ApiException or a WebException, the message tells
                // the user the claim was saved as a draft. Any other failure gets the general
                // retry message.
                if (ex.InnerException is ApiException || ex.InnerException is WebException)
                {
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.");
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "There was a problem submitting your claim. Please try again later.");
                }
            }
        }

        /// <summary>
        /// Asks the server to delete the files uploaded in the last pass. The list is cleared only
        /// when the server confirms the deletion. Errors are only logged, because this runs on the
        /// way out of the page.
        /// </summary>
        private async void DeleteOrphanedImages()
        {
            try 
            {
                if(this.uploadedZipLineFiles.Count > 0)
                {
                    bool isDeleted = await this.ClaimRepository.DeleteZipLineFilesAsync(this.uploadedZipLineFiles);
                    if (isDeleted)
                    {
                        this.uploadedZipLineFiles.Clear();
                    }
                }                
            }
            catch (Exception exception)
            {
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this, exception, 57);
            }
        }

        /// <summary>
        /// Offers a retry after a failed download (isDownload true) or a failed upload (isDownload
        /// false). Retry reruns GetClaimPageDetails or SubmitClaimReceipts. Cancel after a failed
        /// download finishes the activity, because the form cannot be filled. Cancel after a failed
        /// upload only closes the dialog and keeps the form.
        /// </summary>
        public void DisplayRetryDialog(bool isDownload, Context context, string title, string message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(context, Resource.Style.PhotosClaimsDialogTheme);
            if (!title.Equals(string.Empty))
            {
                alert.SetTitle(title);
            }
            alert.SetMessage(message);

            alert.SetPositiveButton("Retry", (EventHandler<DialogClickEventArgs>)null);
            alert.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
            var dialog = alert.Create();
            dialog.SetCanceledOnTouchOutside(false);
            // The context is cast to Activity. No dialog is shown over an activity that is already
            // finishing, since showing one there can fail in Android.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            // Handlers are attached after Show, because GetButton returns null before the dialog
            // is shown.
            Button positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
            positiveButton.Click += (object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
                if (isDownload)
                {
                    this.GetClaimPageDetails();
                }
                else
                {
                    this.SubmitClaimReceipts();
                }
            };

            Button negativeButton = dialog.GetButton((int)DialogButtonType.Negative);
            negativeButton.Click += (object sender, EventArgs args) =>
            {
                if (isDownload)
                {
                    this.Finish();
                }
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }

        /// <summary>
        /// Asks the user to confirm either leaving the page (isExit true) or deleting the claim
        /// (isExit false). Leaving deletes this session's uploaded files on the server, clears the
        /// local receipts and finishes. Deleting runs DeleteClaim. Errors while building the dialog
        /// end in the generic error dialog.
        /// </summary>
        public void ConfirmationDialog(string message, string positiveButtonText, bool isExit)
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.PhotosClaimsDialogTheme);
                alert.SetTitle("Alert");
                alert.SetMessage(message);
                alert.SetPositiveButton(positiveButtonText, (EventHandler<DialogClickEventArgs>)null);
                alert.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
                AlertDialog dialog = alert.Create();
                dialog.SetCanceledOnTouchOutside(false);
                if (this.IsFinishing)
                {
                    return;
                }
                dialog.Show();

                Button positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
                positiveButton.Click += (object sender, EventArgs args) => {
                    if (dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }
                    if (isExit)
                    {
                        // DeleteOrphanedImages is async void and is not awaited, so the local
                        // clear and Finish go ahead while the server deletion is still running.
                        DeleteOrphanedImages();
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
                        this.Finish();
                    }
                    else
                    {
                        DeleteClaim();
                    }
                };

                Button negativeButton = dialog.GetButton((int)DialogButtonType.Negative);
                negativeButton.Click += (object sender, EventArgs args) => {
                    if (dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }
                };
            }
            catch (Exception exception)
            {
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this, exception, 57);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Deletes the claim on the server by its ClaimDetailID. On success it clears the local
        /// receipts, flags the claims list for reload and shows the success alert. When the network
        /// is unavailable, nothing happens.
        /// </summary>
        private async void DeleteClaim()
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Deleting Claim..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();                    
                    var isClaimDeleted = await this.ClaimRepository.DeleteClaimAsync(this.claim.ClaimDetailID);
                    if (isClaimDeleted)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
                        ClaimsVaultActivity.shouldReload = true; //Reload flag is set so that the list of claims will be refreshed with updated information when redirected to the first page.
                        AndroidUtils.DisplayAlert(this, this.Resources.GetString(Resource.String.alert_title), "Claim removed successfully.", true);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "Unable to delete the claim.");
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this, exception, 57);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// A ClickableSpan whose OnClick calls an Action, so that a lambda can handle the "contact"
        /// link. When no action is set, a click does nothing.
        /// </summary>
        private class MyClickableSpan : ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                Click?.Invoke(widget);
            }
        }
    }
}
