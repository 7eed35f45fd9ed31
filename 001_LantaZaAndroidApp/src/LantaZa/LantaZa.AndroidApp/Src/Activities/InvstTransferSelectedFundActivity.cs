/*
 * First step of a fund-to-fund transfer. The user chooses dollar or percentage, enters a value,
 * and the value is checked before the allocation step opens. The fund to transfer comes as JSON in
 * the "SelectedCustomFundToTransfer" extra, and the plan ID comes from "SelectedBenefitPlanId",
 * which defaults to 0. On success, Continue forwards the plan ID, the transfer type, the raw
 * entered text and the re-serialized fund to InvstTransferFundAllocationActivity. The Back button
 * and toolbar Home finish with Canceled. The Cancel button, or an Ok result from the allocation
 * step, finishes this activity with Ok as well.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Label = "",
        LaunchMode = LaunchMode.SingleTask
    )]
    public class InvstTransferSelectedFundActivity : AppCompatActivity
    {

        /// <summary>
        /// Kept in step with the radio buttons and sent to the allocation step; it stays ' ' only
        /// until OnCreate sets 'D'.
        /// </summary>
        private char transferType = ' '; //D = Dollar, P = Percentage
        private FundDetailsDTO selectedFund;
        /// <summary>
        /// Stays 0 when the launching intent has no plan ID.
        /// </summary>
        private long planID;

        private ImageView imgTransferFundIcon;
        private TextView txtTransferFundTitle;
        private TextView txtSelectedFundName;
        private TextView txtAvailableAmnt;
        private EditText edtDollarOrPercent;
        private RadioGroup transferTypeRadioGroup;
        private RadioButton rbDollar;
        private RadioButton rbPercentage;
        private Button btnCancel;
        private Button btnBack;
        private Button btnContinue;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.invstActivityTransferSelectedFund);

            AndroidX.AppCompat.Widget.Toolbar mToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarInvstTransferSelectedFund);
            SetSupportActionBar(mToolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            selectedFund = JsonConvert.DeserializeObject<FundDetailsDTO>(Intent.GetStringExtra("SelectedCustomFundToTransfer"));
            planID = Intent.GetLongExtra("SelectedBenefitPlanId", 0);

            imgTransferFundIcon = FindViewById<ImageView>(Resource.Id.imgInvstTransferFundIcon);
            txtTransferFundTitle = FindViewById<TextView>(Resource.Id.tvInvstTransferFundTitle);
            txtSelectedFundName = FindViewById<TextView>(Resource.Id.tvInvstTransferSelectedFundName);
            txtAvailableAmnt = FindViewById<TextView>(Resource.Id.tvInvstTransferSelectedFundAvailableAmount);

            edtDollarOrPercent = FindViewById<EditText>(Resource.Id.tvInvstTransferSelectedFundDollarOrPercent);

            transferTypeRadioGroup = FindViewById<RadioGroup>(Resource.Id.rgInvstTransferSelectedFundTransferType);
            rbDollar = FindViewById<RadioButton>(Resource.Id.rbInvstTransferSelFundDollar);
            rbPercentage = FindViewById<RadioButton>(Resource.Id.rbInvstTransferSelFundPercentage);

            btnCancel = FindViewById<Button>(Resource.Id.btnInvstTransferFund);
            btnBack = FindViewById<Button>(Resource.Id.btnInvestCancel);
            btnContinue = FindViewById<Button>(Resource.Id.btnInvstBackToHistory);

            btnCancel.Click += BtnCancelOnClick;
            btnBack.Click += BtnBackOnClick;
            btnContinue.Click += BtnContinueOnClick;

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            // The dollar default is set before CheckedChange is subscribed, so the handler does
            // not run for it; transferType and the hint are therefore set by hand here.
            rbDollar.Checked = true;
            transferType = 'D';
            edtDollarOrPercent.Hint = "Enter the Amount";
            transferTypeRadioGroup.CheckedChange += radioGroup_CheckedChange;

            // When the fund is null, the name and available-amount fields keep their layout
            // defaults; Continue in dollar mode still reads selectedFund.MarketValue.
            if (selectedFund != null)
            {
                SetSelectedFundPageUI();
            }

        }

        /// <summary>
        /// validFormInput starts false and is set only by the branch of the checked radio button.
        /// With a market value of 1000, entering 1500 shows the limit dialog, while entering
        /// exactly 1000 passes because the comparison is a strict greater-than. Percentages are
        /// checked only by IsValidPositivePercentage, with no upper limit applied here.
        /// </summary>
        private void BtnContinueOnClick(object sender, System.EventArgs e)
        {
            bool validFormInput = false;

            if (rbDollar.Checked)
            {
                validFormInput = AppUtils.IsValidPositiveCurrency(edtDollarOrPercent.Text);

                if (!validFormInput)
                {
                    AndroidUtils.DisplayDialog(this, "Alert", "Please enter a valid amount.");
                }
                else
                {
                    // Invariant culture makes '.' the decimal separator whatever the device locale
                    // is, so the parse reads the text the same way on every device.
                    decimal dollarToTransfer = decimal.Parse(edtDollarOrPercent.Text, System.Globalization.CultureInfo.InvariantCulture);

                    if (dollarToTransfer > selectedFund.MarketValue)
                    {
                        validFormInput = false;
                        AndroidUtils.DisplayDialog(this, "Alert", $"You can only transfer up to: {AppUtils.ConvertToCurrency(selectedFund.MarketValue)}");
                    }
                }
            }
            else if (rbPercentage.Checked)
            {
                validFormInput = AppUtils.IsValidPositivePercentage(edtDollarOrPercent.Text);

                if (!validFormInput)
                {
                    AndroidUtils.DisplayDialog(this, "Alert", "Please enter a valid percentage value.");
                }
            }

            if (validFormInput)
            {
                Intent transferFundAllocationIntent = new Intent(this, typeof(InvstTransferFundAllocationActivity));

                transferFundAllocationIntent.PutExtra("SelectedBenefitPlanId", planID);
                // The type goes as a char extra ('D' or 'P'), and the entered value is forwarded
                // as the unparsed text.
                transferFundAllocationIntent.PutExtra("DollarOrPercentToTransfer", transferType);
                transferFundAllocationIntent.PutExtra("EnteredAmountOrPercentToTransfer", edtDollarOrPercent.Text);
                transferFundAllocationIntent.PutExtra("SelectedCustomFundToTransfer", JsonConvert.SerializeObject(selectedFund));

                // The request code lets OnActivityResult recognize the result of this allocation
                // step among any others.
                StartActivityForResult(transferFundAllocationIntent, AndroidConstants.TRANSFER_FUND_TO_FUND_ALLOCATE_FUND_CANCEL_CODE);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Canceled, or a result for any other request code, leaves this screen open so the
            // user can change the value and continue again.
            if (requestCode == AndroidConstants.TRANSFER_FUND_TO_FUND_ALLOCATE_FUND_CANCEL_CODE && resultCode == Result.Ok)
            {
                // 8006 = will let us know to close this activity and return back to the fund list activity, we just need to let the corresponding activity know that they 
                // should close as well
                SetResult(Result.Ok);
                Finish();

            }
        }

        /// <summary>
        /// Back reports Canceled, while Cancel reports Ok, the same result this activity passes up
        /// when the allocation step completes.
        /// </summary>
        private void BtnBackOnClick(object sender, System.EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        private void BtnCancelOnClick(object sender, System.EventArgs e)
        {
            SetResult(Result.Ok);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // SetResult comes first because the inherited back handling finishes the
                    // activity without setting a result of its own.
                    SetResult(Result.Canceled);
                    OnBackPressed();

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only the type and the hint change here; text already typed stays in the field and is
        /// judged under the newly chosen type.
        /// </summary>
        private void radioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {

            if (rbDollar.Checked)
            {
                transferType = 'D';
                edtDollarOrPercent.Hint = "Enter the Amount";
            }
            else if (rbPercentage.Checked)
            {
                transferType = 'P';
                edtDollarOrPercent.Hint = "Enter the Percentage";
            }
        }

        private void SetSelectedFundPageUI()
        {
            txtSelectedFundName.Text = selectedFund.FundName.Trim();
            txtAvailableAmnt.Text = $"({AppUtils.ConvertToCurrency(selectedFund.MarketValue)} available)";
        }

        /// <summary>
        /// The same parsed color tints the icon, the title, all three buttons and both radio
        /// buttons; an unparseable iconColor throws from Color.ParseColor.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            imgTransferFundIcon.SetColorFilter(Color.ParseColor(iconColor));

            txtTransferFundTitle.SetTextColor(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnContinue.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnBack.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            rbDollar.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rbPercentage.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

    }
}
