/*
 * Runs the post-login home dashboard. OnCreate inflates the page into the base frame, caches its
 * views and wires link clicks, then fetches account settings and copies them onto the shared
 * Singleton state. Once the settings arrive, SetPageBasedOnParticipantType uses the participant
 * type to show billing, benefits or both. It then builds the shortcut grid, toggles side-menu
 * entries and starts the billing and benefit loads, which fill their sections as each returns. A
 * resume with a flagged preference or alerts return, or an Ok result from recurring payments,
 * repeats the whole load. The store shortcut goes through a consent dialog, a consent save and a
 * single-sign-on link opened in a custom tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.Browser.CustomTabs;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using static LantaZa.Business.AppConstants.AppEnums;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Portrait only. SingleTask means a new launch of this screen reuses the existing instance in
    /// its task instead of stacking a second home page.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class HomeActivity : BaseActivity
    {
        /// <summary>
        /// Tag passed to every Android log call in this activity, so its errors can be filtered
        /// together.
        /// </summary>
        private const string Tag = "***LantaZa.HomeActivity***";

        #region Local Properties

        /// <summary>
        /// Expression-bodied, so the container is asked on every access; no repository instance is
        /// stored in the activity.
        /// </summary>
        private IHomeRepository HomeRepository => IocRegistration.Instance.GetInstance<IHomeRepository>();
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();
        private IProfileRepository ProfileRepository => IocRegistration.Instance.GetInstance<IProfileRepository>();

        private LinearLayout billingSectionLayout;
        private LinearLayout billingSectionTextContentLayout;
        private LinearLayout benefitSectionLayout;
        private LinearLayout noCoveragesMessageLayout;
        private LinearLayout electCoverageBannerLayout;
        private LinearLayout noBenefitsMessageLayout;
        private LinearLayout iWantToSectionLayout;

        private TextView billingsLayoutTitleTextView;
        private TextView benefitsLayoutTitleTextView;
        private TextView totalAmtDueValueTextView;
        private TextView asOnDateValueTextView;
        private TextView lastPaymentReceivedValueTextView;
        private TextView lastCheckNumValueTextView;
        private TextView receivedValueTextView;
        private TextView payNowLinkTextView;
        private TextView txtIWantToTitle;
        private TextView electCoverageBannerNoteText;
        private TextView txtRecurringPaymentLink;
        private TextView txtViewSchedulesLink;

        private ProgressBar billingProgressBar;
        private ProgressBar benefitsProgressBar;

        private AndroidX.RecyclerView.Widget.RecyclerView billingsRecyclerView;
        private AndroidX.RecyclerView.Widget.RecyclerView benefitsRecyclerView;
        private AndroidX.RecyclerView.Widget.RecyclerView iWantTorecyclerView;

        private RecyclerView.LayoutManager billingLayoutManager;
        private RecyclerView.LayoutManager benefitsLayoutManager;

        private PBPlansListAdapter pbListAdapter;
        private BenefitsListAdapter benefitsListAdapter;
        private IWantToAdapter iWantToAdapter;
        /// <summary>
        /// Set in OnCreate and used as the context for local exception logging in the loaders and
        /// layout builders.
        /// </summary>
        private Android.Content.Context homePageContext;

        /// <summary>
        /// Request codes pair each StartActivityForResult call with a branch in OnActivityResult,
        /// so they must stay distinct from one another.
        /// </summary>
        private const int MakeAPaymentRequestCode = 4005;
        /// <summary>
        /// Despite the name, this code is used when opening the recurring payments screen, and an
        /// Ok result for it triggers a full settings reload.
        /// </summary>
        private const int ViewCoverageElectionRequestCode = 7005;
        private const int CoverageDetailsRequestCode = 3010;
        /// <summary>
        /// Static, so any class can set it. OnResume reloads settings while it is true, and
        /// SetPageBasedOnParticipantType clears it, so one flagged return causes one reload.
        /// </summary>
        public static bool isBackFromAlertsPage;

        /// <summary>
        /// Latest result of GetPBSummaryAsync, possibly null. The pay-now click reads it, and a
        /// coverage details result re-renders from it without a new fetch.
        /// </summary>
        private PBSummaryDTO billingSummaryDto;

        /// <summary>
        /// One list reused across reloads: SetPageBasedOnParticipantType clears and refills it, and
        /// SetBenefitsLayout may insert the store shortcut into it afterwards.
        /// </summary>
        private List<IWantToDTO> gridItems;

        /// <summary>
        /// Reassigned by each of the three network methods, so every dismiss acts on whichever
        /// progress dialog was created most recently.
        /// </summary>
        AlertDialog homeProgressDialog;
        #endregion

        #region Lifecycle Methods

        /// <summary>
        /// Builds the page and starts the first settings load. Everything that depends on server
        /// data happens later, in the continuation of that load.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var fullLayout = FindViewById<FrameLayout>(Resource.Id.baseLayout);
                // The home layout is inflated as a child of the base frame, so every FindViewById
                // below resolves this page's views inside that shared frame. The returned view is
                // not needed.
                _ = LayoutInflater.Inflate(Resource.Layout.activity_home, fullLayout);

                homePageContext = this;

                billingSectionLayout = FindViewById<LinearLayout>(Resource.Id.billings_section_layout);
                billingSectionTextContentLayout = FindViewById<LinearLayout>(Resource.Id.billings_section_text_content_layout);
                electCoverageBannerLayout = FindViewById<LinearLayout>(Resource.Id.electCoverageBannerLayout);
                electCoverageBannerNoteText = FindViewById<TextView>(Resource.Id.electCoverageBannerNoteText);
                billingsLayoutTitleTextView = FindViewById<TextView>(Resource.Id.titleBillings);
                payNowLinkTextView = FindViewById<TextView>(Resource.Id.payNowLinkTextView);
                // Hidden until SetBillingLayout finds a positive balance due and at least one
                // payment method allowed.
                payNowLinkTextView.Visibility = ViewStates.Gone;
                payNowLinkTextView.Click += payNowLinkClicked;

                totalAmtDueValueTextView = FindViewById<TextView>(Resource.Id.totalAmountDueValue);
                asOnDateValueTextView = FindViewById<TextView>(Resource.Id.txtasOnDate);
                lastPaymentReceivedValueTextView = FindViewById<TextView>(Resource.Id.lastPaymentReceivedValue);
                lastCheckNumValueTextView = FindViewById<TextView>(Resource.Id.lastCheckNumValueTextView);
                receivedValueTextView = FindViewById<TextView>(Resource.Id.txtReceivedDate);
                txtRecurringPaymentLink = FindViewById<TextView>(Resource.Id.txtRecurringPaymentLink);
                txtViewSchedulesLink = FindViewById<TextView>(Resource.Id.txtViewSchedulesLink);

                gridItems = new List<IWantToDTO>();

                // Opened for a result, so an Ok result from the recurring payments screen reaches
                // OnActivityResult and rebuilds the whole page.
                txtRecurringPaymentLink.Click += ((object sender, EventArgs args) =>
                {
                    var intent = new Intent(this, typeof(RecurringPaymentsActivity));
                    StartActivityForResult(intent, ViewCoverageElectionRequestCode);
                });

                // Opened without a result, so returning from schedules refreshes the page only if
                // OnResume's reload conditions hold.
                txtViewSchedulesLink.Click += ((object sender, EventArgs args) =>
                {
                    var intent = new Intent(this, typeof(ScheduledPaymentsActivity));
                    StartActivity(intent);
                });

                billingsRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.billingsRecyclerView);
                billingProgressBar = FindViewById<ProgressBar>(Resource.Id.billingsProgressBar);
                noCoveragesMessageLayout = FindViewById<LinearLayout>(Resource.Id.noCoveragesMessageLayout);

                iWantToSectionLayout = FindViewById<LinearLayout>(Resource.Id.i_want_to_section_layout);

                txtIWantToTitle = FindViewById<TextView>(Resource.Id.title_I_want_to);

                benefitSectionLayout = FindViewById<LinearLayout>(Resource.Id.benefit_section_layout);
                benefitsLayoutTitleTextView = FindViewById<TextView>(Resource.Id.titleBenefits);
                benefitsRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.benefitsRecyclerView);
                benefitsProgressBar = FindViewById<ProgressBar>(Resource.Id.benefitsProgressBar);
                noBenefitsMessageLayout = FindViewById<LinearLayout>(Resource.Id.noBenefitsMessageLayout);

                iWantTorecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.i_want_to_recycle_view);
                // Shortcuts are laid out three per row.
                iWantTorecyclerView.SetLayoutManager(new GridLayoutManager(this, 3));

                // The settings load is async void: OnCreate returns before the settings arrive,
                // and page building continues in GetSettingsAndInitiatePageLoad once the call
                // completes.
                GetSettingsAndInitiatePageLoad(Singleton.Instance.LoginDetails.UserID,
                                               Singleton.Instance.LoginDetails.ParticipantID,
                                               Singleton.Instance.LoginDetails.OrganizationID,
                                               Singleton.Instance.IsSnapClaimFeatureEnabled);
        } 
            catch (Exception exc)
            {
                // Setup failures are only logged, and the activity stays open with whatever had
                // been bound before the exception.
                Android.Util.Log.Error(Tag, "**********************************An Error has occured*******************" + exc);
            }
        }

        /// <summary>
        /// Recolours titles, values, links, progress bars and the election banner from the login's
        /// colour strings. It is called only from SetIconBadgesForAlerts when a customizable
        /// element is configured. Color.ParseColor throws on a string it cannot parse, and that
        /// exception goes to the caller.
        /// </summary>
        void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            billingsLayoutTitleTextView.SetTextColor(Color.ParseColor(iconColor));
            benefitsLayoutTitleTextView.SetTextColor(Color.ParseColor(iconColor));
            txtIWantToTitle.SetTextColor(Color.ParseColor(iconColor));

            // The banner background is cast to GradientDrawable, so the layout's background for it
            // must be a shape drawable or this cast throws. The fill is the icon colour passed
            // through TintAndParseColor with a factor of 0.50.
            var draw = (GradientDrawable)electCoverageBannerLayout.Background;
            draw.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.50));
            electCoverageBannerLayout.Background = draw;

            totalAmtDueValueTextView.SetTextColor(Color.ParseColor(iconColor));
            asOnDateValueTextView.SetTextColor(Color.ParseColor(iconColor));
            lastPaymentReceivedValueTextView.SetTextColor(Color.ParseColor(iconColor));
            lastCheckNumValueTextView.SetTextColor(Color.ParseColor(iconColor));
            receivedValueTextView.SetTextColor(Color.ParseColor(iconColor));
            payNowLinkTextView.SetTextColor(Color.ParseColor(textLinkColor));
            txtViewSchedulesLink.SetTextColor(Color.ParseColor(textLinkColor));
            txtRecurringPaymentLink.SetTextColor(Color.ParseColor(textLinkColor));
            // BlendModeColorFilter exists only from API 29. Older devices get the PorterDuff
            // overload with Multiply to colour the indeterminate spinners.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
            {
                billingProgressBar.IndeterminateDrawable.SetColorFilter(new BlendModeColorFilter(Color.ParseColor(iconColor), BlendMode.SrcAtop));
                benefitsProgressBar.IndeterminateDrawable.SetColorFilter(new BlendModeColorFilter(Color.ParseColor(iconColor), BlendMode.SrcAtop));
            }
            else
            {
                billingProgressBar.IndeterminateDrawable.SetColorFilter(Color.ParseColor(iconColor), PorterDuff.Mode.Multiply);
                benefitsProgressBar.IndeterminateDrawable.SetColorFilter(Color.ParseColor(iconColor), PorterDuff.Mode.Multiply);
            }
            //If logo exist in the singleton class show it
            if (Singleton.Instance.PageHeaderLogo != null)
            {
                // A cached logo replaces the toolbar image; with no cached logo the toolbar image
                // is left as it is.
                imgToolbarLogo.SetImageBitmap(Singleton.Instance.PageHeaderLogo);
            }
        }

        /// <summary>
        /// Applies the navigation drawer icon colours after the base post-create step. A failure
        /// there is logged locally and does not stop the page.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            try
            {
                // Its failure is caught separately from OnCreate's, so a drawer colour error
                // cannot undo the page setup.
                SetNavDrawerIconCustomizations();
            }
            catch(Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(this, exc, (int)PageId.Home);
            }
        }
        #endregion

        #region Call To Repository

        /// <summary>
        /// Without network this returns quietly, with no dialog and no page build. On a null
        /// response it shows an error and leaves the sections untouched. On success it copies every
        /// settings flag into Singleton before building the page, because the build and the billing
        /// layout read those flags.
        /// </summary>
        private async void GetSettingsAndInitiatePageLoad(long userID, long participantID, long organizationID, bool isSnapClaimFeatureEnabled)
        {
            // A new progress dialog is created on every call and replaces the field, so any older
            // dialog is no longer reachable from here.
            homeProgressDialog = AndroidUtils.GetProgressBar(this, "Fetching Details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    homeProgressDialog.Show();
                    // The master flag comes from Singleton rather than from the parameters, so
                    // callers cannot override it.
                    var responseDto = await HomeRepository.GetSettingsAsync(userID, participantID, organizationID, isSnapClaimFeatureEnabled, Singleton.Instance.IsMasterTPA);
                    if (responseDto == null)
                    {
                        AndroidUtils.DismissDialog(homeProgressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There was a problem fetching your user account details! Please try again later.");
                        return;
                    }

                    // These assignments must stay ahead of SetPageBasedOnParticipantType. For
                    // example, IsWithdrawalEnabled decides both the withdrawal shortcut and
                    // side-menu item 4. IsAllowAchPayment and UserBankDetails decide the
                    // recurring-payment and pay-now links in SetBillingLayout.
                    Singleton.Instance.IsBankDetailChangeAllowed = responseDto.IsBankDetailChangeAllowed;
                    Singleton.Instance.IsAllowAchPayment = responseDto.IsAllowAchPayment;
                    Singleton.Instance.IsAllowCardPayment = responseDto.IsAllowCardPayment;
                    Singleton.Instance.IsAllowPostGracePBPayment = responseDto.IsAllowPostGracePBPayment;
                    Singleton.Instance.IsLostStolenCardReplacementAllowed = responseDto.IsLostStolenCardReplacementAllowed;
                    Singleton.Instance.IsWithdrawalEnabled = responseDto.IsWithdrawalEnabled;
                    Singleton.Instance.IsAllowParticipantInitiatedContribution = responseDto.IsAllowParticipantInitiatedContribution;
                    Singleton.Instance.UserBankDetails = responseDto.UserBankDetails;
                    Singleton.Instance.IsUnAcknowledgedAlertsPresent = responseDto.IsUnAcknowledgedAlertsPresent;
                    Singleton.Instance.IsAllowOnlineElection = responseDto.IsAllowOnlineElection;
                    Singleton.Instance.IsParticipantNameEditable = responseDto.IsParticipantNameEditable;
                    Singleton.Instance.IsParticipantDemographicsEditable = responseDto.IsParticipantDemographicsEditable;
                    Singleton.Instance.IsAllowOptInTPAInitiatedPBAutoDraft = responseDto.IsAllowOptInTPAInitiatedPBAutoDraft;
                    Singleton.Instance.PBRecurringPaymentScheduleID = responseDto.PBRecurringPaymentScheduleID;
                    Singleton.Instance.CardProgramBlockMessage = responseDto.CardProgramBlockMessage;
                    Singleton.Instance.IsPbAchFeeConfigEnabled = responseDto.IsPbAchFeeConfigEnabled;                
                    Singleton.Instance.IsClaimEntryAllowed = responseDto.IsClaimEntryAllowed;
                    // The blocking dialog closes before the page is built. The billing and benefit
                    // sections then show their own progress bars while they load.
                    AndroidUtils.DismissDialog(homeProgressDialog);
                    SetPageBasedOnParticipantType();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the fetch or the flag copying ends here: it is logged, the dialog
                // is dismissed and a generic message is shown, so the page is not rebuilt.
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)PageId.Home);
                AndroidUtils.DismissDialog(homeProgressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }
        /// <summary>
        /// Decides which sections and shortcuts this participant gets, then starts the summary
        /// loads. The grid adapter is created before either load's continuation can run, which
        /// SetBenefitsLayout relies on when it inserts the store shortcut.
        /// </summary>
        private void SetPageBasedOnParticipantType()
        {
            try
            {
                // Clearing the flag here stops the next OnResume from reloading again until
                // something sets it to true once more.
                isBackFromAlertsPage = false;
                // Also reapplies custom colours, because SetIconBadgesForAlerts ends by calling
                // ApplyPageCustomization when customization is configured.
                SetIconBadgesForAlerts();
                // Without this clear, every reload would append a second copy of each shortcut.
                gridItems.Clear();
                // A type that matches no case changes no section visibility and starts no load,
                // but the grid section is still shown, empty.
                switch (Singleton.Instance.LoginDetails.MobileAppParticpantType)
                {
                    // This participant type gets billing only, with three fixed shortcuts. Alerts
                    // is highlighted when unacknowledged alerts exist.
                    case (int)AppEnums.MobileAppParticpantType.PB:
                        billingSectionLayout.Visibility = ViewStates.Visible;
                        benefitSectionLayout.Visibility = ViewStates.Gone;
                        // Runs synchronously only up to its first await, so the shortcuts below
                        // are added and the adapter is bound before the billing continuation runs.
                        GetBillingSummary(Singleton.Instance.TpaID, Singleton.Instance.LoginDetails.ParticipantID);
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.RecentTransactions, Icon = Resource.Drawable.Two_stocks_graph_icon, Text = "View Recent Transactions", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Alerts, Icon = Resource.Drawable.icon_home_alert, Text = "View My Alerts", IsHighlighted = (Singleton.Instance.IsUnAcknowledgedAlertsPresent) ? true : false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Profile, Icon = Resource.Drawable.icon_user_card, Text = "Update My Profile", IsHighlighted = false });
                        break;
                    // Example: with snap claim on, withdrawal off and contribution on, the grid
                    // holds eight shortcuts in order: Enter A Claim, Make A Deposit, Claims Vault,
                    // Recent Transactions, Expenses By Category, Cards, Alerts, Profile. Side-menu
                    // item 4 is hidden and item 5 is shown.
                    case (int)AppEnums.MobileAppParticpantType.CDH_PB:
                        billingSectionLayout.Visibility = ViewStates.Visible;
                        benefitSectionLayout.Visibility = ViewStates.Visible;
                        if (Singleton.Instance.IsSnapClaimFeatureEnabled)
                        {
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.SnapClaim, Icon = Resource.Drawable.Hand_write_icon, Text = "Enter A Claim", IsHighlighted = false });
                        }
                        if (Singleton.Instance.IsWithdrawalEnabled)
                        {
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Withdrawal, Icon = Resource.Drawable.Cash_in_icon, Text = "Request A Withdrawal", IsHighlighted = false });
                        }
                        if (Singleton.Instance.IsAllowParticipantInitiatedContribution)
                        {
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Deposit, Icon = Resource.Drawable.Cash_out_icon, Text = "Make A Deposit", IsHighlighted = false });
                        }
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.ClaimsVault, Icon = Resource.Drawable.icon_claim_vault, Text = "Claims Vault", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.RecentTransactions, Icon = Resource.Drawable.Two_stocks_graph_icon, Text = "View Recent Transactions", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.ExpenseByCategory, Icon = Resource.Drawable.Three_stocks_chart, Text = "View My Expenses By Category", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Cards, Icon = Resource.Drawable.icon_bank_card, Text = "View My Cards", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Alerts, Icon = Resource.Drawable.icon_home_alert, Text = "View My Alerts", IsHighlighted = (Singleton.Instance.IsUnAcknowledgedAlertsPresent) ? true : false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Profile, Icon = Resource.Drawable.icon_user_card, Text = "Update My Profile", IsHighlighted = false });
                        if (!Singleton.Instance.IsWithdrawalEnabled)
                        {
                            // Menu entries are found by position, so reordering the drawer menu
                            // would toggle the wrong entries. The IsVisible checks only avoid
                            // setting a state that is already in place.
                            var menuItem = navigationView.Menu.GetItem(4); //Side menu item position for Request Withdrawal menu
                            if (menuItem.IsVisible)
                            {
                                menuItem.SetVisible(false);
                            }
                        }
                        else
                        {
                            var menuItem = navigationView.Menu.GetItem(4); //Side menu item position for Request Withdrawal menu
                            if (!menuItem.IsVisible)
                            {
                                menuItem.SetVisible(true);
                            }
                        }
                        if (!Singleton.Instance.IsAllowParticipantInitiatedContribution)
                        {
                            // Position 5 is toggled by the participant-initiated contribution
                            // flag, the same flag that controls the deposit shortcut.
                            var menuItem = navigationView.Menu.GetItem(5);
                            if (menuItem.IsVisible)
                            {
                                menuItem.SetVisible(false);
                            }
                        }
                        else
                        {
                            var menuItem = navigationView.Menu.GetItem(5);
                            if (!menuItem.IsVisible)
                            {
                                menuItem.SetVisible(true);
                            }
                        }
                        // The billing and benefit loads run concurrently and may finish in either
                        // order, because each one only touches its own section.
                        GetBillingSummary(Singleton.Instance.TpaID, Singleton.Instance.LoginDetails.ParticipantID);
                        GetBenefitSummary(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
                        break;
                    // Same shortcut and side-menu rules as the combined type, but the billing
                    // section is hidden and only benefits are loaded.
                    case (int)AppEnums.MobileAppParticpantType.CDH:
                        billingSectionLayout.Visibility = ViewStates.Gone;
                        benefitSectionLayout.Visibility = ViewStates.Visible;
                        if (Singleton.Instance.IsSnapClaimFeatureEnabled)
                        {
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.SnapClaim, Icon = Resource.Drawable.Hand_write_icon, Text = "Enter A Claim", IsHighlighted = false });
                        }
                        if (Singleton.Instance.IsWithdrawalEnabled)
                        { 
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Withdrawal, Icon = Resource.Drawable.Cash_in_icon, Text = "Request A Withdrawal", IsHighlighted = false });
                        }
                        if (Singleton.Instance.IsAllowParticipantInitiatedContribution)
                        {
                            gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Deposit, Icon = Resource.Drawable.Cash_out_icon, Text = "Make A Deposit", IsHighlighted = false });
                        }
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.ClaimsVault, Icon = Resource.Drawable.icon_claim_vault, Text = "Claims Vault", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.RecentTransactions, Icon = Resource.Drawable.Two_stocks_graph_icon, Text = "View Recent Transactions", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.ExpenseByCategory, Icon = Resource.Drawable.Three_stocks_chart, Text = "View My Expenses By Category", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Cards, Icon = Resource.Drawable.icon_bank_card, Text = "View My Cards", IsHighlighted = false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Alerts, Icon = Resource.Drawable.icon_home_alert, Text = "View My Alerts", IsHighlighted = (Singleton.Instance.IsUnAcknowledgedAlertsPresent) ? true : false });
                        gridItems.Add(new IWantToDTO { Item = AppEnums.IWantToItem.Profile, Icon = Resource.Drawable.icon_user_card, Text = "Update My Profile", IsHighlighted = false });
                        if (!Singleton.Instance.IsWithdrawalEnabled)
                        {
                            var menuItem = navigationView.Menu.GetItem(4); //Side menu item position for Request Withdrawal menu
                            if (menuItem.IsVisible)
                            {
                                menuItem.SetVisible(false);
                            }
                        }
                        else
                        {
                            var menuItem = navigationView.Menu.GetItem(4); //Side menu item position for Request Withdrawal menu
                            if (!menuItem.IsVisible)
                            {
                                menuItem.SetVisible(true);
                            }
                        }
                        if (!Singleton.Instance.IsAllowParticipantInitiatedContribution)
                        {
                            var menuItem = navigationView.Menu.GetItem(5);
                            if (menuItem.IsVisible)
                            {
                                menuItem.SetVisible(false);
                            }
                        }
                        else
                        {
                            var menuItem = navigationView.Menu.GetItem(5);
                            if (!menuItem.IsVisible)
                            {
                                menuItem.SetVisible(true);
                            }
                        }
                        GetBenefitSummary(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
                        break;
                }
                // Each rebuild creates a fresh adapter and subscribes the click handler to it
                // alone, so the handler is not subscribed twice on the same adapter.
                iWantToSectionLayout.Visibility = ViewStates.Visible;
                iWantToAdapter = new IWantToAdapter(this, gridItems);
                iWantToAdapter.ItemClick += OnIWantToItemClick;
                iWantTorecyclerView.SetAdapter(iWantToAdapter);
            }
            catch(Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(homePageContext, exc, (int)PageId.Home);
            }
        }

        /// <summary>
        /// The empty override does not call the base, so the device back button never leaves the
        /// home screen.
        /// </summary>
        public override void OnBackPressed()
        {
            //Disables device back press
        }
        /// <summary>
        /// Marks the dashboard entry as selected and refreshes the alert badges on every return to
        /// this screen. It triggers a full reload only when banking details were flagged as changed
        /// or the alerts page set its flag.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            navigationView.Menu.FindItem(Resource.Id.nav_Dashboard).SetChecked(true);
            SetIconBadgesForAlerts();
            // Read through Xamarin.Essentials Preferences, which returns false when the key has
            // never been written.
            bool hasBankingDetailsChangedValue = Preferences.Get("HasBankingDetailsChangedKeyValue", false);
            if (hasBankingDetailsChangedValue || isBackFromAlertsPage)
            {
                // Cleared before the reload starts, so one banking change produces one reload
                // rather than one on every resume.
                Preferences.Set("HasBankingDetailsChangedKeyValue", false);
                GetSettingsAndInitiatePageLoad(Singleton.Instance.LoginDetails.UserID,
                                                 Singleton.Instance.LoginDetails.ParticipantID,
                                                 Singleton.Instance.LoginDetails.OrganizationID,
                                                 Singleton.Instance.IsSnapClaimFeatureEnabled);
            }
        }
        /// <summary>
        /// Switches side-menu item 2 and the toolbar navigation icon between active and normal
        /// alert artwork based on Singleton. With customization configured, it tints them and then
        /// recolours the whole page.
        /// </summary>
        public void SetIconBadgesForAlerts()
        {
            var item = navigationView.Menu.GetItem(2);
            if (Singleton.Instance.IsUnAcknowledgedAlertsPresent)
            {
                item.SetIcon(Resource.Drawable.icon_side_menu_new_alerts);
                toolbar.SetNavigationIcon(Resource.Drawable.icon_home_alert_active_mask);
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    // The active artwork must be a layer list that contains the given layer IDs.
                    // Only the tagged layer is tinted, so the rest of the icon keeps its own
                    // colours.
                    LayerDrawable icon = (LayerDrawable)item.Icon;
                    Drawable drawableItem = icon.FindDrawableByLayerId(Resource.Id.icon_side_menu_custom_color_applied);
                    drawableItem.SetTint(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    item.SetIcon(icon);
                    LayerDrawable toolbarSideMenuIcon = (LayerDrawable)toolbar.NavigationIcon;
                    Drawable drawableSideMenuItem = toolbarSideMenuIcon.FindDrawableByLayerId(Resource.Id.icon_toolbar_active_mask);
                    drawableSideMenuItem.SetTint(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    toolbar.NavigationIcon = toolbarSideMenuIcon;
                }
            }
            else
            {
                item.SetIcon(Resource.Drawable.icon_side_menu_alerts);
                toolbar.SetNavigationIcon(Resource.Drawable.icon_home_alert);
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    // The normal artwork is tinted as a whole, with no layer lookup.
                    item.Icon.SetTint(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    toolbar.NavigationIcon.SetTint(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                }
            }
            // Because this runs on every call, each resume and each page build reapplies the
            // custom colours.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }
        }
        #endregion

        #region Load Page Related Logics
        /// <summary>
        /// Each request code is checked on its own, and non-Ok results are ignored. Coverage
        /// details re-renders the cached summary, a payment re-fetches billing only, and the
        /// recurring-payments code reloads settings and the whole page.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == CoverageDetailsRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // Re-renders from the cached summary without a network call.
                    SetBillingLayout(billingSummaryDto);
                }
            }
            if (requestCode == MakeAPaymentRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // After a successful payment only the billing section is fetched again;
                    // settings and benefits stay as they are.
                    GetBillingSummary(Singleton.Instance.TpaID, Singleton.Instance.LoginDetails.ParticipantID);
                }
            }
            if (requestCode == ViewCoverageElectionRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    GetSettingsAndInitiatePageLoad(Singleton.Instance.LoginDetails.UserID,
                                                 Singleton.Instance.LoginDetails.ParticipantID,
                                                 Singleton.Instance.LoginDetails.OrganizationID,
                                                 Singleton.Instance.IsSnapClaimFeatureEnabled);
                }
            }
        }
        /// <summary>
        /// Shows the billing spinner and hides the content until the summary arrives. If the
        /// repository returns null, nothing is rebound, so the spinner stays visible and the
        /// content stays hidden.
        /// </summary>
        private async void GetBillingSummary(long tpaID, long participantID)
        {
            try
            {
                billingProgressBar.Visibility = ViewStates.Visible;
                billingSectionTextContentLayout.Visibility = ViewStates.Gone;
                billingsRecyclerView.Visibility = ViewStates.Gone;
                // The field is overwritten even when the result is null, and the pay-now click
                // later reads it.
                billingSummaryDto = await HomeRepository.GetPBSummaryAsync(tpaID, participantID);

                if (billingSummaryDto != null)
                {
                    SetBillingLayout(billingSummaryDto);
                }
            }
            catch (Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(homePageContext, exc, (int)PageId.Home);
            }
        }
        /// <summary>
        /// Shows the benefits spinner while loading. A null list leaves the spinner visible and the
        /// list hidden, because only a non-null result is passed on.
        /// </summary>
        private async void GetBenefitSummary(long userID, long participantID)
        {
            try
            {
                benefitsProgressBar.Visibility = ViewStates.Visible;
                benefitsRecyclerView.Visibility = ViewStates.Gone;
                var benefitsList = await HomeRepository.GetBenefitSummaryAsync(userID, participantID);
                if (benefitsList != null)
                {
                    SetBenefitsLayout(benefitsList);
                }
            }
            catch (Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(homePageContext, exc, (int)PageId.Home);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// An empty list shows the no-benefits message. A non-empty list gets a new adapter. If any
        /// plan has store login enabled, the store shortcut is inserted at index 1, which needs a
        /// grid with at least one item and an adapter already bound.
        /// </summary>
        private void SetBenefitsLayout(IList<PlanDTO> benefitsList)
        {
            try
            {
                if (benefitsList.Count > 0)
                {
                    benefitsLayoutManager = new LinearLayoutManager(this);
                    benefitsRecyclerView.SetLayoutManager(benefitsLayoutManager);
                    benefitsListAdapter = new BenefitsListAdapter(benefitsList);
                    benefitsListAdapter.ItemClick += OnBenefitsItemClick;
                    benefitsRecyclerView.SetAdapter(benefitsListAdapter);
                    noBenefitsMessageLayout.Visibility = ViewStates.Gone;
                    benefitsRecyclerView.Visibility = ViewStates.Visible;
                    // True when at least one plan has IsFsaStoreLoginEnabled; the Select does not
                    // change the result.
                    bool IsFsaStoreLoginEnabled = benefitsList.Where(x => x.IsFsaStoreLoginEnabled).Select(x => x).Any();
                    if (IsFsaStoreLoginEnabled)
                    {
                        // Example: a grid starting Enter A Claim, Claims Vault becomes Enter A
                        // Claim, Visit FSA Store, Claims Vault. Only SetPageBasedOnParticipantType
                        // starts a benefits load, and it clears the grid first, so each page build
                        // gets at most one store shortcut.
                        gridItems.Insert(1, new IWantToDTO { Item = AppEnums.IWantToItem.FSAStore, Icon = Resource.Drawable.visit_fsa_store, Text = "Visit FSA Store", IsHighlighted = false });
                        iWantToAdapter.UpdateList(gridItems);
                        // The adapter receives the modified list and redraws every cell, because
                        // the insertion shifts all later positions.
                        iWantToAdapter.NotifyDataSetChanged();
                    }
                }
                else
                {
                    noBenefitsMessageLayout.Visibility = ViewStates.Visible;
                    benefitsRecyclerView.Visibility = ViewStates.Gone;
                }
                // Reached on both branches, so the spinner hides whether or not plans were found,
                // unless an exception came first.
                benefitsProgressBar.Visibility = ViewStates.Gone;
            }
            catch(Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(homePageContext, exc, (int)PageId.Home);
            }
        }
        /// <summary>
        /// Binds the election banner, the summary values, the payment links and the plan list from
        /// one summary. A failure is logged and leaves the section as it was at that point, which
        /// may include a visible spinner.
        /// </summary>
        private void SetBillingLayout(PBSummaryDTO billingSummary)
        {
            try
            {
                // This method only makes the banner visible; nothing here hides it again on a
                // later call.
                if (Singleton.Instance.IsAllowOnlineElection)
                {
                    if (billingSummary.HasCoveragesToElect)
                    {
                        // Characters 0 through 9 of the banner text become the link, since the end
                        // index is exclusive. The resource string must start with the wording
                        // meant to be tapped.
                        String inputString = Resources.GetString(Resource.String.home_coverage_election_banner_note_message);
                        int startPos = 0;
                        int endPos = 10;
                        //part of text you want to bind the clicklistener
                        SpannableString spannableString = new SpannableString(inputString);
                        MyClickableSpan clickableSpan = new MyClickableSpan();
                        // Tapping the linked words opens the first coverage election step. The
                        // span's click only fires because LinkMovementMethod is set on the view
                        // below.
                        clickableSpan.Click += v => StartActivity(new Intent(this, typeof(CoverageElectionStep1Activity)));
                        //pass your text coordinates here
                        spannableString.SetSpan(clickableSpan, startPos, endPos, SpanTypes.ExclusiveExclusive);
                        spannableString.SetSpan(new UnderlineSpan(), startPos, endPos, 0);
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)  //custom color implementation
                        {
                            spannableString.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), startPos, endPos, SpanTypes.ExclusiveExclusive);
                        }
                        else
                        {
                            spannableString.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.link_text_color))), startPos, endPos, SpanTypes.ExclusiveExclusive);
                        }
                        spannableString.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), startPos, endPos, SpanTypes.InclusiveInclusive);
                        electCoverageBannerNoteText.TextFormatted = spannableString;
                        // Without this movement method the TextView would not deliver touches to
                        // the clickable span.
                        electCoverageBannerNoteText.MovementMethod = new LinkMovementMethod();
                        electCoverageBannerLayout.Visibility = ViewStates.Visible;
                    }
                }

                //Binding billing summary section
                var balanceDue = billingSummary.TotalBalanceDue;
                // Picks the first bank detail marked default, or null if none is. The list itself
                // must be non-null, because Where on a null list throws.
                var myUserBankDetail = Singleton.Instance.UserBankDetails.Where(x => x.IsDefault).FirstOrDefault();
                // Invisible rather than Gone, so the link row keeps its space while the links are
                // hidden.
                if (balanceDue == 0 && billingSummary.PBPlans.Count == 0)
                {
                    txtViewSchedulesLink.Visibility = ViewStates.Invisible;
                    txtRecurringPaymentLink.Visibility = ViewStates.Invisible;
                }
                else
                {
                    txtViewSchedulesLink.Visibility = ViewStates.Visible;
                    txtRecurringPaymentLink.Visibility = ViewStates.Visible;
                }
                // && binds tighter than ||, so this reads as (default detail opted into
                // auto-draft) or (ACH not allowed). Example: ACH allowed, no default detail,
                // balance 0 and schedule ID 12 fall through to the third branch and the link
                // becomes visible. This overrides the visibility set just above.
                if (myUserBankDetail != null && myUserBankDetail.IsOptInTPAInitiatedPBAutoDraft || !Singleton.Instance.IsAllowAchPayment)
                {
                    txtRecurringPaymentLink.Visibility = ViewStates.Invisible;
                }
                else if (balanceDue > 0)
                {
                    txtRecurringPaymentLink.Visibility = ViewStates.Visible;
                }
                else if (Singleton.Instance.PBRecurringPaymentScheduleID > 0)
                {
                    txtRecurringPaymentLink.Visibility = ViewStates.Visible;
                }
                else
                {
                    txtRecurringPaymentLink.Visibility = ViewStates.Invisible;
                }

                // The empty check below reads these view texts, so the values must be written
                // before it runs.
                totalAmtDueValueTextView.Text = AppUtils.ConvertToCurrency(balanceDue);
                asOnDateValueTextView.Text = AppUtils.ConvertDateTimeToString(billingSummary.TotalBalanceDueDate);
                lastPaymentReceivedValueTextView.Text = AppUtils.ConvertToCurrency(billingSummary.LastPaymentAmount);
                lastCheckNumValueTextView.Text = billingSummary.LastPaymentCheckNumber;
                receivedValueTextView.Text = AppUtils.ConvertDateTimeToString(billingSummary.LastPaymentRecievedDate);

                // Treats billing as empty when nothing is owed, no dates or check number are
                // shown, no payment was received and there are no plans. The combined type then
                // drops the whole section. Other types keep the section header and hide only its
                // text block.
                if (balanceDue <= 0 && string.IsNullOrEmpty(asOnDateValueTextView.Text)
                                    && billingSummary.LastPaymentAmount <= 0 && string.IsNullOrEmpty(lastCheckNumValueTextView.Text)
                                    && string.IsNullOrEmpty(receivedValueTextView.Text) && billingSummary.PBPlans.Count == 0)
                {
                    if (Singleton.Instance.LoginDetails.MobileAppParticpantType == (int)AppEnums.MobileAppParticpantType.CDH_PB)
                    {
                        billingSectionLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        billingSectionLayout.Visibility = ViewStates.Visible;
                        billingSectionTextContentLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    billingSectionLayout.Visibility = ViewStates.Visible;
                    billingSectionTextContentLayout.Visibility = ViewStates.Visible;
                }
                // Pay-now is changed only when at least one payment method is allowed. Otherwise
                // it keeps its earlier visibility, which is Gone from OnCreate unless a previous
                // call showed it.
                if (Singleton.Instance.IsAllowAchPayment || Singleton.Instance.IsAllowCardPayment)
                {
                    // Example: a balance of 25.00 shows the link; a balance of 0 or a credit hides
                    // it.
                    payNowLinkTextView.Visibility = balanceDue > 0 ? ViewStates.Visible : ViewStates.Gone;
                }

                // A new adapter is created on every call, with the click handler attached to that
                // new adapter.
                if (billingSummary.PBPlans.Count > 0)
                {
                    billingLayoutManager = new LinearLayoutManager(this);
                    billingsRecyclerView.SetLayoutManager(billingLayoutManager);
                    pbListAdapter = new PBPlansListAdapter(billingSummary.PBPlans, this);
                    pbListAdapter.ItemClick += OnBillingItemClick;
                    billingsRecyclerView.SetAdapter(pbListAdapter);
                    billingsRecyclerView.Visibility = ViewStates.Visible;
                    noCoveragesMessageLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    billingsRecyclerView.Visibility = ViewStates.Gone;
                    noCoveragesMessageLayout.Visibility = ViewStates.Visible;
                }
                // Hidden only when binding reaches the end without an exception.
                billingProgressBar.Visibility = ViewStates.Gone;
            }
            catch(Exception exc)
            {
                Android.Util.Log.Error(Tag, exc.Message);
                AndroidUtils.LogLocalException(homePageContext, exc, (int)PageId.Home);
            }
        }

        /// <summary>
        /// Reads the cached summary, which is non-null while the link is visible, because only a
        /// non-null summary is bound. Coverage graced out with a balance blocks payment unless
        /// post-grace payment is allowed. Otherwise the payment screen opens for a result, with the
        /// balance passed as a string.
        /// </summary>
        private void payNowLinkClicked(object sender, EventArgs e)
        {
            var balanceDue = billingSummaryDto.TotalBalanceDue;
            if (billingSummaryDto.HasGracedOutCoverageWithBalanceDue && !Singleton.Instance.IsAllowPostGracePBPayment)
            {
                AndroidUtils.DisplayDialog(this,Resources.GetString(Resource.String.alert), Resources.GetString(Resource.String.post_grace_period_payment_restriction));
                return;
            }
            var intntMakeAPymt = new Intent(this, typeof(MakeAPaymentActivity));
            intntMakeAPymt.PutExtra("TotalAmountDueKey", balanceDue.ToString());
            // An Ok result from the payment screen re-fetches the billing summary through
            // OnActivityResult.
            StartActivityForResult(intntMakeAPymt, MakeAPaymentRequestCode);
        }

        /// <summary>
        /// Opens coverage details for the tapped plan's ID, without requesting a result.
        /// </summary>
        private void OnBillingItemClick(object sender, PBPlanDTO item)
        {
            var intnt = new Intent(this, typeof(CoverageDetailsActivity));
            intnt.PutExtra("CoveragePlanIDKey", item.PlanID);
            StartActivity(intnt);
        }
        /// <summary>
        /// Opens account details for the benefit plan whose ID the adapter reports.
        /// </summary>
        private void OnBenefitsItemClick(object sender, long planId)
        {
            var intnt = new Intent(this, typeof(AccountDetailsActivity));
            intnt.PutExtra("SelectedBenefitPlanId", planId);
            StartActivity(intnt);
        }

        /// <summary>
        /// Maps each shortcut's enum value to its screen. The store shortcut asks for consent first
        /// unless Singleton records that it was already accepted.
        /// </summary>
        private void OnIWantToItemClick(object sender, IWantToDTO item)
        {
            if (item.Item == AppEnums.IWantToItem.RecentTransactions)
            {
                var intent = new Intent(this, typeof(TransactionsActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.Alerts)
            {
                var intent = new Intent(this, typeof(AlertsActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.Profile)
            {
                var intent = new Intent(this, typeof(ProfileActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.SnapClaim)
            {
                var intent = new Intent(this, typeof(SnapclaimActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.Withdrawal)
            {
                var intent = new Intent(this, typeof(WithdrawalActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.Deposit)
            {
                var intent = new Intent(this, typeof(MakeADepositActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.Cards)
            {
                var intent = new Intent(this, typeof(CardActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.ExpenseByCategory)
            {
                var intent = new Intent(this, typeof(ExpenseBreakdownActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.ClaimsVault)
            {
                var intent = new Intent(this, typeof(ClaimsVaultActivity));
                StartActivity(intent);
            }
            else if (item.Item == AppEnums.IWantToItem.FSAStore)
            {
                if (Singleton.Instance.IsFsaStoreUserConsentAccepted)
                {
                    RedirectToFsaStore();
                }
                else
                {
                    showConsentRequestDialog();
                }
            }
        }

        /// <summary>
        /// Builds the consent dialog with null button handlers, then attaches click handlers after
        /// Show. GetButton returns the buttons only once the dialog is shown, and handlers attached
        /// directly to the buttons bypass auto-dismiss, so each handler dismisses the dialog
        /// itself.
        /// </summary>
        private void showConsentRequestDialog()
        {
            var builder = new AlertDialog.Builder(this, Resource.Style.AnimFadeInFsaStoreConsentDialog);
            builder.SetTitle("Alert");
            builder.SetMessage(Resources.GetString(Resource.String.fsa_store_consent_request_message));
            builder.SetPositiveButton("Continue", (EventHandler<DialogClickEventArgs>)null);
            builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
            var dialog = builder.Create();
            // Consent can only be given or refused through the buttons, not by tapping outside the
            // dialog.
            dialog.SetCanceledOnTouchOutside(false);
            // The dialog is not shown while the activity is finishing, when there is no live
            // window to attach it to.
            if (this.IsFinishing)
            {
                return;
            }
            dialog.Show();
            var positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
            positiveButton.Click += ((object sender, EventArgs args) =>
            {
                // The save is async void, so the dialog closes at once while the save, and any
                // redirect, continue in the background with their own progress dialog.
                SaveConsentAsync(Singleton.Instance.LoginDetails.LoginName);
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            });
            var negativeButton = dialog.GetButton((int)DialogButtonType.Negative);
            negativeButton.Click += ((object sender, EventArgs args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            });
        }

        /// <summary>
        /// Without network this does nothing. A false result shows an error and stops. A true
        /// result moves straight on to the store redirect.
        /// </summary>
        private async void SaveConsentAsync(string loginName)
        {
            homeProgressDialog = AndroidUtils.GetProgressBar(this, "Saving your consent..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    homeProgressDialog.Show();
                    var isConsentSaved = await ProfileRepository.SaveFsaStoreUserConsentAsync(loginName);
                    if (!isConsentSaved)
                    {
                        AndroidUtils.DismissDialog(homeProgressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), $"There was a problem saving your information. Please try again later.");
                        return;
                    }
                    AndroidUtils.DismissDialog(homeProgressDialog);
                    RedirectToFsaStore();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)PageId.Home);
                AndroidUtils.DismissDialog(homeProgressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Fetches an encrypted single-sign-on URL for the current TPA and login, decrypts it, and
        /// opens it in a Chrome custom tab. Any failure, including a TpaGuid with no value, is
        /// caught and reported with the generic message.
        /// </summary>
        private async void RedirectToFsaStore()
        {
            homeProgressDialog = AndroidUtils.GetProgressBar(this, "Redirecting to FSA Store...");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    homeProgressDialog.Show();
                    //Calling the sso login api
                    var encryptedUrl = await AccountRepository.GetFsaStoreSsoUrlAsync(Singleton.Instance.TpaGuid.Value, Singleton.Instance.LoginDetails.LoginName);
                    if (encryptedUrl == null)
                    {
                        AndroidUtils.DismissDialog(homeProgressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There was a problem while redirecting to FSA Store. Please try again later.");
                        return;
                    }
                    // The decryption key is read from SecureStorage at call time rather than held
                    // in memory.
                    var decryptedUrlValue = DataEncryptor.DecryptText(encryptedUrl, await SecureStorage.GetAsync("XESS_Droid_Key_1qaz!QAZ"));
                    // The server returns this text instead of a URL when the login has no email
                    // address, so it is checked before any launch.
                    if (decryptedUrlValue.Equals("Email Address Required"))
                    {
                        AndroidUtils.DismissDialog(homeProgressDialog);
                        AndroidUtils.DisplayDialog(this, "Alert", "To sign in to FSAStore, you must provide an email address. Please update your email address.");
                        return;
                    }
                    // The progress dialog closes before the tab opens, so the home screen is not
                    // left blocked when the user returns.
                    AndroidUtils.DismissDialog(homeProgressDialog);
                    //Code for In-App-Tab chrome browser customization
                    var customTabsIntentBuilder = new CustomTabsIntent.Builder();
                    CustomTabColorSchemeParams toolbarParams;
                    // The toolbar uses the login's icon colour when customization is configured,
                    // and the app's default toolbar colour otherwise.
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)  //custom color implementation
                    {
                        toolbarParams = new CustomTabColorSchemeParams.Builder()
                        .SetToolbarColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor))
                        .Build();
                    }
                    else
                    {
                        toolbarParams = new CustomTabColorSchemeParams.Builder()
                        .SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.blueToolbarColor))
                        .Build();
                    }
                    customTabsIntentBuilder.SetDefaultColorSchemeParams(toolbarParams);
                    customTabsIntentBuilder.SetStartAnimations(this, Resource.Animation.slide_right_enter, Resource.Animation.slide_left_exit);
                    customTabsIntentBuilder.SetExitAnimations(this, Resource.Animation.slide_right_exit, Resource.Animation.slide_left_enter);
                    // Turns off the tab's share action.
                    customTabsIntentBuilder.SetShareState(CustomTabsIntent.ShareStateOff);
                    var customTabsIntent = customTabsIntentBuilder.Build();
                    // Pinning the intent to Chrome means a device without Chrome cannot open the
                    // tab. The launch then throws ActivityNotFoundException, which lands in the
                    // catch below with the generic message.
                    customTabsIntent.Intent.SetPackage("com.android.chrome");
                    customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(decryptedUrlValue));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)PageId.Home);
                AndroidUtils.DismissDialog(homeProgressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }
        #endregion

        /// <summary>
        /// Lets a spannable link call a C# delegate. If no handler is attached, a tap does nothing.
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
