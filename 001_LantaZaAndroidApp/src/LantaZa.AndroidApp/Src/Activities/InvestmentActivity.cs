/*
 * Shows the investment summary for one benefit plan and acts as a hub to the related investment
 * screens. OnCreate reads the plan id and pass-through values from the launching intent, binds the
 * views, then starts an async fetch through the repository. When the fetch succeeds,
 * SetInvestmentPageLayout fills the labels and rebuilds the grid of action tiles, and
 * OnIWantToItemClick turns each tile into an intent for another activity or into a document link.
 * The loaded details are kept in a field that the click handlers read, so most actions do nothing
 * until a fetch has finished.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidUri = Android.Net.Uri;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.AppConstants;
using AppConstants = LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using AndroidX.Browser.CustomTabs;
using AndroidX.Core.Content;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Single-top launch mode reuses the instance when it is already on top of the task instead of
    /// stacking a copy, and the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop,
     ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InvestmentActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag used when the fetch fails.
        /// </summary>
        private const string Tag = "***LantaZa.InvestmentActivity***";
        /// <summary>
        /// Stays null until the first successful fetch; the edit icon and several tile handlers
        /// check it before acting.
        /// </summary>
        private InvestmentDetailsDTO investmentDetails;
        private ImageView imgInvestmentIcon, imgEditIcon;
        private TextView txtInvestmentTitle, txtInvestmentBalance,
            txtInvestmentBalanceAsOf, txtInvestmentModel, txtInvestmentAllocation,
            txtIWantTo;
        /// <summary>
        /// Read from the intent with a default of 0 when the extra is missing, then reused for
        /// every refresh and passed on to child screens.
        /// </summary>
        private long planID;
        /// <summary>
        /// Replaced with a new dialog on each fetch; SetInvestmentPageLayout or the failure paths
        /// dismiss it.
        /// </summary>
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private IInvestmentRepository InvestmentRepository
        {
            get { return IocRegistration.Instance.GetInstance<IInvestmentRepository>(); }
        }
        /// <summary>
        /// Values received from the caller and forwarded unchanged to the edit and contribution
        /// screens, except balance, which is currency-formatted first.
        /// </summary>
        string balance;
        string totalAccountsValue, invstAsOf, invstUpToAmount, investmentBalance;
        string perPayPeriodContributions, priorContributions;
        /// <summary>
        /// True when the current model's description is exactly "Custom"; it decides whether
        /// fund-to-fund transfer opens or shows a warning.
        /// </summary>
        bool isCustomModel;
        List<InvestmentModelDTO> investmentModelsList;
        List<PortfolioDetailsDTO> portfolioDetails;
        private RecyclerView iWantTorecyclerView;
        /// <summary>
        /// Reused across refreshes and cleared before each rebuild so tiles are not duplicated.
        /// </summary>
        private List<IWantToDTO> gridItems;
        private IWantToAdapter iWantToAdapter;

        /// <summary>
        /// Views must be bound before customization is applied and before the fetch starts, because
        /// both touch them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.InvestmentPage);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar is not null)
            {
                //This are to add the back pointing arrow button
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }
            imgInvestmentIcon = FindViewById<ImageView>(Resource.Id.imgInvestmentIcon);
            imgEditIcon = FindViewById<ImageView>(Resource.Id.imgEditIcon);
            txtInvestmentTitle = FindViewById<TextView>(Resource.Id.txtInvestmentTitle);
            txtInvestmentBalance = FindViewById<TextView>(Resource.Id.txtInvestmentBalance);
            txtInvestmentBalanceAsOf = FindViewById<TextView>(Resource.Id.txtInvestmentBalanceAsOf);
            txtInvestmentModel = FindViewById<TextView>(Resource.Id.txtInvestmentModel);
            txtInvestmentAllocation = FindViewById<TextView>(Resource.Id.txtInvestmentAllocation);
            txtIWantTo = FindViewById<TextView>(Resource.Id.txtIWantTo);
            portfolioDetails = new List<PortfolioDetailsDTO>();
            gridItems = new List<IWantToDTO>();
            iWantTorecyclerView = FindViewById<RecyclerView>(Resource.Id.iWantTorecyclerView);
            // Three columns, so tiles wrap into rows of three.
            var mLayoutManager = new GridLayoutManager(this, 3);
            iWantTorecyclerView.SetLayoutManager(mLayoutManager);
            var intent = Intent;
            planID = intent.GetLongExtra("SelectedBenefitPlanId", 0);
            balance = intent.GetStringExtra("AccountBalanceKey");
            totalAccountsValue = intent.GetStringExtra("TotalAccountsValueKey");
            perPayPeriodContributions = intent.GetStringExtra("ContributionsPerPayPeriodKey");
            priorContributions = intent.GetStringExtra("PriorContributionsKey");
            // Registered once here; the handler itself decides whether a click does anything.
            imgEditIcon.Click += EditIconOnClick;
            // Branding colours are applied only when the login carries a customization id above
            // zero; otherwise the layout defaults remain.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }
            // The fetch is async void, so OnCreate returns before any data arrives and the page
            // first shows its empty layout.
            GetInvestmentDetails(planID, Singleton.Instance.TpaID);
        }
        /// <summary>
        /// Color.ParseColor throws on a string it cannot parse, so the login colours must be valid
        /// colour strings. Only the icon colour is used here.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgInvestmentIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgEditIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtInvestmentTitle.SetTextColor(Color.ParseColor(iconColor));
            txtIWantTo.SetTextColor(Color.ParseColor(iconColor));
        }
        /// <summary>
        /// Ignored when offline or before details have loaded, because the edit screen is given the
        /// serialized details.
        /// </summary>
        private void EditIconOnClick(object sender, EventArgs e)
        {
            if (AndroidUtils.IsNetworkAvailable(this) && investmentDetails is not null)
            {
                var intent = new Intent(this, typeof(EditInvestmentActivity));
                intent.PutExtra("SelectedBenefitPlanId", planID);
                intent.PutExtra("AccountBalanceKey", AppUtils.ConvertToCurrency(balance));
                intent.PutExtra("TotalAccountsValueKey", totalAccountsValue);
                // The whole details object goes across as JSON so the edit screen needs no second
                // fetch.
                intent.PutExtra("InvestmentModelsDetailsKey", JsonConvert.SerializeObject(investmentDetails));
                // The request code here must match the check in OnActivityResult, or the page will
                // not refresh after an edit.
                StartActivityForResult(intent, AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE);
            }
        }
        /// <summary>
        /// Reloads the details only when the edit screen returns Ok for this request; cancelled
        /// edits keep the current view.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == AndroidConstants.INVESTMENT_EDIT_REQUEST_CODE && resultCode == Result.Ok)
            {
                GetInvestmentDetails(planID, Singleton.Instance.TpaID);
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the up arrow enabled in OnCreate; it closes this screen.
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// Async void, so exceptions cannot reach the caller; every failure is caught, logged and
        /// shown here. The dialog is built before the network check but shown only when online.
        /// </summary>
        private async void GetInvestmentDetails(long planID, long tpaID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching investment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // The field is set only after the await, so during a refresh it keeps the
                    // previous result and the click handlers keep working on that.
                    var investmentDetails = InvestmentRepository.GetInvestmentDetailsAsync(planID, tpaID);
                    this.investmentDetails = await investmentDetails;
                    // A null result dismisses the dialog and warns, but it leaves the earlier grid
                    // and labels as they were.
                    if (this.investmentDetails is null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txtWarningNotification), "No investment details for the selected benefit.");
                        return;
                    }
                    // SetInvestmentPageLayout dismisses the progress dialog itself on success.
                    SetInvestmentPageLayout(this.investmentDetails);
                }
            }
            catch (Exception ex)
            {
                // The error is written to the device log and recorded against the Investments page
                // id before the generic message is shown.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.Investments);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this,
                    Resources.GetString(Resource.String.txtWarningNotification),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Copies the fetched values into fields and views, then rebuilds the action grid; the
        /// progress dialog stays open until the end.
        /// </summary>
        private void SetInvestmentPageLayout(InvestmentDetailsDTO investmentDetails)
        {
            portfolioDetails = investmentDetails.PortfolioDetails;
            investmentBalance = AppUtils.ConvertToCurrency(investmentDetails.InvestmentBalance);
            invstAsOf = Resources.GetString(Resource.String.investmentBalanceAsOf)
                + " "
                + AppUtils.ConvertDateTimeToStringWithTime(investmentDetails.InvestmentBalanceAsofDate);
            // Example: models "Balanced" (not current) and "Custom" (current) give "Custom", so
            // the flag is true; with no current model FirstOrDefault yields null and the flag is
            // false.
            isCustomModel = investmentDetails.InvestmentModels
                .Where(x => x.IsCurrentModel)
                .Select(x => x.Description)
                .FirstOrDefault() == "Custom";
            // A positive amount becomes its plain string; zero or less gives an empty string, e.g.
            // 0 gives "".
            invstUpToAmount = investmentDetails.InvestmentUpto > 0 ? investmentDetails.InvestmentUpto.ToString() : "";
            txtInvestmentBalance.Text = investmentBalance;
            txtInvestmentBalanceAsOf.Text = invstAsOf;
            txtInvestmentBalanceAsOf.SetTypeface(null, TypefaceStyle.Italic);
            investmentModelsList = investmentDetails.InvestmentModels;
            // Blank when no model is flagged current, since FirstOrDefault returns null.
            txtInvestmentModel.Text = investmentDetails.InvestmentModels.Where(x => x.IsCurrentModel).Select(x => x.Description).FirstOrDefault();
            // Example: an allocation of 25 displays as "25%".
            txtInvestmentAllocation.Text = investmentDetails.InvestmentAllocationPercentage.ToString() + "%";
            gridItems.Clear();
            gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.ContributionsBreakdown, Icon = Resource.Mipmap.ic_invest_account_balance, Text = GetString(Resource.String.viewContributionDetails), IsHighlighted = false });
            // Portfolio-based tiles appear only with a positive balance and a non-empty portfolio.
            // Then the grid has 1 + 8 + 3 = 12 tiles, four rows of three; otherwise only 4 tiles.
            if (investmentDetails.InvestmentBalance > 0 && portfolioDetails != null && portfolioDetails.Count > 0)
            {
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.Portfolio, Icon = Resource.Mipmap.ViewPortfolioDetails, Text = GetString(Resource.String.viewPortfolioDetails), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.MarketValueBreakdown, Icon = Resource.Mipmap.ic_invest_account_balance, Text = GetString(Resource.String.viewPortfolioBreakdown), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.SharesBreakdown, Icon = Resource.Mipmap.ic_invest_account_balance, Text = GetString(Resource.String.viewShareBreakdown), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.Rebalance, Icon = Resource.Mipmap.ic_rebalance, Text = GetString(Resource.String.rebalanceAccount), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.PendingTransactions, Icon = Resource.Mipmap.ic_pending_transactions, Text = GetString(Resource.String.pendingInvestmentTransactions), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.TransferFundToFund, Icon = Resource.Drawable.ic_invest_fundtofund, Text = GetString(Resource.String.transferFundToFund), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.DetailTradeHistory, Icon = Resource.Drawable.ic_invest_trade_history, Text = GetString(Resource.String.viewTradeHistory), IsHighlighted = false });
                gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.LiquidateToSavings, Icon = Resource.Drawable.ic_invest_liquidate, Text = GetString(Resource.String.liquidateToSavings), IsHighlighted = false });
            }
            // The three document tiles are always added; their handlers check for a link before
            // opening anything.
            gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.StatementOfInvestment, Icon = Resource.Drawable.ic_link_document, Text = GetString(Resource.String.statementOfInvestmentPolicy), IsHighlighted = false });
            gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.InvestmentDisclaimer, Icon = Resource.Drawable.ic_link_document, Text = GetString(Resource.String.investmentDisclaimer), IsHighlighted = false });
            gridItems.Add(new IWantToDTO { Item = AppConstants.AppEnums.IWantToItem.PrivacyPolicy, Icon = Resource.Drawable.ic_link_document, Text = GetString(Resource.String.privacyPolicy), IsHighlighted = false });
            // A new adapter is created on each rebuild, and the click handler is attached to that
            // new adapter.
            iWantToAdapter = new IWantToAdapter(this, gridItems);
            iWantToAdapter.ItemClick += OnIWantToItemClick;
            iWantTorecyclerView.SetAdapter(iWantToAdapter);
            // Dismissed last so the dialog covers the whole rebuild.
            AndroidUtils.DismissDialog(progressDialog);
        }

        /// <summary>
        /// Dispatches on the tile's item type. Most cases forward planID and let the target screen
        /// load its own data; portfolio cases pass the already-loaded list as JSON.
        /// </summary>
        private void OnIWantToItemClick(object sender, IWantToDTO item)
        {
            switch (item.Item)
            {
                case AppConstants.AppEnums.IWantToItem.ContributionsBreakdown:
                    // Only opens when models exist. If none is flagged current, the serialized
                    // model is a JSON null.
                    if (investmentDetails.InvestmentModels is not null && investmentDetails.InvestmentModels.Count > 0)
                    {
                        var intent = new Intent(this, typeof(ContributionBreakdownActivity));
                        intent.PutExtra("SelectedBenefitPlanId", planID);
                        intent.PutExtra("ContributionsPerPayPeriodKey", perPayPeriodContributions);
                        intent.PutExtra("PriorContributionsKey", priorContributions);
                        intent.PutExtra("PercentageToInvestKey", investmentDetails.InvestmentAllocationPercentage);
                        InvestmentModelDTO investment = investmentDetails.InvestmentModels.Where(x => x.IsCurrentModel).FirstOrDefault();
                        intent.PutExtra("InvestmentCurrentModelsKey", JsonConvert.SerializeObject(investment));
                        StartActivity(intent);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.Portfolio:
                    var portfolioDetailsIntent = new Intent(this, typeof(PortfolioActivity));
                    // The portfolio list captured at the last layout is sent serialized, so the
                    // target shows data without fetching again.
                    portfolioDetailsIntent.PutExtra("InvestmentPortfolioBreakdownDetailsKey", JsonConvert.SerializeObject(portfolioDetails));
                    StartActivity(portfolioDetailsIntent);
                    break;
                case AppConstants.AppEnums.IWantToItem.MarketValueBreakdown:
                    var breakdownIntent = new Intent(this, typeof(PortfolioBreakdownActivity));
                    // nameof gives the enum member's name as a string, so the breakdown screen
                    // receives "MARKETVALUE" and can tell this case from the shares view.
                    breakdownIntent.PutExtra("InvestmentDetailsBreakdownTypeKey", nameof(AppConstants.AppEnums.BreakdownType.MARKETVALUE));
                    breakdownIntent.PutExtra("InvestmentPortfolioBreakdownDetailsKey", JsonConvert.SerializeObject(portfolioDetails));
                    StartActivity(breakdownIntent);
                    break;
                case AppConstants.AppEnums.IWantToItem.SharesBreakdown:
                    var shareBreakdownIntent = new Intent(this, typeof(PortfolioBreakdownActivity));
                    shareBreakdownIntent.PutExtra("InvestmentDetailsBreakdownTypeKey", nameof(AppConstants.AppEnums.BreakdownType.SHARES));
                    shareBreakdownIntent.PutExtra("InvestmentPortfolioBreakdownDetailsKey", JsonConvert.SerializeObject(portfolioDetails));
                    StartActivity(shareBreakdownIntent);
                    break;
                case AppConstants.AppEnums.IWantToItem.Rebalance:
                    var rebalanceIntent = new Intent(this, typeof(RebalanceInvestmentActivity));
                    rebalanceIntent.PutExtra("SelectedBenefitPlanId", planID);
                    StartActivity(rebalanceIntent);
                    break;
                case AppConstants.AppEnums.IWantToItem.PendingTransactions:
                    var pendingTransactionsIntent = new Intent(this, typeof(PendingInvestmentTransactionsActivity));
                    pendingTransactionsIntent.PutExtra("SelectedBenefitPlanId", planID);
                    StartActivity(pendingTransactionsIntent);
                    break;
                case AppConstants.AppEnums.IWantToItem.TransferFundToFund:
                    if (investmentDetails is not null)
                    {
                        // Only a custom model may transfer between funds; any other model gets an
                        // explanatory dialog instead.
                        if (isCustomModel)
                        {
                            var customModelIntent = new Intent(this, typeof(InvstTransferFundToFundActivity));
                            customModelIntent.PutExtra("SelectedBenefitPlanId", planID);
                            StartActivity(customModelIntent);
                            return;
                        }
                        string modelType = investmentDetails.InvestmentModels.Where(x => x.IsCurrentModel).Select(x => x.Description).FirstOrDefault();
                        // The resource string carries a "^^^" placeholder that is replaced with
                        // the current model's description.
                        string warningMessage = GetString(Resource.String.transferFundToFundWarningMessage).Replace("^^^", modelType.ToString());
                        AndroidUtils.DisplayDialog(this, "Transfer Fund-to-Fund", warningMessage);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.StatementOfInvestment:
                    // Empty or missing links make the tile do nothing.
                    if (investmentDetails is not null && !string.IsNullOrEmpty(investmentDetails.StatementOfInvestmentPolicyLink))
                    {
                        OpenLinkInCustomTab(investmentDetails.StatementOfInvestmentPolicyLink);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.InvestmentDisclaimer:
                    if (investmentDetails is not null && !string.IsNullOrEmpty(investmentDetails.InvestmentDisclaimerLink))
                    {
                        OpenLinkInCustomTab(investmentDetails.InvestmentDisclaimerLink);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.PrivacyPolicy:
                    if (investmentDetails is not null && !string.IsNullOrEmpty(investmentDetails.PrivacyPolicyLink))
                    {
                        OpenLinkInCustomTab(investmentDetails.PrivacyPolicyLink);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.DetailTradeHistory:
                    if (investmentDetails is not null)
                    {
                        var tradeHistoryIntent = new Intent(this, typeof(InvstDetailTradeHistoryActivity));
                        tradeHistoryIntent.PutExtra("SelectedBenefitPlanId", planID);
                        StartActivity(tradeHistoryIntent);
                    }
                    break;
                case AppConstants.AppEnums.IWantToItem.LiquidateToSavings:
                    if (investmentDetails is not null)
                        {
                        var liquidateToSavingsIntent = new Intent(this, typeof(InvstLiquidateToSavingsActivity));
                        liquidateToSavingsIntent.PutExtra("SelectedBenefitPlanId", planID);
                        StartActivity(liquidateToSavingsIntent);
                    }
                    break;
                // Item types this screen does not handle are ignored.
                default:
                    return;
            }
        }
        /// <summary>
        /// Opens a document link in a Custom Tab themed like the app, and falls back to a plain
        /// view intent when the tab cannot start.
        /// </summary>
        private void OpenLinkInCustomTab(string redirectUrl)
        {
            CustomTabsIntent customTabsIntent;
            try
            {
                // The target link is embedded as a query parameter of a hosted document viewer, so
                // documents open as a viewable page in the tab.
                string url = $"https://docs.google.com/gview?embedded=true&url={redirectUrl}";
                var builder = new CustomTabsIntent.Builder();
                CustomTabColorSchemeParams colorSchemeParams;
                // The toolbar colour follows the same customization rule as the page icons: the
                // login's icon colour when customized, the app's dark primary colour otherwise.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    colorSchemeParams = new CustomTabColorSchemeParams.Builder()
                    .SetToolbarColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor))
                    .Build();
                }
                else
                {
                    colorSchemeParams = new CustomTabColorSchemeParams.Builder()
                   .SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.colorAppPrimaryDark))
                   .Build();
                }
                builder.SetDefaultColorSchemeParams(colorSchemeParams);
                builder.SetStartAnimations(this, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                builder.SetExitAnimations(this, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                // The share action is switched off in the tab.
                builder.SetShareState(CustomTabsIntent.ShareStateOff);
                customTabsIntent = builder.Build();
                // The intent is tied to one browser package; if that package is missing, LaunchUrl
                // throws ActivityNotFoundException and the catch below takes over.
                customTabsIntent.Intent.SetPackage("com.android.chrome");
                customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
            }
            catch (ActivityNotFoundException)
            {
                // The fallback opens the raw link rather than the viewer-wrapped one, handing it
                // to whichever app handles ACTION_VIEW for that URI.
                AndroidUri uri = AndroidUri.Parse(redirectUrl);
                Intent browseIntent = new Intent(Intent.ActionView, uri);
                StartActivity(browseIntent);
            }
        }
    }
}
