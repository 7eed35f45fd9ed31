/*
 * Shows a participant's coverage plans as swipeable pages with tabs, opening on the plan whose ID
 * came with the launching intent. OnCreate sets up the toolbar and then starts an asynchronous
 * load, using the participant ID and TpaID held in a shared singleton. The loaded list feeds a
 * pager adapter, and a tab layout is bound to the pager. Tapping a page's events action opens
 * EventsActivity with that plan's ID, name and type, while any failure is logged and reported in a
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager2.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Utilities;
using Exception = Java.Lang.Exception;
using Google.Android.Material.Tabs;
using Android.Content;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity (Label = "",
               ScreenOrientation = ScreenOrientation.Portrait,
               LaunchMode = LaunchMode.SingleTop)]
    public class CoverageDetailsActivity : AppCompatActivity
    {
        private const string Tag = "***LantaZa.CoverageDetailActivity***";
        private Android.App.AlertDialog progressDialog;

        /// <summary>
        /// The repository is resolved from the container on every access rather than stored.
        /// </summary>
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            SetContentView (Resource.Layout.coverageDetailsLayout);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar> (Resource.Id.coverageDetailsToolbar);
            SetSupportActionBar (toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled (true);
                SupportActionBar.SetDisplayShowHomeEnabled (true);
            }

            // LoginDetails must already be set in the singleton; a null value here throws before
            // the load's try block can catch it.
            GetCoverageDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.TpaID);
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the up arrow enabled in OnCreate, and finishing returns to the previous
                // screen.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private async void GetCoverageDetails(long participantID, long tpaID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your coverage details..");
            try
            {
                // When offline, nothing is shown: no progress dialog, no pages and no message.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    IList<PBCoverageDetailsDTO> coverageDetails = await AccountRepository.GetPBCoverageDetailsAsync(participantID, tpaID);

                    // Only null is handled here; an empty list goes on and makes Single below
                    // throw, which ends in the catch.
                    if (coverageDetails == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "No details for the selected coverage.");
                        return;
                    }

                    ViewPager2 viewPager = FindViewById<ViewPager2>(Resource.Id.viewpager);
                    CoverageDetailAdapter adapter = new CoverageDetailAdapter(this, coverageDetails);
                    viewPager.Adapter = adapter;

                    // A missing extra gives 0.
                    long selectedPlanId = this.Intent.GetLongExtra("CoveragePlanIDKey", 0);
                    // Single needs exactly one matching plan, and zero or several matches throw
                    // into the catch. For example, with plan IDs 5, 9 and 12 and an extra of 9,
                    // the position is 1.
                    int selectedTabPosition = coverageDetails.IndexOf(coverageDetails.Where(x => x.PlanID == selectedPlanId).Single());
                    // Passing false jumps to the page without a smooth-scroll animation.
                    viewPager.SetCurrentItem(selectedTabPosition, false);

                    TabLayout tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);

                    // The mediator makes one tab per adapter item and calls the strategy for each
                    // one.
                    TabLayoutMediator tabLayoutMediator = new TabLayoutMediator(tabLayout, viewPager, new TabConfigurationStrategy());
                    tabLayoutMediator.Attach();

                    AndroidUtils.DismissDialog(progressDialog);

                    // Each successful load creates a new adapter, so this handler is attached once
                    // per adapter.
                    adapter.ViewEventsClick += delegate (object sender, PBCoverageDetailsDTO coverage)
                    {
                        Intent intent = new Intent(this, typeof(EventsActivity));
                        intent.PutExtra("CoveragePlanIDKey", coverage.PlanID);
                        intent.PutExtra("CoveragePlanNameKey", coverage.PlanName);
                        intent.PutExtra("CoveragePlanTypeKey", coverage.PlanType);
                        StartActivity(intent);
                    };
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 8);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        private class TabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
        {
            /// <summary>
            /// Nothing is set, so each tab keeps its default empty content.
            /// </summary>
            public void OnConfigureTab(TabLayout.Tab tab, int position)
            {
            }
        }
    }
}
