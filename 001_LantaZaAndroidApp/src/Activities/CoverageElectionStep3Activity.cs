/*
 * Shows the third step of a coverage election. It reads the coverages chosen earlier from a JSON
 * intent extra and turns each one into a review row holding the first names of covered dependents,
 * the selected tier names and a summed cost. The rows are shown in a RecyclerView under a grand
 * total. When Complete is pressed and the list is not empty, the list is saved through the
 * repository resolved from the IoC container. On success two stored preferences are cleared and
 * the serialized save result is handed to the step-four activity. OnCreate must fill
 * selectedCoveragesList from the intent before SetReviewElectionsListUI runs, because that method
 * reads nothing else.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using LantaZa.AndroidApp.Src.Adapters;
using Android.Content;
using Xamarin.Essentials;
using System;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Android.Util;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop means a launch while this activity is already on top reuses it instead of stacking
    /// a second copy.
    /// </summary>
    [Activity(Label = "",  LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CoverageElectionStep3Activity : AppCompatActivity
    {
        #region UI controls
        private LinearLayout lytReviewElectionsTableHeader;
        private ImageView imgCoverageIcon;
        private TextView txtElectCoverageTitle, txtStep3Title, txtTotalCost;
        private View dividerLine;
        private RecyclerView reviewElectionRecyclerView;
        private Button btnComplete, btnPrev;
        #endregion
        private RecyclerView.LayoutManager reviewElectionListLayoutManager;
        private ReviewElectedCoveragesListAdapter reviewListAdapter;
        private IList<ReviewCoverageElectionDTO> reviewCoveragesList;
        private const string Tag = "***LantaZa.CoverageElectionStepThree***";
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// The repository is looked up in the container on every access and is not cached in a
        /// field.
        /// </summary>
        private IPBOnlineElectionRepository OnlineElectionRepository => IocRegistration.Instance.GetInstance<IPBOnlineElectionRepository>();

        /// <summary>
        /// OnCreate replaces this with the deserialized intent extra, so the empty list only stands
        /// until then.
        /// </summary>
        List<PBOnlineElectionCoverageDTO> selectedCoveragesList = new List<PBOnlineElectionCoverageDTO>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.coverage_election_step_three_page);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_main);
            SetSupportActionBar(toolbar);

            // Enable the back button in the ActionBar.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            //page controls
            imgCoverageIcon = FindViewById<ImageView>(Resource.Id.imgCoverageIconStep3);
            txtElectCoverageTitle = FindViewById<TextView>(Resource.Id.txtElectCoverageTitle);
            lytReviewElectionsTableHeader = FindViewById<LinearLayout>(Resource.Id.lytReviewElectionsTableHeader);
            // The list comes from the intent extra written by the previous step, not from the
            // "SelectedCoveragesListKey" preference that is removed after a save.
            selectedCoveragesList = JsonConvert.DeserializeObject<List<PBOnlineElectionCoverageDTO>>(Intent.GetStringExtra("SelectedCoveragesListKeyForStep3"));
            dividerLine = FindViewById<View>(Resource.Id.dividerLine3);
            txtStep3Title = FindViewById<TextView>(Resource.Id.txtStep3Title);
            txtTotalCost = FindViewById<TextView>(Resource.Id.txtTotalCost);
            reviewElectionRecyclerView = FindViewById<RecyclerView>(Resource.Id.reviewElectionRecyclerView);
            btnComplete = FindViewById<Button>(Resource.Id.btnComplete);
            btnPrev = FindViewById<Button>(Resource.Id.btnStep3Prev);

            btnComplete.Click += (sender, args) =>
            {
                // Stops an empty election from being saved: with no coverages the button does
                // nothing.
                if (selectedCoveragesList.Count > 0)
                {
                    SaveCoverageElection();
                }
            };

            // Goes back to the previous step through normal back navigation; nothing is saved.
            btnPrev.Click += async (sender, args) =>
            {
                OnBackPressed();
            };


            // Colours are customized only when the login carries a positive customizable element
            // ID; otherwise the layout's own colours stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            SetReviewElectionsListUI();
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed(); 
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Every control is coloured from iconColor. Color.ParseColor throws on a string it cannot
        /// read, and that exception propagates out of OnCreate.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgCoverageIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtElectCoverageTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            txtStep3Title.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));

            //text color customization
            dividerLine.SetBackgroundColor(Android.Graphics.Color.ParseColor(iconColor));

            //set own color for Coverage Table header
            var coverageTableHeader = (Android.Graphics.Drawables.GradientDrawable)lytReviewElectionsTableHeader.Background;
            // The header background is cast to GradientDrawable, so the layout must give it that
            // kind of drawable. Its fill is the icon colour passed through
            // AndroidUtils.TintAndParseColor with a factor of 0.5.
            coverageTableHeader.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5f));
            lytReviewElectionsTableHeader.Background = coverageTableHeader;

            //button color
            btnComplete.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
            btnPrev.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));
        }

        private void SetReviewElectionsListUI()
        {
            // If nothing was selected, no adapter is attached and the total text keeps its layout
            // value.
            if (selectedCoveragesList.Count > 0)
            {
                reviewCoveragesList = new List<ReviewCoverageElectionDTO>();
                foreach (var item in selectedCoveragesList)
                {
                    var reviewCoverageElectionDTO = new ReviewCoverageElectionDTO();
                    reviewCoverageElectionDTO.BenefitName = item.BenefitName;
                    reviewCoverageElectionDTO.PBCoverageHeaderID = item.PBCoverageHeaderID;
                    // Only dependents flagged IsCovered contribute a first name.
                    reviewCoverageElectionDTO.QBs = item.PBCoveredDependents.Where(i => i.IsCovered).Select(x => x.FirstName).ToList();
                    reviewCoverageElectionDTO.TierNames = item.PBCoverageTiers.Where(x => x.IsSelectedForOnlineElection).Select(y => y.TierDisplayName).ToList();
                    var selectedTiers = item.PBCoverageTiers.Where(x => x.IsSelectedForOnlineElection).ToList();
                    foreach (var tier in selectedTiers)
                    {
                        // Each selected tier adds its premium plus both fees to the row total. For
                        // example, tiers with (100, 5, 10) and (50, 0, 0) give 165.
                        reviewCoverageElectionDTO.TotalCost = reviewCoverageElectionDTO.TotalCost + tier.Premium + tier.TpaFee + tier.EmployerFee;
                    }
                 
                    reviewCoveragesList.Add(reviewCoverageElectionDTO);
                }

                reviewElectionListLayoutManager = new LinearLayoutManager(this);
                reviewElectionRecyclerView.SetLayoutManager(reviewElectionListLayoutManager);
                reviewListAdapter = new ReviewElectedCoveragesListAdapter(reviewCoveragesList);
                reviewElectionRecyclerView.SetAdapter(reviewListAdapter);

                // The grand total is the sum of the row totals. For example, rows of 165 and 40
                // show "Total : " followed by 205 formatted by AppUtils.ConvertToCurrency.
                var totalCost = reviewCoveragesList.Sum(x => x.TotalCost);
                txtTotalCost.Text = "Total : " + AppUtils.ConvertToCurrency(totalCost);
            }
        }

        /// <summary>
        /// The progress dialog is built before the network check. With no network the method
        /// returns without showing it or any message. Because the method is async void, every
        /// failure has to be handled in the catch below.
        /// </summary>
        private async void SaveCoverageElection()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your coverage election..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    // The whole selected list is sent together with the logged-in participant ID.
                    var result = await OnlineElectionRepository.SavePBOnlineElectionAsync(selectedCoveragesList, Singleton.Instance.LoginDetails.ParticipantID);

                    // A null result is treated as a failed save: the dialog is dismissed, an error
                    // is shown, and the preferences are kept.
                    if (result is null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_error_title), "There is something wrong with your application, please contact your administrator.");
                        return;
                    }

                    //clear preferences after save is successfull
                    Preferences.Remove("HasStep2SavedState");
                    // These keys are removed only after a non-null save result, so a failed save
                    // leaves any stored step-two state in place.
                    Preferences.Remove("SelectedCoveragesListKey");

                    AndroidUtils.DismissDialog(progressDialog);
                    // Step four reads the result from this same extra key.
                    var goHomeActivity = new Intent(this, typeof(CoverageElectionStep4Activity));
                    goHomeActivity.PutExtra("SavedCoveragesElectionResultKey", JsonConvert.SerializeObject(result));
                    StartActivity(goHomeActivity);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the network check or the save is logged both to the Android
                // log and through LogLocalException. The dialog is then dismissed and the same
                // generic error is shown.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 39);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.txt_error_title), "There is something wrong with your application, please contact your administrator.");
            }
        }
    }
}
