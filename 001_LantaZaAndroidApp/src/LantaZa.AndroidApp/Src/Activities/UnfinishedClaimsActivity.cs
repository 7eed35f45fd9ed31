/*
 * Shows the signed-in participant's unfinished claims in a scrolling list and lets the user reopen
 * one. OnCreate binds the views, tints them when the login carries a customization element, and
 * then starts the asynchronous fetch. The fetch fills the shared unfinishedClaims field before
 * SetUnfinishedClaimsList builds the list from it. Tapping a row hands that claim, as JSON, to
 * SnapclaimActivity and closes this screen. The Ok button and the toolbar's up arrow simply close
 * it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop means a launch while this screen is already on top reuses it instead of stacking
    /// another copy.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class UnfinishedClaimsActivity : AppCompatActivity
    {
        ImageView imgUnfinishedClaimsIcon;
        TextView txtUnfinishedClaimsTitle, txtNoRecords;
        RecyclerView rvUnfinishedClaimsList;
        RecyclerView.LayoutManager claimsListLayoutManager;
        Button btnOk;
        UnfinishedClaimsAdapter unfinishedClaimsAdapter;

        /// <summary>
        /// Set only by GetUnfinishedClaimsList and read by SetUnfinishedClaimsList, so the second
        /// must run after the first has assigned it.
        /// </summary>
        IList<UnfinishedClaimDTO> unfinishedClaims;
        Android.App.AlertDialog progressDialog;
        const string Tag = "***LantaZa.UnfinishedClaimsActivity***";

        /// <summary>
        /// Resolved from the container on every access rather than kept in a field.
        /// </summary>
        IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_unfinished_claims);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgUnfinishedClaimsIcon = FindViewById<ImageView>(Resource.Id.unfinishedClaimsIcon);
            txtUnfinishedClaimsTitle = FindViewById<TextView>(Resource.Id.unfinishedClaimsTitle);
            txtNoRecords = FindViewById<TextView>(Resource.Id.txtNoRecords);
            rvUnfinishedClaimsList = FindViewById<RecyclerView>(Resource.Id.rv_unfinished_claims_list);
            btnOk = FindViewById<Button>(Resource.Id.btn_ok);
            btnOk.Click += (s, e) => { Finish(); };

            // Customization runs only for a positive element ID, and IconColor must then be a
            // string Color.ParseColor accepts, such as "#1E88E5", because ParseColor throws on
            // anything else.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }
            GetUnfinishedClaimsList(Singleton.Instance.LoginDetails.ParticipantID);
        }

        /// <summary>
        /// Runs as async void from OnCreate, so any failure in the repository call is handled only
        /// by its own catch. Without a network it returns without showing the progress dialog or
        /// filling the list.
        /// </summary>
        async void GetUnfinishedClaimsList(long participantID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Unfinished Claims..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var details = ClaimRepository.GetUnfinishedClaimDetailsAsync(participantID);
                    // The await resumes on the UI thread's context, so the code after it may
                    // update views directly.
                    unfinishedClaims = await details;

                    // A null result gets an info dialog, whereas an empty list is passed on and
                    // shown as the no-records text.
                    if (unfinishedClaims == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.info), "No details to display");
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        SetUnfinishedClaimsList();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 66);
                AndroidUtils.DismissDialog(progressDialog);
                // Any failure, whether from the network call or from building the list, ends with
                // the progress dialog dismissed and a generic message rather than the error text.
                AndroidUtils.DisplayDialog (this, Resources.GetString (Resource.String.info).ToString(), "There is something wrong with your application, please contact your administrator.");
            }
        }

        void SetUnfinishedClaimsList()
        {
            // Newest first: claims received on days 3, 10 and 7 are listed as 10, 7, 3.
            if (unfinishedClaims.Any())
            {
                var unfinishedClaimsList = unfinishedClaims
                    .OrderByDescending(x => x.ClaimReceivedDate)
                    .ToList();
                claimsListLayoutManager = new LinearLayoutManager(this);
                unfinishedClaimsAdapter = new UnfinishedClaimsAdapter(unfinishedClaimsList);
                rvUnfinishedClaimsList.SetLayoutManager(claimsListLayoutManager);
                // Subscribing on each new adapter ties row taps to OnClaimsItemClick.
                unfinishedClaimsAdapter.ItemClick += OnClaimsItemClick;
                rvUnfinishedClaimsList.SetAdapter(unfinishedClaimsAdapter);
                txtNoRecords.Visibility = ViewStates.Gone;
            }
            else
            {
                rvUnfinishedClaimsList.Visibility = ViewStates.Gone;
                txtNoRecords.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Passes the claim as a JSON string under SelectedUnfinishedClaimItem, together with a
        /// true IsUnfinishedClaimKey flag. Finishing afterwards means going back from the started
        /// screen does not return to this list.
        /// </summary>
        private void OnClaimsItemClick(object sender, UnfinishedClaimDTO item)
        {
            var intent = new Intent(this, typeof(SnapclaimActivity));
            intent.PutExtra("IsUnfinishedClaimKey", true);
            intent.PutExtra("SelectedUnfinishedClaimItem", JsonConvert.SerializeObject(item));
            StartActivity(intent);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar up arrow closes the screen the same way the Ok button does.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        //Apply Page Customization
        void ApplyPageCustomization(string iconColor)
        {
            // The same colour is parsed three times to tint the icon, the title text and the Ok
            // button's background.
            imgUnfinishedClaimsIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtUnfinishedClaimsTitle.SetTextColor(Color.ParseColor(iconColor));
            btnOk.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }
    }
}
