/*
 * Shows a page of five video tiles inside the body frame of the base activity, and opens a fixed
 * video URL in a Custom Tab when a tile is tapped. OnCreate inflates the page body, binds its
 * views and wires all five tiles to one click handler. When the logged-in organisation has a
 * customization ID above zero, OnCreate tints the titles and icon with its icon color.
 * OnPostCreate and OnResume keep the shared navigation drawer in step with this page. LoadVideo
 * builds and launches the Custom Tabs intent, and colors the toolbar by the same customization
 * rule.
 */
using Android.App;
using Android.OS;
using Android.Views;
using System;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Com.Google.Android.Material.BottomNavigation;
using Com.Google.Android.Material.NavigationRail;
using AndroidX.AppCompat.Widget;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data;
using AndroidX.Browser.CustomTabs;
using static AndroidX.Browser.CustomTabs.CustomTabsIntent;
using Android.Content;
using AndroidX.Core.Content;
using Java.Util.Zip;
using Xamarin.Essentials;
using Android.Graphics;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Portrait only; SingleInstance keeps this activity alone in its own task, so coming back to
    /// the page reuses the existing instance instead of creating a new one.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class InformationalVideosActivity : BaseActivity
    {
        /// <summary>
        /// The five tappable tiles share PlayButtonClicked, which tells them apart by their view
        /// Id.
        /// </summary>
        private FrameLayout lytVideo1;
        private FrameLayout lytVideo2;
        private FrameLayout lytVideo3;
        private FrameLayout lytVideo4;
        private FrameLayout lytVideo5;

        /// <summary>
        /// Title texts and header icon that ApplyPageCustomization recolors.
        /// </summary>
        private TextView txtInfoVideosPageTitle;
        private TextView txtVideTitle1;
        private TextView txtVideTitle2;
        private TextView txtVideTitle3;
        private TextView txtVideTitle4;
        private TextView txtVideTitle5;
        private ImageView imgInfoVideosIcon;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
                        
            FrameLayout framelayout = FindViewById<FrameLayout>(Resource.Id.body_frameLayout);

            // The page body is inflated into body_frameLayout rather than replacing the whole
            // content view, and the FindViewById calls below only find these views after this
            // inflate.
            LayoutInflater.Inflate(Resource.Layout.informational_videos_body, framelayout);


            txtInfoVideosPageTitle = FindViewById<TextView>(Resource.Id.txtInfoVideosPageTitle);
            txtVideTitle1 = FindViewById<TextView>(Resource.Id.txtVideTitle1);
            txtVideTitle2 = FindViewById<TextView>(Resource.Id.txtVideTitle2);
            txtVideTitle3 = FindViewById<TextView>(Resource.Id.txtVideTitle3);
            txtVideTitle4 = FindViewById<TextView>(Resource.Id.txtVideTitle4);
            txtVideTitle5 = FindViewById<TextView>(Resource.Id.txtVideTitle5);
            imgInfoVideosIcon = FindViewById<ImageView>(Resource.Id.imgInfoVideosIcon);

            lytVideo1 = FindViewById<FrameLayout>(Resource.Id.lytVideo1);
            lytVideo1.Click += PlayButtonClicked;

            lytVideo2 = FindViewById<FrameLayout>(Resource.Id.lytVideo2);
            lytVideo2.Click += PlayButtonClicked;

            lytVideo3 = FindViewById<FrameLayout>(Resource.Id.lytVideo3);
            lytVideo3.Click += PlayButtonClicked;

            lytVideo4 = FindViewById<FrameLayout>(Resource.Id.lytVideo4);
            lytVideo4.Click += PlayButtonClicked;

            lytVideo5 = FindViewById<FrameLayout>(Resource.Id.lytVideo5);
            lytVideo5.Click += PlayButtonClicked;

            // A customization ID above zero marks organisation branding; zero or less keeps the
            // colors defined in the layout.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);                             
            }
        }

        /// <summary>
        /// iconColor must be a string Color.ParseColor accepts, such as #RRGGBB or #AARRGGBB; the
        /// same value is applied to every title and the icon.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            //Org-specific
            txtInfoVideosPageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtVideTitle1.SetTextColor(Color.ParseColor(iconColor));
            txtVideTitle2.SetTextColor(Color.ParseColor(iconColor));
            txtVideTitle3.SetTextColor(Color.ParseColor(iconColor));
            txtVideTitle4.SetTextColor(Color.ParseColor(iconColor));
            txtVideTitle5.SetTextColor(Color.ParseColor(iconColor));
            // SetColorFilter tints the icon's pixels with the color instead of changing its
            // background.
            imgInfoVideosIcon.SetColorFilter(Color.ParseColor(iconColor));
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {            
            // Runs after OnCreate has finished, so the drawer and navigation views already exist
            // when the alert dot and icon colors are applied.
            base.OnPostCreate(savedInstanceState);
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Because the instance is reused, the drawer's checked item is set on every resume,
            // not only at creation.
            this.navigationView.Menu.FindItem(Resource.Id.nav_Informational_Videos).SetChecked(true);
        }

        private void PlayButtonClicked(object sender, EventArgs e)
        {
            // sender is the tapped FrameLayout; its Id selects the URL, and an Id not listed in
            // the switch does nothing.
            FrameLayout videoFrameLayout = (FrameLayout)sender;
            switch (videoFrameLayout.Id)
            {
                case (Resource.Id.lytVideo1):
                    LoadVideo("https://embed-ssl.wistia.com/deliveries/1dafb28909bc762e9b2edefb71c3c19f49663e41.bin");
                    break;
                case (Resource.Id.lytVideo2):
                    LoadVideo("https://embed-ssl.wistia.com/deliveries/862e81d5f66b7216f2da7186aa4ec19c89ac4e6c.bin");
                    break;
                case (Resource.Id.lytVideo3):
                    LoadVideo("https://embed-ssl.wistia.com/deliveries/4acdccbdcdf1c1e51e821ef568acd1dc64b907d1.bin");
                    break;
                case (Resource.Id.lytVideo4):
                    LoadVideo("https://embed-ssl.wistia.com/deliveries/45b9228a918c46d0d2cbab7da08c92d2c54bfc0e.bin");
                    break;
                case (Resource.Id.lytVideo5):
                    LoadVideo("https://embed-ssl.wistia.com/deliveries/c0f7eaefcce65a322e624473437a145ba546927d.bin");
                    break;
            }

            
        }

        /// <summary>
        /// Resolves a Custom Tabs package through CustomTabsHelper and falls back to a fixed
        /// browser package name when that returns null or empty.
        /// </summary>
        public void LoadVideo(string videoUrl)
        {
            try
            {
                string url = videoUrl;
                string packageName = CustomTabsHelper.GetPackageNameToUse(this);

                if (string.IsNullOrEmpty(packageName))
                    packageName = "com.android.chrome";

                var builder = new Builder();

                CustomTabColorSchemeParams colorParams;

                // Same branding rule as OnCreate: the organisation's icon color when customized,
                // otherwise the summit_green color resource.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    colorParams = new CustomTabColorSchemeParams.Builder()
                   .SetToolbarColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor))
                   .Build();
                }
                else
                {
                    colorParams = new CustomTabColorSchemeParams.Builder()
                           .SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.summit_green))
                           .Build();
                }

                builder.SetDefaultColorSchemeParams(colorParams);
                // The tab slides in from the right on open, and the reverse slide plays on exit.
                builder.SetStartAnimations(this, Resource.Animation.slide_in_right,
                    Resource.Animation.slide_out_left);
                builder.SetExitAnimations(this, Resource.Animation.slide_in_left,
                    Resource.Animation.slide_out_right);
                // Share state off removes the share action from the tab's menu.
                builder.SetShareState(CustomTabsIntent.ShareStateOff);

                var customTabsIntent = builder.Build();
                // SetPackage pins the intent to that one package; if it is not installed,
                // LaunchUrl throws ActivityNotFoundException.
                customTabsIntent.Intent.SetPackage(packageName);
                customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
            }
            catch (Exception)
            {
                // Any exception in the method, including a color string ParseColor rejects, ends
                // here with this toast and is not rethrown.
                Toast.MakeText(this, "No apps found to load the url", ToastLength.Long).Show();
            }
        }
    }
}
