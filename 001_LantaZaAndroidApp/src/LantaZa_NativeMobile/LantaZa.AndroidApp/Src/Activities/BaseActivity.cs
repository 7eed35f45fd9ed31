/*
 * Provides the shared shell for screens that show a navigation drawer and toolbar, and it logs the
 * user out after a period of inactivity. OnCreate builds the drawer, hides menu entries by
 * participant type and feature flags, and sets the alerts badge. Menu items are found by position,
 * so the item order in the layout is part of the contract. A drawer selection starts the matching
 * activity. The logout entry and the idle timer both end at LoginActivity, after an audit call and
 * an upload of stored exception logs. The idle timer is the shared AndroidConstants.TimerInstance:
 * OnResume, OnUserInteraction and OnPause restart it, and OnTimedEvent either sends the user to
 * login at once or, if the app was paused, leaves an IsTimerExpired preference for the next
 * OnResume.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// The theme has no action bar because OnCreate installs the layout's toolbar as the support
    /// action bar.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBarCustom", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]

    public class BaseActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        #region Variables
        /// <summary>
        /// Public so that subclasses can reach the drawer, menu, toggle and content frame after
        /// base.OnCreate has filled them in.
        /// </summary>
        public DrawerLayout drawer;
        public NavigationView navigationView;
        /// <summary>
        /// Static, like menuItemAlerts and imgToolbarLogo, so every BaseActivity instance shares
        /// one reference. Each OnCreate overwrites it with the newest activity's views, and static
        /// callers of the alert badge or logo then affect that activity.
        /// </summary>
        public static AndroidX.AppCompat.Widget.Toolbar toolbar;
        public static IMenuItem menuItemAlerts;
        public ActionBarDrawerToggle toggle;
        public FrameLayout view_stub;

        /// <summary>
        /// Resolved from the container on every access rather than cached in a field.
        /// </summary>
        ILoginRepository LoginRepository => IocRegistration.Instance.GetInstance<ILoginRepository>();

        /// <summary>
        /// Static and shared by all instances. It is true while the app is paused (set through
        /// StartTimer(true) in OnPause) and stops OnUserInteraction from restarting the timer.
        /// OnResume clears it, and so does an expiry that happens while paused.
        /// </summary>
        private static bool isHomeButtonPressed = false;
        /// <summary>
        /// Counts down once per timer elapse, and the session ends when it reaches 0. With the
        /// value 1 and the interval below, a single elapse of 600000 ms (10 minutes) ends it.
        /// </summary>
        private int timerCounter = 1;
        /// <summary>
        /// Timer interval in milliseconds; 600000 ms is 10 minutes. ResetTimer applies it and
        /// OnResume restores it.
        /// </summary>
        private double timeInterval = 600000;

        /// <summary>
        /// Kept so that OnDestroy can unregister the same instance that OnCreate registered.
        /// </summary>
        ScreenReceiver screenreceiver;
        public static ImageView imgToolbarLogo;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_base);
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // The toolbar must be the support action bar before the ActionBarDrawerToggle below is
            // attached to it.
            SetSupportActionBar(toolbar);

            #region Set toolbar and drawer toggle
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // The toggle draws the hamburger icon and opens or closes the drawer. Adding it as a
            // drawer listener keeps the icon state in step with swipes.
            toggle = new ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);

            navigationView = drawer.FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.SetNavigationItemSelectedListener(this);

            imgToolbarLogo = FindViewById<ImageView>(Resource.Id.imgToolbarLogo);
            // Clearing the tint list lets each menu icon keep its own colours. Without it
            // NavigationView would recolour every icon uniformly, and the red alert layer would
            // lose its colour.
            navigationView.ItemIconTintList = null;

            // The alerts entry is taken by position (index 2). Both SetRedDotForAlertsItem and
            // SetNavDrawerIconCustomizations depend on this reference.
            menuItemAlerts = navigationView.Menu.GetItem(2);
            // Runs after navigationView is assigned, because it indexes into the drawer menu.
            SetNavDrawerItemsBasedOnParticipantType();
            SetRedDotForAlertsItem();

            // Cleared on every creation; OnTimedEvent sets it to true when the idle timer expires.
            Preferences.Set("IsIntract", false);
            screenreceiver = new ScreenReceiver();
            IntentFilter filter = new IntentFilter();
            filter.AddAction("android.intent.action.SCREEN_ON");
            filter.AddAction("android.intent.action.SCREEN_OFF");
            // The receiver gets screen on/off broadcasts for as long as this activity lives, and
            // OnDestroy unregisters it.
            RegisterReceiver(screenreceiver, filter);
            #endregion

        }

        /// <summary>
        /// Hides drawer entries by fixed menu position. It only ever hides items and never shows
        /// them, so an entry hidden by one rule stays hidden even if a later rule would allow it.
        /// Any exception is logged to logcat and swallowed, and the checks after the failing point
        /// are then skipped.
        /// </summary>
        public void SetNavDrawerItemsBasedOnParticipantType()
        {
            try
            {
                // Participant type 2 hides positions 3, 4, 5, 6 and 7. The IsVisible checks only
                // avoid redundant calls; the result is the same without them.
                if (Singleton.Instance.LoginDetails.MobileAppParticpantType == 2)//Employee
                {
                    global::Android.Views.IMenuItem itemDependents = navigationView.Menu.GetItem(3);
                    itemDependents.SetVisible(false);
                    global::Android.Views.IMenuItem itemMakeADeposit = navigationView.Menu.GetItem(7);
                    itemMakeADeposit.SetVisible(false);
                    global::Android.Views.IMenuItem itemWithdrawal = navigationView.Menu.GetItem(4);
                    if (itemWithdrawal.IsVisible)
                    {
                        itemWithdrawal.SetVisible(false);
                    }

                    global::Android.Views.IMenuItem itemViewContributions = navigationView.Menu.GetItem(5);
                    if (itemViewContributions.IsVisible)
                    {
                        itemViewContributions.SetVisible(false);
                    }
                    global::Android.Views.IMenuItem itemSubmitContribution = navigationView.Menu.GetItem(6);
                    if (itemSubmitContribution.IsVisible)
                    {
                        itemSubmitContribution.SetVisible(false);
                    }

                }
                // Each feature flag that is off hides one position: snap claim hides 3, withdrawal
                // hides 4, and participant-initiated contribution hides 5. These can overlap with
                // the participant-type rule above.
                if (!Singleton.Instance.IsSnapClaimFeatureEnabled)
                {
                    global::Android.Views.IMenuItem itemSnapClaim = navigationView.Menu.GetItem(3);
                    if (itemSnapClaim.IsVisible)
                    {
                        itemSnapClaim.SetVisible(false);
                    }
                }
                if (!Singleton.Instance.IsWithdrawalEnabled)
                {
                    global::Android.Views.IMenuItem itemWithdrawal = navigationView.Menu.GetItem(4);
                    if (itemWithdrawal.IsVisible)
                    {
                        itemWithdrawal.SetVisible(false);
                    }
                }
                if (!Singleton.Instance.IsAllowParticipantInitiatedContribution)
                {
                    global::Android.Views.IMenuItem itemViewContributions = navigationView.Menu.GetItem(5);
                    if (itemViewContributions.IsVisible)
                    {
                        itemViewContributions.SetVisible(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the tag "BaseActivity" with only the message, not the stack trace.
                global::Android.Util.Log.Error("BaseActivity", ex.Message);
            }
        }

        /// <summary>
        /// Applies the login's IconColor to the drawer header gradient, the toolbar logo, menu
        /// icons and menu titles, but only when MobileCustomizableElementID is above 0.
        /// navigationView must already be set by OnCreate. Color.ParseColor throws on a string it
        /// can't read, and this method has no catch, so a bad IconColor stops it partway through.
        /// </summary>
        public void SetNavDrawerIconCustomizations()
        {
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // A two-stop gradient that runs from the fixed dark colour to the tenant's
                // IconColor.
                int[] titleGradientColors = new int[] {
                                Android.Graphics.Color.ParseColor("#111111"),
                                Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor),
                    };

                // Assumes the first header view's background is a layer list that contains a
                // GradientDrawable with the id bg_header_sideNav; any other drawable type makes
                // the cast throw.
                LayerDrawable navbarTitleCustomBackgroundBase = (LayerDrawable)navigationView.GetHeaderView(0).Background;
                GradientDrawable gradientDrawable = (GradientDrawable)navbarTitleCustomBackgroundBase.FindDrawableByLayerId(Resource.Id.bg_header_sideNav);
                gradientDrawable.SetColors(titleGradientColors);
                // Assigns the background back after the gradient layer changes, so the header uses
                // the updated drawable.
                navigationView.GetHeaderView(0).Background = navbarTitleCustomBackgroundBase;

                // Without a stored logo bitmap, the toolbar keeps whatever image the layout gave
                // it.
                if (Singleton.Instance.PageHeaderLogo != null)
                    imgToolbarLogo.SetImageBitmap(Singleton.Instance.PageHeaderLogo);

                global::Android.Views.IMenuItem itemDashboard = navigationView.Menu.GetItem(0);
                global::Android.Views.IMenuItem itemPlanMembers = navigationView.Menu.GetItem(1);
                global::Android.Views.IMenuItem itemDependents = navigationView.Menu.GetItem(3);
                global::Android.Views.IMenuItem itemWithdrawal = navigationView.Menu.GetItem(4);
                global::Android.Views.IMenuItem itemViewContributions = navigationView.Menu.GetItem(5);
                global::Android.Views.IMenuItem itemSubmitContribution = navigationView.Menu.GetItem(6);
                global::Android.Views.IMenuItem itemMakeADeposit = navigationView.Menu.GetItem(7);
                global::Android.Views.IMenuItem itemProfile = navigationView.Menu.GetItem(8);
                global::Android.Views.IMenuItem itemHelpContact = navigationView.Menu.GetItem(9);
                global::Android.Views.IMenuItem itemInformationalVideos = navigationView.Menu.GetItem(10);
                global::Android.Views.IMenuItem itemPrivacyPolicy = navigationView.Menu.GetItem(11);
                global::Android.Views.IMenuItem itemLogout = navigationView.Menu.GetItem(12);

                // Positions 0, 1 and 3 to 12 are tinted; position 2 (alerts) is left to
                // SetRedDotForAlertsItem, which swaps that icon. Thirteen menu items are assumed,
                // and a shorter menu makes GetItem throw.
                itemDashboard.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemPlanMembers.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemDependents.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemWithdrawal.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemViewContributions.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemSubmitContribution.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemMakeADeposit.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemProfile.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemHelpContact.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemInformationalVideos.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemPrivacyPolicy.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                itemLogout.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));

                var spannableStringDashboard = new SpannableString(itemDashboard.TitleFormatted);
                spannableStringDashboard.SetSpan(new ForegroundColorSpan (Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringDashboard.Length(), SpanTypes.ExclusiveExclusive);
                itemDashboard.SetTitle(spannableStringDashboard);

                var spannableStringPlanMembers = new SpannableString(itemPlanMembers.TitleFormatted);
                spannableStringPlanMembers.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringPlanMembers.Length(), SpanTypes.ExclusiveExclusive);
                itemPlanMembers.SetTitle(spannableStringPlanMembers);

                // The alerts title is recoloured here even though its icon is not, so it matches
                // the other entries.
                var spannableStringAlerts = new SpannableString(menuItemAlerts.TitleFormatted);
                spannableStringAlerts.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringAlerts.Length(), SpanTypes.ExclusiveExclusive);
                menuItemAlerts.SetTitle(spannableStringAlerts);

                var spannableStringDependents = new SpannableString(itemDependents.TitleFormatted);
                spannableStringDependents.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringDependents.Length(), SpanTypes.ExclusiveExclusive);
                itemDependents.SetTitle(spannableStringDependents);

                var spannableStringWithdrawal = new SpannableString(itemWithdrawal.TitleFormatted);
                spannableStringWithdrawal.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringWithdrawal.Length(), SpanTypes.ExclusiveExclusive);
                itemWithdrawal.SetTitle(spannableStringWithdrawal);

                var spannableStringViewContributions = new SpannableString(itemViewContributions.TitleFormatted);
                spannableStringViewContributions.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringViewContributions.Length(), SpanTypes.ExclusiveExclusive);
                itemViewContributions.SetTitle(spannableStringViewContributions);

                var spannableStringSubmitContribution = new SpannableString(itemSubmitContribution.TitleFormatted);
                spannableStringSubmitContribution.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringSubmitContribution.Length(), SpanTypes.ExclusiveExclusive);
                itemSubmitContribution.SetTitle(spannableStringSubmitContribution);

                var spannableStringMakeADeposit = new SpannableString(itemMakeADeposit.TitleFormatted);
                spannableStringMakeADeposit.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringMakeADeposit.Length(), SpanTypes.ExclusiveExclusive);
                itemMakeADeposit.SetTitle(spannableStringMakeADeposit);

                var spannableStringProfile = new SpannableString(itemProfile.TitleFormatted);
                spannableStringProfile.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringProfile.Length(), SpanTypes.ExclusiveExclusive);
                itemProfile.SetTitle(spannableStringProfile);

                var spannableStringHelpContact = new SpannableString(itemHelpContact.TitleFormatted);
                spannableStringHelpContact.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringHelpContact.Length(), SpanTypes.ExclusiveExclusive);
                itemHelpContact.SetTitle(spannableStringHelpContact);

                var spannableStringInformationalVideos = new SpannableString(itemInformationalVideos.TitleFormatted);
                spannableStringInformationalVideos.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringInformationalVideos.Length(), SpanTypes.ExclusiveExclusive);
                itemInformationalVideos.SetTitle(spannableStringInformationalVideos);

                var spannableStringPrivacyPolicy = new SpannableString(itemPrivacyPolicy.TitleFormatted);
                spannableStringPrivacyPolicy.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringPrivacyPolicy.Length(), SpanTypes.ExclusiveExclusive);
                itemPrivacyPolicy.SetTitle(spannableStringPrivacyPolicy);

                var spannableStringLogout = new SpannableString(itemLogout.TitleFormatted);
                spannableStringLogout.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)), 0, spannableStringLogout.Length(), SpanTypes.ExclusiveExclusive);
                itemLogout.SetTitle(spannableStringLogout);
            }
        }

        /// <summary>
        /// Shows or clears the unread-alerts indicator on both the drawer's alerts entry and the
        /// toolbar hamburger icon. When customisation is on, it colours the indicator with
        /// IconColor. It works on the static menuItemAlerts and toolbar, so it acts on the most
        /// recently created BaseActivity's views.
        /// </summary>
        public void SetRedDotForAlertsItem()
        {
            if (Singleton.Instance.IsUnAcknowledgedAlertsPresent)
            {
                // SetIcon with a resource id replaces any tint applied earlier, so the customised
                // branch below has to tint again after every swap.
                menuItemAlerts.SetIcon(Resource.Drawable.conversation_menu_alert_red);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_hamburger_menu_alert);

                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    // Only the layer with the id ic_alert_red is tinted, so the rest of the icon
                    // keeps its drawn colours. The cast requires these drawables to be layer
                    // lists.
                    LayerDrawable layerDrawableNav = (LayerDrawable)menuItemAlerts.Icon;
                    Drawable redDrawableNav = layerDrawableNav.FindDrawableByLayerId(Resource.Id.ic_alert_red);
                    redDrawableNav.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    menuItemAlerts.SetIcon(layerDrawableNav);

                    LayerDrawable layerDrawableToolbar = (LayerDrawable)toolbar.NavigationIcon;
                    Drawable redDrawableToolbar = layerDrawableToolbar.FindDrawableByLayerId(Resource.Id.ic_hamburger_alert_red);
                    redDrawableToolbar.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    toolbar.NavigationIcon = layerDrawableToolbar;
                }
            }
            else
            {
                // With no unread alerts, the whole plain icon is tinted instead of a single layer.
                menuItemAlerts.SetIcon(Resource.Drawable.conversation_menu);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_hamburger_menu);

                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    menuItemAlerts.Icon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    toolbar.NavigationIcon.SetTint(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                }
            }
        }

        /// <summary>
        /// SyncState after restoration makes the hamburger icon match whether the drawer came back
        /// open or closed.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            toggle.SyncState();
        }

        /// <summary>
        /// Checks first whether the idle timer expired while the app was in the background, and if
        /// so ends the session. Otherwise it marks the app as in the foreground and restarts a full
        /// 10-minute countdown.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // OnTimedEvent sets this flag only when the timer expired while paused, so the user is
            // sent to login on their return instead of while the app was hidden.
            if (Preferences.Get("IsTimerExpired", false))
            {
                Preferences.Set("IsTimerExpired", false);
                if (AndroidConstants.TimerInstance != null)
                {
                    AndroidConstants.TimerInstance.Enabled = false;
                    AndroidConstants.TimerInstance.Stop();
                }
                CallLoginActivity();
            }
            else
            {
                // Resets the countdown state, because an expiry leaves timerCounter at 0 and a
                // further elapse would take it below 0 without ever matching the check in
                // OnTimedEvent.
                timerCounter = 1;
                timeInterval = 600000;
                Preferences.Set("Screen_On_Off", false);
                StartTimer(false);
            }
        }
        /// <summary>
        /// Forwards configuration changes so the toggle can refresh its icon.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            toggle.OnConfigurationChanged(newConfig);
        }
        /// <summary>
        /// Back closes an open drawer first, and leaves the screen only when the drawer is already
        /// closed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (drawer.IsDrawerOpen(GravityCompat.Start))
            {
                drawer.CloseDrawer(GravityCompat.Start);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Maps a drawer item id to the activity it starts. Tapping the item that is already
        /// checked (the current screen) only closes the drawer. Returning false there leaves it
        /// without the selected look; other items return true to show as selected.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;
            if (item.IsChecked)
            {
                drawer.CloseDrawer(GravityCompat.Start);
                return false;
            }
            Intent intent;
            if (itemId == Resource.Id.nav_Dashboard)
            {
                intent = new Intent(this, typeof(HomeActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_HistoricalTransactions) //nav_HistoricalTransactions
            {
                intent = new Intent(this, typeof(TransactionsActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_Alerts) //nav_Alerts
            {
                intent = new Intent(this, typeof(AlertsActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_SnapClaim) //nav_SnapClaim
            {
                intent = new Intent(this, typeof(SnapclaimActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_Withdrawal) //nav_Withdrawal
            {
                intent = new Intent(this, typeof(WithdrawalActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_MakeDeposit) //nav_MakeDeposit
            {
                intent = new Intent(this, typeof(MakeADepositActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_ClaimVault) //nav_ClaimVault
            {
                intent = new Intent(this, typeof(ClaimsVaultActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_cardning) //nav_cardning
            {
                intent = new Intent(this, typeof(CardActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_Profile) //nav_Profile
            {
                intent = new Intent(this, typeof(ProfileActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_HelpContact) //nav_HelpContact
            {
                intent = new Intent(this, typeof(ContactActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_Informational_Videos) //nav_Informational_Videos
            {
                intent = new Intent(this, typeof(InformationalVideosActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_PrivacyPolicy) //nav_PrivacyPolicy
            {
                intent = new Intent(this, typeof(PrivacyPolicyActivity));
                StartActivity(intent);
            }
            else if (itemId == Resource.Id.nav_Logout) //nav_Logout
            {
                try
                {
                    // The user id is read before LoginDetails is set to null below, so this call
                    // has to stay first.
                    SaveUsageAuditDetails(Singleton.Instance.LoginDetails.UserID, false);
                    SyncExceptionLogs();
                }
                catch (Exception ex)
                {
                    InsertExceptionAfterSessionOut(ex);
                }
                // Clears the cached branding and login so that the next sign-in starts without
                // them. MobileCustomizableElementID is set to 0 on the shared LoginDetails object
                // before the Singleton reference is dropped.
                Singleton.Instance.PageHeaderLogo = null;
                Singleton.Instance.PBRecurringPaymentScheduleID = null;
                Singleton.Instance.LoginDetails.MobileCustomizableElementID = 0;
                Singleton.Instance.LoginDetails = null;
                intent = new Intent(this, typeof(LoginActivity));
                // ClearTop, ClearTask and NewTask together start LoginActivity in a task with
                // nothing left behind it, so Back can't return to an authenticated screen.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.NewTask);
                LoginRepository.Logout();
                StartActivity(intent);
                // FinishAffinity also finishes this activity and the others in its affinity, after
                // the login screen has been started.
                FinishAffinity();
            }
            // Every branch except the already-checked item ends here, including Logout, which has
            // just finished the activity.
            drawer.CloseDrawer(GravityCompat.Start);
            return true;

        }

        /// <summary>
        /// Going to the background sets Screen_On_Off to true and restarts the timer with the
        /// paused flag. On expiry OnTimedEvent then defers the logout to the next OnResume instead
        /// of opening login.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Preferences.Set("Screen_On_Off", true);
            StartTimer(true);
        }
        /// <summary>
        /// Detaches this instance's handler from the shared timer so a later elapse doesn't call
        /// into a destroyed activity. The screen receiver is unregistered for the same reason.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The -= works because a new delegate with the same target and method equals the one
            // ResetTimer added.
            if (AndroidConstants.TimerInstance != null)
                AndroidConstants.TimerInstance.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
            if (screenreceiver != null)
                UnregisterReceiver(screenreceiver);
        }
        /// <summary>
        /// Any touch or key on the screen restarts the 10-minute countdown. This is skipped while
        /// isHomeButtonPressed is true, so a paused app keeps the countdown that OnPause started.
        /// </summary>
        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            if (isHomeButtonPressed == false)
            {
                StartTimer(false);
            }
        }
        /// <summary>
        /// Records whether the app is going to the background and restarts the shared timer.
        /// </summary>
        private void StartTimer(bool isHomeButtonClicked)
        {
            ResetTimer(AndroidConstants.TimerInstance, isHomeButtonClicked);
        }


        /// <summary>
        /// Elapsed handler for the shared timer. With timerCounter at 1, the first elapse ends the
        /// session. It stops the timer and sets IsIntract. Then it sends the user to login at once
        /// if Screen_On_Off is false, or, if paused with Screen_On_Off true, sets IsTimerExpired
        /// for OnResume to handle.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            // Each BaseActivity instance that is still subscribed keeps its own counter, so every
            // live instance runs this check when the timer fires.
            timerCounter--;
            if (AndroidConstants.TimerInstance != null && timerCounter == 0)
            {
                AndroidConstants.TimerInstance.Enabled = false;
                AndroidConstants.TimerInstance.Stop();
                Preferences.Set("IsIntract", true);
                bool screenOnOff = Preferences.Get("Screen_On_Off", false);
                // Paused case: Screen_On_Off and the home flag are both true, so the expiry is
                // saved for OnResume and the home flag is cleared.
                if (isHomeButtonPressed == true && screenOnOff == true)
                {
                    Preferences.Set("IsTimerExpired", true);
                    isHomeButtonPressed = false;
                }
                // The condition holds exactly when Screen_On_Off is false. For example, paused
                // with Screen_On_Off true means no login here, while in the foreground with it
                // false means login now.
                if ((isHomeButtonPressed == false && screenOnOff == false) || screenOnOff == false)
                {
                    CallLoginActivity();
                }
            }
        }

        /// <summary>
        /// Ends the session after the idle timer expires. It records a logged-out audit entry,
        /// starts the exception-log upload, logs out through the repository and opens
        /// LoginActivity. SyncExceptionLogs is async void, so this method goes on before the upload
        /// finishes.
        /// </summary>
        private void CallLoginActivity()
        {
            try
            {
                SaveUsageAuditDetails(Singleton.Instance.LoginDetails.UserID, false);
            }
            catch (Exception ex)
            {
                InsertExceptionAfterSessionOut(ex);
            }

            SyncExceptionLogs();


            // The ISFinish bundle below is built but never attached to the intent.
            Intent intent = new Intent(this, typeof(LoginActivity));

            Bundle extras = new Bundle();
            extras.PutBoolean("ISFinish", false);

            // The same flags as the drawer logout: the existing task is cleared and login becomes
            // its only activity.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.ClearTask);
            intent.AddFlags(ActivityFlags.NewTask);
            LoginRepository.Logout();
            StartActivity(intent);
        }

        /// <summary>
        /// Passes the user id and the logged-in flag to the repository; both callers here pass
        /// false.
        /// </summary>
        private void SaveUsageAuditDetails(long userID, bool isLoggedIn)
        {
            LoginRepository.SaveMobileUsageAuditingDetailsAsync(userID, isLoggedIn);
        }
        /// <summary>
        /// Restarts the shared timer from zero with the current timeInterval and records the paused
        /// flag. A null timer still updates the flag but starts nothing.
        /// </summary>
        private void ResetTimer(System.Timers.Timer timer1, bool isHomeButtonClicked1)
        {
            // This is set even when the timer is null, so the OnUserInteraction check still sees
            // the latest state.
            isHomeButtonPressed = isHomeButtonClicked1;
            if (timer1 != null)
            {
                timer1.Enabled = false;
                timer1.Stop();
                timer1.Interval = timeInterval;
                // Removing before adding keeps this instance subscribed at most once, however
                // often the timer is reset.
                timer1.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
                timer1.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                timer1.Enabled = true;
                timer1.Start();
            }
        }
        /// <summary>
        /// Hides the soft keyboard when a touch ends outside the EditText that had focus. The event
        /// is dispatched to the views first, and ret passes their result through unchanged.
        /// </summary>
        public override bool DispatchTouchEvent(Android.Views.MotionEvent ev)
        {
            var view = CurrentFocus;
            // The focused view is captured before dispatch, because the touch itself can move
            // focus.
            var ret = base.DispatchTouchEvent(ev);

            if (view is EditText)
            {
                // Uses the focus after dispatch if there is one, and otherwise the view that had
                // focus before.
                var w = CurrentFocus ?? view;
                var scrcoords = new int[2];
                w.GetLocationOnScreen(scrcoords);
                // Converts the screen touch point into the view's parent coordinates. For example,
                // with Left = 20, screen x = 50 and RawX = 40, x = 40 + 20 − 50 = 10, which is
                // left of 20, so the touch is outside.
                float x = ev.RawX + w.Left - scrcoords[0];
                float y = ev.RawY + w.Top - scrcoords[1];

                if (ev.Action == Android.Views.MotionEventActions.Up)
                {
                    //if touch was out side the current focus view, then remove focus
                    if (w.Left > x || x >= w.Right || w.Top > y || y > w.Bottom)
                    {
                        //hide soft keyboard

                        Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                        // Only the keyboard is hidden here; the view keeps its focus.
                        imm.HideSoftInputFromWindow(w.WindowToken, 0);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Saves the exception to the local exception store under the Logout page id, so a later
        /// SyncExceptionLogs can upload it.
        /// </summary>
        private void InsertExceptionAfterSessionOut(Exception ex)
        {
            AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Logout);
        }

        /// <summary>
        /// Uploads every locally stored exception, then deletes them all if the server reports
        /// success. Being async void, callers can't await it, and its own failures are caught and
        /// only logged. After a failure the rows stay local for the next attempt.
        /// </summary>
        private async void SyncExceptionLogs()
        {
            try
            {
                // Copies each stored row field by field into a transfer object. An empty store
                // yields an empty list, and that list is still sent.
                List<MobileExceptionLogDTO> objExceptionLog = SQLiteDBHelper.GetInstance.GetAllExceptions().Select(x => new MobileExceptionLogDTO
                {
                    TpaID = x.TpaID,
                    TpaOrganizationID = x.TpaOrganizationID,
                    EmployerOrganizationID = x.EmployerOrganizationID,
                    UserID = x.UserID,
                    PageID = x.PageID,
                    DeviceID = x.DeviceID,
                    MobileDeviceTypeID = x.MobileDeviceTypeID,
                    LogTraceDetail = x.LogTraceDetail,
                    LoggedDate = x.LoggedDate
                }).ToList();
                // The local rows are kept unless this returns true.
                bool result = await LoginRepository.SyncMobileExceptionLogAsync(objExceptionLog);

                if (result)
                {
                    // Deletes everything in the store, not just the rows read above.
                    SQLiteDBHelper.GetInstance.DeleteAllExceptions();
                }
            }
            catch (Exception ex)
            {
                // Failures to read, upload or delete end up here and are not rethrown.
                global::Android.Util.Log.Error("BaseActivity", ex.Message);
            }
        }
    }
}
