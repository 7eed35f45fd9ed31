/*
 * Shows how much of an investment plan can be moved to savings and submits that liquidation order.
 * OnCreate binds the views, wires the buttons and applies the user's colors. When a plan id
 * arrives in the intent, it loads that plan's details asynchronously into
 * liquidateToSavginsDetails. That stored result gates the save button: ValidateAndSubmitOrder
 * checks the typed amount against its InvestmentBalance before LiquidateToSavings posts the order.
 * A successful post passes the confirmation as JSON to InvstLiquidateToSavingsConfirmationActivity
 * and closes this screen. Both network calls share one progressDialog field and run only when the
 * network is available.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AlertDialog = Android.App.AlertDialog;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Newtonsoft.Json;
using System;
using System.Linq;
using Android.OS;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleInstance makes this activity the only one in its task, and the screen is locked to
    /// portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class InvstLiquidateToSavingsActivity : AppCompatActivity
    {
        /// <summary>
        /// The repository is resolved through the IoC container on every access rather than held in
        /// a field, so each load or submit asks the container again.
        /// </summary>
        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>();

        // UI compontents are declared here
        ImageView imgLiquidateIcon;
        TextView txtLiquidateTitle;
        TextView txtLiquidateUptoValue;
        TextView txtTotalMarketValue;
        EditText edtAmount;
        LinearLayout lytListTitles;
        RecyclerView rvFundsList;
        RecyclerView.LayoutManager fundsListLayoutManager;        
        Button btnCancel;
        Button btnSaveInvstOrder;

        /// <summary>
        /// Plan id read from the intent extra; it stays 0 when the extra is absent, and then no
        /// details are loaded.
        /// </summary>
        private long planID;
        /// <summary>
        /// Shared by the load and the submit calls; each call replaces it with a new progress
        /// dialog before showing it.
        /// </summary>
        private AlertDialog progressDialog;
        /// <summary>
        /// Set only by GetLiquidateToSavingsDetails; while it is null or carries an ErrorMessage,
        /// the save button does nothing.
        /// </summary>
        private LiquidateToSavingsDTO liquidateToSavginsDetails;
        private const string Tag = "***LantaZa.InvstLiquidateToSavingsActivity***";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.invst_liquidate_to_savings);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgLiquidateIcon = FindViewById<ImageView>(Resource.Id.imgLiquidateIcon);
            txtLiquidateTitle = FindViewById<TextView>(Resource.Id.txtLiquidateTitle);
            txtLiquidateUptoValue = FindViewById<TextView>(Resource.Id.txtLiquidateUptoValue);
            txtTotalMarketValue = FindViewById<TextView>(Resource.Id.txtTotalMarketValue);
            lytListTitles = FindViewById<LinearLayout>(Resource.Id.lytListTitles);
            edtAmount = FindViewById<EditText>(Resource.Id.edtAmount);
            rvFundsList = FindViewById<RecyclerView>(Resource.Id.rvFundsList);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSaveInvstOrder = FindViewById<Button>(Resource.Id.btnSaveInvstOrder);

            // Click Handlers 
            btnCancel.Click += BtnCancel_Click;
            btnSaveInvstOrder.Click += BtnSaveInvstOrder_Click;

            // Logged in user's mobile customization
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Customization applies only when the login has a positive customizable element
                // id; IconColor must then be a string Color.ParseColor accepts, or OnCreate
                // throws.
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            // Get the selected benefit plan
            var intent = Intent;
            // GetLongExtra falls back to 0 when the extra is missing, and the check below then
            // skips the load.
            planID = intent.GetLongExtra("SelectedBenefitPlanId", 0);
            if (planID > 0)
            {
                // Fire-and-forget: the async void call returns at its first await, so OnCreate
                // finishes while the details are still loading.
                GetLiquidateToSavingsDetails(planID, Singleton.Instance.TpaID);
            }            
        }

        private void BtnSaveInvstOrder_Click(object sender, EventArgs e)
        {
            ValidateAndSubmitOrder();
        }

        private void ValidateAndSubmitOrder()
        {
            // Submission goes ahead only after details have loaded with no error message;
            // otherwise the tap is silently ignored.
            if (liquidateToSavginsDetails != null && string.IsNullOrEmpty(liquidateToSavginsDetails.ErrorMessage)) 
            {
                string amount = edtAmount.Text.Trim();
                // A null result means the helper rejected the text, which leads to the "valid
                // amount" alert below.
                decimal? validAmount = AppUtils.GetValidPositiveCurrency(amount);
                if (validAmount != null)
                {
                    // Writes the parsed value back so the box shows exactly the amount that is
                    // compared and sent.
                    edtAmount.Text = validAmount.ToString();

                    // Example: with InvestmentBalance 500.00, an entry of 600 shows the "liquidate
                    // up to" alert with the formatted 500.00 and stops, while 200 goes on to
                    // submit 200.
                    if (validAmount > liquidateToSavginsDetails.InvestmentBalance)
                    {
                        AndroidUtils.DisplayDialog(this, "Alert", string.Format("You can only liquidate up to: {0}", AppUtils.ConvertToCurrency(liquidateToSavginsDetails.InvestmentBalance)));
                        return;
                    }
                    else
                    {
                        LiquidateToSavings(planID, Singleton.Instance.TpaID, Singleton.Instance.LoginDetails.UserID, validAmount.Value);
                    }
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, "Alert", "Please enter a valid amount.");
                    return;
                }
            }
        }

        //CANCEL BUTTON CLICK: return to previous screen user info screen
        private void BtnCancel_Click(object sender, EventArgs e)
        {            
            Finish();
        }

        private void ApplyPageCustomization(string iconColor)
        {
            imgLiquidateIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtLiquidateTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            btnSaveInvstOrder.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            // Set light variant for list titles background - titles not included
            Android.Graphics.Drawables.GradientDrawable drawable = (Android.Graphics.Drawables.GradientDrawable)lytListTitles.Background;
            // The cast assumes the lytListTitles background is a GradientDrawable, or it throws;
            // its fill becomes IconColor tinted by 0.5, and the drawable is then assigned back.
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytListTitles.Background = drawable;
        }

        // Handle the action bar navigation action
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the id of the up arrow enabled in OnCreate, so it closes the screen just
                // like Cancel.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        // Liquidate to savings details for the selected plan
        private async void GetLiquidateToSavingsDetails(long planID, long tpaID)
        {
            //start loader
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                // With no network the try does nothing: the progress dialog was created but not
                // shown, and no message appears.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    //fetch details
                    var investMoniesDetailsTask = InvestmentRepository.GetLiquidateToSavingsDetailsAsync(planID, tpaID);
                    // Stored in the field, not a local, because ValidateAndSubmitOrder later reads
                    // it for the balance and error checks.
                    liquidateToSavginsDetails = await investMoniesDetailsTask;

                    // A null result leaves the field null too, so the save button stays inert
                    // after this message.
                    if (liquidateToSavginsDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "No details to display for the selected benefit");
                        return;
                    }

                    //close loader
                    AndroidUtils.DismissDialog(progressDialog);

                    // The layout is filled even when ErrorMessage is set; that message is shown
                    // from SetLiquidateToSavingsPageLayout.
                    SetLiquidateToSavingsPageLayout(liquidateToSavginsDetails);
                }
            }
            catch (Exception ex)
            {
                // Any failure from the repository call ends up here; as async void, nothing
                // escapes to the caller, so logging, dismissal and the generic message are the
                // only handling.
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.LiquidateToSavings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Set details onto the liquidate to savings page 
        /// </summary>
        /// <param name="liquidateToSavginsDetails"></param>
        private void SetLiquidateToSavingsPageLayout(LiquidateToSavingsDTO liquidateToSavginsDetails)
        {
            // The liquidate-up-to figure is the same InvestmentBalance that caps the amount in
            // ValidateAndSubmitOrder.
            txtLiquidateUptoValue.Text = AppUtils.ConvertToCurrency(liquidateToSavginsDetails.InvestmentBalance);
            // The fund list and total are filled only when at least one fund is present, and the
            // total shown is InvestmentBalance rather than a sum over the funds.
            if (liquidateToSavginsDetails.LiquidateToSavingsFunds.Any())
            {
                fundsListLayoutManager = new LinearLayoutManager(this);
                rvFundsList.SetLayoutManager(fundsListLayoutManager);
                var mFundsListAdapter = new InvestmentPortfolioListAdapter(liquidateToSavginsDetails.LiquidateToSavingsFunds.ToList(), this);
                rvFundsList.SetAdapter(mFundsListAdapter);

                //set total MV
                txtTotalMarketValue.Text = AppUtils.ConvertToCurrency(liquidateToSavginsDetails.InvestmentBalance);
            }

            // Shown as an alert after the layout is filled; a non-empty message also blocks
            // submission in ValidateAndSubmitOrder.
            if (!String.IsNullOrEmpty(liquidateToSavginsDetails.ErrorMessage))
            {
                AndroidUtils.DisplayAlert(this, this.Resources.GetString(Resource.String.app_name), liquidateToSavginsDetails.ErrorMessage, true);
            }
        }

        /// <summary>
        /// Posts the order with the already checked amount and, on a non-null confirmation, moves
        /// to the confirmation screen, following the same loader, network and catch pattern as the
        /// details load.
        /// </summary>
        private async void LiquidateToSavings(long planID, long tpaID, long userID, decimal liquidationAmount)
        {
            //start loader
            progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your Investment Order..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    //submit order
                    var investmentConfirmationTask = InvestmentRepository.LiquidateToSavingsAsync(planID, tpaID, userID, liquidationAmount);
                    var investmentConfirmationDetails = await investmentConfirmationTask;

                    // A null confirmation is treated as an unsaved order, and the user stays on
                    // this screen.
                    if (investmentConfirmationDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Investment Order not Saved.");
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);

                    DisplayConfirmationPage(investmentConfirmationDetails);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.LiquidateToSavings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Display the order confirmation details
        /// </summary>
        /// <param name="liquidationConfirmationDetails"></param>
        private void DisplayConfirmationPage(LiquidateToSavingsConfirmationDTO liquidationConfirmationDetails)
        {
            //navigate to liquidation Confirmation party on success
            var intent = new Android.Content.Intent(this, typeof(InvstLiquidateToSavingsConfirmationActivity));
            // The key must match the one InvstLiquidateToSavingsConfirmationActivity reads in
            // OnCreate, where the JSON is turned back into the same DTO type.
            intent.PutExtra("InvestmentLiquidationConfirmationDetailsKey", JsonConvert.SerializeObject(liquidationConfirmationDetails)); //We can't pass an object an android intent                  
            StartActivity(intent);
            // Finishing after StartActivity removes this form, so going back from the confirmation
            // does not land on it.
            Finish();
        }
    }
}
