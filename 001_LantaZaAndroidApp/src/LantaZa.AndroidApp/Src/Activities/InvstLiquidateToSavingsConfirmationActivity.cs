/*
 * Shows the result of a submitted liquidate-to-savings order and lets the user download it as a
 * PDF. OnCreate rebuilds the confirmation from the JSON string passed in the intent and keeps it
 * in liquidationConfirmationDetails. It then fills the account, confirmation and amount fields and
 * a fund list with its total. The download link reuses that stored object: DownloadConfirmation
 * sends it to the repository, and a non-empty byte array is saved and opened through AndroidUtils.
 * OK and Home simply close the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AlertDialog = Android.App.AlertDialog;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Linq;
using Android.OS;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Display the Liquidate to Savings Confirmation details after submitting the Liquidate to Savings order
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class InvstLiquidateToSavingsConfirmationActivity : AppCompatActivity
    {
        /// <summary>
        /// Resolved from the container on each access; only DownloadConfirmation uses it.
        /// </summary>
        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>();

        // UI compontents are declared here
        ImageView imgLiquidateConfirmationIcon;
        TextView txtLiquidateConfirmationTitle;
        TextView txtAccountOwner;
        TextView txtAccountNumber;
        TextView txtConfirmationNumber;
        TextView txtProcessor;
        TextView txtConfirmationDateTime;
        TextView txtLiquidationAmount;
        TextView txtTotalMarketValue;
        TextView txtDownloadLink;
        LinearLayout lytListTitle;
        RecyclerView rvFundsList;
        Button btnOk;
        RecyclerView.LayoutManager fundsListLayoutManager;

        /// <summary>
        /// Filled once in OnCreate and read again by the download handler; every use checks it for
        /// null first.
        /// </summary>
        private LiquidateToSavingsConfirmationDTO liquidationConfirmationDetails;
        /// <summary>
        /// Replaced with a new progress dialog on each download tap.
        /// </summary>
        private AlertDialog progressDialog;
        private const string Tag = "***LantaZa.InvstLiquidateToSavingsConfirmationActivity***";
        private bool isDownloaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.invst_liquidate_to_savings_confirmation);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgLiquidateConfirmationIcon = FindViewById<ImageView>(Resource.Id.imgLiquidateConfirmationIcon);
            txtLiquidateConfirmationTitle = FindViewById<TextView>(Resource.Id.txtLiquidateConfirmationTitle);
            txtAccountOwner = FindViewById<TextView>(Resource.Id.txtAccountOwner);
            txtAccountNumber = FindViewById<TextView>(Resource.Id.txtAccountNumber);
            txtConfirmationNumber = FindViewById<TextView>(Resource.Id.txtConfirmationNumber);
            txtProcessor = FindViewById<TextView>(Resource.Id.txtProcessor);
            txtConfirmationDateTime = FindViewById<TextView>(Resource.Id.txtConfirmationDateTime);
            txtLiquidationAmount = FindViewById<TextView>(Resource.Id.txtLiquidationAmount);
            txtTotalMarketValue = FindViewById<TextView>(Resource.Id.txtTotalMarketValue);
            txtDownloadLink = FindViewById<TextView>(Resource.Id.txtDownloadLink);
            lytListTitle = FindViewById<LinearLayout>(Resource.Id.lytListTitles);
            rvFundsList = FindViewById<RecyclerView>(Resource.Id.rvFundsList);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);

            btnOk.Click += BtnOk_Click;
            txtDownloadLink.Click += TxtDownloadLink_Click;

            // Get the Investment details of user's action
            var intent = Intent;
            // The key must match the one written by
            // InvstLiquidateToSavingsActivity.DisplayConfirmationPage, which serializes the same
            // DTO type.
            liquidationConfirmationDetails = JsonConvert.DeserializeObject<LiquidateToSavingsConfirmationDTO>(intent.GetStringExtra("InvestmentLiquidationConfirmationDetailsKey"));

            // Customization runs before the fields are filled; IconColor and TextLinkColor must
            // then both be parseable colors.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Logged in user's mobile customization
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // display liquidation confirmation details
            if (liquidationConfirmationDetails != null)
            {
                // The owner name is trimmed, and ?. leaves the text null when no owner came back;
                // the other strings, ConfirmationDate included, are shown as received with no
                // formatting.
                txtAccountOwner.Text = liquidationConfirmationDetails.AccountOwner?.Trim();
                txtAccountNumber.Text = liquidationConfirmationDetails.AccountNumber;
                txtConfirmationNumber.Text = liquidationConfirmationDetails.ConfirmationNumber;
                txtProcessor.Text = liquidationConfirmationDetails.Processor;
                txtConfirmationDateTime.Text = liquidationConfirmationDetails.ConfirmationDate;
                txtLiquidationAmount.Text = AppUtils.ConvertToCurrency(liquidationConfirmationDetails.LiquidationAmount);
                // Funds and their total appear only when at least one fund came back.
                if (liquidationConfirmationDetails.LiquidateToSavingsFunds.Any())
                {
                    fundsListLayoutManager = new LinearLayoutManager(this);
                    rvFundsList.SetLayoutManager(fundsListLayoutManager);
                    var mFundsListAdapter = new InvestmentPortfolioListAdapter(liquidationConfirmationDetails.LiquidateToSavingsFunds.ToList(), this);
                    rvFundsList.SetAdapter(mFundsListAdapter);

                    // Unlike the order screen, which shows InvestmentBalance, this total is the
                    // sum of the funds' MarketValue: funds worth 120.50 and 79.50 show the
                    // currency form of 200.00.
                    txtTotalMarketValue.Text = AppUtils.ConvertToCurrency(liquidationConfirmationDetails.LiquidateToSavingsFunds.Sum(x => x.MarketValue));
                }
            }
        }

        private void TxtDownloadLink_Click(object sender, EventArgs e)
        {
            // Guards the download, since the repository call is given the deserialized
            // confirmation.
            if (liquidationConfirmationDetails != null)
            {
                DownloadConfirmation();
            }
        }

        /// <summary>
        /// Runs as async void from the click handler; errors are caught inside, and with no network
        /// nothing is shown at all.
        /// </summary>
        private async void DownloadConfirmation()
        {
            //start loader
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching pdf..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    // Every download uses this same file name.
                    string fileName = "LiquidateToSavingsConfirmation_.pdf";
                    //start loader
                    progressDialog.Show();

                    //fetch details
                    var pdfByteArray = await InvestmentRepository.GetLiquidateToSavingsConfirmationPDFAsync(liquidationConfirmationDetails);

                    //close loader
                    if (pdfByteArray != null && pdfByteArray.Length > 0)
                    {
                        // A non-null, non-empty array counts as success, and the loader is
                        // dismissed before the file is saved and opened.
                        isDownloaded = true;
                        AndroidUtils.DismissDialog(progressDialog);

                        //save pdf file to local storage
                        AndroidUtils.SaveAndViewPdfFile(this, pdfByteArray, fileName);
                    }
                    else
                    {
                        // A null or zero-length array gets the download error dialog instead.
                        isDownloaded = false;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "Unalbe to download pdf!");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the repository call or from saving and opening the file both end
                // up here.
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.LiquidateToSavings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {                        
            // The order screen finished itself when it opened this one, so closing here does not
            // return to that form.
            Finish();
        }

        // Handle the action bar navigation action
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the up arrow enabled in OnCreate and acts like OK.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Format the UI to match diffrent customization - based on client account
        /// </summary>
        /// <param name="iconColor">iconColor for logo and page title</param>
        /// <param name="textLinkColor">color of links within text</param>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            // Icon, title and OK button take IconColor, while only the download link takes
            // TextLinkColor.
            imgLiquidateConfirmationIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtLiquidateConfirmationTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            btnOk.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            txtDownloadLink.SetTextColor(Android.Graphics.Color.ParseColor(textLinkColor));
            // Set light variant for list titles background - titles not included
            Android.Graphics.Drawables.GradientDrawable drawable = (Android.Graphics.Drawables.GradientDrawable)lytListTitle.Background;
            // The cast assumes lytListTitles has a GradientDrawable background; it is refilled
            // with IconColor tinted by 0.5 and assigned back.
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytListTitle.Background = drawable;
        }
    }
}
