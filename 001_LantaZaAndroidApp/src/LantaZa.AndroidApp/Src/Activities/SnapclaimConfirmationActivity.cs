/*
 * Displays a read-only summary of a submitted claim, built entirely from intent extras supplied by
 * the launching screen. OnCreate binds the views, deserializes a SaveSnapClaimDTO from JSON, reads
 * five plain string extras into fields, optionally tints the page with the login's icon color, and
 * then calls SetConfirmationLayout to fill the labels. The string fields must be assigned before
 * SetConfirmationLayout runs, because it reads them. Both the OK button and the toolbar Up arrow
 * simply close the activity with Finish.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.Widget;
using String = Java.Lang.String;
using Android.Content;
using LantaZa.AndroidApp.Src.Utilities;
using Google.Android.Material.TextField;
using Google.Android.Material.Button;
using LantaZa.AndroidApp.Src.Adapters;
using Android.Views;
using Android.Runtime;
using Newtonsoft.Json;
using LantaZa.Business.Utilities;
using Android.Views.InputMethods;
using AndroidX.RecyclerView.Widget;
using LantaZa.Business.Models;
using static System.AppDomain;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// With SingleTop, launching this activity while it is already on top reuses the existing
    /// instance instead of creating a new one, so OnCreate does not run again and the values read
    /// there stay on screen.
    /// </summary>
    [Activity(Label = "",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class SnapclaimConfirmationActivity : AppCompatActivity
    {
        TextView txtSnapclaimConfTitle;
        TextView txtClaimNumberValue;
        TextView txtClaimantValue;
        TextView txtServiceDatesValue;
        TextView txtServiceCategoryValue;
        TextView txtServiceCodeValue;
        TextView txtRequestedPlanValue;
        TextView txtReimbursementMethodValue;
        TextView txtAmountValue;
        TextView txtProviderValue;
        TextView txtDescriptionValue;
        TextView txtNotesValue;
        ImageView imgSnapclaimConfImage;
        Button btnOk;
        /// <summary>
        /// These strings come from separate intent extras rather than from the DTO; OnCreate sets
        /// them and SetConfirmationLayout copies them into the labels.
        /// </summary>
        string claimNumValue;
        string planName;
        string claimantName;
        string serviceCat;
        string serviceCode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be set before any FindViewById call, or those lookups find no views.
            SetContentView(Resource.Layout.activity_snapclaim_confirmation);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // Enabling the home button here shows the Up arrow, whose tap is handled in
            // OnOptionsItemSelected.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgSnapclaimConfImage = FindViewById<ImageView>(Resource.Id.imgSnapclaimConfImage);
            txtSnapclaimConfTitle = FindViewById<TextView>(Resource.Id.txtSnapclaimConfTitle);
            txtClaimNumberValue = FindViewById<TextView>(Resource.Id.txtClaimNumberValue);
            txtClaimantValue = FindViewById<TextView>(Resource.Id.txtClaimantValue);
            txtServiceDatesValue = FindViewById<TextView>(Resource.Id.txtServiceDatesValue);
            txtServiceCategoryValue = FindViewById<TextView>(Resource.Id.txtServiceCategoryValue);
            txtServiceCodeValue = FindViewById<TextView>(Resource.Id.txtServiceCodeValue);
            txtRequestedPlanValue = FindViewById<TextView>(Resource.Id.txtRequestedPlanValue);
            txtReimbursementMethodValue = FindViewById<TextView>(Resource.Id.txtReimbursementMethodValue);
            txtAmountValue = FindViewById<TextView>(Resource.Id.txtAmountValue);
            txtProviderValue = FindViewById<TextView>(Resource.Id.txtProviderValue);
            txtDescriptionValue = FindViewById<TextView>(Resource.Id.txtDescriptionValue);
            txtNotesValue = FindViewById<TextView>(Resource.Id.txtNotesValue);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);

            // OK closes the screen without setting a result for the caller.
            btnOk.Click += (sender, args) =>
            {
                Finish();
            };

            // The DTO supplies service dates, amount, reimbursement method, provider, description
            // and notes.
            string json = Intent.GetStringExtra("SnapClaimConfDetailsKey");
            var snapclaimDetails = JsonConvert.DeserializeObject<SaveSnapClaimDTO>(json);

            claimNumValue = Intent.GetStringExtra("SnapClaimConfClaimNumberKey");
            planName = Intent.GetStringExtra("SnapClaimConfPlanNameKey");
            claimantName = Intent.GetStringExtra("SnapClaimConfClaimantNameKey");
            serviceCat = Intent.GetStringExtra("SnapClaimConfServiceCategoryKey");
            serviceCode = Intent.GetStringExtra("SnapClaimConfServiceCodeKey");

            // Tinting applies only when the login has a customization ID above zero; IconColor
            // must then be a string that Color.ParseColor accepts, such as "#RRGGBB", or parsing
            // throws.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {             
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            SetConfirmationLayout(snapclaimDetails);
        }

        private void ApplyPageCustomization(string iconColor)
        {
            txtSnapclaimConfTitle.SetTextColor(Color.ParseColor(iconColor));
            imgSnapclaimConfImage.SetColorFilter(Color.ParseColor(iconColor));
            // The OK button's tint is set only here, not in SetConfirmationLayout.
            btnOk.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        private void SetConfirmationLayout(SaveSnapClaimDTO snapclaimDetails)
        {
            // Title and icon are tinted again under the same condition used in OnCreate, so the
            // colors match ApplyPageCustomization.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtSnapclaimConfTitle.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                imgSnapclaimConfImage.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            string reimbursementMethodValue = null;

            // Only ID 2 maps to "Direct Deposit"; any other value, including 0, shows "Check".
            if (snapclaimDetails.ReimbursementMethodID == 2)
            {
                reimbursementMethodValue = "Direct Deposit";
            }
            else
            {
                reimbursementMethodValue = "Check";
            }

            txtClaimNumberValue.Text = claimNumValue;
            txtClaimantValue.Text = claimantName;
            // Each date is formatted by the AppUtils helper, and the two results are joined with "
            // - " to show the service period as one range.
            txtServiceDatesValue.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(snapclaimDetails.ServiceStartDate)
                + " - " + AppUtils.ConvertNullableDateTimeToMMDDYYYY(snapclaimDetails.ServiceEndDate);
            txtServiceCategoryValue.Text = serviceCat;
            txtServiceCodeValue.Text = serviceCode;
            txtRequestedPlanValue.Text = planName;
            txtReimbursementMethodValue.Text = reimbursementMethodValue;
            // The amount is formatted as currency by AppUtils before it is displayed.
            txtAmountValue.Text = AppUtils.ConvertToCurrency(snapclaimDetails.Amount);
            txtProviderValue.Text = snapclaimDetails.Provider;
            txtDescriptionValue.Text = snapclaimDetails.ServiceDescription;
            txtNotesValue.Text = snapclaimDetails.Notes;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            // Android.Resource.Id.Home is the toolbar Up arrow; returning true marks the tap as
            // handled, and any other item falls through to the base implementation.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
