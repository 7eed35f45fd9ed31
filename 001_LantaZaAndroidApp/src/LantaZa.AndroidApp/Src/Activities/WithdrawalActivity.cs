/*
 * Shows a form where a logged-in participant picks a plan, enters an amount, chooses a
 * distribution method and notes, and submits a withdrawal request. OnCreate binds the views and
 * handlers, applies optional branding colours, then fetches the page details asynchronously.
 * SetWithdrawalPageLayout fills the spinners once those details arrive. Choosing a plan fills in
 * the balance and preselects a distribution method. Those spinner handlers set the shared fields
 * (selectedWithdrawalPlan, selectedDistributionMethod, isCustodianEnabledPlan), which
 * ValidateInputs, SubmitButtonOnClick and GoToConfirmationScreen read later, so a plan must be
 * selected before a submit can succeed.
 */
namespace LantaZa.AndroidApp.Src.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Android.App;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Text.Style;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using AndroidX.Core.Content;

    using Google.Android.Material.TextField;

    using LantaZa.AndroidApp.Src.Adapters;
    using LantaZa.AndroidApp.Src.Utilities;
    using LantaZa.Business.Models;
    using LantaZa.Business.Utilities;
    using LantaZa.Data;
    using LantaZa.Data.Interfaces;

    using Color = Android.Graphics.Color;

    /// <summary>
    /// SingleTask launch mode makes Android reuse an existing instance of this activity instead of
    /// stacking a new one; the screen is locked to portrait.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class WithdrawalActivity : BaseActivity
    {
        /// <summary>
        /// View references are looked up once in OnCreate after the withdrawal layout is inflated
        /// into the base content frame; every other method assumes they are non-null.
        /// </summary>
        TextView txtWithdrawalTitle;
        TextView txtBalanceValue;
        TextView txtNonQualifiedDisclaimerLink;
        TextView txtTermsAndConditionsLink;
        TextView txtNoBankAccText;
        TextView txtsetOneUpNowLink;
        TextView txtWithdrawFromTitle;
        TextView txtBalanceTitle;
        TextView txtIsQualifiedTitle;
        TextView txtDistMethodTitle;
        TextInputLayout amountLayout;
        TextInputLayout notesLayout;
        ImageView imgWithdrawImage;
        Spinner spinnerPlanNames;
        Spinner spinnerDistributionMethods;
        RadioGroup rdgpIsQualified;
        RadioButton rbQualified;
        RadioButton rbNonQualified;
        CheckBox cbNonQualifiedDisclaimer;
        CheckBox cbTermsAndConditions;
        LinearLayout lytQualifiedOrNot;
        LinearLayout lytNoBankAccountNote;
        RelativeLayout lytQualifiedDisclaimerRow;
        EditText edtWithdrawalAmount;
        EditText edtNotesText;
        Button btnSubmit;
        Button btnCancel;

        // Data
        WithdrawalPageDetailsDTO withdrawalPageDetails;
        /// <summary>
        /// Plans from the fetched page details, in the order handed to the plan spinner adapter;
        /// spinner position N (N &gt;= 1) maps to index N - 1 here.
        /// </summary>
        List<WithdrawalPlanDTO> withdrawalPlans;
        /// <summary>
        /// Set by the plan spinner handler and read at validation, submit and confirmation time; it
        /// stays null until the user picks a plan above position 0.
        /// </summary>
        WithdrawalPlanDTO selectedWithdrawalPlan;
        /// <summary>
        /// Loaded from the user_withdrawal_methods_array resource each time the layout is set up;
        /// the distribution spinner positions follow this array.
        /// </summary>
        string[] distributionMethods;
        /// <summary>
        /// Spinner position chosen from the organization's reimbursement method when a plan is
        /// selected: 0, 1 or 2.
        /// </summary>
        int initialReimbursementMethodIndex;
        /// <summary>
        /// Distribution ID sent to the server: position 1 of the distribution spinner stores 2 and
        /// position 2 stores 1; the confirmation screen labels 2 as "Direct Deposit" and 1 as
        /// "Check".
        /// </summary>
        int selectedDistributionMethod;
        bool isQualifiedWithdrawal;
        /// <summary>
        /// True only when the selected plan's PlanCode equals "HSA"; decides whether the qualified
        /// radio choice is sent or forced to false.
        /// </summary>
        private bool isCustodianEnabledPlan;
        /// <summary>
        /// These flags make sure the disclaimer and set-up link click handlers are attached only
        /// once, even though the handlers that attach them can run many times.
        /// </summary>
        private bool isDisclaimerLinkHooked;
        private bool isSetOneUpLinkHooked;
        /// <summary>
        /// Tag used for Log.Error entries written by the catch blocks.
        /// </summary>
        private const string Tag = "***LantaZa.WithdrawalActivity***";
        /// <summary>
        /// Replaced with a new progress dialog by each network call, so DismissDialog always acts
        /// on the most recent one.
        /// </summary>
        AlertDialog progressDialog;

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private IClaimRepository ClaimRepository =>
            IocRegistration.Instance.GetInstance<IClaimRepository>();

        /// <summary>
        /// Order matters here: the base layout must exist before the withdrawal layout is inflated
        /// into content_frame, and all views must be bound before branding or the network fetch
        /// touch them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            FrameLayout contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.content_frame);
            LayoutInflater.Inflate(Resource.Layout.user_withdrawal, contentFrameLayout);

            this.txtWithdrawalTitle = FindViewById<TextView>(Resource.Id.txtWithdrawalTitle);
            this.txtBalanceValue = FindViewById<TextView>(Resource.Id.txtBalanceValue);
            this.txtNonQualifiedDisclaimerLink = FindViewById<TextView>(Resource.Id.txtNonQualifiedDisclaimerLink);
            this.txtTermsAndConditionsLink = FindViewById<TextView>(Resource.Id.txtTermsAndConditionsLink);
            this.txtNoBankAccText = FindViewById<TextView>(Resource.Id.txtNoBankAccText);
            this.txtsetOneUpNowLink = FindViewById<TextView>(Resource.Id.txtsetOneUpNowLink);
            this.txtWithdrawFromTitle = FindViewById<TextView>(Resource.Id.txtWithdrawFromTitle);
            this.txtBalanceTitle = FindViewById<TextView>(Resource.Id.txtBalanceTitle);
            this.txtIsQualifiedTitle = FindViewById<TextView>(Resource.Id.txtIsQualifiedTitle);
            this.txtDistMethodTitle = FindViewById<TextView>(Resource.Id.txtDistMethodTitle);
            this.amountLayout = FindViewById<TextInputLayout>(Resource.Id.amountLayout);
            this.notesLayout = FindViewById<TextInputLayout>(Resource.Id.notesLayout);
            this.imgWithdrawImage = FindViewById<ImageView>(Resource.Id.imgWithdrawImage);
            this.spinnerPlanNames = FindViewById<Spinner>(Resource.Id.spinnerPlanNames);
            // Plan and distribution spinner handlers are attached before the adapters are set, so
            // the first selections made after the details load already reach them.
            this.spinnerPlanNames.ItemSelected += WithdrawalPlanSpinnerItemSelected;
            this.spinnerDistributionMethods = FindViewById<Spinner>(Resource.Id.spinnerDistributionMethods);
            this.spinnerDistributionMethods.ItemSelected += DistributionMethodSpinnerItemSelected;
            this.rdgpIsQualified = FindViewById<RadioGroup>(Resource.Id.rdgpIsQualified);
            this.rbNonQualified = FindViewById<RadioButton>(Resource.Id.rbNonQualified);
            this.rbQualified = FindViewById<RadioButton>(Resource.Id.rbQualified);
            this.cbNonQualifiedDisclaimer = FindViewById<CheckBox>(Resource.Id.cbNonQualifiedDisclaimer);
            this.cbTermsAndConditions = FindViewById<CheckBox>(Resource.Id.cbTermsAndConditions);
            this.lytQualifiedOrNot = FindViewById<LinearLayout>(Resource.Id.lytQualifiedOrNot);
            this.lytQualifiedDisclaimerRow = FindViewById<RelativeLayout>(Resource.Id.lytQualifiedDisclaimerRow);
            this.lytNoBankAccountNote = FindViewById<LinearLayout>(Resource.Id.lytNoBankAccountNote);
            this.edtWithdrawalAmount = FindViewById<EditText>(Resource.Id.edtWithdrawalAmount);
            this.edtNotesText = FindViewById<EditText>(Resource.Id.edtNotesText);
            this.btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            this.btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            this.btnSubmit.Click += SubmitButtonOnClick;
            this.btnCancel.Click += CancelButtonOnClick;

            // Branding colours are applied only when the login carries a positive customization
            // ID; otherwise the layout's default colours stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                this.ApplyPageCustomization(
                    Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Fetches the page details for the current participant and organization; the layout is
            // filled in only after this asynchronous call completes.
            this.GetWithdrawalPageDetails(Singleton.Instance.LoginDetails.ParticipantID,
                Singleton.Instance.LoginDetails.OrganizationID);
        }

        /// <summary>
        /// Colours arrive as strings and go through Color.ParseColor, which throws on a string it
        /// cannot parse, so both values must be colour strings it accepts, for example "#1A73E8".
        /// The icon colour tints headings, hints, checkboxes, radio buttons and buttons; the link
        /// colour is used only for the three link texts.
        /// </summary>
        void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            this.imgWithdrawImage.SetColorFilter(Color.ParseColor(iconColor));
            this.txtWithdrawalTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtWithdrawFromTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtBalanceTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtIsQualifiedTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtDistMethodTitle.SetTextColor(Color.ParseColor(iconColor));

            this.txtsetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtTermsAndConditionsLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtNonQualifiedDisclaimerLink.SetTextColor(Color.ParseColor(textLinkColor));

            this.amountLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.notesLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // The cast requires the note layout's background to be a GradientDrawable; its fill
            // becomes the icon colour passed through AndroidUtils.TintAndParseColor with 0.5.
            var noBankAccBackground = (Android.Graphics.Drawables.GradientDrawable)this.lytNoBankAccountNote.Background;
            noBankAccBackground.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));
            this.lytNoBankAccountNote.Background = noBankAccBackground;

            this.cbNonQualifiedDisclaimer.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.cbTermsAndConditions.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbNonQualified.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbQualified.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            this.btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.btnSubmit.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Runs the base activity's alerts red-dot and drawer icon helpers once creation has
        /// completed.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            this.SetRedDotForAlertsItem();
            this.SetNavDrawerIconCustomizations();
        }

        /// <summary>
        /// Re-marks the Withdrawal item in the navigation drawer each time the screen comes back to
        /// the foreground.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            navigationView.Menu.FindItem(Resource.Id.nav_Withdrawal).SetChecked(true);
        }

        /// <summary>
        /// Any Ok result, including the return from the add-banking screen, rebuilds the spinners
        /// from the already loaded details, so newly added bank details can change which
        /// distribution options pass. This resets the radio buttons to qualified and needs
        /// withdrawalPageDetails to be loaded already.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                this.SetWithdrawalPageLayout();
            }
        }

        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// async void runs fire-and-forget from OnCreate, so failures are handled here with a
        /// logged error and a dialog rather than passed to the caller. When no network is available
        /// the method returns without showing the progress dialog or any message.
        /// </summary>
        private async void GetWithdrawalPageDetails(long participantID, long organizationID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your benefit details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();
                    
                    var details = await this.ClaimRepository.GetWithdrawalPageDetailsAsync(participantID, organizationID);

                    // A null response leaves withdrawalPageDetails unset and shows an error, so
                    // the spinners stay empty.
                    if (details == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.lantaza_error_title), "No details to display");
                    }
                    else
                    {
                        this.withdrawalPageDetails = details;
                        // On success the progress dialog is dismissed inside
                        // SetWithdrawalPageLayout, not here.
                        this.SetWithdrawalPageLayout();
                    }
                }     
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 24);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this,
                    this.Resources.GetString(Resource.String.lantaza_error_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Dismisses the loading dialog, binds both spinner adapters and defaults the radio choice
        /// to qualified. It also attaches the terms link handler, which builds a fresh read-only
        /// dialog on each click.
        /// </summary>
        private void SetWithdrawalPageLayout()
        {
            AndroidUtils.DismissDialog(this.progressDialog);
            this.distributionMethods = this.Resources.GetStringArray(Resource.Array.user_withdrawal_methods_array);
            var distributionAdapter = new DistributionAdapter(this, this.distributionMethods);
            this.spinnerDistributionMethods.Adapter = distributionAdapter;

            // withdrawalPageDetails must be non-null here; the plan adapter receives the same list
            // that the plan spinner handler indexes.
            this.withdrawalPlans = this.withdrawalPageDetails.Plans;
            var withdrawalAdapter = new WithdrawalPlanSpinnerAdapter(this, this.withdrawalPlans);
            this.spinnerPlanNames.Adapter = withdrawalAdapter;

            this.rbQualified.Checked = true;
            this.rbNonQualified.Checked = false;

            txtTermsAndConditionsLink.Click += (sender, args) =>
                {
                    var builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                    builder.SetTitle(Resources.GetString(Resource.String.user_participant_withdrawal_terms_and_conditions));
                    builder.SetMessage(Resources.GetString(Resource.String.terms_and_conditions_fixed_text));
                    // The OK button is given a null handler and then wired by hand after Show,
                    // because GetButton returns the button only once the dialog is showing.
                    builder.SetNeutralButton(Resource.String.ok, (EventHandler<Android.Content.DialogClickEventArgs>)null);

                    AlertDialog dialog = builder.Create();
                    // Touching outside does not close the dialog, so the OK button is the only way
                    // out.
                    dialog.SetCanceledOnTouchOutside(false);
                    dialog.Show();

                    Button messageText = dialog.GetButton((int)Android.Content.DialogButtonType.Neutral);
                    messageText.Click += (senders, arguments) =>
                    {
                        if (dialog.IsShowing)
                            dialog.Dismiss();
                    };
                };
        }

        /// <summary>
        /// Only runs the submit once ValidateInputs passes; that check guarantees a selected plan
        /// and an amount that parses, so the conversions below do not throw on the validated text.
        /// </summary>
        private void SubmitButtonOnClick(object sender, EventArgs e)
        {
            bool isInputsValid = this.ValidateInputs();

            if (isInputsValid)
            {
                SaveWithdrawalDetailsDTO detailsToSubmit = new SaveWithdrawalDetailsDTO();
                detailsToSubmit.UserID = Singleton.Instance.LoginDetails.UserID;
                detailsToSubmit.ParticipantID = Singleton.Instance.LoginDetails.ParticipantID;
                // The plan's ParticipantPlanID is sent as DestinationPlanID after conversion to a
                // 32-bit int.
                detailsToSubmit.DestinationPlanID = Convert.ToInt32(selectedWithdrawalPlan.ParticipantPlanID);
                var enteredAmount = this.edtWithdrawalAmount.Text.Trim();
                // Converted with the invariant culture, the same culture validation used, so
                // "1,250.75" becomes 1250.75 whatever the device locale.
                detailsToSubmit.Amount = Convert.ToDecimal(enteredAmount, System.Globalization.CultureInfo.InvariantCulture);
                detailsToSubmit.DistributionMethodID = selectedDistributionMethod;
                detailsToSubmit.Note = this.edtNotesText.Text.Trim();
                detailsToSubmit.LoginName = Singleton.Instance.LoginDetails.LoginName;
                detailsToSubmit.OrganizationName = Singleton.Instance.LoginDetails.OrganizationName;

                // For non-HSA plans the qualified radio group is hidden, so IsQualified is forced
                // to false whatever the hidden radio button holds.
                if (this.isCustodianEnabledPlan)
                {
                    detailsToSubmit.IsQualified = this.rbQualified.Checked;
                }
                else
                {
                    detailsToSubmit.IsQualified = false;
                }
                
                SubmitWithdrawal(detailsToSubmit);
            }
        }

        /// <summary>
        /// Sends the request and treats a positive response as the new claim ID; zero or a negative
        /// value shows a retry message and keeps the form as entered. With no network the method
        /// returns without any message.
        /// </summary>
        private async void SubmitWithdrawal(SaveWithdrawalDetailsDTO withdrawalDetailsToSubmit)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your withdrawal request..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();

                    var response = await this.ClaimRepository.SaveWithdrawalDetailsAsync(withdrawalDetailsToSubmit);

                    if (response > 0)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        // The confirmation screen is built before the reset because
                        // GoToConfirmationScreen reads the amount, notes and radio state from the
                        // form; resetting first would send empty values.
                        this.GoToConfirmationScreen(response);
                        this.ResetWithdrawalForm();
                        // Finishing closes the form once the confirmation activity has been
                        // started, so going back from the confirmation does not return to the
                        // form.
                        this.Finish();
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this,
                            this.Resources.GetString(Resource.String.lantaza_error_title),
                            "There was a problem submitting your request. Please try again later");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 24);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this,
                    this.Resources.GetString(Resource.String.lantaza_error_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Position 0 is treated as "no plan" and clears the form; any higher position picks the
        /// plan at position - 1. For example, position 3 selects withdrawalPlans[2]. It then shows
        /// the balance, toggles the disclaimer and qualified rows, and preselects a distribution
        /// method.
        /// </summary>
        private void WithdrawalPlanSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var selectedPosition = e.Position;

            if (selectedPosition == 0)
            {
                this.ResetWithdrawalForm();
            }
            else if (selectedPosition > 0)
            {
                // selectedWithdrawalPlan is not cleared when position 0 is chosen, so validation
                // checks the spinner position as well.
                this.selectedWithdrawalPlan = this.withdrawalPlans[selectedPosition - 1];
                this.lytQualifiedDisclaimerRow.Visibility = this.selectedWithdrawalPlan.IsDisplayNonQualifiedDisclaimer ? ViewStates.Visible : ViewStates.Gone;

                // Hooked only on the first real plan selection; the handler reads
                // selectedWithdrawalPlan when clicked, so it always shows the current plan's text.
                if (!this.isDisclaimerLinkHooked)
                {
                this.isDisclaimerLinkHooked = true;
                txtNonQualifiedDisclaimerLink.Click += (g, args) =>
                    {
                        // Null or empty disclaimer text becomes "", and then no dialog opens at
                        // all.
                        var disclaimerText = string.IsNullOrEmpty(this.selectedWithdrawalPlan.NonQualifiedDisclaimerText) ? "" : this.selectedWithdrawalPlan.NonQualifiedDisclaimerText.Trim();

                        if (!string.IsNullOrEmpty(disclaimerText))
                        {
                            var builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                            builder.SetTitle(Resources.GetString(Resource.String.nonqualifieddisclaimertitle));

                            // If the spinner has gone back to position 0 since hooking, a prompt
                            // to pick a plan is shown instead of the stale plan's text.
                            if (this.spinnerPlanNames.SelectedItemPosition > 0)
                            {
                                builder.SetMessage(disclaimerText);
                            }
                            else
                            {
                                builder.SetMessage("Please select a plan for Withdrawal.");
                            }

                            builder.SetNeutralButton(Resource.String.ok, (EventHandler<Android.Content.DialogClickEventArgs>)null);

                            var dialog = builder.Create();
                            dialog.SetCanceledOnTouchOutside(false);
                            dialog.Show();

                            var messageText = dialog.GetButton((int)Android.Content.DialogButtonType.Neutral);
                            messageText.Click += (senders, arguments) =>
                            {
                                if (dialog.IsShowing)
                                    dialog.Dismiss();
                            };
                        }
                    };
                }

                this.txtBalanceValue.Text = AppUtils.ConvertToCurrency(selectedWithdrawalPlan.Balance);

                // The qualified/non-qualified choice is shown only for plans whose code is exactly
                // "HSA" (case-sensitive); PlanCode must be non-null.
                this.lytQualifiedOrNot.Visibility = (selectedWithdrawalPlan.PlanCode.Equals("HSA")) ? ViewStates.Visible : ViewStates.Gone;

                isCustodianEnabledPlan = selectedWithdrawalPlan.PlanCode.Equals("HSA");

                // Maps the organization's reimbursement method ID (1, 2 or 3 as labelled below) to
                // a distribution spinner position. Method 3 picks position 2, method 2 picks
                // position 1 when the user has bank details and position 2 when they have none,
                // method 1 picks position 1, and any other value leaves position 0, which
                // validation rejects.
                int reimbursementMethod = this.withdrawalPageDetails.ReimbursementMethodID;

                //direct deposit
                int AHRMethodIsDirectDeposit = 2;

                //check
                int AHRMethodIsCheck = 1;

                //use xml
                int AHRMethodIsXML = 3;

                if (reimbursementMethod == AHRMethodIsXML)
                {
                    // SetSelection fires DistributionMethodSpinnerItemSelected, which sets
                    // selectedDistributionMethod and the bank-account note to match this position.
                    this.spinnerDistributionMethods.SetSelection(2);
                    this.initialReimbursementMethodIndex = 2;
                }
                else if (reimbursementMethod == AHRMethodIsDirectDeposit)
                {
                    if (Singleton.Instance.UserBankDetails.Count == 0)
                    {
                        this.spinnerDistributionMethods.SetSelection(2);
                        this.initialReimbursementMethodIndex = 2;
                    }
                    else
                    {
                        this.spinnerDistributionMethods.SetSelection(1);
                        this.initialReimbursementMethodIndex = 1;
                    }
                }
                else if (reimbursementMethod == AHRMethodIsCheck)
                {
                    this.spinnerDistributionMethods.SetSelection(1);
                    this.initialReimbursementMethodIndex = 1;
                }
                else
                {
                    this.spinnerDistributionMethods.SetSelection(0);
                    this.initialReimbursementMethodIndex = 0;
                }

                // When overrides are not allowed, the preselected method is locked by disabling
                // the spinner.
                if (!this.withdrawalPageDetails.IsAllowOverrideParticipantReimbursementMethod)
                {
                    this.spinnerDistributionMethods.Enabled = false;
                    this.spinnerDistributionMethods.Clickable = false;
                }
            }
        }

        /// <summary>
        /// Only positions 1 and 2 change state; position 0 leaves selectedDistributionMethod as it
        /// was, and ValidateInputs rejects that position anyway. Position 1 needs at least one bank
        /// record; without one it disables the submit button and shows a note whose content depends
        /// on whether the user may change bank details.
        /// </summary>
        private void DistributionMethodSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position == 1)
            {
                if (Singleton.Instance.UserBankDetails.Count == 0)
                {
                    this.btnSubmit.Clickable = false;
                    this.lytNoBankAccountNote.Visibility = ViewStates.Visible;

                    if (Singleton.Instance.IsBankDetailChangeAllowed)
                    {
                        // Users who may add bank details get a link to AddBankingActivity, started
                        // for a result so that OnActivityResult can rebuild the layout when they
                        // return with Ok.
                        txtNoBankAccText.Text = Resources.GetString(Resource.String.withdrawal_please_add_bank_det_using_oneup);
                        txtsetOneUpNowLink.Visibility = ViewStates.Visible;
                        if (!this.isSetOneUpLinkHooked)
                        {
                        this.isSetOneUpLinkHooked = true;
                        txtsetOneUpNowLink.Click += (sender1, args) =>
                            {
                                var bankAddIntent = new Android.Content.Intent(this, typeof(AddBankingActivity));
                                StartActivityForResult(bankAddIntent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
                            };
                        }
                    }
                    else
                    {
                        this.txtsetOneUpNowLink.Visibility = ViewStates.Gone;

                        // Otherwise the message's word "contact" is made into a tappable link that
                        // opens ContactActivity. The span runs from the word's first index to that
                        // index plus 7, the word's length; for example, if "contact" starts at 12
                        // the span covers 12 to 19.
                        var noBankAccountMessageString = Resources.GetString(Resource.String.withdrawal_please_contact_your_administartor_to_add_bank_det);
                        var contact = "contact";
                        var index1 = noBankAccountMessageString.IndexOf(contact);
                        var index2 = index1 + 7;
                        var clickableString = new SpannableString(noBankAccountMessageString);
                        var myClickableSpan = new MyClickableSpan();
                        myClickableSpan.Click += v =>
                        {
                            StartActivity(new Android.Content.Intent(this, typeof(ContactActivity)));
                        };

                        // ExclusiveExclusive keeps the click span from growing if text is inserted
                        // at its edges.
                        clickableString.SetSpan(myClickableSpan, index1,index2, SpanTypes.ExclusiveExclusive);

                        clickableString.SetSpan(new Android.Text.Style.UnderlineSpan(), index1, index2,
                            default(SpanTypes));

                        // The link colour follows the branding colour when customization is
                        // active, and otherwise the withdrawalLinkColor resource.
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            clickableString.SetSpan(
                                new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails
                                    .TextLinkColor)), index1, index2, SpanTypes.ExclusiveExclusive);
                        }
                        else
                        {
                            clickableString.SetSpan(
                                new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.withdrawalLinkColor))),
                                index1, index2, SpanTypes.ExclusiveExclusive);
                        }

                        clickableString.SetSpan(new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Bold),
                            index1,
                            index2, SpanTypes.InclusiveInclusive);

                        this.txtNoBankAccText.TextFormatted = clickableString;
                        // LinkMovementMethod is needed for the ClickableSpan to receive taps;
                        // without it the text shows but does nothing when tapped.
                        this.txtNoBankAccText.MovementMethod = new Android.Text.Method.LinkMovementMethod();
                    }
                }
                else
                {
                    // With bank details present, position 1 re-enables submit and stores
                    // distribution ID 2.
                    this.btnSubmit.Clickable = true;
                    this.lytNoBankAccountNote.Visibility = ViewStates.Gone;
                    selectedDistributionMethod = 2;
                }
            }
            else if (e.Position == 2)
            {
                // Position 2 never needs bank details, so submit is re-enabled and distribution ID
                // 1 is stored.
                this.btnSubmit.Clickable = true;
                this.lytNoBankAccountNote.Visibility = ViewStates.Gone;
                selectedDistributionMethod = 1;
            }
        }

        /// <summary>
        /// Clears inputs and acknowledgements and restores the qualified default. The two
        /// SetSelection(0) calls move both spinners back to their placeholder rows, which their
        /// item-selected handlers then see.
        /// </summary>
        private void ResetWithdrawalForm()
        {
            this.spinnerPlanNames.SetSelection(0);
            this.txtBalanceValue.Text = "";
            this.lytQualifiedDisclaimerRow.Visibility = ViewStates.Gone;
            this.edtWithdrawalAmount.Text = "";
            this.spinnerDistributionMethods.SetSelection(0);
            this.edtNotesText.Text = "";
            this.cbNonQualifiedDisclaimer.Checked = false;
            this.cbTermsAndConditions.Checked = false;
            this.rbQualified.Checked = true;
            this.rbNonQualified.Checked = false;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with one dialog: plan,
        /// non-qualified disclaimer (only when the plan requires it), distribution method, terms
        /// acknowledgement, then amount. A null selectedWithdrawalPlan returns false without any
        /// message.
        /// </summary>
        private bool ValidateInputs()
        {
            if (this.selectedWithdrawalPlan != null)
            {
                if (this.spinnerPlanNames.SelectedItemPosition == 0)
                {
                    AndroidUtils.DisplayDialog(this,
                        this.Resources.GetString(Resource.String.lantaza_error_title),
                        "Please select a plan for Withdrawal.");
                    return false;
                }
                else if (this.selectedWithdrawalPlan.IsDisplayNonQualifiedDisclaimer == true &&
                         this.cbNonQualifiedDisclaimer.Checked == false)
                {
                    AndroidUtils.DisplayDialog(this,
                        this.Resources.GetString(Resource.String.lantaza_error_title),
                        "Please select Non-Qualified Disclaimer.");

                    return false;
                }
                else if (this.spinnerDistributionMethods.SelectedItemPosition == 0)
                {
                    AndroidUtils.DisplayDialog(this,
                        this.Resources.GetString(Resource.String.lantaza_error_title),
                        "Please select a Distribution Method.");

                    return false;
                }
                else if (this.cbTermsAndConditions.Checked == false)
                {
                    AndroidUtils.DisplayDialog(this,
                        this.Resources.GetString(Resource.String.lantaza_error_title),
                        "Please acknowledge the Terms & Conditions.");
                    return false;
                }
                else
                {
                    var enteredAmount = this.edtWithdrawalAmount.Text.Trim();
                    var currentBalance = this.selectedWithdrawalPlan.Balance;

                    // The amount must be non-empty, parse as a number in the invariant culture
                    // with thousands separators allowed, and be strictly positive; for example,
                    // "0" and "abc" fail and "1,000.50" passes as 1000.50.
                    if (string.IsNullOrEmpty(enteredAmount) || !decimal.TryParse(enteredAmount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var parsedAmount) || parsedAmount <= 0)
                    {
                        AndroidUtils.DisplayDialog(this,
                            this.Resources.GetString(Resource.String.lantaza_error_title),
                            "Please enter a valid amount.");
                        return false;
                    }
                    else if (parsedAmount > currentBalance)
                    {
                        AndroidUtils.DisplayDialog(this,
                            this.Resources.GetString(Resource.String.lantaza_error_title),
                            "You do not have sufficient balance to make this Withdrawal.");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Packs display strings for WithdrawalConfirmationActivity from the current form and the
        /// server's claim ID. The remaining balance is the plan balance minus the entered amount,
        /// for example 500.00 - 120.25 = 379.75, and both are formatted with
        /// AppUtils.ConvertToCurrency.
        /// </summary>
        private void GoToConfirmationScreen(long claimDetailID)
        {
            var enteredAmount = this.edtWithdrawalAmount.Text.Trim();
            decimal enteredAmt = Convert.ToDecimal(enteredAmount, System.Globalization.CultureInfo.InvariantCulture);
            decimal remBalAmt = selectedWithdrawalPlan.Balance - enteredAmt;
            // Any distribution ID other than 1 or 2 leaves the method label empty.
            string reimbMethod = "";

            if (selectedDistributionMethod == 2)
            {
                reimbMethod = "Direct Deposit";
            }
            else if(selectedDistributionMethod == 1)
            {
                reimbMethod = "Check";
            }

            var withdrawalConfirmationIntent = new Android.Content.Intent(this, typeof(WithdrawalConfirmationActivity));
            withdrawalConfirmationIntent.PutExtra("WithdrawalClaimNumberKey",
                claimDetailID.ToString());
            withdrawalConfirmationIntent.PutExtra("WithdrawalPlanNameKey",
                selectedWithdrawalPlan.PlanName);
            // The qualified flag is passed as the raw radio state, even for non-HSA plans; the
            // custodian flag sits next to it for the confirmation screen to interpret.
            withdrawalConfirmationIntent.PutExtra("WithdrawalIsCustodianEnabledKey",
                isCustodianEnabledPlan);
            withdrawalConfirmationIntent.PutExtra("WithdrawalIsQualifiedKey",
                this.rbQualified.Checked);
            withdrawalConfirmationIntent.PutExtra("WithdrawalAmountKey", AppUtils.ConvertToCurrency(enteredAmt));
            withdrawalConfirmationIntent.PutExtra("WithdrawalBalanceKey", AppUtils.ConvertToCurrency(remBalAmt));
            withdrawalConfirmationIntent.PutExtra("WithdrawalDistMethodKey", reimbMethod);
            withdrawalConfirmationIntent.PutExtra("WithdrawalNotesKey", this.edtNotesText.Text.Trim());

            StartActivity(withdrawalConfirmationIntent);
        }

        /// <summary>
        /// Adapts Android's ClickableSpan to a C# delegate so a lambda can handle taps on the span.
        /// </summary>
        private class MyClickableSpan : Android.Text.Style.ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                // With no handler assigned, a tap does nothing instead of throwing.
                Click?.Invoke(widget);
            }
        }
    }
}
