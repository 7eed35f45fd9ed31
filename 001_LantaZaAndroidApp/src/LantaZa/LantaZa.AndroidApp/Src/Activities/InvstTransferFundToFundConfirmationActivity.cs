/*
 * Shows the outcome of a fund-to-fund transfer. OnCreate binds the views and reads a JSON
 * SaveFundToFundTransferResultDTO from the "ResultFundToFundTransfer" intent extra. It recolors
 * the page from the logged-in user's icon color when customization is enabled, then fills the
 * summary fields and the destination-fund list. The OK button, toolbar Home and the back button
 * each set Result.Ok before finishing, so the launching activity receives the same result
 * whichever way the user leaves. The account owner and processor fields both come from the shared
 * Singleton login details, not from the transfer result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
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
    public class InvstTransferFundToFundConfirmationActivity : AppCompatActivity
    {
        /// <summary>
        /// View references are assigned in OnCreate after SetContentView and are used later by
        /// ApplyPageCustomization and SetConfirmationPageUI.
        /// </summary>
        private ImageView imgTransferFundToFundConfIcon;
        private TextView txtTransferFundToFundConfTitle;
        private TextView txtAccOwner;
        private TextView txtAccNumber;
        private TextView txtFundTransferredFrom;
        private TextView txtConfirmationNumber;
        private TextView txtProcessor;
        private TextView txtConfDateTime;
        private TextView txtTransferredValue;
        private TextView txtAllocationPercentageTotal;
        private Button btnOk;

        private RecyclerView rvFundsList;
        private RecyclerView.LayoutManager fundListLayoutManager;
        private InvstTransferFundToFundConfirmationFundListAdapter fundsListAdapter;

        private LinearLayout lytListTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.invstActivityTransferFundToFundConfirmation);

            AndroidX.AppCompat.Widget.Toolbar mToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarInvstTransferFundToFundConfirmation);
            SetSupportActionBar(mToolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgTransferFundToFundConfIcon = FindViewById<ImageView>(Resource.Id.imgInvstTransferFundConfIcon);
            txtTransferFundToFundConfTitle = FindViewById<TextView>(Resource.Id.tvInvstTransferToFundConfTitle);
            txtAccOwner = FindViewById<TextView>(Resource.Id.tvInvstTransferFundAccOwner);
            txtAccNumber = FindViewById<TextView>(Resource.Id.tvInvstTransferFundAccNumber);
            txtFundTransferredFrom = FindViewById<TextView>(Resource.Id.tvInvstTransferFundFromFund);
            txtConfirmationNumber = FindViewById<TextView>(Resource.Id.tvInvstTransferFundConfNumber);
            txtProcessor = FindViewById<TextView>(Resource.Id.tvInvstTransferFundProcessor);
            txtConfDateTime = FindViewById<TextView>(Resource.Id.tvInvstTransferFundConfDT);
            txtTransferredValue = FindViewById<TextView>(Resource.Id.tvInvstTransferFundTransferredValue);
            txtAllocationPercentageTotal = FindViewById<TextView>(Resource.Id.tvInvstTransferFundAllocationPercentage);
            lytListTitle = FindViewById<LinearLayout>(Resource.Id.lytListTitle);

            rvFundsList = FindViewById<RecyclerView>(Resource.Id.rvTransferFundToFundConfirmationFundList);
            btnOk = FindViewById<Button>(Resource.Id.btnInvstTransferFundToFundConfirmationOk);

            // The result is null-checked below; when it is null, the summary fields keep their
            // layout defaults and the fund list gets no adapter.
            var fundToFundTransferResult = JsonConvert.DeserializeObject<SaveFundToFundTransferResultDTO>(Intent.GetStringExtra("ResultFundToFundTransfer"));

            // Customization runs only for an element ID above zero; zero or a negative ID keeps
            // the layout's own colors.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // ApplyPageCustomization runs after every view it recolors has been looked up,
                // because it dereferences the icon, title, button and list header.
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            if (fundToFundTransferResult != null)
            {
                SetConfirmationPageUI(fundToFundTransferResult);
            }

            btnOk.Click += (s, e) =>
            {
                SetResult(Result.Ok);
                Finish();
            };
        }

        /// <summary>
        /// Toolbar Home ends the screen the same way as OK; every other menu item falls through to
        /// the base handling.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    SetResult(Result.Ok);
                    Finish();

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Color.ParseColor is called once for each view and throws if iconColor is not a color
        /// string Android can parse.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            imgTransferFundToFundConfIcon.SetColorFilter(Color.ParseColor(iconColor));

            txtTransferFundToFundConfTitle.SetTextColor(Color.ParseColor(iconColor));
            btnOk.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // The cast requires the list header's background to be a GradientDrawable; any other
            // drawable type throws InvalidCastException.
            GradientDrawable gd = (GradientDrawable)lytListTitle.Background;
            // The header is filled with the icon color adjusted by a factor of 0.50 through
            // AndroidUtils.TintAndParseColor, cast to int for SetColor.
            gd.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.50));

            lytListTitle.Background = gd;
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Ok);
            Finish();
        }

        /// <summary>
        /// FullName and SourceFund are trimmed, so both must be non-null; the other text fields are
        /// assigned as they arrive.
        /// </summary>
        private void SetConfirmationPageUI(SaveFundToFundTransferResultDTO saveFundTransferResult)
        {
            txtAccOwner.Text = Singleton.Instance.LoginDetails.FullName.Trim();
            txtAccNumber.Text = saveFundTransferResult.AccountNumber;
            txtFundTransferredFrom.Text = saveFundTransferResult.SourceFund.Trim();
            txtConfirmationNumber.Text = saveFundTransferResult.ConfirmationNumber;
            txtProcessor.Text = Singleton.Instance.LoginDetails.FullName.Trim();
            txtConfDateTime.Text = saveFundTransferResult.ConfirmationDate;

            // 'D' formats the value as currency. 'P' appends " %", so a value of 25 shows "25 %".
            // Any other type leaves the transferred-value text unchanged.
            if (saveFundTransferResult.TransferType == 'D')
            {
                txtTransferredValue.Text = AppUtils.ConvertToCurrency(saveFundTransferResult.TransferredValue);
            }
            else if (saveFundTransferResult.TransferType == 'P')
            {
                txtTransferredValue.Text = saveFundTransferResult.TransferredValue.ToString() + " %";
            }

            // A vertical LinearLayoutManager lists the destination funds, one row per entry in
            // DestinationFunds, through the confirmation adapter.
            fundListLayoutManager = new LinearLayoutManager(this);
            rvFundsList.SetLayoutManager(fundListLayoutManager);

            fundsListAdapter = new InvstTransferFundToFundConfirmationFundListAdapter(this, saveFundTransferResult.DestinationFunds);
            rvFundsList.SetAdapter(fundsListAdapter);
        }

    }
}
