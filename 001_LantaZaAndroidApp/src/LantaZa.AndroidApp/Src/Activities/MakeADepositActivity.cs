/*
 * Drives a deposit screen that loads the participant's contribution plans, lets them pick a plan,
 * tax year, deposit type and bank account, and submits the deposit after validation and a
 * confirmation dialog. OnCreate binds views and starts GetContributionPlans, which fills
 * contributionPlans and then calls SetDepositLayout to build the plan spinner and the bank
 * section. Picking a plan rebuilds the tax year list through GetTaxYears. Submit runs
 * ValidateInputs, then ShowConfirmation, whose OK button builds the save DTO in OkButtonClicked
 * and posts it in SubmitDeposit. Returning from the add or edit banking screens with an OK result
 * runs SetDepositLayout again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using AndroidX.Core.Content;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using LantaZa.Data;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MakeADepositActivity : BaseActivity
    {
        /// <summary>
        /// The deposit type chosen here decides both the confirmation text and the funding method
        /// ID sent on save.
        /// </summary>
        RadioButton rbNormalContribution, rbReturnDistribution;

        /// <summary>
        /// The amount text is read three times: in ValidateInputs, in the confirmation dialog and
        /// in OkButtonClicked, so it must not change between them.
        /// </summary>
        EditText edtDepositAmount, edtNotes;
        /// <summary>
        /// These wrappers only receive hint color tinting; input is read from the EditText fields.
        /// </summary>
        TextInputLayout amountLayout, notesLayout;

        #region Bind Views
        TextView txtMakeADeposit, txtBalanceValue, txtNoBankAccNote, txtAcknowledgementNote, txtSetOneUpNowLink, txtDepositToTitle, txtTaxYearTitle, txtBankAccoutTitle;
        Spinner spinnerPlan, spinnerTaxYear, spinnerBankAccount;
        ImageView imgMakeADepositIcon, imgEditBankIcon;
        CheckBox cbAcknowledgment;
        Button btnSubmit, btnCancel;
        LinearLayout lytNoBankAccountText, lytSetOneUpNote, lytBankSpinnerAndAcknowledgmentContents;
        #endregion

        #region Variables
        /// <summary>
        /// Stays null until GetContributionPlans completes, and its order matches the plan spinner
        /// positions used in OnPlanSpinnerItemSelected.
        /// </summary>
        IList<ParticipantInitiatedContributionPlanDTO> contributionPlans = null;
        /// <summary>
        /// Starts as the first plan in SetDepositLayout and is replaced on each plan spinner
        /// selection; the confirmation and save steps read it.
        /// </summary>
        ParticipantInitiatedContributionPlanDTO selectedPlan = null;
        /// <summary>
        /// Resolved from the IoC container on every access instead of being cached in a field.
        /// </summary>
        private IContributionRepository ContributionRepository => IocRegistration.Instance.GetInstance<IContributionRepository>();

        /// <summary>
        /// Shared by SubmitDeposit and GetContributionPlans, each of which replaces it before
        /// showing it.
        /// </summary>
        AlertDialog progressDialog;

        ContributionPlanSpinnerAdapter planSpinnerAdapter;
        ArrayAdapter taxYearSpinnerAdaper;
        /// <summary>
        /// Holds the years shown in the tax year spinner, so a spinner position maps straight to an
        /// index here when confirming and saving.
        /// </summary>
        List<int> taxYearsList;
        #endregion

        /// <summary>
        /// Used as the log tag for exceptions caught in the two async methods.
        /// </summary>
        private const string Tag = "***LantaZa.MakeADepositActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The screen layout is inflated into the base activity's content frame, so every
            // FindViewById below depends on this inflation having run first.
            FrameLayout contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.content_frame);
            LayoutInflater.Inflate(Resource.Layout.activity_make_a_deposit, contentFrameLayout);

            #region Set Page Controls and Binding
            spinnerPlan = FindViewById<Spinner>(Resource.Id.spinnerSelectPlans);
            spinnerTaxYear = FindViewById<Spinner>(Resource.Id.spinnerYear);
            spinnerBankAccount = FindViewById<Spinner>(Resource.Id.spinnerSelectBank);
            txtMakeADeposit = FindViewById<TextView>(Resource.Id.txtMakeADeposit);
            txtBalanceValue = FindViewById<TextView>(Resource.Id.textBalance);
            txtNoBankAccNote = FindViewById<TextView>(Resource.Id.txtNoBankAcc);
            txtAcknowledgementNote = FindViewById<TextView>(Resource.Id.txtAcknowledgementNote);
            txtSetOneUpNowLink = FindViewById<TextView>(Resource.Id.txtSetOneUpNow);
            txtDepositToTitle = FindViewById<TextView>(Resource.Id.txtDepositToTitle);
            txtTaxYearTitle = FindViewById<TextView>(Resource.Id.txtTaxYearTitle);
            txtBankAccoutTitle = FindViewById<TextView>(Resource.Id.txtBankAcoutTitle);
            rbNormalContribution = FindViewById<RadioButton>(Resource.Id.rbNormalContribution);
            rbReturnDistribution = FindViewById<RadioButton>(Resource.Id.rbReturnDistribution);
            amountLayout = FindViewById<TextInputLayout>(Resource.Id.amountLayout);
            notesLayout = FindViewById<TextInputLayout>(Resource.Id.notesLayout);
            edtDepositAmount = FindViewById<EditText>(Resource.Id.edtEnterDepositAmount);
            edtNotes = FindViewById<EditText>(Resource.Id.edtNotes);
            cbAcknowledgment = FindViewById<CheckBox>(Resource.Id.checkBox);
            imgMakeADepositIcon = FindViewById<ImageView>(Resource.Id.imgDepositIcon);
            imgEditBankIcon = FindViewById<ImageView>(Resource.Id.imgEditBank);
            lytNoBankAccountText = FindViewById<LinearLayout>(Resource.Id.lytNoBankAccountText);
            lytSetOneUpNote = FindViewById<LinearLayout>(Resource.Id.lytSetOneUpNote);
            lytBankSpinnerAndAcknowledgmentContents = FindViewById<LinearLayout>(Resource.Id.lytBankSpinnerAndAcknowledgmentContents);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            #endregion

            #region Add Events
            // Handlers are attached only after all views are bound, because they read those
            // fields.
            btnSubmit.Click += SubmitButtonOnClick;
            btnCancel.Click += CancelButtonOnClick;
            spinnerPlan.ItemSelected += OnPlanSpinnerItemSelected;
            #endregion

            #region UI Customization
            // Branding colors apply only when the login carries a customizable element ID above
            // zero; otherwise the layout defaults stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            #endregion

            // Runs as async void, so OnCreate returns before the plans arrive and the layout is
            // filled later by SetDepositLayout.
            GetContributionPlans(Singleton.Instance.LoginDetails.ParticipantID);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            // Menu-related setup happens here, after the base class has finished its post-create
            // work.
            base.OnPostCreate(savedInstanceState);

            #region Handles notification
            //Adding radio indicator if there are new announcements not being read
            SetRedDotForAlertsItem();
            #endregion

            //Set nav drawer icon customization.
            SetNavDrawerIconCustomizations();
        }

        protected override void OnResume()
        {
            // Re-marks the deposit entry as checked each time the screen comes back to the front.
            base.OnResume();

            //Set the navigationview menu item active
            var item = navigationView.Menu.FindItem(Resource.Id.nav_MakeDeposit).SetChecked(true);
        }

        /// <summary>
        /// Both banking screens are started for a result, and any OK result rebuilds the layout
        /// without checking which request code came back.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if ((int)resultCode == (int)Result.Ok)
            {
                // Rebuilding also resets the plan spinner to the first plan and rebuilds the bank
                // spinner from the current bank list.
                SetDepositLayout();
            }
        }

        #region Page Specific Logics
        //Page Customization
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            #region Page Text/Images Color          
            // Color.ParseColor reads the color strings from the login details; each color is
            // parsed again for each view that uses it.
            imgMakeADepositIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgEditBankIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtSetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));

            txtMakeADeposit.SetTextColor(Color.ParseColor(iconColor));
            txtDepositToTitle.SetTextColor(Color.ParseColor(iconColor));
            txtTaxYearTitle.SetTextColor(Color.ParseColor(iconColor));
            txtBankAccoutTitle.SetTextColor(Color.ParseColor(iconColor));
            #endregion

            #region Page UI Color  
            // The layout's background is cast to GradientDrawable so its fill can be recolored
            // with a tint of the icon color.
            GradientDrawable gradientDrawable = (GradientDrawable)lytNoBankAccountText.Background;
            gradientDrawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            // One drawable instance is set on both note layouts, so both show the same tinted
            // fill.
            lytNoBankAccountText.Background = gradientDrawable;
            lytSetOneUpNote.Background = gradientDrawable;

            //Text box
            amountLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            // Only the hint color is customized; the input text color keeps the layout value.
            notesLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            //Checkbox
            cbAcknowledgment.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            //Buttons
            btnSubmit.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            // Both action buttons share the icon color as their background tint.
            btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            //Radio buttons          
            rbNormalContribution.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            // Radio buttons and the checkbox use the same icon color tint list.
            rbReturnDistribution.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            #endregion
        }

        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            // Closes the screen without saving; nothing typed is kept.
            this.Finish();
        }

        private void SubmitButtonOnClick(object sender, EventArgs e)
        {
            // The confirmation dialog opens only when all checks pass; each failing check shows
            // its own dialog and stops further checks.
            var isValidInput = ValidateInputs();
            if (isValidInput)
            {
                ShowConfirmation();
            }
        }

        private bool ValidateInputs()
        {
            // Trimmed text is checked in order: empty, then a lone dot, then a decimal value of
            // zero or less.
            var enteredAmount = edtDepositAmount.Text.Trim();
            //Amount req validations
            if (string.IsNullOrEmpty(enteredAmount) || enteredAmount.Equals(".") || Convert.ToDecimal(enteredAmount) <= 0)
            {
                // For example an empty field, "." or "0" stops here with this message.
                AndroidUtils.DisplayDialog(this, "Invalid Amount", "Please enter a valid amount.");
                return false;
            }

            //Amount max length validation
            if (!Regex.IsMatch(enteredAmount, @"^\d{0,6}(\.\d{0,2})?$")) // Optional 6 digits before, 2 after the dot (.)
            {
                // The pattern allows up to six whole digits and up to two decimals, so "123456.78"
                // and ".5" pass while "1234567" and "12.345" fail.
                AndroidUtils.DisplayDialog(this, "Invalid Amount", "Please enter a valid amount. You can enter up to 6 digits and 2 decimals. E.g. 123456.00");
                return false;
            }

            //Acknowledge Checkbox validation
            if (!cbAcknowledgment.Checked)
            {
                // The acknowledgment checkbox lives inside the bank section, which is hidden when
                // the user has no bank accounts.
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "Please acknowledge the Terms & Conditions.");
                return false;
            }
            // Reaching here means the amount and acknowledgment checks all passed.
            return true;
        }

        private void ShowConfirmation()
        {
            // Create Alert Dialog
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.CustomDialogTheme);
            // Inflated with a null parent because the dialog builder supplies the container.
            var customView = LayoutInflater.Inflate(Resource.Layout.layout_make_a_deposit_confirmation, null);
            builder.SetView(customView);

            #region page controls and events
            Button btnOk = customView.FindViewById<Button>(Resource.Id.btnOk);
            Button btnCancel = customView.FindViewById<Button>(Resource.Id.btnCancel);
            TextView txtMakeADeposit = customView.FindViewById<TextView>(Resource.Id.txtMakeADeposit);
            TextView txtNameValue = customView.FindViewById<TextView>(Resource.Id.txtNameValue);
            TextView txtNoteValue = customView.FindViewById<TextView>(Resource.Id.txtNoteValue);
            TextView txtAmountValue = customView.FindViewById<TextView>(Resource.Id.txtAmountValue);
            TextView txtPlanNameValue = customView.FindViewById<TextView>(Resource.Id.txtPlanNameValue);
            TextView txtDepositToValue = customView.FindViewById<TextView>(Resource.Id.txtDepositToValue);
            TextView txtDateValue = customView.FindViewById<TextView>(Resource.Id.txtDateValue);
            TextView txtTaxYearValue = customView.FindViewById<TextView>(Resource.Id.txtTaxYearValue);
            TextView txtBankValue = customView.FindViewById<TextView>(Resource.Id.txtBankValue);
            #endregion

            #region Page Customizations
            // The dialog gets the same branding rule as the page: customized only when the element
            // ID is above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtMakeADeposit.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                btnOk.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
            #endregion

            // The shown date is taken when the dialog opens, not when the deposit is sent.
            txtDateValue.Text = AppUtils.ConvertDateTimeToString(DateTime.Now);
            txtNameValue.Text = Singleton.Instance.LoginDetails.FullName;
            // Shows the raw trimmed text with a dollar prefix, so "50" appears as "$50" without
            // currency formatting.
            txtAmountValue.Text = "$" + edtDepositAmount.Text.Trim();
            txtPlanNameValue.Text = selectedPlan.PlanCode + "-" + selectedPlan.PlanName;
            // The bank spinner's adapter is built from this same list, so its selected position
            // indexes the matching bank detail.
            var bankDetail = Singleton.Instance.UserBankDetails[spinnerBankAccount.SelectedItemPosition];
            txtBankValue.Text = "****" + bankDetail.LastFour + "|" + bankDetail.BankName;
            txtNoteValue.Text = edtNotes.Text.Trim();
            // Falls back to an empty string when neither deposit type radio button is checked.
            txtDepositToValue.Text = rbNormalContribution.Checked ? rbNormalContribution.Text : (rbReturnDistribution.Checked ? rbReturnDistribution.Text : "");
            // Taken from taxYearsList by spinner position, which stays in step because both come
            // from the same list.
            txtTaxYearValue.Text = taxYearsList[spinnerTaxYear.SelectedItemPosition].ToString();

            AlertDialog dialogPopup = builder.Create();
            // Touching outside does not close the dialog; only the OK and Cancel buttons do.
            dialogPopup.SetCanceledOnTouchOutside(false);
            dialogPopup.RequestWindowFeature((int)WindowFeatures.NoTitle);

            // Skips showing the dialog while the activity is finishing.
            if (!this.IsFinishing)
            {
                dialogPopup.Show();
            }

            #region Button Events
            // Handlers are attached after Show; the dialog's view is already inflated, so taps go
            // to them.
            btnOk.Click += delegate (object sender, EventArgs args)
            {
                // Submission starts before the dismiss; OkButtonClicked reads all fields
                // synchronously before SubmitDeposit awaits anything.
                OkButtonClicked();
                if (dialogPopup != null && dialogPopup.IsShowing)
                {
                    dialogPopup.Dismiss();
                }
            };

            // Cancel only closes the dialog and leaves the form as entered.
            btnCancel.Click += delegate (object sender, EventArgs args)
            {
                if (dialogPopup != null && dialogPopup.IsShowing)
                {
                    dialogPopup.Dismiss();
                }
            };
            #endregion
        }

        /// <summary>
        /// Builds the save request from the current form state and the selected plan, bank and tax
        /// year.
        /// </summary>
        private void OkButtonClicked()
        {
            //fields required to submit a contribution.
            var contributionToSave = new SaveParticipantInitiatedContributionDTO();
            // Taken from the plan stored when the plan spinner last changed.
            contributionToSave.ParticipantPlanID = selectedPlan.ParticipantPlanID;
            // Same index rule as the confirmation dialog, so the saved year matches the one shown.
            contributionToSave.TaxYear = taxYearsList[spinnerTaxYear.SelectedItemPosition];
            // Normal contribution sends 4 and return distribution sends 6; when neither is checked
            // the property keeps its default value.
            if (rbNormalContribution.Checked)
            {
                contributionToSave.TaxTreatmentFundingMethodID = 4;
            }
            else if (rbReturnDistribution.Checked)
            {
                contributionToSave.TaxTreatmentFundingMethodID = 6;
            }
            // Parsed with the invariant culture, so the dot is read as the decimal separator.
            contributionToSave.Amount = Convert.ToDecimal(edtDepositAmount.Text.Trim(), CultureInfo.InvariantCulture);
            // Same position-based lookup as the confirmation dialog, so the saved bank matches the
            // one shown.
            contributionToSave.UserBankID = Singleton.Instance.UserBankDetails[spinnerBankAccount.SelectedItemPosition].UserBankID;
            // An empty note is sent as an empty string.
            contributionToSave.Note = string.IsNullOrEmpty(edtNotes.Text.Trim()) ? "" : edtNotes.Text.Trim(); ;

            //send the request
            SubmitDeposit(contributionToSave);
        }

        /// <summary>
        /// Runs as async void from the OK button, so any error has to be handled inside the catch
        /// below.
        /// </summary>
        private async void SubmitDeposit(SaveParticipantInitiatedContributionDTO contributionToSave)
        {
            // The progress dialog is built even when there is no network, but only shown inside
            // the network check.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Plan details..");
            try
            {
                // With no network the method returns without any message and the form stays as it
                // is.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    // The repository returns a status string, or null when no result came back.
                    var result = await ContributionRepository.SaveParticipantInitiatedContributionAsync(contributionToSave);

                    // A null result keeps the form values so the user can try again.
                    if (result == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "There is something wrong with your application, please contact your administrator.");
                    }
                    else
                    {
                        // Any non-null result clears the form, whether the server accepted the
                        // request or not.
                        RestorePageDefaults();
                        AndroidUtils.DismissDialog(progressDialog);
                        // Compared after ToUpper, so "ok" and "Ok" also count as success.
                        if (result.ToUpper().Equals(@"OK")) //request added successfully
                        {
                            AndroidUtils.DisplayDialog(this, "Deposit Submitted", "Deposit request submitted Successfully!");
                        }
                        else
                        {
                            // Any other returned text is shown to the user as the failure message.
                            AndroidUtils.DisplayDialog(this, "Request Failed", result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged to Android's log and through LogLocalException with the
                // deposit page ID before the error dialog is shown.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.MakeADeposit);
                // The progress dialog is dismissed here too, so it does not stay up after a
                // failure.
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Resets only the amount, notes and acknowledgment; plan, tax year, bank and deposit type
        /// stay as they were.
        /// </summary>
        private void RestorePageDefaults()
        {
            // After this the acknowledgment box must be checked again before the next submit.
            edtDepositAmount.Text = "";
            edtNotes.Text = "";
            cbAcknowledgment.Checked = false;
        }

        //Get participant plan details
        private async void GetContributionPlans(long participantID)
        {
            // Same progress dialog pattern as SubmitDeposit; with no network nothing is loaded and
            // the spinners stay empty.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Plan details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    // Shown before the request and dismissed in each outcome branch below.
                    progressDialog.Show();

                    //Get the plans
                    var response = ContributionRepository.GetParticipantInitiatedContributionPlansAsync(participantID);
                    // The await returns control to the UI thread before the UI is touched, so
                    // SetDepositLayout can update views.
                    contributionPlans = await response;

                    // A null list shows a message and skips SetDepositLayout, leaving the page
                    // without plans.
                    if (contributionPlans == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // Only a null response reaches this message; an empty list is handled by
                        // SetDepositLayout instead.
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "No details to display.");
                    }
                    else
                    {
                        //render the UI
                        AndroidUtils.DismissDialog(progressDialog);
                        // The progress dialog is dismissed first so the built layout is not hidden
                        // behind it.
                        SetDepositLayout();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.MakeADeposit);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        //Setup the ui for make a deposit
        private void SetDepositLayout()
        {
            // An empty plan list skips all setup and shows the no-plans message from the else
            // branch.
            if (contributionPlans.Count > 0)
            {
                //initialize the list
                taxYearsList = new List<int>();

                //1. Set the spinner plan adapter
                selectedPlan = contributionPlans[0];
                // The new list is created before the adapter is set, because the plan selection
                // handler clears taxYearsList and would fail on null.
                planSpinnerAdapter = new ContributionPlanSpinnerAdapter(this, contributionPlans);
                spinnerPlan.Adapter = planSpinnerAdapter;
                // Selection events are delivered after the adapter is set, which fills the balance
                // and tax years for the first plan.
                spinnerPlan.SetSelection(0);

                #region 2. Set the UI based on bank details
                // With no bank accounts the bank spinner and acknowledgment are hidden, and one of
                // two notes explains what to do.
                if (Singleton.Instance.UserBankDetails.Count == 0) //No bank details
                {
                    // Hiding this section also hides the acknowledgment checkbox that
                    // ValidateInputs requires.
                    lytBankSpinnerAndAcknowledgmentContents.Visibility = ViewStates.Gone;

                    //check permission to see the message or just a message
                    if (!Singleton.Instance.IsBankDetailChangeAllowed) //message without a link
                    {
                        // Users who may not change bank details get a plain note whose "contact"
                        // word opens the contact screen.
                        lytSetOneUpNote.Visibility = ViewStates.Gone;
                        lytNoBankAccountText.Visibility = ViewStates.Visible;

                        //create the text with span
                        var noBankAccMsg = Resources.GetString(Resource.String.txtNoBankAccMsg);
                        var index = noBankAccMsg.IndexOf("contact");
                        // The span covers the word "contact", which is seven characters long.
                        var endIndex = index + 7;
                        SpannableString ss = new SpannableString(noBankAccMsg);

                        // The span's click action is set by a lambda, so the nested class below
                        // only forwards the tap.
                        MyClickableSpan clickableSpan = new MyClickableSpan();
                        clickableSpan.Click += v =>
                        {
                            this.StartActivity(new Intent(this, typeof(ContactActivity)));
                        };
                        // Exclusive bounds keep the span from spreading to text inserted at either
                        // edge.
                        ss.SetSpan(clickableSpan, index, endIndex, SpanTypes.ExclusiveExclusive);
                        // The underline marks the word as a link next to the click span.
                        ss.SetSpan(new UnderlineSpan(), index, endIndex, 0);

                        //customize if available
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                            ss.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), index, endIndex, SpanTypes.ExclusiveExclusive);
                        else
                            ss.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.primaryColor))), index, endIndex, SpanTypes.ExclusiveExclusive);

                        // Bold style is applied over the same range as the other spans.
                        ss.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), index, endIndex, SpanTypes.InclusiveInclusive);
                        txtNoBankAccNote.TextFormatted = ss;
                        // LinkMovementMethod is what lets the TextView pass taps to the clickable
                        // span.
                        txtNoBankAccNote.MovementMethod = new LinkMovementMethod();
                    }
                    else //message with link
                    {
                        // Users allowed to change bank details see the note with the set-up-now
                        // link instead.
                        lytSetOneUpNote.Visibility = ViewStates.Visible;
                        lytNoBankAccountText.Visibility = ViewStates.Gone;
                        // Removing before adding keeps a single handler when this method runs
                        // again after returning from a banking screen.
                        txtSetOneUpNowLink.Click -= SetOneUpNowLinkOnClick;
                        txtSetOneUpNowLink.Click += SetOneUpNowLinkOnClick;
                    }
                }
                else //have bank details
                {
                    // With bank accounts present the spinner and acknowledgment show and both
                    // notes are hidden.
                    lytBankSpinnerAndAcknowledgmentContents.Visibility = ViewStates.Visible;
                    lytSetOneUpNote.Visibility = ViewStates.Gone;
                    lytNoBankAccountText.Visibility = ViewStates.Gone;
                    // The edit icon shows only when bank detail changes are allowed.
                    imgEditBankIcon.Visibility = Singleton.Instance.IsBankDetailChangeAllowed ? ViewStates.Visible : ViewStates.Gone;

                    // Same remove-then-add pattern, so repeated layout rebuilds do not stack click
                    // handlers.
                    imgEditBankIcon.Click -= EditBankIconOnClick;
                    imgEditBankIcon.Click += EditBankIconOnClick;

                    var pos = 0;
                    // The adapter uses the shared bank list, which is also indexed by spinner
                    // position in the confirmation and save steps.
                    var bankSpinnerAdapter = new BankSpinnerAdapter(this, Singleton.Instance.UserBankDetails);
                    spinnerBankAccount.Adapter = bankSpinnerAdapter;
                    // Each default account moves the selection, so with several defaults the last
                    // one wins and with none the spinner stays on its first item.
                    foreach (var item in Singleton.Instance.UserBankDetails)
                    {
                        if (item.IsDefault)
                        {
                            spinnerBankAccount.SetSelection(pos);
                        }
                        pos++;
                    }

                    // The resource text holds *Employer* and *TPA* placeholders, replaced with the
                    // organization name and the TPA name.
                    var bankAccountNote = Resources.GetString(Resource.String.acknowledgement_message);
                    bankAccountNote = bankAccountNote.Replace("*Employer*", Singleton.Instance.LoginDetails.OrganizationName);
                    bankAccountNote = bankAccountNote.Replace("*TPA*", Singleton.Instance.TpaName);
                    // Trimmed after substitution, so spaces around the placeholders' values at the
                    // edges are removed.
                    txtAcknowledgementNote.Text = bankAccountNote.Trim();
                }
                #endregion
            }
            else
            {
                // Shown when the plan list is empty; the spinners keep whatever they held before.
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_some_thing_went_title), "You have no plans to make a contribution.");
            }
        }

        /// <summary>
        /// Opens the add-banking screen for a result; an OK result comes back through
        /// OnActivityResult and rebuilds the layout.
        /// </summary>
        private void SetOneUpNowLinkOnClick(object sender, EventArgs args)
        {
            var intent = new Intent(this, typeof(AddBankingActivity));
            StartActivityForResult(intent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
        }

        private void EditBankIconOnClick(object sender, EventArgs args)
        {
            // The account at spinner position zero is treated as the primary bank when passed to
            // the edit screen.
            var isPrimaryBank = spinnerBankAccount.SelectedItemPosition == 0;
            var intent = new Intent(this, typeof(EditBankingActivity));
            intent.PutExtra("IsPrimaryBankKey", isPrimaryBank);
            // The edit screen also returns through OnActivityResult, where an OK result reloads
            // the bank section.
            StartActivityForResult(intent, AndroidConstants.EDIT_BANKING_REQUEST_CODE);
        }

        //Plan Code Selection Change
        private void OnPlanSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The event position indexes contributionPlans directly, which works because the
            // adapter was built from that list.
            selectedPlan = contributionPlans[e.Position];
            // The balance shown updates with each plan change.
            txtBalanceValue.Text = AppUtils.ConvertToCurrency(selectedPlan.Balance);

            // A missing start or end date falls back to today's date without time.
            var startDate = selectedPlan.PlanStartDate == null ? DateTime.Now.Date : (DateTime)selectedPlan.PlanStartDate;
            var endDate = selectedPlan.PlanEndDate == null ? DateTime.Now.Date : (DateTime)selectedPlan.PlanEndDate;

            //populate tax year
            taxYearsList.Clear();
            // A fresh list is built for each plan, so the confirmation and save steps always index
            // the years of the current plan.
            taxYearsList = GetTaxYears(startDate, endDate);
            taxYearSpinnerAdaper = new ArrayAdapter<int>(this, Android.Resource.Layout.SimpleSpinnerItem, taxYearsList);
            spinnerTaxYear.Adapter = taxYearSpinnerAdaper;
            // Each plan change resets the tax year to the first entry, which is the plan's start
            // year.
            spinnerTaxYear.SetSelection(0);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns consecutive years starting at the plan's start year, with the count taken from
        /// AndroidUtils.NoOfYears plus one.
        /// </summary>
        private List<int> GetTaxYears(DateTime startDate, DateTime endDate)
        {
            var minimumYear = startDate.Year;
            var minimumDate = startDate;
            // An end date later than now is capped at a date in December of the current year: in
            // month 5, AddMonths(7) lands in month 12. A missing end date is today at midnight,
            // which is never later than now, so it is used as is.
            var maximumDate = endDate > DateTime.Now ? DateTime.Now.AddMonths(12 - DateTime.Now.Month) : endDate;

            // Enumerable.Range builds the years upward: a start year Y and a NoOfYears result of 2
            // gives Y, Y+1 and Y+2.
            return Enumerable.Range(minimumYear, AndroidUtils.NoOfYears(minimumDate, maximumDate) + 1).ToList();
        }
        #endregion

        /// <summary>
        /// Forwards span taps to a delegate, so the calling code can set the click action with a
        /// lambda.
        /// </summary>
        private class MyClickableSpan : ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                // With no handler assigned, a tap does nothing.
                if (Click != null)
                {
                    Click.Invoke(widget);
                }
            }
        }
    }
}
