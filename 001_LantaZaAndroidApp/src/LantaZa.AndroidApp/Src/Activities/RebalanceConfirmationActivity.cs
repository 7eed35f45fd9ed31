/*
 * Shows the outcome of a submitted portfolio rebalance. OnCreate binds the layout's views and
 * tints some of them from the login branding. It then reads the result that
 * RebalanceInvestmentActivity serialized to JSON under the "RebalancePortfolioRequestResultKey"
 * extra and copies its fields into the labels. The participant name comes from the shared login
 * details rather than from the result. The OK button and the back key both set Result.Ok before
 * closing, while the toolbar's Up arrow only closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
 /// <summary>
 /// SingleTop means a launch while this page is already on top reuses the existing instance instead
 /// of stacking a second copy, and the screen is locked to portrait.
 /// </summary>
 [global::Android.App.ActivityAttribute(Label = "", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class RebalanceConfirmationActivity : AppCompatActivity
    {
        private ImageView imgRebalanceIcon;
        private TextView txtRebalanceConfirmationTitle, txtParticipantNameVal, txtAccoNoVal, txtInvestmentActionTakenVal, txtConfirmationNoVal,
            txtProcessorVal, txtConfirmationDateAndTimeVal, txtCurrentInvestmentModelVal;
        private Button btnOk;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_rebalance_confirmation);

            var rebalanceConfirmationPageToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.appPageToolbar);
            SetSupportActionBar(rebalanceConfirmationPageToolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgRebalanceIcon = FindViewById<ImageView>(Resource.Id.imgRebalanceIcon);
            txtRebalanceConfirmationTitle = FindViewById<TextView>(Resource.Id.txtRebalanceConfirmationTitle);
            txtParticipantNameVal = FindViewById<TextView>(Resource.Id.txtParticipantNameVal);
            txtAccoNoVal = FindViewById<TextView>(Resource.Id.txtAccoNoVal);
            txtInvestmentActionTakenVal = FindViewById<TextView>(Resource.Id.txtInvestmentActionTakenVal);
            txtConfirmationNoVal = FindViewById<TextView>(Resource.Id.txtConfirmationNoVal);
            txtProcessorVal = FindViewById<TextView>(Resource.Id.txtProcessorVal);
            txtConfirmationDateAndTimeVal = FindViewById<TextView>(Resource.Id.txtConfirmationDateAndTimeVal);
            txtCurrentInvestmentModelVal = FindViewById<TextView>(Resource.Id.txtCurrentInvestmentModelVal);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);
            // OK reports Result.Ok to any caller that started this page for a result, then closes
            // it; OnBackPressed does the same, so both exits report the same outcome.
            btnOk.Click += (object sender, EventArgs EventArgs) =>
            {
                SetResult(Result.Ok);
                this.Finish();
            };

            // Branding is applied only when the login carries a positive customization id; at zero
            // or below, the layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Deserialization comes after every view is bound, because SetConfirmationUI writes
            // into those fields straight away and they would still be null before FindViewById.
            SaveRebalancePortfolioResultDTO saveRebalancePortfolioResult = JsonConvert.DeserializeObject<SaveRebalancePortfolioResultDTO>(Intent.GetStringExtra("RebalancePortfolioRequestResultKey"));
            SetConfirmationUI(saveRebalancePortfolioResult);
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            // One parsed color is applied to three views: the icon through a color filter, the
            // title as text color and the OK button as a background tint list.
            imgRebalanceIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtRebalanceConfirmationTitle.SetTextColor(Color.ParseColor(iconColor));
            btnOk.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        private void SetConfirmationUI(SaveRebalancePortfolioResultDTO saveRebalancePortfolioResult)
        {
            txtParticipantNameVal.Text = Singleton.Instance.LoginDetails.FullName;
            txtAccoNoVal.Text = saveRebalancePortfolioResult.AccountNumber;
            // The action label is fixed text and is not taken from the result object.
            txtInvestmentActionTakenVal.Text = "Rebalance Portfolio";
            txtConfirmationNoVal.Text = saveRebalancePortfolioResult.ConfirmationNumber.ToString();
            txtProcessorVal.Text = saveRebalancePortfolioResult.Processor;
            txtConfirmationDateAndTimeVal.Text = saveRebalancePortfolioResult.ConfirmationDate;
            txtCurrentInvestmentModelVal.Text = saveRebalancePortfolioResult.CurrentInvestmentModel;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The Up arrow closes the page without calling SetResult, unlike the OK button and
                // the back key.
                case global::Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Ok);
            this.Finish();
        }

    }
}
