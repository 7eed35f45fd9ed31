/*
 * Shows a participant's events for one coverage plan in a list, and opens a detail screen for
 * events that have attachments. OnCreate sets up the toolbar and keeps the plan name and type from
 * the launching intent. It then starts the async fetch with the plan ID from the intent and the
 * participant and TpaID values from the shared singleton. The fetch either reveals a no-events
 * message or fills the recycler view, tinting the title area when a customizable element is set. A
 * click forwards the stored plan name and type together with the event as JSON.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// With SingleTop, relaunching while this activity is on top reuses the instance, so OnCreate,
    /// and with it the fetch, does not run again.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class EventsActivity : AppCompatActivity
    {
        private Android.App.AlertDialog progressDialog;
        private const string Tag = "***LantaZa.EventsActivity***";
        /// <summary>
        /// Name and type are kept only to forward them to the detail screen when an event is
        /// clicked.
        /// </summary>
        private string coveragePlanName;
        private string coveragePlanType;

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_events_coverage);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            coveragePlanName = this.Intent.GetStringExtra("CoveragePlanNameKey");
            coveragePlanType = this.Intent.GetStringExtra("CoveragePlanTypeKey");

            // A missing plan ID extra becomes 0. The login details in the singleton must already
            // be set, or this line throws before the fetch starts.
            GetPBEventDetails(Singleton.Instance.LoginDetails.ParticipantID,Singleton.Instance.TpaID, this.Intent.GetLongExtra("CoveragePlanIDKey",0));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow just closes this screen.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                
            }

            return base.OnOptionsItemSelected(item);
        }
        
        /// <summary>
        /// Being async void, callers cannot await or catch its failures, so every exception is
        /// handled in the catch block below. The progress dialog is created here but only shown
        /// once the network check passes.
        /// </summary>
        private async void GetPBEventDetails(long participantID, long tpaID, long planID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, $"Fetching your coverage events notification details..");
            try
            {
               
                // Without a network the method does nothing further: the dialog is never shown and
                // the views keep their layout defaults.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    ImageView imgEventTitle = FindViewById<ImageView>(Resource.Id.event_title_icon);
                    TextView txtEventTitle = FindViewById<TextView>(Resource.Id.txt_event_title);
                    TextView txtNoEventsText = FindViewById<TextView>(Resource.Id.txt_event_no_coverage);
                    LinearLayout lytEvents = FindViewById<LinearLayout>(Resource.Id.LytEvents);
                    LinearLayout lytEventsTitle = FindViewById<LinearLayout>(Resource.Id.lyt_event_coverage);


                    RecyclerView eventsRecyclerView = FindViewById<RecyclerView>(Resource.Id.activity_events_list);

                    
                    // Shown just before the await; each outcome below, including the catch,
                    // dismisses it.
                    progressDialog.Show();

                    var events = await AccountRepository.GetPBEventDetailsAsync(participantID,tpaID, planID);

                    // A null result and an empty list are handled the same way.
                    if (events == null || !events.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        lytEvents.Visibility = ViewStates.Gone;
                        txtNoEventsText.Visibility = ViewStates.Visible;
                       
                          AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name),
                        $"No events for the selected coverage.");

                    } else {
                        AndroidUtils.DismissDialog(progressDialog);
                        lytEvents.Visibility = ViewStates.Visible;
                        txtNoEventsText.Visibility = ViewStates.Gone;
                        // IconColor must be a string Color.ParseColor accepts. Otherwise the
                        // exception falls to the catch, and the generic error dialog appears after
                        // the list was made visible.
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            var iconColor = Singleton.Instance.LoginDetails.IconColor;
                            imgEventTitle.SetColorFilter(Color.ParseColor(iconColor));
                            txtEventTitle.SetTextColor(Color.ParseColor(iconColor));
                            // The cast requires the title layout's background to be a
                            // GradientDrawable; any other drawable throws into the catch.
                            GradientDrawable eventsTitleDrawable =
                                (GradientDrawable) lytEventsTitle.Background;
                            // The title background gets the icon color passed through
                            // TintAndParseColor with 0.5, converted to int for SetColor.
                            eventsTitleDrawable.SetColor(
                                (int) AndroidUtils.TintAndParseColor(iconColor, 0.5));
                            lytEventsTitle.Background = eventsTitleDrawable;
                        }

                        eventsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
                        // A new adapter is built from the fetched events, with item clicks routed
                        // to OnEventItemClick.
                        var MyAdapter = new PBNotificationEventsListAdapter(events, this);
                        MyAdapter.ItemClick += OnEventItemClick;
                        eventsRecyclerView.SetAdapter(MyAdapter);
                };
                
                }

            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this,ex,52);
                // Dismissed here too, since the failure may happen after the dialog was shown.
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }
        
        private void OnEventItemClick(object sender, PBEventDTO item)
        {
            // Events without attachments ignore the click.
            if (item.Attachements.Count > 0)
            {
                var newIntent = new Intent(this, typeof(PbEventNotificationDetailActivity));
                newIntent.PutExtra("PbCoverageEventNotificationCoverageNameKey", coveragePlanName);
                newIntent.PutExtra("PbCoverageEventNotificationCoverageTypeKey", coveragePlanType);
                // The whole event is passed as a JSON string in the intent extra.
                newIntent.PutExtra("PbCoverageEventNotificationDetailKey", JsonConvert.SerializeObject(item));
                StartActivity(newIntent);
            }
        }
    }
}
