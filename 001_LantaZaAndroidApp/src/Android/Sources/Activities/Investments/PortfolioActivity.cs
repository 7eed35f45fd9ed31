/*
 * Shows a portfolio breakdown that the calling screen passes in as a JSON string extra; no network
 * call is made. OnCreate deserializes the extra into a list, binds the list to a RecyclerView
 * adapter, and shows the total market value formatted as currency. Icon and title take the login's
 * custom color when a customizable element ID is set.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PortfolioActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PortfolioBreakdown);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            var portfolioDetailsImage = FindViewById<ImageView>(Resource.Id.imgPortfolioGraphic);
            var portfolioTitleText = FindViewById<TextView>(Resource.Id.txtPortfolioTitle);
            var portfolioList = FindViewById<RecyclerView>(Resource.Id.portfolioBreakdownList);
            var portfolioValue = FindViewById<TextView>(Resource.Id.txtPortfolioValue);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this);
            portfolioList.SetLayoutManager(layoutManager);

            // The JSON is deserialized once here, and the same list is given to the adapter and
            // used for the total.
            List<PortfolioDetailsDTO> portfolioDetails = JsonConvert.DeserializeObject<List<PortfolioDetailsDTO>>(Intent.GetStringExtra("InvestmentPortfolioBreakdownDetailsKey"));
            InvestmentPortfolioListAdapter portfolioAdapter = new InvestmentPortfolioListAdapter(portfolioDetails, this);
            portfolioList.SetAdapter(portfolioAdapter);
            // The total is the sum of MarketValue over every row. Example: 1200.50 + 799.50 =
            // 2000.00, which is then passed to ConvertToCurrency for display.
            var totalPortfolioValue = portfolioDetails.Sum(x => x.MarketValue);
            portfolioValue.Text = AppUtils.ConvertToCurrency(totalPortfolioValue);

            // Without a positive customizable element ID, the icon and title keep the colors from
            // the layout.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                var mobileCustomizableElements = Singleton.Instance.LoginDetails;
                var iconColor = mobileCustomizableElements.IconColor;

                portfolioDetailsImage.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
                portfolioTitleText.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            }
        }

        /// <summary>
        /// The toolbar's Home/up item closes this screen; any other item goes to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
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
    }
}
