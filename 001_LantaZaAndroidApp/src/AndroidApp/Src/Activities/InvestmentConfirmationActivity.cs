/*
 * Shows a read-only summary of a saved investment change, built entirely from Intent extras that
 * the launching screen supplies. The extras are a JSON result DTO, a JSON list of fund details,
 * three change flags and the current and new model names. OnCreate sets up the toolbar and binds
 * the views, then reads the extras into fields before SetConfirmationScreneUI fills the texts and
 * the fund list. The OK button, toolbar Up and back all set Result.Ok and finish, so the caller
 * receives Ok on every exit path here. Optional organisation branding recolors the title, the
 * button and the fund-list header.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// The empty label leaves the activity label blank; SingleInstance reuses one instance in its
    /// own task.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class InvestmentConfirmationActivity : AppCompatActivity
    {
        //Views:
        private TextView investmentConfirmationTitle;
        private TextView accountOwner;
        private TextView investmentAction;
        private TextView accountNumber;
        private TextView contributionsValue;
        private TextView cashValue;
        private TextView investModel;
        private TextView confirmationNumber;
        private TextView processorValue;
        private TextView confirmationDate;
        private TextView newModelNameTitle;
        private TextView newPercentageTotal;
        private LinearLayout lytFundsListTitle;

        /// <summary>
        /// Read from Intent extras in OnCreate; they decide which change descriptions
        /// SetConfirmationScreneUI lists.
        /// </summary>
        private bool isCashInvested;
        private bool isModelChanged;
        private bool isPercentageChanged;
        private string currentModelName;
        private string newModelName;

        private RecyclerView fundsRecyclerView;
        private Button btnOk;

        /// <summary>
        /// Deserialized fund rows, used both for the percentage total and as the adapter's data.
        /// </summary>
        private IList<FundDetailsDTO> fundDetailsList;
        private SaveInvestmentDetailsResultDTO saveInvestmentDetailsResult;
        private RecyclerView.LayoutManager fundListLayoutManager;
        private InvstConfirmationFundListAdapter fundsListAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The content view must be set before any FindViewById call below can find its views.
            this.SetContentView(Resource.Layout.investment_confirmation);
            //Initializing toolbar and its parameters:
            var toolbar = this.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.invstConfirmationToolbar);
            this.SetSupportActionBar(toolbar);
            if (this.SupportActionBar != null)
            {
                // Shows the Up arrow, whose tap arrives in OnOptionsItemSelected as
                // Android.Resource.Id.Home.
                this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                this.SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            investmentConfirmationTitle = FindViewById<TextView>(Resource.Id.txtInvestConfrmPageTitle);
            accountOwner = FindViewById<TextView>(Resource.Id.txtAccountOwner);
            investmentAction = FindViewById<TextView>(Resource.Id.txtConfrmInvestAction);
            accountNumber = FindViewById<TextView>(Resource.Id.txtAccountNumber);
            contributionsValue = FindViewById<TextView>(Resource.Id.txtContributionsVal);
            cashValue = FindViewById<TextView>(Resource.Id.txtCashVal);
            investModel = FindViewById<TextView>(Resource.Id.txtInvestModelVal);
            confirmationNumber = FindViewById<TextView>(Resource.Id.txtConfirmationNum);
            processorValue = FindViewById<TextView>(Resource.Id.txtProcessorVal);
            confirmationDate = FindViewById<TextView>(Resource.Id.txtConfirmationDate);
            lytFundsListTitle = FindViewById<LinearLayout>(Resource.Id.lytFundsListTitle);
            newModelNameTitle = FindViewById<TextView>(Resource.Id.txtNewModelNameTitle);
            newPercentageTotal = FindViewById<TextView>(Resource.Id.txtTotalNewPercent);

            fundsRecyclerView = FindViewById<RecyclerView>(Resource.Id.fundListRecyclerView);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);
            btnOk.Click += BtnOk_Click;

            // The extra keys must match the ones the launching screen puts into the Intent.
            saveInvestmentDetailsResult = JsonConvert.DeserializeObject<SaveInvestmentDetailsResultDTO>(this.Intent.GetStringExtra("InvestmentConfDetailsKey"));
            fundDetailsList = JsonConvert.DeserializeObject<List<FundDetailsDTO>>(this.Intent.GetStringExtra("InvstConfFundDetailsKey"));
            // Boolean extras default to false when absent, so a missing flag reads as no change.
            isModelChanged = this.Intent.GetBooleanExtra("InvstConfIsModelChangedKey", false);
            isPercentageChanged = this.Intent.GetBooleanExtra("InvstConfIsPercentageChangedKey", false);
            currentModelName = this.Intent.GetStringExtra("InvstConfCurrentModelNameKey");
            newModelName = this.Intent.GetStringExtra("InvstConfNewModelNameKey");
            isCashInvested = this.Intent.GetBooleanExtra("InvstConfIsCashInvestedKey", false);

            // Called after every extra has been read, because the method reads the flag and name
            // fields as well as its parameter.
            SetConfirmationScreneUI(saveInvestmentDetailsResult);


            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }
        }

        public override void OnBackPressed()
        {
            // Back reports Ok and closes, the same as the OK button and Up.
            SetResult(Result.Ok);
            this.Finish();
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {

            investmentConfirmationTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            // BackgroundTintList recolors the button while keeping its background shape.
            btnOk.BackgroundTintList = ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));

            // The header background must be a GradientDrawable, since it is cast directly; it is
            // filled with the icon color passed through AndroidUtils.TintAndParseColor with 0.5.
            var background = (Android.Graphics.Drawables.GradientDrawable)lytFundsListTitle.Background;
            background.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytFundsListTitle.Background = background;
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            SetResult(Result.Ok);
            this.Finish();
        }

        //Toolbar  backbutton handlers:
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Android.Resource.Id.Home is the item ID the toolbar's Up arrow sends.
                case Android.Resource.Id.Home:
                    SetResult(Result.Ok);
                    this.Finish();
                    return true;

                default:
                    // Any other menu item falls through to the base handling.
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Collects one text per change and joins them with a comma and no space. For example, a
        /// percentage change plus invested cash gives "Future contribution allocation changed,Cash
        /// invested". With no flags set and a model other than "Custom", the action text is empty.
        /// </summary>
        private void SetConfirmationScreneUI(SaveInvestmentDetailsResultDTO saveInvestmentDetailsResult)
        {
            var changedParams = new List<string>();
            if (isPercentageChanged)
            {
                changedParams.Add("Future contribution allocation changed");
            }

            if (isCashInvested)
            {
                changedParams.Add("Cash invested");
            }

            // The model line is also added whenever the current model is "Custom", even if
            // isModelChanged is false; currentModelName must not be null here, because Equals is
            // called on it.
            if (isModelChanged || currentModelName.Equals("Custom"))
            {
                changedParams.Add("Investment Model changed from " + currentModelName + " to " + newModelName);
            }

            accountOwner.Text = saveInvestmentDetailsResult.AccountOwner;
            accountNumber.Text = saveInvestmentDetailsResult.AccountNumber;
            investmentAction.Text = string.Join(",", changedParams);
            // The allocation value gets a percent sign appended, so 40 shows as "40%".
            contributionsValue.Text = (saveInvestmentDetailsResult.FutureContributionsAllocation) + "%";
            cashValue.Text = AppUtils.ConvertToCurrency(saveInvestmentDetailsResult.CashAllocation);
            investModel.Text = saveInvestmentDetailsResult.InvestmentModel;
            confirmationNumber.Text = saveInvestmentDetailsResult.ConfirmationNumber.ToString();
            processorValue.Text = saveInvestmentDetailsResult.Processor;
            confirmationDate.Text = saveInvestmentDetailsResult.ConfirmationDate;
            // With a new model named Growth, the column title reads "New % (Growth)".
            newModelNameTitle.Text = "New % (" + newModelName + ")";
            // Sums the funds' Percentage values, so rows of 60 and 40 show "100%"; an empty list
            // shows "0%".
            newPercentageTotal.Text = fundDetailsList.Sum(x => x.Percentage).ToString() + "%";

            // A LinearLayoutManager lays the fund rows out as a vertical list fed by the adapter.
            fundListLayoutManager = new LinearLayoutManager(this);
            fundsRecyclerView.SetLayoutManager(fundListLayoutManager);
            fundsListAdapter = new InvstConfirmationFundListAdapter(this, fundDetailsList);
            fundsRecyclerView.SetAdapter(fundsListAdapter);
        }
    }
}
