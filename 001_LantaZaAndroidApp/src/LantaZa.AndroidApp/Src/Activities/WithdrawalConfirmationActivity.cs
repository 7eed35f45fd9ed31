/*
 * Fills a read-only confirmation screen from the Intent extras that started it. Both the OK button
 * and the toolbar Up arrow simply finish the activity, and no result is returned. OnCreate binds
 * every view, then tints the title, image and button with the account's icon colour when
 * customization is on, then copies the extras into the text views. The extras are read only in
 * OnCreate, so a new intent delivered to this single-top activity while it is on top leaves the
 * screen unchanged.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Confirmation of a submitted withdrawal request: shows what WithdrawalActivity hands over
    /// (claim number, plan, qualified or not for custodian plans, amount, remaining balance, distribution method, notes).
    /// </summary>
    [Activity(Label = "",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class WithdrawalConfirmationActivity : AppCompatActivity
    {
        TextView txtWithdrawalConfTitle;
        TextView txtClaimNumberValue;
        TextView txtPlanNameValue;
        TextView txtIsQualifiedValue;
        TextView txtAmountValue;
        TextView txtBalanceValue;
        TextView txtDistMethodValue;
        TextView txtNotesValue;
        LinearLayout lytIsQualified;
        ImageView imgWithdrawalConfImage;
        Button btnOk;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Views can be found only after the layout is set. Before this line, FindViewById
            // gives null.
            SetContentView(Resource.Layout.activity_withdrawal_confirmation);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgWithdrawalConfImage = FindViewById<ImageView>(Resource.Id.imgWithdrawalConfImage);
            txtWithdrawalConfTitle = FindViewById<TextView>(Resource.Id.txtWithdrawalConfTitle);
            txtClaimNumberValue = FindViewById<TextView>(Resource.Id.txtClaimNumberValue);
            txtPlanNameValue = FindViewById<TextView>(Resource.Id.txtPlanNameValue);
            lytIsQualified = FindViewById<LinearLayout>(Resource.Id.lytIsQualified);
            txtIsQualifiedValue = FindViewById<TextView>(Resource.Id.txtIsQualifiedValue);
            txtAmountValue = FindViewById<TextView>(Resource.Id.txtAmountValue);
            txtBalanceValue = FindViewById<TextView>(Resource.Id.txtBalanceValue);
            txtDistMethodValue = FindViewById<TextView>(Resource.Id.txtDistMethodValue);
            txtNotesValue = FindViewById<TextView>(Resource.Id.txtNotesValue);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);

            btnOk.Click += (sender, args) =>
            {
                Finish();
            };

            // A MobileCustomizableElementID above zero turns on the custom colour, while zero or
            // below keeps the layout's own colours. This line throws if LoginDetails has not been
            // set.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            SetConfirmationLayout();
        }

        private void ApplyPageCustomization(string iconColor)
        {
            // Color.ParseColor throws on a value that is not a "#RRGGBB"-style or named colour, so
            // a bad IconColor stops OnCreate before the extras are shown.
            txtWithdrawalConfTitle.SetTextColor(Color.ParseColor(iconColor));
            imgWithdrawalConfImage.SetColorFilter(Color.ParseColor(iconColor));
            btnOk.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        private void SetConfirmationLayout()
        {
            // A missing string extra comes back as null, which leaves that field empty rather than
            // failing.
            txtClaimNumberValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_CLAIM_NUMBER);
            txtPlanNameValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_PLAN_NAME);

            // Only custodian (HSA) plans ask whether the withdrawal is qualified
            if (Intent.GetBooleanExtra(AndroidConstants.WITHDRAW_CONF_IS_CUST_ENABLED, false))
            {
                lytIsQualified.Visibility = ViewStates.Visible;
                // Both flags default to false when absent. A missing custodian flag hides the row,
                // and a missing qualified flag shows "Non-Qualified".
                txtIsQualifiedValue.Text = Intent.GetBooleanExtra(AndroidConstants.WITHDRAW_CONF_IS_QUALIFIED, false) ? "Qualified" : "Non-Qualified";
            }
            else
            {
                lytIsQualified.Visibility = ViewStates.Gone;
            }

            txtAmountValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_AMOUNT);
            txtBalanceValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_BALANCE);
            txtDistMethodValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_DISTRIBUTION_METHOD);
            txtNotesValue.Text = Intent.GetStringExtra(AndroidConstants.WITHDRAW_CONF_NOTES);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            // Home is the toolbar Up arrow enabled in OnCreate. It closes this screen just as OK
            // does, instead of navigating to a parent activity.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
