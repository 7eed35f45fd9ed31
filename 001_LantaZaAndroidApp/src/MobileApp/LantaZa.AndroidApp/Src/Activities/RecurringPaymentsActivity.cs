/*
 * Runs the screen where a participant adds, edits or cancels a recurring payment schedule.
 * OnCreate binds the views, picks add or edit mode from the schedule ID held in
 * Singleton.Instance, applies branding colors and starts fetching payment details through the
 * payment repository. When the details arrive, SetRecurringPaymentScreenLayout fills the page from
 * them, from the fee fields and from the Singleton bank list. Save builds a request from the
 * selected spinner position and the chosen first draft date, while cancelling the schedule goes
 * through a confirmation dialog first. Bank add and edit screens are started for result, and an Ok
 * result redraws the page; a successful save or cancel returns Ok to the caller and closes the
 * screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Text;
using Android.Text.Method;
using Android.Graphics;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.AndroidApp.Src.Adapters;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text.Style;
using Java.Lang;
using LantaZa.Data.Interfaces;
using System.Globalization;
using LantaZa.Business.Utilities;
using LantaZa.Data;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTask keeps at most one instance of this screen in its task, so a relaunch reuses the
    /// existing one without running OnCreate again; orientation is fixed to portrait.
    /// </summary>
    [Activity(Label = "",
              LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RecurringPaymentsActivity : AppCompatActivity
    {
        TextView txtRecurringPaymentsTitle;
        TextView txtAddRecurringPaymentAlertText;
        TextView noBankNoteTextView;
        TextView txtBankAccountTitle;
        TextView txtNextDueDateText;
        TextView txtNextDueDateValue;
        TextView txtRecurringPaymentAmountValue;
        TextView txtTotaRecurringPaymentAmountValue;
        TextView txtFirstDraftDateValue;
        TextView txtNotesText;
        TextView txtTermsAndConditions;
        TextView txtServiceFee;

        ImageView imgRecurringPaymentsIcon;
        ImageView imgCalendarIcon;
        ImageView imgEditBankIcon;
        ImageView imgInfoDate;
        ImageView imgInfoCash;

        LinearLayout noBankAccountMessageLayout;
        LinearLayout bankAccountRowLayout;
        LinearLayout recurringPaymentEntryContentLayout;

        View viewDividerLine;

        RelativeLayout lytDraftFirstPaymentDateSelectorLayout;
        RelativeLayout lytServiceFeeRow;


        Spinner bankAccountSpinner;
        CheckBox acknowledgementCheckbox;

        Button btnCancel;
        Button btnSave;
        Button btnCancelRecurringPayments;

        /// <summary>
        /// Copied from the fetched details and reset to 0 when the fetch returns null; only the
        /// value 1 shows the service fee row and adds feeAmount to the displayed total.
        /// </summary>
        int feePayerID;
        /// <summary>
        /// Sent as DraftFirstPaymentOn on save. In add mode OnCreate sets it to the current time,
        /// and OnDateSet replaces it with whatever the picker returns.
        /// </summary>
        DateTime firstDraftDate;

        /// <summary>
        /// Stays null until GetPBRecurringPaymentDetails completes with data. OnActivityResult uses
        /// this null check to choose between fetching again and only redrawing the page.
        /// </summary>
        RecurringPBPaymentDTO recurringPaymentDetails;

        /// <summary>
        /// Starts as the fetched ServiceFee but is forced to 2 when the fee config flag is off; it
        /// is displayed and added to the total only when feePayerID is 1.
        /// </summary>
        decimal feeAmount = 0;

        /// <summary>
        /// Every network call replaces this with a new progress dialog, so only the most recently
        /// created one can be dismissed through this field.
        /// </summary>
        Android.App.AlertDialog progressDialog;

        const string Tag = "***LantaZa.RecurringPaymentsActivity***";
        /// <summary>
        /// Resolved from the IoC container on each access instead of being stored in a field.
        /// </summary>
        private IPaymentRepository PaymentRepository => IocRegistration.Instance.GetInstance<IPaymentRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be inflated before any FindViewById call below, because those
            // lookups search this content view.
            SetContentView(Resource.Layout.RecurringPaymentEntryLayout);

            var recurringPaymentsToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_base_activity);
            // Making the toolbar the action bar lets the up arrow raise Android.Resource.Id.Home,
            // which OnOptionsItemSelected handles.
            SetSupportActionBar(recurringPaymentsToolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            txtRecurringPaymentsTitle = FindViewById<TextView>(Resource.Id.txtRecurringPaymentsTitle);
            txtAddRecurringPaymentAlertText = FindViewById<TextView>(Resource.Id.txtAddRecurringPaymentAlertText);
            txtNextDueDateText = FindViewById<TextView>(Resource.Id.txtNextDueDateText);
            txtNextDueDateValue = FindViewById<TextView>(Resource.Id.txtNextDueDateValue);
            txtRecurringPaymentAmountValue = FindViewById<TextView>(Resource.Id.txtRecurringPaymentAmountValue);
            txtTotaRecurringPaymentAmountValue = FindViewById<TextView>(Resource.Id.txtTotaRecurringPaymentAmountValue);
            txtFirstDraftDateValue = FindViewById<TextView>(Resource.Id.txtFirstDraftDateValue);
            txtNotesText = FindViewById<TextView>(Resource.Id.txtNotesText);
            txtTermsAndConditions = FindViewById<TextView>(Resource.Id.txtTermsAndConditions);
            noBankNoteTextView = FindViewById<TextView>(Resource.Id.noBankNoteTextView);
            txtBankAccountTitle = FindViewById<TextView>(Resource.Id.txtBankAccountTitle);
            recurringPaymentEntryContentLayout = FindViewById<LinearLayout>(Resource.Id.recurringPaymentEntryContentLayout);
            lytDraftFirstPaymentDateSelectorLayout = FindViewById<RelativeLayout>(Resource.Id.lytDraftFirstPaymentDateSelectorLayout);
            lytServiceFeeRow = FindViewById<RelativeLayout>(Resource.Id.lytServiceFeeRow);
            txtServiceFee = FindViewById<TextView>(Resource.Id.txtServiceFee);


            viewDividerLine = FindViewById<View>(Resource.Id.viewDividerLine);
            imgRecurringPaymentsIcon = FindViewById<ImageView>(Resource.Id.imgRecurringPaymentsIcon);
            bankAccountSpinner = FindViewById<Spinner>(Resource.Id.bankAccountSpinner);

            noBankAccountMessageLayout = FindViewById<LinearLayout>(Resource.Id.noBankAccountMessageLayout);
            bankAccountRowLayout = FindViewById<LinearLayout>(Resource.Id.bankAccountRowLayout);

            imgCalendarIcon = FindViewById<ImageView>(Resource.Id.imgCalendarIcon);
            // The click handlers are attached only here, so each activity instance gets them once.
            imgCalendarIcon.Click += ShowDatePicker;

            imgEditBankIcon = FindViewById<ImageView>(Resource.Id.imgEditBankIcon);
            imgEditBankIcon.Click += EditBankIconOnClick;

            imgInfoDate = FindViewById<ImageView>(Resource.Id.imgInfoDate);
            imgInfoDate.Click += DateInfoIconClicked;

            imgInfoCash = FindViewById<ImageView>(Resource.Id.imgInfoCash);
            imgInfoCash.Click += CashInfoIconClicked;

            acknowledgementCheckbox = FindViewById<CheckBox>(Resource.Id.acknowledgementCheckbox);

            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += CancelButtonOnClick;

            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += SaveButtonOnClick;

            btnCancelRecurringPayments = FindViewById<Button>(Resource.Id.btnCancelRecurringPayments);
            btnCancelRecurringPayments.Click += CancelRecurringPaymentsClicked;


            //Check to if user can change their bank account infomration
            if (!Singleton.Instance.IsBankDetailChangeAllowed)
            {
                // Invisible, unlike Gone, keeps the icon's space in the bank row, so the row
                // layout does not shift.
                imgEditBankIcon.Visibility = ViewStates.Invisible;
            }

            // A schedule ID above 0 means an existing schedule is edited: the first-draft-date row
            // is hidden and the cancel-schedule button shown. Any other value means add mode, with
            // today as the default first draft date.
            if (Singleton.Instance.PBRecurringPaymentScheduleID > 0)
            {
                txtRecurringPaymentsTitle.Text = "Edit Recurring Payment";
                txtAddRecurringPaymentAlertText.Visibility = ViewStates.Gone;
                txtNextDueDateText.Text = "Recurring Payment Next Due Date Draft";
                lytDraftFirstPaymentDateSelectorLayout.Visibility = ViewStates.Gone;
                btnCancelRecurringPayments.Visibility = ViewStates.Visible;
            }
            else {
                txtRecurringPaymentsTitle.Text = "Add Recurring Payment";
                txtAddRecurringPaymentAlertText.Visibility = ViewStates.Visible;
                txtNextDueDateText.Text = "Next Due Date";
                lytDraftFirstPaymentDateSelectorLayout.Visibility = ViewStates.Visible;
                //Add Current day as first day
                btnCancelRecurringPayments.Visibility = ViewStates.Gone;
                 // Convert.ToDateTime given a DateTime returns that same value, so the culture
                 // changes nothing and firstDraftDate is the current local date and time.
                 DateTime date = System.Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));
                firstDraftDate = date;
                txtFirstDraftDateValue.Text = AppUtils.ConvertDateTimeToString(date);
            }
            //Set Page layout customization
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Branding colors are applied only when the login carries a customizable element
                // ID above 0; otherwise the layout's own colors stay.
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            //Get recurring PB payment details for the participant
            GetPBRecurringPaymentDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.PBRecurringPaymentScheduleID);
        }

        private void CancelRecurringPaymentsClicked(object sender, EventArgs e)
        {
            // Only opens the confirmation dialog. The cancel request itself runs from that
            // dialog's OK handler.
            DisplayCustomDialog(this, "Recurring Payment Cancellation", "Press “OK” to confirm cancellation of recurring premium payments");
        }

        /// <summary>
        /// Every color here comes from iconColor. Color.ParseColor throws on a string it cannot
        /// parse, and this runs inside OnCreate with no surrounding try.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            viewDividerLine.SetBackgroundColor(Color.ParseColor(iconColor));

            imgRecurringPaymentsIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgCalendarIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgEditBankIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgInfoDate.SetColorFilter(Color.ParseColor(iconColor));
            imgInfoCash.SetColorFilter(Color.ParseColor(iconColor));


            txtRecurringPaymentsTitle.SetTextColor(Color.ParseColor(iconColor));

            txtBankAccountTitle.SetTextColor(Color.ParseColor(iconColor));


            acknowledgementCheckbox.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));


            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancelRecurringPayments.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // The cast needs the message layout's background to be a GradientDrawable. Its fill
            // becomes iconColor passed through TintAndParseColor with 0.5, and the same drawable
            // is assigned back.
            GradientDrawable drawable = (GradientDrawable)noBankAccountMessageLayout.Background;
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            noBankAccountMessageLayout.Background = drawable;
        }

        /// <summary>
        /// Responds only to the bank add and edit request codes with an Ok result. If details were
        /// never loaded it fetches them again; otherwise it rebuilds the page from the stored
        /// details and the current Singleton bank list without a new request.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode.Equals(AndroidConstants.EDIT_BANKING_REQUEST_CODE) || requestCode.Equals(AndroidConstants.ADD_BANKING_REQUEST_CODE))
            {
                if (resultCode == Result.Ok)
                {
                    if (recurringPaymentDetails is null)
                        GetPBRecurringPaymentDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.PBRecurringPaymentScheduleID);
                    else
                        SetRecurringPaymentScreenLayout();
                }
            }
        }

        public override void OnBackPressed()
        {
            // Back and the toolbar up arrow both report Canceled; the Cancel button finishes
            // without setting a result.
            SetResult(Result.Canceled);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
           
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    SetResult(Result.Canceled);
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Called without awaiting from OnCreate and OnActivityResult, so the caller returns at
        /// once and the page is filled when the request completes. With no network the progress
        /// dialog is created but never shown and nothing else runs.
        /// </summary>
        async void GetPBRecurringPaymentDetails(long participantID, long? pbRecurringPaymentScheduleID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your premium billing payment details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // Schedule IDs of 0 or below become null before the call, so add mode sends
                    // null; for example 0 gives null and 17 stays 17. A null input also stays
                    // null, since null > 0 is false.
                    pbRecurringPaymentScheduleID = pbRecurringPaymentScheduleID > 0 ? pbRecurringPaymentScheduleID : null;
                    var task = PaymentRepository.GetRecurringPBPaymentDetailsAsync(participantID, pbRecurringPaymentScheduleID);
                    recurringPaymentDetails = await task;

                    // A null result clears both fee fields and shows the error dialog, and the
                    // layout is not built.
                    if (recurringPaymentDetails is null)
                    {
                        feePayerID = 0;
                        feeAmount = 0;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There is something wrong with your application, please contact your administrator.");
                    }
                    else
                    {
                        feePayerID = recurringPaymentDetails.FeePayerID;
                        feeAmount = recurringPaymentDetails.ServiceFee;

                        //Get PB ACH Fee Config
                        if (!Singleton.Instance.IsPbAchFeeConfigEnabled)
                        {
                            // With the PB ACH fee config flag off, the fee from the server is
                            // replaced by a fixed 2.
                            feeAmount = 2;
                        }

                        // The progress dialog is dismissed before the layout is built, so it does
                        // not stay on screen over the filled page.
                        AndroidUtils.DismissDialog(progressDialog);
                        SetRecurringPaymentScreenLayout();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the fetch or from building the layout lands here: it is
                // logged twice, the progress dialog is closed and a generic error dialog is shown.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 42);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Chooses between two states from the Singleton bank count. With no banks only the message
        /// layout shows, with a clickable link; with banks the entry form is filled from
        /// recurringPaymentDetails, which must not be null on that path.
        /// </summary>
        void SetRecurringPaymentScreenLayout()
        {

            // When no bank is on file, the link text depends on whether bank details may be
            // changed: either a link to the contact screen or a link to the add-bank screen.
            if (Singleton.Instance.UserBankDetails.Count == 0)
            {
                //Set Bank details not available screen 
                bankAccountRowLayout.Visibility = ViewStates.Gone;
                noBankAccountMessageLayout.Visibility = ViewStates.Visible;
                recurringPaymentEntryContentLayout.Visibility = ViewStates.Gone;

                //Check to if user can change their bank account infomration
                if (!Singleton.Instance.IsBankDetailChangeAllowed)
                {

                    var stringText = this.Resources.GetString(Resource.String.bank_details_not_available_employer_allowed);
                    // The span covers the word located by IndexOf plus its 7 characters; for
                    // example, if "contact" starts at index 20 the styled range is 20 to 27,
                    // exclusive of the end.
                    int firstIndex = stringText.IndexOf("contact");
                    int spanLength = firstIndex + 7;
                    SpannableString ss = new SpannableString(stringText);
                    MyClickableSpan clickableSpan = new MyClickableSpan();
                    // Opens the contact screen as a plain activity, so no result comes back to
                    // this page.
                    clickableSpan.Click = widget => this.StartActivity(new Intent(this, typeof(ContactActivity)));
                    ss.SetSpan(clickableSpan, firstIndex, spanLength, SpanTypes.ExclusiveExclusive);
                    ss.SetSpan(new UnderlineSpan(), firstIndex, spanLength, 0);
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        ss.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), firstIndex, spanLength, SpanTypes.ExclusiveExclusive);
                    }
                    else
                    {
                        ss.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.default_color_blue))), firstIndex, spanLength, SpanTypes.ExclusiveExclusive);
                    }
                    ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), firstIndex, spanLength, SpanTypes.InclusiveInclusive);
                    noBankNoteTextView.TextFormatted = ss;
                    // LinkMovementMethod is what routes taps to the ClickableSpan; without it the
                    // text would look like a link but do nothing.
                    noBankNoteTextView.MovementMethod = new LinkMovementMethod();
                    
                }
                else {
                    // Two resource strings are joined with a space, and the clickable, colored
                    // range runs from fixed offset 39 to the end of the joined text.
                    var stringText = this.Resources.GetString(Resource.String.bank_details_not_available) + ' ' + this.Resources.GetString(Resource.String.bank_details_not_available_allowed_link);
                    SpannableString ss = new SpannableString(stringText);
                    MyClickableSpan clickableSpan = new MyClickableSpan();
                    // The add-bank screen is started for result, so returning with Ok comes back
                    // through OnActivityResult and redraws this page.
                    clickableSpan.Click = widget => GoToAddBankingPage();
                    ss.SetSpan(clickableSpan, 39, stringText.Length, SpanTypes.ExclusiveExclusive);
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        ss.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), 39, stringText.Length, SpanTypes.ExclusiveExclusive);
                    }
                    else
                    {
                        ss.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.default_color_blue))), 39, stringText.Length, SpanTypes.ExclusiveExclusive);
                    }
                    noBankNoteTextView.TextFormatted = ss;
                    noBankNoteTextView.MovementMethod = new LinkMovementMethod();
                }
            }
            else
            {
                //Some Bank Details available - Show Recurring Payment entry screen
                noBankAccountMessageLayout.Visibility = ViewStates.Gone;
                bankAccountRowLayout.Visibility = ViewStates.Visible;
                recurringPaymentEntryContentLayout.Visibility = ViewStates.Visible;

                //Display Employee service fee if aplicable
                if(feePayerID == 1)
                {
                    // When the fee applies, the displayed total adds the fee to the amount due;
                    // for example 100 due with a fee of 2 shows 102, formatted by
                    // ConvertToCurrency. The separate amount row further down always shows the
                    // amount due alone.
                    lytServiceFeeRow.Visibility = ViewStates.Visible;
                    txtServiceFee.Text = "+ " + AppUtils.ConvertToCurrency(feeAmount) + " Service Fee";
                    txtNotesText.Text = string.Format(this.Resources.GetString(Resource.String.recurring_payment_additional_fee_notes), AppUtils.ConvertToCurrency(feeAmount));
                    txtTotaRecurringPaymentAmountValue.Text = AppUtils.ConvertToCurrency(recurringPaymentDetails.TotalAmountDue+ feeAmount);
                }
                else
                {
                    lytServiceFeeRow.Visibility = ViewStates.Gone;
                    txtNotesText.Text = Resources.GetString(Resource.String.recurring_payment_additional_fee_notes_no);
                    txtTotaRecurringPaymentAmountValue.Text = AppUtils.ConvertToCurrency(recurringPaymentDetails.TotalAmountDue);
                }

                //Check how many banks avaialble. set spinner enabled only if more than one bank is available.
                if (Singleton.Instance.UserBankDetails.Count == 1)
                    bankAccountSpinner.Enabled = false;
                else
                    bankAccountSpinner.Enabled = true;

                //Set Bank spinner values
                var adapter = new BankSpinnerAdapter(this, Singleton.Instance.UserBankDetails);
                // The adapter is built from the same list that SaveButtonOnClick indexes, so a
                // spinner position maps directly to an entry in UserBankDetails.
                bankAccountSpinner.Adapter = adapter;

                // Selects the bank saved on the schedule when UserBankID is set, or else the
                // default bank. Each match calls SetSelection, so with several matches the last
                // one wins; with none the adapter's initial selection stays.
                int index = 0;
                foreach (var bankDetail in Singleton.Instance.UserBankDetails)
                {
                    if (recurringPaymentDetails.UserBankID > 0)
                    {
                        if (bankDetail.UserBankID == recurringPaymentDetails.UserBankID)
                            bankAccountSpinner.SetSelection(index);
                    }
                    else
                    {
                        if (bankDetail.IsDefault)
                            bankAccountSpinner.SetSelection(index);
                    }
                    index++;
                }
                //Set Next Due Date
                txtNextDueDateValue.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(recurringPaymentDetails.NextDueDate);

                //Set Recurring Payment Amount
                txtRecurringPaymentAmountValue.Text = AppUtils.ConvertToCurrency(recurringPaymentDetails.TotalAmountDue);

                //Disable Save button if total recurring payment Amount is 0.00 and grey out save button
                if (recurringPaymentDetails.TotalAmountDue == 0)
                {
                    // An amount due of exactly 0 disables Save and tints it grey, so no schedule
                    // can be submitted for a zero amount.
                    btnSave.Enabled = false;
                    btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor("#808080"));
                }
                else
                {
                    btnSave.Enabled = true;
                    // A nonzero amount re-enables Save and restores its tint, either the branding
                    // color or a fixed default, because an earlier redraw may have greyed it.
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    }
                    else
                    {
                        btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor("#003DA6"));
                    }

                }

                //Get planYear label and replace token data on employee acountability panel
                var termsAndConditionsText = this.Resources.GetString(Resource.String.recurring_payment_terms_and_conditions);
                // Each occurrence of the two placeholder tokens in the resource text is replaced
                // with the organization name and the TPA name before display.
                termsAndConditionsText = termsAndConditionsText.Replace("*Employer*", Singleton.Instance.LoginDetails.OrganizationName);
                termsAndConditionsText = termsAndConditionsText.Replace("*TPA*", Singleton.Instance.TpaName);
                txtTermsAndConditions.Text = termsAndConditionsText.Trim();
            }
        }

        void GoToAddBankingPage()
        {
            Intent addBankingActivityIntent = new Intent(this, typeof(AddBankingActivity));
            // The request code lets OnActivityResult tell this result apart from the edit-bank
            // result.
            this.StartActivityForResult(addBankingActivityIntent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
        }

        void SaveButtonOnClick(object sender, EventArgs eventArgs)
        {

            //Check if acknowledgement checkbox id checked
            if (!acknowledgementCheckbox.Checked)
            {

                // Unchecked authorization stops the save with a dialog, and no request object is
                // built.
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "Please check the Authorization checkbox before submitting the payment request.");

                return;
            }

            // UserBankID is read through the spinner's selected position, which depends on the
            // adapter and UserBankDetails sharing the same order. The schedule ID is taken from
            // Singleton as it stands, and the date is whatever firstDraftDate holds at this
            // moment.
            var recurringPBPayment = new SaveRecurringPBPaymentDTO()
            {
                UserBankID = Singleton.Instance.UserBankDetails[bankAccountSpinner.SelectedItemPosition].UserBankID,
                PBRecurringPaymentScheduleID = (long)Singleton.Instance.PBRecurringPaymentScheduleID,
                DraftFirstPaymentOn = firstDraftDate,
                ParticipantID = Singleton.Instance.LoginDetails.ParticipantID
            };


            SaveRecurringPBPayment(recurringPBPayment);
        }

        /// <summary>
        /// On success shows a toast, returns Ok and closes the screen. A false result keeps the
        /// screen open with a retry message, and an exception shows the generic error. With no
        /// network the call is skipped and nothing is shown.
        /// </summary>
        async void SaveRecurringPBPayment(SaveRecurringPBPaymentDTO recurringPBPayment)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your recurring payment schedule..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var task = PaymentRepository.SaveRecurringPBPaymentAsync(recurringPBPayment);
                    var result = await task;

                    if (result)
                    {
                        Toast.MakeText(this, "Recurring payments scheduled succsesfully!", ToastLength.Long).Show();
                        AndroidUtils.DismissDialog(progressDialog);
                        SetResult(Result.Ok);
                        Finish();
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There was a problem saving your recurring payment schedule. Please try again later.");
                    }

                }
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 42);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        void CancelButtonOnClick(object sender, EventArgs eventArgs)
        {
            // Finishes without calling SetResult, unlike Back and the up arrow.
            Finish();
        }

        /// <summary>
        /// Builds the OK/Cancel confirmation used before cancelling the schedule. An empty title is
        /// skipped so the dialog shows only the message, and touching outside does not close it.
        /// </summary>
        public void DisplayCustomDialog(Context context, string title, string message)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context, Resource.Style.AlertDialogTheme);

            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);

            // The builder gets null handlers here; the real behavior is attached to the button
            // views after the dialog is shown.
            builder.SetPositiveButton("OK", (EventHandler<DialogClickEventArgs>)null);
            builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);

            Android.App.AlertDialog dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // Returns without showing when the activity is finishing, so no dialog window is
            // attached to a screen that is going away.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            // Get the buttons
            Button buttonPositive = dialog.GetButton((int)DialogButtonType.Positive);
            // The buttons are looked up after Show because the dialog's buttons are only available
            // once it is shown. They are recolored only when branding applies.
            Button buttonNegative = dialog.GetButton((int)DialogButtonType.Negative);
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                buttonPositive.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                buttonNegative.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            // OK closes the dialog and then starts the cancel request for the current schedule ID;
            // the IsShowing check keeps a second tap from sending it again.
            buttonPositive.Click += (sender, args) =>
            {
                // Dismiss the dialog if it's currently showing
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    CancelRecurringPayment(Singleton.Instance.PBRecurringPaymentScheduleID);
                }
               
            };

            buttonNegative.Click += (sender, args) =>
            {
                // Dismiss the dialog if it's currently showing
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }

        /// <summary>
        /// Cancels the schedule and, on success, returns Ok and closes the screen. A false result
        /// or an exception leaves the screen open with an error dialog.
        /// </summary>
        async void CancelRecurringPayment(long? pBRecurringPaymentScheduleID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Cancelling your recurring payments..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // Value is read without a check; this path is reached only through the
                    // cancel-schedule button, which OnCreate shows only when the schedule ID is
                    // above 0.
                    var task = PaymentRepository.CancelRecurringPBPaymentAsync(pBRecurringPaymentScheduleID.Value);
                    var result = await task;

                    if (result)
                    {
                        Toast.MakeText(this, "Recurring payments cancelled!", ToastLength.Long).Show();
                        AndroidUtils.DismissDialog(progressDialog);
                        SetResult(Result.Ok);
                        Finish();
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There was a problem cancelling your recurring payment schedule. Please try again later.");
                    }

                }
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 42);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.author_error_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

     
        void CashInfoIconClicked(object sender, EventArgs e)
        {
            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.info_dialog_title), Resources.GetString(Resource.String.cash_info_alert));
        }

        void DateInfoIconClicked(object sender, EventArgs e)
        {
            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.info_dialog_title), Resources.GetString(Resource.String.date_info_alert));
        }

        void EditBankIconOnClick(object sender, EventArgs eventArgs)
        {

            // Only spinner position 0 counts as the primary bank; the flag is passed to the edit
            // screen as an extra.
            bool isPrimaryBank = bankAccountSpinner.SelectedItemPosition == 0 ? true : false;

            Intent editBankActivityIntent = new Intent(this, typeof(EditBankingActivity));
            editBankActivityIntent.PutExtra("IsPrimaryBankKey", isPrimaryBank);

            this.StartActivityForResult(editBankActivityIntent, AndroidConstants.EDIT_BANKING_REQUEST_CODE);
        }

        void ShowDatePicker(object sender, EventArgs eventArgs)
        {
            // The picker opens on today. Its month argument is Month - 1 because Android's
            // DatePicker counts months from 0.
            DateTime nowDateTime = DateTime.Now;

            //Create a minimum and a maximum date range for date pickers
            DatePickerDialog dialog = new DatePickerDialog(this,
                OnDateSet,
                nowDateTime.Year, nowDateTime.Month - 1, nowDateTime.Day);

            // MinDate is the current time in milliseconds, so days before today cannot be picked.
            long currentDate = Java.Lang.JavaSystem.CurrentTimeMillis();

            //subtract anything less than the current day
            dialog.DatePicker.MinDate = currentDate;


            // daysRange sets how far ahead the picker reaches. A future NextDueDate gives the
            // whole days until it plus one: 9 days and 14 hours away gives Days 9 and daysRange
            // 10. A past or missing due date uses midnight starting December 31 of this year: nine
            // hours before it, Days is 0 and daysRange 1.
            int daysRange = 0;
            if (recurringPaymentDetails?.NextDueDate != null)
            {
                if(recurringPaymentDetails.NextDueDate > nowDateTime)
                {
                    var NextDueDate = (System.DateTime)recurringPaymentDetails.NextDueDate;
                    daysRange = (NextDueDate - DateTime.Now).Days +1;
                }
                else {
                    DateTime dateTime = new DateTime(DateTime.Now.Year, 12, 31); //Hardcode Decemneber 31 as the last day of the year, 
                    daysRange = (dateTime - DateTime.Now).Days + 1; //Add 1 to include December 31

                }
            }
            else
            {
                DateTime dateTime = new DateTime(DateTime.Now.Year, 12, 31); //Hardcode Decemneber 31 as the last day of the year, 
                daysRange = (dateTime - DateTime.Now).Days + 1; //Add 1 to include December 31

            }
                //Set limit to first day of next available period, If next available perios is not set, set the last day of the year


                dialog.DatePicker.MaxDate = (long)(nowDateTime.AddDays(daysRange) - new DateTime(1970, 1, 1)).TotalMilliseconds;

                // MaxDate was set just above to nowDateTime plus daysRange, converted to
                // milliseconds since the Unix epoch, the unit DatePicker expects. The picker
                // therefore offers today through that day.
                dialog.Show();
        }

        /// <summary>
        /// Stores the picked date as the first draft date and shows it. Convert.ToDateTime returns
        /// e.Date unchanged, so the culture has no effect.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            DateTime date = System.Convert.ToDateTime(e.Date, new CultureInfo("en-US"));
            firstDraftDate = date;
            txtFirstDraftDateValue.Text = AppUtils.ConvertDateTimeToString(date);
        }

        //Inner Classes

        //Inner Class to create clickable link in textview
        //https://stackoverflow.com/questions/14260829/adding-hyperlink-in-android-application
        private class MyClickableSpan : ClickableSpan
        {
            /// <summary>
            /// Forwards the tap to the Click delegate; if no delegate was assigned, the tap does
            /// nothing.
            /// </summary>
            public override void OnClick(View widget)
            {
                Click?.Invoke(widget);
            }

            /// <summary>
            /// Each span gets its own delegate, so the same class serves both the contact link and
            /// the add-bank link.
            /// </summary>
            public Action<View> Click;
        }
    }
}
