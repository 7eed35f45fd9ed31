/*
 * Shows the signed-in participant's claims vault as a list that is fetched from the claim
 * repository, sorted newest-first by ClaimProcessID and bound to a RecyclerView adapter. OnCreate
 * wires the views, adapter and navigation, then starts the first fetch. OnResume fetches again
 * only when the static shouldReload flag has been set. The fetch clears that flag before its first
 * await, so the OnResume that follows OnCreate does not fetch a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClaimsVaultActivity : BaseActivity
    {
        //Singletons
        private IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();
    
        #region declarations

        private const string Tag = "***LantaZa.ClaimsVaultActivity***";
        private ImageView imgClaimsVault, imgAddClaim;
        private TextView txtClaimsVault;
        private List<ClaimsVaultClaimDTO> claims;
        private ClaimsVaultListAdapter claimsVaultListAdapter;
        private RecyclerView claimsRecyclerView;
        private AlertDialog progressDialog;
        private LinearLayout lytNoItems, lytAddClaim;

        /// <summary>
        /// Static, so any code can set it to true to make the next OnResume of this activity
        /// refetch the list. The fetch sets it back to false.
        /// </summary>
        public static bool shouldReload = false;

        #endregion

        #region Overriden methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);



            var frameLayout = FindViewById<Android.Widget.FrameLayout>(Resource.Id.contentFrameLayout);

            LayoutInflater.Inflate(Resource.Layout.content_claims_vault, frameLayout);

            imgClaimsVault = FindViewById<ImageView>(Resource.Id.imgClaimsVault);
            txtClaimsVault = FindViewById<TextView>(Resource.Id.txtClaimsVault);
            imgAddClaim = FindViewById<ImageView>(Resource.Id.imgAddClaim);
            claimsRecyclerView = FindViewById<RecyclerView>(Resource.Id.claimsRecyclerView);
            claimsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            claims = new List<ClaimsVaultClaimDTO>();
            claimsVaultListAdapter = new ClaimsVaultListAdapter(claims);
            claimsRecyclerView.SetAdapter(claimsVaultListAdapter);
            // The tapped claim travels to ClaimActivity as a JSON string under the
            // "ClaimsVaultClaim" extra, so that screen must deserialize the same DTO type.
            claimsVaultListAdapter.SubmitClick += (object sender, ClaimsVaultClaimDTO item) => {
                var intent = new Intent(this, typeof(ClaimActivity));
                intent.PutExtra("ClaimsVaultClaim", JsonConvert.SerializeObject(item));
                StartActivity(intent);
            };

            lytNoItems = FindViewById<LinearLayout>(Resource.Id.lytNoItems);
            lytAddClaim = FindViewById<LinearLayout>(Resource.Id.lytAddClaim);
            lytAddClaim.Click += delegate (object sender, EventArgs item) {
                var intent = new Intent(this, typeof(AddClaimsVaultClaimActivity));
                StartActivity(intent);
            };

            // Custom colors apply only when the login carries a positive customization ID;
            // otherwise the layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

             // Not awaited (async void), so OnCreate returns while the fetch runs; results arrive
             // later on the UI thread.
             GetClaimsVaultClaimDetails();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            var claimTabItem = navigationView.Menu.FindItem(Resource.Id.nav_ClaimVault);
            claimTabItem.SetChecked(true);
            // False after the OnCreate fetch has started, so a first launch loads once; true only
            // if something set it after the last fetch began.
            if (shouldReload)
            {
                GetClaimsVaultClaimDetails();
            }

        }
        #endregion

        #region Private methods and fetches
        private async void GetClaimsVaultClaimDetails()
        {
            // A new dialog is created on each call but shown only when the network is reported
            // available. When it is not, the method ends without a message and the list keeps its
            // current contents.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching details..");
            try
            {
                // Reset before the await, so a flag set to true while this request is in flight
                // still triggers another fetch on the next resume.
                shouldReload = false;
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    IList<ClaimsVaultClaimDTO> ClaimsVaultClaims = await ClaimRepository.GetClaimsVaultClaimDetailsAsync(Singleton.Instance.LoginDetails.ParticipantID);
                    // A null or empty result shows the "no items" layout and hides the list. The
                    // previous items stay in the collection but are not visible.
                    if (ClaimsVaultClaims == null || !ClaimsVaultClaims.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        lytNoItems.Visibility = ViewStates.Visible;
                        claimsRecyclerView.Visibility = ViewStates.Gone;
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        lytNoItems.Visibility = ViewStates.Gone;
                        claimsRecyclerView.Visibility = ViewStates.Visible;
                        // Refilled in place rather than reassigned, keeping the same instance that
                        // was passed to the adapter in OnCreate before NotifyDataSetChanged is
                        // raised.
                        claims.Clear();
                        // Highest ClaimProcessID first: IDs 3, 7, 5 are displayed as 7, 5, 3.
                        claims.AddRange(ClaimsVaultClaims.OrderByDescending(x => x.ClaimProcessID));
                        claimsVaultListAdapter.NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged both to logcat and through LogLocalException, and the
                // user sees only a generic error dialog.
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, 56);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgClaimsVault.SetColorFilter(Color.ParseColor(iconColor));
            imgAddClaim.SetColorFilter(Color.ParseColor(iconColor));
            txtClaimsVault.SetTextColor(Color.ParseColor(iconColor));
        }
        #endregion


    }
}
