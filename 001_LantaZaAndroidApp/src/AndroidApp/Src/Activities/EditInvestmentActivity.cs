/*
 * Lets a user change a plan's investment settings: a future contribution percentage, an amount of
 * available cash to invest, and one of six allocation models chosen by radio button. OnCreate
 * reads the plan id, the balance texts and a JSON investment-details object from the starting
 * Intent. It then fetches fund details for all of the plan's models in the background, and only
 * when those arrive does SetEditInvestmentLayout fill the screen and check the current model. The
 * radio-group handler keeps allocModelId and the change flags in step with the user's choice,
 * while ValidateFields turns the two text boxes into flags and values. NextButtonOnClick packs all
 * of this into a SaveInvestmentDetailsDTO for the fund allocation screen, and an Ok result from
 * that screen closes this one with Ok too.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Exception = System.Exception;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// With SingleTop, a start aimed at an instance already on top of its task reuses that instance
    /// instead of stacking a copy. The screen is held in portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditInvestmentActivity : AppCompatActivity
    {
        /// <summary>
        /// Tag passed to Android Log for this screen's error entries.
        /// </summary>
        private const string Tag = "***LantaZa.EditInvestmentActivity***";

        private ImageView imgEditInvestmentIcon, imgFutureContributionsInfo, imgInvestCashInfo;
        /// <summary>
        /// Each model has a description view and a link view. Only the checked model's pair is made
        /// visible at a time, and Custom has a description but no breakdown link.
        /// </summary>
        private TextView txtEditInvestmentTitle, txtBalance, txtInvestment, txtTotalAccountsValue, txtInvestmentBalanceAsOf, txtInvestUptoValue, txtConservativeDesc, txtModeratelyConservativeDesc, txtBalancedDesc, txtModeratelyAggressiveDesc, txtAggressiveDesc,
                   txtCustomDesc, txtConservativeLink, txtModeratelyConservativeLink, txtBalamcedLink, txtModeratelyAggressiveLink, txtAggressiveLink,
                   txtInvestFutureContTitle, txtInvstAvailableCashTitle, txtChooseInvstModelTitle;
        private TextInputLayout futureContLayout, invstCashLayout;
        private EditText edtFutureContributionsPercentageValue, edtInvestmentAmountValue;
        private RadioGroup rdgpInvestModels;
        private RadioButton rbConservative, rbModeratelyConservative, rbBalanced, rbModeratelyAggressive, rbAggressive, rbCustom;
        private LinearLayout investAvailableCashLayout;
        private Button btnNext, btnCancel;

        /// <summary>
        /// Created by the fund fetch and dismissed on each outcome reached after it is shown.
        /// </summary>
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// Display strings passed in by the caller and shown exactly as given, without parsing.
        /// </summary>
        private string balance, totalAccountsValue;
        /// <summary>
        /// Deserialized from the starting Intent. It holds the model list, the cash ceiling
        /// InvestmentUpto, and the existing allocation percentage that is used when the user leaves
        /// the percentage box blank.
        /// </summary>
        private InvestmentDetailsDTO investmentDetails;
        /// <summary>
        /// Fund rows for every model of the plan. It is null until the fetch finishes, and it is
        /// filtered by allocModelId when a breakdown link is opened.
        /// </summary>
        private IList<FundDTO> fundDetails;
        /// <summary>
        /// ValidateFields sets isPercentageChanged and isCashInvested. The radio handler and the
        /// initial layout set isModelChanged and isCustom. Together the four flags decide whether
        /// Next proceeds and what IsDetailChanged becomes.
        /// </summary>
        private bool isCashInvested, isPercentageChanged, isModelChanged, isCustom;
        /// <summary>
        /// currentModelName is the model flagged current on load. newModelName is the last one
        /// picked, and it stays null until the radio handler runs.
        /// </summary>
        private string currentModelName, newModelName;
        /// <summary>
        /// allocModelId is the AllocationID of the model now checked, and it is the id that gets
        /// saved. newContributionPercentage holds the validated 0 to 100 entry.
        /// </summary>
        private int newContributionPercentage, allocModelId;
        /// <summary>
        /// Validated cash amount, meaningful only while isCashInvested is true.
        /// </summary>
        private decimal newInvestmentCashValue;
        /// <summary>
        /// Plan id from the Intent, or 0 when the caller passed none.
        /// </summary>
        private long planID;
        /// <summary>
        /// AllocationID of the model flagged current on load. It is used to tell a real model
        /// change apart from re-selecting the same model.
        /// </summary>
        private int selectedAllocModelId;

        /// <summary>
        /// Resolved from the IoC container on each access rather than held in a field.
        /// </summary>
        private IInvestmentRepository InvestmentRepository
        {
            get
            {
                return IocRegistration.Instance.GetInstance<IInvestmentRepository>();
            }
        }

        /// <summary>
        /// Finds every view before reading the Intent, because ApplyPageCustomization uses them.
        /// The fund fetch returns to this method at its first await, so the button and radio
        /// handlers below are attached while the request is still in flight.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.InvestmentEditLayout);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarEditInvestment);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            this.btnNext = FindViewById<Button>(Resource.Id.button_Next);
            this.btnCancel = FindViewById<Button>(Resource.Id.button_Cancel);

            this.investAvailableCashLayout = FindViewById<LinearLayout>(Resource.Id.investAvailableCash_layout);

            this.imgEditInvestmentIcon = FindViewById<ImageView>(Resource.Id.imgEditInvestmentIcon);
            this.imgFutureContributionsInfo = FindViewById<ImageView>(Resource.Id.imgFutureContributionsInfo);
            this.imgInvestCashInfo = FindViewById<ImageView>(Resource.Id.imgInvestCashInfo);

            this.txtEditInvestmentTitle = FindViewById<TextView>(Resource.Id.txtEditInvestmentTitle);
            this.txtBalance = FindViewById<TextView>(Resource.Id.txtInvAccountAllocationBalanceAmount);
            this.txtInvestment = FindViewById<TextView>(Resource.Id.txtInvestUpTo);
            this.txtInvestmentBalanceAsOf = FindViewById<TextView>(Resource.Id.txt_balasof_label);
            this.txtTotalAccountsValue = FindViewById<TextView>(Resource.Id.txtInvAllAccountBalanceValue);
            this.txtInvestUptoValue = FindViewById<TextView>(Resource.Id.txtInvestUptoValue);

            this.txtConservativeDesc = FindViewById<TextView>(Resource.Id.txtConservativeDesc);
            this.txtModeratelyConservativeDesc = FindViewById<TextView>(Resource.Id.txtModeratelyConservativeDesc);
            this.txtBalancedDesc = FindViewById<TextView>(Resource.Id.txtBalancedDesc);
            this.txtModeratelyAggressiveDesc = FindViewById<TextView>(Resource.Id.txtModeratelyAggressiveDesc);
            this.txtAggressiveDesc = FindViewById<TextView>(Resource.Id.txtAggressiveDesc);
            this.txtCustomDesc = FindViewById<TextView>(Resource.Id.txtCustomDesc);

            this.txtConservativeLink = FindViewById<TextView>(Resource.Id.txtConservativeLink);
            this.txtModeratelyConservativeLink = FindViewById<TextView>(Resource.Id.txtModeratelyConservativeLink);
            this.txtBalamcedLink = FindViewById<TextView>(Resource.Id.txtBalamcedLink);
            this.txtModeratelyAggressiveLink = FindViewById<TextView>(Resource.Id.txtModeratelyAggressiveLink);
            this.txtAggressiveLink = FindViewById<TextView>(Resource.Id.txtAggressiveLink);

            // All five links share one handler, which tells them apart by view id.
            this.txtConservativeLink.Click += BreakDownTextLinkClicked;
            this.txtModeratelyConservativeLink.Click += BreakDownTextLinkClicked;
            this.txtBalamcedLink.Click += BreakDownTextLinkClicked;
            this.txtModeratelyAggressiveLink.Click += BreakDownTextLinkClicked;
            this.txtAggressiveLink.Click += BreakDownTextLinkClicked;

            this.txtInvestFutureContTitle = FindViewById<TextView>(Resource.Id.txt_InvestFutContributions_label);
            this.txtInvstAvailableCashTitle = FindViewById<TextView>(Resource.Id.txt_InvestAvailableCash_label);
            this.txtChooseInvstModelTitle = FindViewById<TextView>(Resource.Id.txt_model);

            this.futureContLayout = FindViewById<TextInputLayout>(Resource.Id.futureContribution_layout);
            this.invstCashLayout = FindViewById<TextInputLayout>(Resource.Id.cash_layout);

            this.edtFutureContributionsPercentageValue = FindViewById<EditText>(Resource.Id.txtInvestFutContributions);
            this.edtInvestmentAmountValue = FindViewById<EditText>(Resource.Id.txtInvestAvailableCash);

            this.rdgpInvestModels = FindViewById<Android.Widget.RadioGroup>(Resource.Id.rg_model);
            this.rbConservative = FindViewById<RadioButton>(Resource.Id.rb_conservative);
            this.rbModeratelyConservative = FindViewById<RadioButton>(Resource.Id.rb_mod_conservative);
            this.rbBalanced = FindViewById<RadioButton>(Resource.Id.rb_balanced);
            this.rbModeratelyAggressive = FindViewById<RadioButton>(Resource.Id.rb_mod_aggressive);
            this.rbAggressive = FindViewById<RadioButton>(Resource.Id.rb_aggressive);
            this.rbCustom = FindViewById<RadioButton>(Resource.Id.rb_custom);

            Intent intent = this.Intent;
            planID = intent.GetLongExtra("SelectedBenefitPlanId", 0L);
            balance = intent.GetStringExtra("AccountBalanceKey");
            totalAccountsValue = intent.GetStringExtra("TotalAccountsValueKey");
            // The caller must pass this JSON, because the rest of the screen reads its
            // InvestmentModels, limits and dates.
            investmentDetails = JsonConvert.DeserializeObject<InvestmentDetailsDTO>(intent.GetStringExtra("InvestmentModelsDetailsKey"));

            // Brand colours are applied only when the login carries a positive customization id.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Fund details are requested for every model at once as a comma-separated id list. For
            // models with ids 3, 7 and 9 the string is "3,7,9".
            var allocIds = investmentDetails.InvestmentModels.Select(x => x.AllocationID).ToList();
            string ids = string.Join(",", allocIds);
            GetInvestmentModelFundDetails(planID, Singleton.Instance.TpaID, ids);

            // The Next and Cancel handlers and the radio handler are wired only here. The
            // info-icon handlers wait for SetEditInvestmentLayout.
            this.btnNext.Click += NextButtonOnClick;
            this.btnCancel.Click += CancelButtonOnClick;
            this.rdgpInvestModels.CheckedChange += radioGroup_CheckedChange;
        }

        /// <summary>
        /// Declared async void, so OnCreate cannot await it and its exceptions are handled inside.
        /// The progress dialog is built before the network check but shown only when a network is
        /// available. With no network the method does nothing more, and the screen stays without
        /// its balances and checked model.
        /// </summary>
        private async void GetInvestmentModelFundDetails(long participantPlanID, long tpaID, string modelIds)
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    // Fetches fund rows for all listed models. The layout is filled only after
                    // this returns a non-null list.
                    fundDetails = await InvestmentRepository.GetInvestmentModelFundDetailsAsync(participantPlanID, tpaID, modelIds);

                    // A null result stops here with an error dialog, leaving fundDetails null and
                    // the layout unfilled.
                    if (fundDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "Fund details not available!");
                        return;
                    }

                    // The dialog is closed before the layout is filled, so a failure inside
                    // SetEditInvestmentLayout reaches the catch with the dialog already gone.
                    AndroidUtils.DismissDialog(progressDialog);

                    SetEditInvestmentLayout();
                }
            }
            catch (Exception exception)
            {
                // Any failure from the fetch or the layout step is logged locally under the
                // edit-investments page id. The dialog is then closed and a generic message shown.
                Log.Error(Tag, exception.Message);
                AndroidUtils.LogLocalException(this, exception, (int)Business.AppConstants.AppEnums.PageId.EditInvestments);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Opens the pie-chart breakdown for the checked model. Only the checked model's link is
        /// visible, so the clicked link and allocModelId refer to the same model. The sender only
        /// chooses the title text.
        /// </summary>
        private void BreakDownTextLinkClicked(object sender, EventArgs e)
        {
            var modelName = (TextView)sender;
            // Rows whose AllocationID equals allocModelId are sent as JSON. An id with no rows
            // gives an empty list.
            var currentModelFundDetails = fundDetails.Where(x => x.AllocationID == allocModelId).ToList();

            // Stays empty for any view id not listed below.
            string modelDescription = "";

            switch (modelName.Id)
            {
                case Resource.Id.txtConservativeLink:
                    modelDescription = "Conservative Growth Portfolio";
                    break;
                case Resource.Id.txtModeratelyConservativeLink:
                    modelDescription = "Moderately Conservative Growth Portfolio";
                    break;
                case Resource.Id.txtBalamcedLink:
                    modelDescription = "Balanced Growth Portfolio";
                    break;
                case Resource.Id.txtModeratelyAggressiveLink:
                    modelDescription = "Moderately Aggressive Growth Portfolio";
                    break;
                case Resource.Id.txtAggressiveLink:
                    modelDescription = "Aggressive Growth Portfolio";
                    break;
            }

            // Started without asking for a result, so returning from the breakdown leaves this
            // screen's state as it was.
            Intent intent = new Intent(this, typeof(ModelBreakdownActivity));
            intent.PutExtra("SelectedModelNameForPieChartKey", modelDescription);
            intent.PutExtra("InvestmentModelsFundDetailsKey", JsonConvert.SerializeObject(currentModelFundDetails));
            StartActivity(intent);
        }

        /// <summary>
        /// Both arguments must be colour strings that Color.ParseColor accepts, such as "#RRGGBB".
        /// The icon colour tints icons, section titles, hints, buttons and radio buttons. The link
        /// colour applies only to the five breakdown links.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            this.imgEditInvestmentIcon.SetColorFilter(Color.ParseColor(iconColor));

            this.imgFutureContributionsInfo.SetColorFilter(Color.ParseColor(iconColor));
            this.imgInvestCashInfo.SetColorFilter(Color.ParseColor(iconColor));

            this.txtEditInvestmentTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtInvestFutureContTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtInvstAvailableCashTitle.SetTextColor(Color.ParseColor(iconColor));
            this.txtChooseInvstModelTitle.SetTextColor(Color.ParseColor(iconColor));

            this.txtConservativeLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtModeratelyConservativeLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtBalamcedLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtModeratelyAggressiveLink.SetTextColor(Color.ParseColor(textLinkColor));
            this.txtAggressiveLink.SetTextColor(Color.ParseColor(textLinkColor));

            this.futureContLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.invstCashLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            this.btnNext.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            this.rbConservative.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbModeratelyConservative.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbBalanced.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbModeratelyAggressive.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbAggressive.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            this.rbCustom.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// The toolbar's up arrow behaves like Cancel: the caller gets Canceled and this screen
        /// closes.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    SetResult(Result.Canceled);
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Fills the screen once fund details are loaded and puts the radio group on the model
        /// flagged current. The flags are cleared first, so the screen starts with no pending
        /// change.
        /// </summary>
        private void SetEditInvestmentLayout()
        {
            isModelChanged = isCashInvested = isPercentageChanged = false;

            this.txtBalance.Text = balance;
            this.txtTotalAccountsValue.Text = totalAccountsValue;
            this.txtInvestmentBalanceAsOf.Text = Resources.GetString(Resource.String.txt_balasof_label) + " " + AppUtils.ConvertDateTimeToStringWithTime(investmentDetails.InvestmentBalanceAsofDate);
            this.txtInvestmentBalanceAsOf.SetTypeface(null, TypefaceStyle.Italic);
            // InvestmentUpto is the cash ceiling that ValidateFields checks the cash entry
            // against, and it also picks which validation branch runs.
            this.txtInvestment.Text = AppUtils.ConvertToCurrency(investmentDetails.InvestmentBalance);
            this.txtInvestUptoValue.Text = AppUtils.ConvertToCurrency(investmentDetails.InvestmentUpto);

            investAvailableCashLayout.Visibility = ViewStates.Visible;

            // These click handlers are attached here rather than in OnCreate, so the info icons
            // respond only after the layout has been filled.
            imgFutureContributionsInfo.Click += (object sender, EventArgs EventArgs) =>
            {
                AndroidUtils.DisplayDialog(this, "Invest Future Contributions", Resources.GetString(Resource.String.toast_help_investfuturecont));
            };

            imgInvestCashInfo.Click += (object sender, EventArgs EventArgs) =>
            {
                AndroidUtils.DisplayDialog(this, "Invest Available Cash", Resources.GetString(Resource.String.toast_help_investcash));
            };

            // SingleOrDefault yields null when no model is flagged current. No case below then
            // matches, nothing is checked, and selectedAllocModelId stays 0. More than one flagged
            // model makes it throw.
            var currentModel = investmentDetails.InvestmentModels.Where(x => x.IsCurrentModel).Select(x => x.Description).SingleOrDefault();
            // Must be set before the switch. Checking a radio button below raises the group's
            // CheckedChange handler, which marks isModelChanged and then clears it again because
            // the new allocModelId equals this id.
            selectedAllocModelId = investmentDetails.InvestmentModels.Where(x => x.IsCurrentModel).Select(x => x.AllocationID).SingleOrDefault();

            // Model descriptions are matched as exact strings, so a description spelled any other
            // way selects no button.
            switch (currentModel)
            {
                case "Conservative":
                    // Only the chosen model's description and link are made visible here. The
                    // others keep the visibility set in the layout.
                    this.rbConservative.Checked = true;
                    this.isCustom = false;
                    this.txtConservativeDesc.Visibility = ViewStates.Visible;
                    this.txtConservativeLink.Visibility = ViewStates.Visible;
                    this.currentModelName = "Conservative";
                    // allocModelId is looked up again by description, which gives the same id as
                    // selectedAllocModelId as long as descriptions are unique.
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Conservative")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
                case "Moderately Conservative":
                    this.rbModeratelyConservative.Checked = true;
                    this.isCustom = false;
                    this.txtModeratelyConservativeDesc.Visibility = ViewStates.Visible;
                    this.txtModeratelyConservativeLink.Visibility = ViewStates.Visible;
                    this.currentModelName = "Moderately Conservative";
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Moderately Conservative")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
                case "Balanced":
                    this.rbBalanced.Checked = true;
                    this.isCustom = false;
                    this.txtBalancedDesc.Visibility = ViewStates.Visible;
                    this.txtBalamcedLink.Visibility = ViewStates.Visible;
                    this.currentModelName = "Balanced";
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Balanced")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
                case "Moderately Aggressive":
                    this.rbModeratelyAggressive.Checked = true;
                    this.isCustom = false;
                    this.txtModeratelyAggressiveDesc.Visibility = ViewStates.Visible;
                    this.txtModeratelyAggressiveLink.Visibility = ViewStates.Visible;
                    this.currentModelName = "Moderately Aggressive";
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Moderately Aggressive")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
                case "Aggressive":
                    this.rbAggressive.Checked = true;
                    this.isCustom = false;
                    this.txtAggressiveDesc.Visibility = ViewStates.Visible;
                    this.txtAggressiveLink.Visibility = ViewStates.Visible;
                    this.currentModelName = "Aggressive";
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Aggressive")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
                case "Custom":
                    this.rbCustom.Checked = true;
                    // Custom sets isCustom, which on its own lets ValidateFields pass and marks
                    // the save as a detail change. Custom has no breakdown link.
                    this.isCustom = true;
                    this.txtCustomDesc.Visibility = ViewStates.Visible;
                    this.currentModelName = "Custom";
                    allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Custom")).Select(x => x.AllocationID).SingleOrDefault();
                    break;
            }
        }

        /// <summary>
        /// Builds the save payload only when validation passes and hands it to the fund allocation
        /// screen, expecting a result under INVESTMENT_EDIT_REQUEST_CODE_01.
        /// </summary>
        private void NextButtonOnClick(object sender, EventArgs e)
        {
            if (ValidateFields())
            {
                // This local shadows the field of the same name, so the existing percentage is
                // reached through this. Cash alone does not count as a detail change. For example,
                // with only 250 entered as cash and the same non-custom model, IsDetailChanged is
                // false, IsCashInvested is true, Cash is 250, and the percentage falls back to the
                // existing value.
                var investmentDetails = new SaveInvestmentDetailsDTO
                {
                    IsDetailChanged = isModelChanged || isPercentageChanged || isCustom ? true : false,
                    IsCashInvested = isCashInvested,
                    TpaID = Singleton.Instance.TpaID,
                    ParticipantPlanID = planID,
                    InvestmentAllocationPercentage = isPercentageChanged ? newContributionPercentage : this.investmentDetails.InvestmentAllocationPercentage,
                    Cash = isCashInvested ? newInvestmentCashValue : 0,
                    InvestmentModelID = allocModelId
                };

                // The flags and both model names travel separately so the next screen can see what
                // changed. InvstNewModelNameKey carries the last name the radio handler recorded.
                Intent intent = new Intent(this, typeof(InvstViewOrEditFundsAllocActivity));
                intent.PutExtra("EditInvestmentDetailsContentKey", JsonConvert.SerializeObject(investmentDetails));
                intent.PutExtra("IsInvestmentModelChangedKey", isModelChanged);
                intent.PutExtra("IsCustomModelSelectedKey", isCustom);
                intent.PutExtra("InvstIsPercentageChangedKey", isPercentageChanged);
                intent.PutExtra("InvstCurrentModelNameKey", currentModelName);
                intent.PutExtra("InvstNewModelNameKey", newModelName);
                StartActivityForResult(intent, AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE_01);
            }
        }
        
        /// <summary>
        /// Passes an Ok from the fund allocation screen back to this screen's caller and closes.
        /// Any other request code or result leaves this screen open.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE_01 && resultCode == Result.Ok)
            {
                SetResult((Result)(Result.Ok));
                this.Finish();
            }
        }

        /// <summary>
        /// Leaves without saving, and the caller gets Canceled.
        /// </summary>
        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// Reads both text boxes into the change flags and values. It shows an error dialog and
        /// returns false at the first invalid entry. A blank percentage means keep the existing
        /// one. Text that is not a whole number makes Convert.ToInt32 throw rather than return
        /// false.
        /// </summary>
        private bool ValidateFields()
        {
            //get the future contribution percentage
            string futureContributionPercentage = edtFutureContributionsPercentageValue.Text.Trim();
            if (!string.IsNullOrEmpty(futureContributionPercentage))
            {
                int futureContPercentageValue = Convert.ToInt32(futureContributionPercentage);
                // Both ends are allowed: "0" and "100" pass, while "101" or "-5" stop with an
                // error.
                if (futureContPercentageValue < 0 || futureContPercentageValue > 100)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "Contribution percentage should be between 0 and 100 (including 0 & 100). Please enter a valid contribution percentage.");
                    return false;
                }
                else
                {
                    this.isPercentageChanged = true;
                    newContributionPercentage = futureContPercentageValue;
                }                
            }
            else
            {
                this.isPercentageChanged = false;
            }

            //get the investment amount
            if (investmentDetails.InvestmentUpto > 0)
            {
                // This branch runs while cash can still be invested, and a positive amount up to
                // InvestmentUpto is accepted. With InvestmentUpto 500, "250.50" sets
                // isCashInvested with 250.50, while "0" or "600" show the limit message.
                string investmentAmount = edtInvestmentAmountValue.Text.Trim();
                if (!string.IsNullOrEmpty(investmentAmount))
                {
                    // A lone dot is the one non-empty entry caught before parsing. It is cleared
                    // and rejected.
                    if (!investmentAmount.Equals("."))
                    {
                        // Invariant culture means the decimal separator is always a dot, whatever
                        // the device locale.
                        decimal investmentAmountValue = Convert.ToDecimal(investmentAmount, System.Globalization.CultureInfo.InvariantCulture);
                        if (investmentAmountValue > 0 && investmentAmountValue <= investmentDetails.InvestmentUpto)
                        {
                            this.isCashInvested = true;
                            newInvestmentCashValue = investmentAmountValue;
                        }
                        else
                        {
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "Please enter a valid cash value to invest. You can invest up to " + AppUtils.ConvertToCurrency(investmentDetails.InvestmentUpto));
                            return false;
                        }
                    }
                    else
                    {
                        edtInvestmentAmountValue.Text = "";
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "Please enter a valid cash value to invest. You can invest up to " + AppUtils.ConvertToCurrency(investmentDetails.InvestmentUpto));
                        return false;
                    }
                }
                else
                {
                    // A blank cash box here means no cash investment.
                    this.isCashInvested = false;
                }
            }
            else
            {
                // No room is left to invest, so any positive amount is refused. A blank or zero
                // entry passes without touching isCashInvested.
                string investmentAmount = edtInvestmentAmountValue.Text.Trim();
                if (!string.IsNullOrEmpty(investmentAmount))
                {
                    if (!investmentAmount.Equals("."))
                    {
                        decimal investmentAmountValue = Convert.ToDecimal(investmentAmount, System.Globalization.CultureInfo.InvariantCulture);

                        if (investmentAmountValue > 0)
                        {
                            this.isCashInvested = false;
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "You have exceeded the maximum allowed investment amount for this year.");
                            return false;
                        }
                    }
                    else
                    {
                        edtInvestmentAmountValue.Text = "";
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "You have exceeded the maximum allowed investment amount for this year.");
                        return false;
                    }
                }
            }

            // Final gate: at least one flag must be set. With Custom checked this check passes
            // once the entries are valid, even with both boxes blank.
            if (!isModelChanged && !isCashInvested && !isPercentageChanged && !isCustom)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lbl_error), "Please make any change in the investment details to save the changes.");
                return false;
            }
         
            return true;
        }

        /// <summary>
        /// Runs on every change of the checked button, including the one made in
        /// SetEditInvestmentLayout. It records the new name, shows only that model's description
        /// and link, sets isCustom, and looks up allocModelId by description.
        /// </summary>
        private void radioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            // Set up front and undone at the end when the choice returns to the model that was
            // current on load.
            this.isModelChanged = true;

            if (rbConservative.Checked)
            {
                this.newModelName = "Conservative";

                txtConservativeDesc.Visibility = ViewStates.Visible;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Gone;
                txtBalancedDesc.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Gone;
                txtAggressiveDesc.Visibility = ViewStates.Gone;

                txtConservativeLink.Visibility = ViewStates.Visible;
                txtModeratelyConservativeLink.Visibility = ViewStates.Gone;
                txtBalamcedLink.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Gone;
                txtAggressiveLink.Visibility = ViewStates.Gone;

                txtCustomDesc.Visibility = ViewStates.Gone;
                isCustom = false;

                // SingleOrDefault gives 0 when no model has this description, and that 0 is then
                // what gets saved.
                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Conservative")).Select(x => x.AllocationID).SingleOrDefault();
            }
            else if (rbModeratelyConservative.Checked)
            {
                this.newModelName = "Moderately Conservative";

                txtConservativeDesc.Visibility = ViewStates.Gone;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Visible;
                txtBalancedDesc.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Gone;
                txtAggressiveDesc.Visibility = ViewStates.Gone;

                txtConservativeLink.Visibility = ViewStates.Gone;
                txtModeratelyConservativeLink.Visibility = ViewStates.Visible;
                txtBalamcedLink.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Gone;
                txtAggressiveLink.Visibility = ViewStates.Gone;

                txtCustomDesc.Visibility = ViewStates.Gone;
                isCustom = false;

                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Moderately Conservative")).Select(x => x.AllocationID).SingleOrDefault();
            }
            else if (rbBalanced.Checked)
            {
                this.newModelName = "Balanced";

                txtConservativeDesc.Visibility = ViewStates.Gone;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Gone;
                txtBalancedDesc.Visibility = ViewStates.Visible;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Gone;
                txtAggressiveDesc.Visibility = ViewStates.Gone;

                txtConservativeLink.Visibility = ViewStates.Gone;
                txtModeratelyConservativeLink.Visibility = ViewStates.Gone;
                txtBalamcedLink.Visibility = ViewStates.Visible;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Gone;
                txtAggressiveLink.Visibility = ViewStates.Gone;

                txtCustomDesc.Visibility = ViewStates.Gone;
                isCustom = false;

                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Balanced")).Select(x => x.AllocationID).SingleOrDefault();
            }
            else if (rbModeratelyAggressive.Checked)
            {
                this.newModelName = "Moderately Aggressive";

                txtConservativeDesc.Visibility = ViewStates.Gone;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Gone;
                txtBalancedDesc.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Visible;
                txtAggressiveDesc.Visibility = ViewStates.Gone;

                txtConservativeLink.Visibility = ViewStates.Gone;
                txtModeratelyConservativeLink.Visibility = ViewStates.Gone;
                txtBalamcedLink.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Visible;
                txtAggressiveLink.Visibility = ViewStates.Gone;

                txtCustomDesc.Visibility = ViewStates.Gone;
                isCustom = false;

                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Moderately Aggressive")).Select(x => x.AllocationID).SingleOrDefault();
            }
            else if (rbAggressive.Checked)
            {
                this.newModelName = "Aggressive";

                txtConservativeDesc.Visibility = ViewStates.Gone;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Gone;
                txtBalancedDesc.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Gone;
                txtAggressiveDesc.Visibility = ViewStates.Visible;

                txtConservativeLink.Visibility = ViewStates.Gone;
                txtModeratelyConservativeLink.Visibility = ViewStates.Gone;
                txtBalamcedLink.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Gone;
                txtAggressiveLink.Visibility = ViewStates.Visible;

                txtCustomDesc.Visibility = ViewStates.Gone;
                isCustom = false;

                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Aggressive")).Select(x => x.AllocationID).SingleOrDefault();
            }
            else if (rbCustom.Checked)
            {
                // Custom has no breakdown link, so all five links are hidden.
                this.newModelName = "Custom";

                txtConservativeDesc.Visibility = ViewStates.Gone;
                txtModeratelyConservativeDesc.Visibility = ViewStates.Gone;
                txtBalancedDesc.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveDesc.Visibility = ViewStates.Gone;
                txtAggressiveDesc.Visibility = ViewStates.Gone;

                txtCustomDesc.Visibility = ViewStates.Visible;

                txtConservativeLink.Visibility = ViewStates.Gone;
                txtModeratelyConservativeLink.Visibility = ViewStates.Gone;
                txtBalamcedLink.Visibility = ViewStates.Gone;
                txtModeratelyAggressiveLink.Visibility = ViewStates.Gone;
                txtAggressiveLink.Visibility = ViewStates.Gone;

                isCustom = true;

                allocModelId = investmentDetails.InvestmentModels.Where(x => x.Description.Equals("Custom")).Select(x => x.AllocationID).SingleOrDefault();
            }

            // For example, if the current model is Balanced with id 7, picking Aggressive and then
            // Balanced again ends with allocModelId 7. So isModelChanged is false while
            // newModelName is "Balanced".
            if (allocModelId == selectedAllocModelId)
            {
                isModelChanged = false;
            }
        }
    }
}
