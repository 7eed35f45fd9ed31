/*
 * Shows the final confirmation after a successful save. It deserializes the save result that step
 * three passed in the intent and greets the user by full name with the completion date. It then
 * lists the elected coverages in a RecyclerView and shows their summed cost. When the login
 * carries a customization ID, page colours are tinted from the icon colour as in step three. OK
 * starts the home activity on a cleared task.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CoverageElectionStep4Activity : AppCompatActivity
    {
        #region UI controls
        private ImageView imgCoverageIcon;
        private TextView txtElectCoverageTitle, txtStep4Title, txtTotalCost, txtGreeting1, txtGreeting2;
        private RecyclerView step4ElectionRecyclerView;
        private Button btnOk;
        private View dividerLine;
        #endregion
        private RecyclerView.LayoutManager reviewElectionListLayoutManager;
        private SavePBOnlineElectionResultDTO saveCoverageResult;
        private CoverageElectionStepFourListAdapter reviewListAdapter; 
        private LinearLayout lytStep4TableHeader;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.coverage_election_step_four);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_main);
            SetSupportActionBar(toolbar);

            // Enable the back button in the ActionBar.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            //page controls
            imgCoverageIcon = FindViewById<ImageView>(Resource.Id.imgCoverageIconStep4);
            txtElectCoverageTitle = FindViewById<TextView>(Resource.Id.txtElectCoverageTitle);
            lytStep4TableHeader = FindViewById <LinearLayout> (Resource.Id.lytStep4TableHeader);
            dividerLine = FindViewById<View>(Resource.Id.dividerLine4);
            txtStep4Title = FindViewById<TextView>(Resource.Id.txtStep4Title);
            txtTotalCost = FindViewById<TextView>(Resource.Id.txtTotalCost);
            txtGreeting1 = FindViewById<TextView>(Resource.Id.txtGreeting1);
            txtGreeting2 = FindViewById<TextView>(Resource.Id.txtGreeting2);
            step4ElectionRecyclerView = FindViewById<RecyclerView>(Resource.Id.step4ElectionRecyclerView);
            btnOk = FindViewById<Button>(Resource.Id.btnStep4Ok);

            // ClearTask together with NewTask wipes the back stack, so back cannot return to the
            // election steps after completion. Finish also ends this activity.
            btnOk.Click += (sender, args) =>
            {
                var goHomeActivity = new Intent(this, typeof(HomeActivity));
                goHomeActivity.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(goHomeActivity);
                this.Finish();
            };

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            SetCompleteElectionsListUI();
        }

        /// <summary>
        /// The toolbar up button behaves like the system back button, returning to whatever
        /// activity is below this one on the stack.
        /// </summary>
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
        /// Applies the same colour scheme as step three; an unparseable iconColor makes ParseColor
        /// throw. The header background must be a GradientDrawable for the cast to succeed.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgCoverageIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtElectCoverageTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            txtStep4Title.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));

            //text color customization
            dividerLine.SetBackgroundColor(Android.Graphics.Color.ParseColor(iconColor));

            //button color
            btnOk.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor(iconColor));

            //set own color for Coverage Table header
            var coverageTableHeader = (Android.Graphics.Drawables.GradientDrawable)lytStep4TableHeader.Background;
            coverageTableHeader.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5f));
            lytStep4TableHeader.Background = coverageTableHeader;
        }

        private void SetCompleteElectionsListUI()
        {
            // The key must match the one step three writes when it starts this activity.
            saveCoverageResult = JsonConvert.DeserializeObject<SavePBOnlineElectionResultDTO>(Intent.GetStringExtra("SavedCoveragesElectionResultKey"));
            // If deserialization yields null, the greeting, list and total all keep their layout
            // defaults.
            if (saveCoverageResult is not null)
            {
                txtGreeting1.Text = "Congratulations " + LantaZa.AndroidApp.Src.Utilities.Singleton.Instance.LoginDetails.FullName + "!";
                // CompletionDate comes from the save result, not from the device clock.
                txtGreeting2.Text = "You have completed your elections as of " + AppUtils.ConvertDateTimeToStringWithTime(saveCoverageResult.CompletionDate);

                reviewElectionListLayoutManager = new LinearLayoutManager(this);
                step4ElectionRecyclerView.SetLayoutManager(reviewElectionListLayoutManager);
                reviewListAdapter = new CoverageElectionStepFourListAdapter(saveCoverageResult.ElectedCoverages);
                step4ElectionRecyclerView.SetAdapter(reviewListAdapter);

                // The total is built from each elected coverage's Cost as returned by the save,
                // not recomputed from tiers as in step three. For example, costs of 120 and 45
                // show 165 formatted as currency.
                var totalCost = saveCoverageResult.ElectedCoverages.Sum(x => x.Cost);
                txtTotalCost.Text = "Total : " + AppUtils.ConvertToCurrency(totalCost);
            }
        }
    }
}
