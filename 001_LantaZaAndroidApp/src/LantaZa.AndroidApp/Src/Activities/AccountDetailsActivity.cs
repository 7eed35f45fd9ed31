/*
 * Shows the signed-in participant's benefit accounts as swipeable pages, and starts the follow-up
 * screens that each page offers. OnCreate sets up the toolbar and calls GetAccountDetails, which
 * fetches the accounts, binds them to a ViewPager2 with a dot indicator and wires the adapter's
 * click events to other activities. The tax-statement event leads to
 * GetAvailableHSAStatementDetails. The consent dialog leads to SaveConsentAsync and then
 * RedirectToFsaStore, which opens the returned URL in a Custom Tab. All of these methods share the
 * one progressDialog field, replacing it each time, and each catches its own exceptions.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Browser.CustomTabs;
using AndroidX.Core.Content;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Linq;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Locked to portrait with SingleTask launch mode, so starting this activity again while it is
    /// in the task reuses the existing instance.
    /// </summary>
    [Android.App.Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class AccountDetailsActivity : AppCompatActivity
    {
        #region Global Variables

        private const string Tag = "***LantaZa.AccountDetailsActivity***";
        /// <summary>
        /// Shared by every network call below; each call stores a new progress dialog here, so
        /// DismissDialog always acts on the one created most recently.
        /// </summary>
        Android.App.AlertDialog progressDialog;

        /// <summary>
        /// Expression-bodied, so each access asks the IoC container again instead of keeping a
        /// resolved instance.
        /// </summary>
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();
        private IProfileRepository ProfileRepository => IocRegistration.Instance.GetInstance<IProfileRepository>();

        #endregion

        #region Activity Events

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_account_details);

            var toolbar = FindViewById<Toolbar>(Resource.Id.id_toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Reads the IDs from the global login state, so LoginDetails must already be filled in
            // before this screen opens.
            GetAccountDetails(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
        }

        /// <summary>
        /// Declared async void, so OnCreate does not wait for it. Any exception must be caught
        /// here, because no caller can observe it. When no network is available, nothing is shown
        /// at all.
        /// </summary>
        private async void GetAccountDetails(long userID, long participantID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                    {
                        progressDialog.Show();
                        var accountsList = await AccountRepository.GetAccountDetailsAsync(userID, participantID);

                        // A null or empty result closes the spinner and shows a message, leaving
                        // the pager without an adapter.
                        if (accountsList == null || !accountsList.Any())
                        {
                            AndroidUtils.DismissDialog(progressDialog);
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "No details for the selected benefit.");
                            return;
                        }

                        var viewPager2 = FindViewById<ViewPager2>(Resource.Id.viewPager);

                        var acctAdapter = new AccountDetailAdapter(this, accountsList);

                        viewPager2.Adapter = acctAdapter;
                        long selectedPlanId = this.Intent.GetLongExtra("SelectedBenefitPlanId", 0);
                        // Selects the page whose plan ID matches the extra, which defaults to 0
                        // when absent. With plan IDs 10, 20 and 30 and a selected ID of 20, the
                        // index is 1. When nothing matches, the lookup gives -1, which Math.Max
                        // clamps to the first page.
                        var currentIndex = Math.Max(0, accountsList.IndexOf(accountsList.FirstOrDefault(x => x.ParticipantPlan_ID == selectedPlanId)));
                        // The false argument jumps straight to the page without a scroll
                        // animation.
                        viewPager2.SetCurrentItem(currentIndex, false);

                        var tab = FindViewById<TabLayout>(Resource.Id.tabDots);

                        var tabStrategy = new TabConfigurationStrategy();
                        // The mediator keeps the tab strip in sync with the pager. Attach must
                        // come after the adapter is set, because it builds one tab per adapter
                        // item.
                        new TabLayoutMediator(tab, viewPager2, tabStrategy).Attach();

                        AndroidUtils.DismissDialog(progressDialog);

                        // Opens recent transactions for the tapped account. It passes 0 for the
                        // coverage header ID.
                        acctAdapter.RecentTransactionsClick += (sender, account) =>
                        {
                            var intent = new Intent(this, typeof(RecentTransactionsActivity));
                            intent.PutExtra("ParticipantPlanIdKey", account.ParticipantPlan_ID);
                            intent.PutExtra("CoverageHeaderIdKey", 0);
                            StartActivity(intent);
                        };

                        acctAdapter.ViewInvestmentsClick += (sender, account) =>
                        {
                            var intent = new Intent(this, typeof(InvestmentActivity));
                            intent.PutExtra("SelectedBenefitPlanId", account.ParticipantPlan_ID);
                            // Amounts are passed as strings through the intent.
                            intent.PutExtra("AccountBalanceKey", account.DisbursableBalance.ToString());
                            intent.PutExtra("ContributionsPerPayPeriodKey", account.PerPayPeriodContribution.ToString());
                            intent.PutExtra("PriorContributionsKey", account.PriorPerPayPeriodContribution.ToString());

                            // The total is the sum of the two balances: 1200 disbursable plus 3800
                            // invested gives 5000. That sum is formatted by
                            // AppUtils.ConvertToCurrency before it is sent.
                            var totalAccountsValue = (account.DisbursableBalance + account.InvestmentBalance);
                            intent.PutExtra("TotalAccountsValueKey", AppUtils.ConvertToCurrency(totalAccountsValue));

                            StartActivity(intent);
                        };

                        acctAdapter.TaxStatementsClick += (sender, account) =>
                        {
                            // A null account is ignored, so no statement request is made.
                            if (account != null)
                            {
                                GetAvailableHSAStatementDetails(account.ParticipantPlan_ID, account.PlanEffectiveDate, Singleton.Instance.TpaID);
                            }
                        };
                    }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AccountsDetail);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The toolbar's up arrow, enabled in OnCreate, comes through as Android.Resource.Id.Home.
        /// It finishes this activity and returns to the previous screen.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Works like GetAccountDetails: a spinner, a network check, then an async fetch. Any
        /// failure is logged locally and shown as a generic alert.
        /// </summary>
        private async void GetAvailableHSAStatementDetails(long participantPlanID, DateTime planEffectiveDate, long tpaID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Account Statement details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var availableHSAStatements = await AccountRepository.GetAvailableHSAStatementDetailsAsync(participantPlanID, planEffectiveDate, tpaID);

                    if (availableHSAStatements != null && availableHSAStatements.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // The "O" round-trip format keeps the full date, time and kind, so the
                        // receiving activity can parse the same DateTime back.
                        var date = planEffectiveDate.ToString("O");

                        var intent = new Intent(this, typeof(HsaTaxStatementActivity));
                        // The statement list is sent as a JSON string, because intent extras
                        // cannot carry the list object directly.
                        intent.PutExtra("AvailableHSAStatementsKey", JsonConvert.SerializeObject(availableHSAStatements));
                        intent.PutExtra("HsaPlanEffectiveDateKey", date);
                        // Passed as a long, matching the long extras read elsewhere.
                        intent.PutExtra("HsaParticipantPlanIDKey", participantPlanID);
                        StartActivity(intent);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "No statement details available.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AccountsDetail);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Builds a non-cancelable consent dialog. Continue saves consent for the current login
        /// name, then closes the dialog; Cancel only closes it.
        /// </summary>
        private void showConsentRequestDialog()
        {
            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.ThemeOverlay_AppCompat_Dialog_Alert);

            builder.SetTitle("Alert");
            builder.SetMessage(Resources.GetString(Resource.String.consent_request_disclaimer));
            // Null handlers here just make the buttons exist. Their real behaviour is attached
            // after Show.
            builder.SetPositiveButton("Continue", (EventHandler<Android.Content.DialogClickEventArgs>)null);
            builder.SetNegativeButton("Cancel", (EventHandler<Android.Content.DialogClickEventArgs>)null);

            var dialog = builder.Create();
            // Together with the custom button handlers, this means the dialog closes only through
            // the two buttons.
            dialog.SetCanceledOnTouchOutside(false);

            // Showing a dialog on an activity that is finishing can throw because its window is
            // being torn down, so the dialog is dropped instead.
            if (this.IsFinishing)
            {
                return;
            }
            dialog.Show();

            //Overriding Button (-1 positive button) click to avoid dialog dismiss action
            var positiveButton = dialog.GetButton((int)Android.Content.DialogButtonType.Positive);
            positiveButton.Click += ((sender, args) =>
            {
                // Not awaited: the save runs in the background with its own spinner while the
                // dialog closes at once.
                SaveConsentAsync(Singleton.Instance.LoginDetails.LoginName);

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            });

            //Overriding Button (-2 negative button) click to avoid dialog dismiss action
            var negativeButton = dialog.GetButton((int)Android.Content.DialogButtonType.Negative);
            negativeButton.Click += ((sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            });
        }

        /// <summary>
        /// On a false result, the user sees a retry message and is not redirected.
        /// RedirectToFsaStore runs only after the save reports success.
        /// </summary>
        private async void SaveConsentAsync(string loginName)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your consent..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var success = await ProfileRepository.SaveFsaStoreUserConsentAsync(loginName);

                    if (!success)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There was a problem saving your information. Please try again later.");
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    RedirectToFsaStore();
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AccountsDetail);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private async void RedirectToFsaStore()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Redirecting to FSA Store...");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // Requires TpaGuid to have a value; otherwise .Value throws and the outer
                    // catch shows the generic error.
                    var nonEncryptedssoUrl = await AccountRepository.GetFsaStoreSsoUrlAsync(Singleton.Instance.TpaGuid.Value, Singleton.Instance.LoginDetails.LoginName);

                    // Only a null response is treated as a failure here. Any other value goes on
                    // to DecryptText.
                    if (nonEncryptedssoUrl == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There was a problem while redirecting to FSA Store. Please try again later.");
                        return;
                    }

                    var encStringDecoded = nonEncryptedssoUrl;
                    // The key is read from SecureStorage and passed with the fetched string to
                    // DecryptText. The decrypted text is then used as the URL to open.
                    var XESS_KEY = await SecureStorage.GetAsync("XESS_Droid_Key_1qaz!QAZ");
                    var url = DataEncryptor.DecryptText(encStringDecoded, XESS_KEY);

                    // The decrypted text may be this fixed message instead of a URL. In that case
                    // the user is asked to add an email address, and nothing is opened.
                    if (url.Equals("Email Address Required"))
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, "Alert", "To sign in to FSAStore, you must provide an email address. Please update your email address.");
                        return;
                    }

                    // This inner try catches only ActivityNotFoundException. Any other error here,
                    // such as an invalid IconColor string in ParseColor, reaches the outer catch.
                    try
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        var builder = new CustomTabsIntent.Builder();
                        
                        CustomTabColorSchemeParams customSchemeColor;
                        // A positive MobileCustomizableElementID means the login carries its own
                        // colour, so IconColor, for example "#1A73E8", colours the toolbar.
                        // Otherwise the app's accent colour is used.
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            customSchemeColor = new CustomTabColorSchemeParams.Builder().SetToolbarColor((int)Color.ParseColor(Singleton.Instance.LoginDetails.IconColor)).Build();
                        }
                        else
                        {
                            customSchemeColor = new CustomTabColorSchemeParams.Builder().SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.accent)).Build();
                        }

                        builder.SetDefaultColorSchemeParams(customSchemeColor);
                        // The start and exit animations are a slide pair, so the tab slides in
                        // from the right and leaves to the right.
                        builder.SetStartAnimations(this, Resource.Animation.custom_tabs_slide_in_from_right, Resource.Animation.custom_tabs_slide_out_to_left);
                        builder.SetExitAnimations(this, Resource.Animation.custom_tabs_slide_in_from_left, Resource.Animation.custom_tabs_slide_out_to_right);
                        builder.SetShareState((int)CustomTabsIntent.ShareStateOff);

                        var customTabsIntent = builder.Build();
                        // Limits the Custom Tab to a single browser package. If that package is
                        // not installed, LaunchUrl throws ActivityNotFoundException.
                        customTabsIntent.Intent.SetPackage("com.android.chrome");
                        
                        customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                    }
                    catch (Android.Content.ActivityNotFoundException)
                    {
                        // The fallback is a plain ACTION_VIEW intent with no package set, so any
                        // app that handles the URL can open it.
                        var uri = Android.Net.Uri.Parse(url);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.AccountsDetail);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_summit), "There is something wrong with your application, please contact your administrator.");
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Required by TabLayoutMediator. OnConfigureTab is left empty, so each tab gets no text or
        /// icon and shows only as a dot in the tabDots layout. It derives from Java.Lang.Object
        /// because implementing a Java interface from C# on Android needs that base.
        /// </summary>
        private class TabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
        {
            public void OnConfigureTab(Google.Android.Material.Tabs.TabLayout.Tab tab, int position)
            {
            }
        }
        #endregion
    }
}
