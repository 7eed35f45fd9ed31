/*
 * Shows the signed-in participant's scheduled payments and lets the user cancel one. On creation
 * the screen may tint its title and icon with the login's icon color, then fetches the
 * participant's list from the payment repository. The list is bound to a RecyclerView, or a
 * no-schedules text is shown when it is empty. A banner text is chosen from the default bank
 * detail's auto-draft opt-in and the stored recurring schedule ID. Tapping an item's delete icon
 * opens a confirm dialog; confirming calls the repository's cancel and, on success, fetches the
 * whole list again. Login details, bank details and the schedule ID are read from
 * Singleton.Instance, which must be filled before this screen starts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Nfc;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;
using Exception = System.Exception;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScheduledPaymentsActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        #region Private Members
        private TextView txtTitleText, txtscheduledPaymentsText1, txtNoSchedulesText;
        private ImageView imgScheduledPaymentsIcon;
        private RecyclerView rvScheduledPaymentsList;

        private const string Tag = "***LantaZa.ScheduledPaymentsActivity***";
        /// <summary>
        /// Replaced by each fetch or cancel call, so dismiss calls affect only the latest progress
        /// dialog.
        /// </summary>
        private AlertDialog progressDialog;

        //Layout Managers
        private RecyclerView.LayoutManager scheduledPaymentsLayoutManager;

        //RecyclerView Adapter        
        private ScheduledPaymentsListAdapter scheduledPaymentsListAdapter;

        #endregion

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private IPaymentRepository PaymentRepository => IocRegistration.Instance.GetInstance<IPaymentRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_scheduled_payments);

            Toolbar toolBar = FindViewById<Toolbar>(Resource.Id.upperToolbar);
            SetSupportActionBar(toolBar);
            // Enables the up arrow; its press reaches OnOptionsItemSelected as
            // Android.Resource.Id.Home.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            txtTitleText = FindViewById<TextView>(Resource.Id.txtTitleText);
            txtscheduledPaymentsText1 = FindViewById<TextView>(Resource.Id.txtscheduledPaymentsText1);
            txtNoSchedulesText = FindViewById<TextView>(Resource.Id.txtNoSchedulesText);
            imgScheduledPaymentsIcon = FindViewById<ImageView>(Resource.Id.imgScheduledPaymentsIcon);
            rvScheduledPaymentsList = FindViewById<RecyclerView>(Resource.Id.rvScheduledPaymentsList);

            // Apply Page customizaion
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Customization applies only when MobileCustomizableElementID is positive.
                // IconColor must then be a string Color.ParseColor accepts, such as "#RRGGBB", or
                // parsing throws.
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            //Get the Scheduled Payment details
            GetScheduledPayments(Singleton.Instance.LoginDetails.ParticipantID);
        }

        //Apply the page element color customization
        private void ApplyPageCustomization(string iconColor)
        {
            txtTitleText.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            imgScheduledPaymentsIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow closes this screen and returns to the previous activity.
                case Android.Resource.Id.Home:
                    {
                        //This is for back button
                        Finish();
                        return true;
                    }
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        #region Private Methods

        /// <summary>
        /// This is async void and runs without being awaited. Without a network connection nothing
        /// is shown at all. A null list is treated as a failure and shows an error. Any list,
        /// including an empty one, is passed to SetScheduledPaymentsList. Each call builds a new
        /// adapter, so a refetch after a cancel replaces the old list entirely.
        /// </summary>
        private async void GetScheduledPayments(long participantID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your scheduled payment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var scheduledPaymentsTask = PaymentRepository.GetScheduledPBPaymentsAsync(participantID);
                    var scheduledPaymentsList = await scheduledPaymentsTask;

                    // A null result differs from an empty list: null shows an error dialog, while
                    // empty shows the no-schedules text.
                    if (scheduledPaymentsList == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem fetching your schedlued payment details.");
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    SetScheduledPaymentsList(scheduledPaymentsList);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.ScheduledPayments);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void SetScheduledPaymentsList(IList<ScheduledPBPaymentDTO> scheduledPaymentsList)
        {
            // Uses the first bank detail flagged IsDefault. The auto-draft opt-in message takes
            // priority over the recurring-schedule message. When neither applies, the banner is
            // hidden.
            var optedParticipant = Singleton.Instance.UserBankDetails.Where(x => x.IsDefault).FirstOrDefault();
            if (optedParticipant != null && optedParticipant.IsOptInTPAInitiatedPBAutoDraft)
            {
                txtscheduledPaymentsText1.Text = Resources.GetString(Resource.String.txtParticipantAutoDraftEnabledMsg);
            }
            else
            {
                if (Singleton.Instance.PBRecurringPaymentScheduleID > 0)
                {
                    txtscheduledPaymentsText1.Text = Resources.GetString(Resource.String.txtPBPaymentScheduleEnabledMsg);
                }
                else
                {
                    txtscheduledPaymentsText1.Visibility = ViewStates.Gone;
                }
            }

            // A new layout manager and adapter are created for each non-empty result. The delete
            // handler is subscribed on that fresh adapter, so one adapter never collects duplicate
            // subscriptions.
            if (scheduledPaymentsList.Count > 0)
            {
                scheduledPaymentsLayoutManager = new LinearLayoutManager(this);
                scheduledPaymentsListAdapter = new ScheduledPaymentsListAdapter(this, scheduledPaymentsList);
                rvScheduledPaymentsList.SetLayoutManager(scheduledPaymentsLayoutManager);
                scheduledPaymentsListAdapter.ItemClick += OnDeleteIconClicked;
                rvScheduledPaymentsList.SetAdapter(scheduledPaymentsListAdapter);
                rvScheduledPaymentsList.Visibility = ViewStates.Visible;
                txtNoSchedulesText.Visibility = ViewStates.Gone;
            }
            else
            {
                rvScheduledPaymentsList.Visibility = ViewStates.Gone;
                txtNoSchedulesText.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The adapter passes the tapped item; only its PBPaymentID and PaymentDate are carried
        /// into the confirmation.
        /// </summary>
        private void OnDeleteIconClicked(object sender, ScheduledPBPaymentDTO selectedScheduledPayment)
        {
            DisplayCustomDialog(this, "Confirm Delete", "Press Delete to confirm the deletion of scheduled payment.", selectedScheduledPayment.PBPaymentID, selectedScheduledPayment.PaymentDate);
        }

        /// <summary>
        /// The context must be an Activity because of the cast below. If that activity is
        /// finishing, the method returns without showing the dialog. Both buttons get null
        /// listeners at build time, and the real handlers are attached after Show, once GetButton
        /// can return the buttons.
        /// </summary>
        public void DisplayCustomDialog(Context context, string title, string message,long pBPaymentID, DateTime paymentDate)
        {
            var alertDialogBuilder = new AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle);
            if (!title.Equals(string.Empty))
            {
                alertDialogBuilder.SetTitle(title);
            }

            alertDialogBuilder.SetMessage(message);
            alertDialogBuilder.SetPositiveButton("Delete", (EventHandler<DialogClickEventArgs>)null);
            alertDialogBuilder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);

            var dialog = alertDialogBuilder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            //Get the buttons
            var okBtn = dialog.GetButton((int)DialogButtonType.Positive);
            var noBtn = dialog.GetButton((int)DialogButtonType.Negative);

            //Check whether User Theme customization is set, if set apply the color to positive and Negative Buttons
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // Both buttons are tinted under the same MobileCustomizableElementID rule that
                // governs the page customization.
                okBtn.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                noBtn.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            //Handle the Positive Button click
            okBtn.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    // The participant ID is read from the login details when Delete is clicked,
                    // not when the dialog was opened.
                    CancelSelectedScheduledPayment(Singleton.Instance.LoginDetails.ParticipantID, pBPaymentID, paymentDate);
                }
            };
            //Handle the Negative Button click
            noBtn.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }

        /// <summary>
        /// The progress dialog is shown only when a network connection is available; otherwise the
        /// method does nothing visible.
        /// </summary>
        private async void CancelSelectedScheduledPayment(long participantID, long pBPaymentID,DateTime paymentDate)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Deleting selected scheduled payment..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    CultureInfo us = new CultureInfo("en-US");
                    // Converting a DateTime through Convert.ToDateTime returns the same value; the
                    // en-US culture does not change it.
                    DateTime inputPaymentDate = Convert.ToDateTime(paymentDate, us);

                    var deleteScheduledPaymentTask = PaymentRepository.CancelScheduledPBPaymentAsync(participantID, pBPaymentID, inputPaymentDate);
                    var scheduledPaymentDeleted = await deleteScheduledPaymentTask;

                    // On success the list is fetched again, which shows its own progress dialog.
                    // On false an error is shown and the list is left as it was.
                    if (scheduledPaymentDeleted)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        GetScheduledPayments(Singleton.Instance.LoginDetails.ParticipantID);
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem deleting your scheduled payment. Please try again later.");
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.ScheduledPayments);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
            }
        }

        #endregion
    }
}
