/*
 * Lists the user's alerts inside the frame provided by BaseActivity. It fetches them from the
 * notification repository, binds them to a RecyclerView adapter, stores in the singleton whether
 * any are unacknowledged and refreshes the navigation red dot. A switch narrows the list to
 * receipt-request and ineligible-expense alerts by building a new adapter on each toggle. The
 * static shouldReload flag, set by the alert detail screen, makes OnResume fetch again. Tapping an
 * alert serializes it to JSON and opens the detail screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using LantaZa.Business.Models;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using Android.Util;
using Android.Views;
using static LantaZa.Business.AppConstants.AppEnums;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Content.Res;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop lets navigation back to this screen reuse the existing instance, whose OnResume
    /// then decides whether to refetch.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlertsActivity : BaseActivity
    {
        private TextView txtAlertsTitle;
        private ImageView imgAlertsIcon;
        private Switch switchFilterAlerts;

        RecyclerView alertsRecyclerView;
        LinearLayout lytNoAlerts;
        private RecyclerView.LayoutManager alertListLayoutManager;
        /// <summary>
        /// alertsList holds the last fetch result; filteredAlertsList is rebuilt from it on each
        /// switch toggle and is never fetched itself.
        /// </summary>
        private IList<AlertDTO> alertsList;
        private IList<AlertDTO> filteredAlertsList;
        private AlertsListAdapter alertsListAdapter;
        private Context alertsContext;
        /// <summary>
        /// Static, so the detail screen can set it; GetAlerts clears it at the start of every
        /// fetch.
        /// </summary>
        public static bool shouldReload = false;

        private const string Tag = "***LantaZa.AlertsActivity***";
        private AlertDialog progressDialog;
        

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The page layout is inflated into the content frame created by base.OnCreate, so that
            // call must come first.
            FrameLayout contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.contentFrameLayout);
            LayoutInflater.Inflate(Resource.Layout.AppAlertsPageLayout, contentFrameLayout);

            alertsContext = this;
            txtAlertsTitle = FindViewById<TextView>(Resource.Id.txtAlertsTitle);
            imgAlertsIcon = FindViewById<ImageView>(Resource.Id.imgAlertsIcon);
            switchFilterAlerts = FindViewById<Switch>(Resource.Id.switchFilterAlerts);
            alertsRecyclerView = FindViewById<RecyclerView>(Resource.Id.AlertsRecyclerView);
            lytNoAlerts = FindViewById<LinearLayout>(Resource.Id.lytNoAlerts);

            //page customizations
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);

            // GetAlerts sets Checked to false before this handler is attached, so the first load
            // does not raise SwitchToggle.
            GetAlerts(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.IsMasterTPA, null);
            switchFilterAlerts.CheckedChange += SwitchToggle;
        }

        /// <summary>
        /// Draws the red dot from the singleton's current value before the fetch finishes;
        /// SetAlertsPageLayout redraws it once fresh alerts arrive.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgAlertsIcon.SetColorFilter(Color.ParseColor($"{iconColor}"));
            txtAlertsTitle.SetTextColor(Color.ParseColor($"{iconColor}"));
            switchFilterAlerts.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch($"{iconColor}");
            switchFilterAlerts.TrackTintList = AndroidUtils.GetCustomTrackForSwitch($"{iconColor}");
        }
        /// <summary>
        /// Does nothing until alerts have loaded. Each toggle builds a new adapter and subscribes
        /// OnAlertItemClick to it, so the list shown always matches the switch state.
        /// </summary>
        private void SwitchToggle(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (alertsList != null && alertsList.Count > 0)
            {
                filteredAlertsList = new List<AlertDTO>();

                if (switchFilterAlerts.Checked)
                {
                    // When custom branding is active, the thumb is recoloured with the icon colour
                    // while the switch is on.
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        switchFilterAlerts.ThumbTintList = ColorStateList.ValueOf(Color.ParseColor($"{Singleton.Instance.LoginDetails.IconColor}"));

                    filteredAlertsList.Clear();

                    // filtering alert type of 2 and 4
                    filteredAlertsList = alertsList.Where(x => (x.AlertType == MobileAlertType.RequestReceipt || x.AlertType == MobileAlertType.IneligibleExpense))
                                                           .Select(x => x)
                                                           .Distinct()
                                                           .ToList();

                    // If no alert has one of the two types, the empty-state panel replaces the
                    // list.
                    if (filteredAlertsList.Count > 0)
                    {
                        alertsListAdapter = new AlertsListAdapter(filteredAlertsList, this);
                        alertsListAdapter.ItemClick += new EventHandler<AlertDTO>(OnAlertItemClick);
                        alertsRecyclerView.SetAdapter(alertsListAdapter);
                    } else
                    {
                        lytNoAlerts.Visibility = ViewStates.Visible; 
                        alertsRecyclerView.Visibility = ViewStates.Gone;
                    }
                    
                }
                else
                {
                    // Turning the filter off restores the full list and undoes any empty-state
                    // panel shown by the filtered view.
                    alertsListAdapter = new AlertsListAdapter(alertsList, this);
                    alertsListAdapter.ItemClick += new EventHandler<AlertDTO>(OnAlertItemClick);
                    alertsRecyclerView.SetAdapter(alertsListAdapter);

                    lytNoAlerts.Visibility = ViewStates.Gone;
                    alertsRecyclerView.Visibility = ViewStates.Visible;
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            //set the selected nav item (showing checked state)
            navigationView.Menu.FindItem(Resource.Id.nav_Alerts).SetChecked(true);


            // OnCreate's fetch clears the flag before its first await, so the OnResume that
            // follows creation does not fetch a second time.
            if (shouldReload)
            {
                GetAlerts(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.IsMasterTPA, null);
            } 
        }

        /// <summary>
        /// Turning the switch off first raises SwitchToggle if it was on, which rebinds the
        /// previous full list until the new one arrives. When offline, it returns silently and
        /// keeps the old list. A null or empty result shows the empty-state panel, and exceptions
        /// are logged with identifier 17.
        /// </summary>
        private async void GetAlerts(long userID, long participantID, bool isMasterTPA, bool? isAcknowledged)
        {
            switchFilterAlerts.Checked = false;
            progressDialog = AndroidUtils.GetProgressBar(this, $"Fetching your alerts..");

            try
            {
                // Cleared before the network check, so a fetch skipped for lack of network is not
                // retried on the next resume.
                shouldReload = false;
                if (!AndroidUtils.IsNetworkAvailable(this))
                {
                    return;
                }
                else
                {
                    progressDialog.Show();
                    alertsList = await NotificationRepository.GetAlertsAsync(userID, participantID, isMasterTPA, isAcknowledged);

                    if (alertsList == null || !alertsList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);

                        lytNoAlerts.Visibility = ViewStates.Visible;
                        alertsRecyclerView.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        SetAlertsPageLayout();
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(alertsContext, ex, 17);

                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// A new layout manager and adapter are created on every call. The unacknowledged flag is
        /// true when any alert has IsAcknowledged false, and it drives the red dot. For example,
        /// three alerts with one unacknowledged give true.
        /// </summary>
        private void SetAlertsPageLayout()
        {
            if (alertsList.Count > 0)
            {
                alertListLayoutManager = new LinearLayoutManager(this);
                alertsListAdapter = new AlertsListAdapter(alertsList, this);
                alertsRecyclerView.SetLayoutManager(alertListLayoutManager);
                alertsListAdapter.ItemClick += new EventHandler<AlertDTO>(OnAlertItemClick);
                alertsRecyclerView.SetAdapter(alertsListAdapter);

                bool isUnAcknowledgedAlertsPresent = alertsList.Where(x => x.IsAcknowledged == false)
                    .Select(x => x)
                    .Any();

                Singleton.Instance.IsUnAcknowledgedAlertsPresent = isUnAcknowledgedAlertsPresent;
                SetRedDotForAlertsItem();

                lytNoAlerts.Visibility = ViewStates.Gone;
                alertsRecyclerView.Visibility = ViewStates.Visible;
            }
            else
            {
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), $"{"You have no alerts to display"}");
                lytNoAlerts.Visibility = ViewStates.Visible;
                alertsRecyclerView.Visibility = ViewStates.Gone;
            }
            // Also reached after the populated branch, which does not dismiss the dialog itself.
            AndroidUtils.DismissDialog(progressDialog);
        }

        /// <summary>
        /// The whole alert is passed as JSON under the key AlertDetailActivity deserializes in its
        /// OnCreate.
        /// </summary>
        private void OnAlertItemClick(object sender, AlertDTO item)
        {
            var intent = new Intent(this, typeof(AlertDetailActivity));
            intent.PutExtra("SelectedAlertItem", JsonConvert.SerializeObject(item));

            StartActivity(intent);
        }

        /// <summary>
        /// Resolved from the IoC container on every access, as in the detail screen.
        /// </summary>
        private INotificationRepository NotificationRepository => IocRegistration.Instance.GetInstance<INotificationRepository>();
    }
}
