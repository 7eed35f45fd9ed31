/*
 * First step of a coverage election flow. It loads the participant's online election coverages,
 * pre-selects the tier that matches each coverage's saved benefit rate header, and reveals the
 * step content. Next moves on to CoverageElectionStep2Activity with the coverages serialized as
 * JSON, but only after the consent box is checked. Leaving through the back button or the
 * toolbar's up arrow cancels the result and removes two stored Preferences keys, so both exits end
 * the flow the same way.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Newtonsoft.Json;
using Xamarin.Essentials;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CoverageElectionStep1Activity : AppCompatActivity
    {

        #region declarations and singletons

        private ImageView imgCoverageIcon;
        private TextView txtElectCoverageTitle, txtStep1Title;
        private CheckBox cbConsent;
        private Button btnNext;

        private LinearLayout lytStep1Content;
        
        /// <summary>
        /// Filled by the fetch and mutated in place by the default-tier pass before it is
        /// serialized for step 2.
        /// </summary>
        public IList<PBOnlineElectionCoverageDTO> onlineElectionCoverages;

        private const string Tag = "***LantaZa.CoverageElectionActivity***";
        private Android.App.AlertDialog progressDialog;
        private IPBOnlineElectionRepository OnlineElectionRepository => IocRegistration.Instance.GetInstance<IPBOnlineElectionRepository>();

        #endregion

        #region Overriden methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_coverageelectionstep1);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }
            lytStep1Content = FindViewById<LinearLayout>(Resource.Id.lytStep1Content);
            imgCoverageIcon = FindViewById<ImageView>(Resource.Id.imgCoverageIcon);
            txtElectCoverageTitle = FindViewById<TextView>(Resource.Id.txtElectCoverageTitle);
            txtStep1Title = FindViewById<TextView>(Resource.Id.txtStep1Title);
            cbConsent = FindViewById<CheckBox>(Resource.Id.cbConsent);
            btnNext = FindViewById<Button>(Resource.Id.btnNext);
            // The lambda is marked async but awaits nothing; the consent check runs synchronously
            // on the click.
            btnNext.Click += async (object sender, EventArgs args) =>
            {
                VerifyConsentAndProceed();
            };

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }


            // Not awaited, so the screen appears before the coverages load. The step content is
            // revealed only once they arrive.
            GetPBOnlineElectionCoverageDetails(Singleton.Instance.LoginDetails.ParticipantID);
        }
        /// <summary>
        /// Close current screen and return to the previous screen 
        /// </summary>
        public override void OnBackPressed()
        {
            // Removes both Preferences keys, so code that reads them next finds no value. The
            // toolbar up-arrow handler repeats these steps and must be kept in step with this one.
            SetResult(Result.Canceled);
            Preferences.Remove("HasStep2SavedState");
            Preferences.Remove("SelectedCoveragesListKey");
            Finish();
        }
        #endregion

        #region Private methods and API fetches

        /// <summary>
        /// Apply custom style preferences
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            // The single icon color tints the icon, the titles, the checkbox and the Next button
            // alike.
            imgCoverageIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtElectCoverageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtStep1Title.SetTextColor(Color.ParseColor(iconColor));

            cbConsent.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnNext.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }


        /// <summary>
        /// Get online election coverages with participant id
        /// </summary>
        private async void GetPBOnlineElectionCoverageDetails(long participantID)
        {
            // The dialog is shown only when the network is available; otherwise the method ends
            // without a message and the content stays hidden.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching coverage details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    onlineElectionCoverages = await OnlineElectionRepository.GetPBOnlineElectionCoveragesAsync(participantID);
                    // A null list stops the flow with a dialog. An empty list continues and shows
                    // the step with nothing to pre-select.
                    if (onlineElectionCoverages == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "No details to display");
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // The defaults must be marked before the UI is shown and before Next
                        // serializes the list, so step 2 receives the pre-selected tiers.
                        SetDefaultSelectedTiersBasedOnPBBenefitRateHeaderID();
                        SetStep1PageUI();
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                // Logged locally, then the user sees a generic error dialog. The step content is
                // not shown.
                AndroidUtils.LogLocalException(this, e, 37);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Get the default saved coverage from API and make the IsSelectedForOnlineElection flag true
        /// </summary>
        private void SetDefaultSelectedTiersBasedOnPBBenefitRateHeaderID()
        {
            // Flags are only ever set to true here, never cleared, so selections already present
            // in the fetched data are kept.
            for(var i = 0; i < onlineElectionCoverages.Count; i++)
            {
                for(var j = 0; j < onlineElectionCoverages[i].PBCoverageTiers.Count;j++)
                {
                    // A coverage whose saved header ID is null or not positive selects no tier.
                    // Example: coverage header 12 with tiers 11 and 12 flags only the second tier.
                    if(onlineElectionCoverages[i].PBBenefitRateHeaderID != null && onlineElectionCoverages[i].PBBenefitRateHeaderID > 0 && onlineElectionCoverages[i].PBBenefitRateHeaderID == onlineElectionCoverages[i].PBCoverageTiers[j].PBBenefitRateHeaderID)
                    {
                        onlineElectionCoverages[i].PBCoverageTiers[j].IsSelectedForOnlineElection = true;
                    }
                }
            }
        }

        /// <summary>
        /// Display the UI
        /// </summary>
        private void SetStep1PageUI() 
        {
            // This is the only place the step content is made visible, so a failed or skipped
            // fetch leaves it hidden.
            lytStep1Content.Visibility = ViewStates.Visible;

        }
        /// <summary>
        /// Check if the user consented to the terms and conditions. Proceed to Step2 screen if yes else show a pop up message on why the user needs the consent
        /// </summary>
        private void VerifyConsentAndProceed()
        {
            // Without consent the user stays on this screen and sees the explanation dialog
            // instead of moving to step 2.
            if (cbConsent.Checked)
            {
                var intent = new Intent(this, typeof(CoverageElectionStep2Activity));
                // Step 2 receives the whole coverage list, including the tier flags set by the
                // default-selection pass.
                intent.PutExtra("CoveragesListKeyForCoverageElection", JsonConvert.SerializeObject(onlineElectionCoverages));
                StartActivity(intent);
            }
            else 
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "Please read this form carefully and check the consent checkbox before proceeding.");
            }
        }
        #endregion
        #region Option item menu
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home: //Back button
                    // Mirrors OnBackPressed, so leaving through the up arrow clears the same
                    // stored state and reports cancellation.
                    SetResult(Result.Canceled);
                    Preferences.Remove("HasStep2SavedState");
                    Preferences.Remove("SelectedCoveragesListKey");
                    this.Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion
    }
}
