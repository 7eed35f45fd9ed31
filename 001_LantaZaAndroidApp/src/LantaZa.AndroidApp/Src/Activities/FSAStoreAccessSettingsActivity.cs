/*
 * Shows the signed-in user's FSA Store personal data consent as a switch and lists their consent
 * history in a RecyclerView. OnCreate wires up the switch, applies optional colour customization,
 * copies the shared consent flag from Singleton onto the switch and starts loading the history.
 * Each user flip opens a confirmation dialog. Continue calls SaveConsent or RevokeConsent, which
 * on success update Singleton.Instance.IsFsaStoreUserConsentAccepted and reload the history;
 * Cancel flips the switch back. Two flags, isSwitchFlippedOnPageLoad and isDialogCancelled, let
 * SwitchToggle ignore the CheckedChange events that the code raises itself.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FSAStoreAccessSettingsActivity : AppCompatActivity
    {
        #region Private instance variables
        ImageView imgFsaStoreSettingsIcon;
        TextView txtPageTitle, txtConsentHistoryTitle, txtNoItemsText;
        RecyclerView rvConsentHistory;
        Switch switchConsent;

        /// <summary>
        /// isSwitchFlippedOnPageLoad marks the one programmatic check made in OnCreate, and
        /// isDialogCancelled marks the programmatic revert after Cancel. SwitchToggle consumes and
        /// clears each one, so the next real user flip is handled normally.
        /// </summary>
        private bool isDialogCancelled, isSwitchFlippedOnPageLoad;

        private const string Tag = "***LantaZa.FSAStoreAccessSettingsActivity***";
        #endregion

        #region Properties
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private IProfileRepository ProfileRepository => IocRegistration.Instance.GetInstance<IProfileRepository>();

        /// <summary>
        /// Reassigned by each service call, so DismissDialog always closes the one created most
        /// recently.
        /// </summary>
        private Android.App.AlertDialog progressDialog;

        private RecyclerView.LayoutManager consentListLayoutManager;
        private FsaStoreConsentHistoryAdapter consentHistoryAdapter;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_fsa_store_access_settings);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.activityToolbar);
            SetSupportActionBar(toolbar);

            switchConsent = FindViewById<Switch>(Resource.Id.switchConsent);
            // The handler is attached before the switch is set from the saved consent, so that
            // programmatic set does fire SwitchToggle. isSwitchFlippedOnPageLoad is raised first
            // to make that call a no-op.
            switchConsent.CheckedChange += SwitchToggle;
            imgFsaStoreSettingsIcon = FindViewById<ImageView>(Resource.Id.imgShareIcon);
            txtPageTitle = FindViewById<TextView>(Resource.Id.txtDialogTitle);
            txtConsentHistoryTitle = FindViewById<TextView>(Resource.Id.txtConsentHistoryTitle);
            rvConsentHistory = FindViewById<RecyclerView>(Resource.Id.rvConsentHistory);
            txtNoItemsText = FindViewById<TextView>(Resource.Id.txtNoItems);

            // Brand colours are applied only when the login carries a customization id above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);

            if (Singleton.Instance.IsFsaStoreUserConsentAccepted)
            {
                isSwitchFlippedOnPageLoad = true;
                switchConsent.Checked = true;
            }

            GetUserConsentHistory(Singleton.Instance.LoginDetails.UserID);
        }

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

        #region Customization
        /// <summary>
        /// Tints the icon, both titles and the switch thumb and track with iconColor.
        /// Color.ParseColor accepts forms such as #RRGGBB and throws on a string it cannot parse.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgFsaStoreSettingsIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtConsentHistoryTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            txtPageTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
            switchConsent.ThumbTintList = AndroidUtils.GetCustomThumbForSwitch(iconColor);
            switchConsent.TrackTintList = AndroidUtils.GetCustomTrackForSwitch(iconColor);
        }
        #endregion

        #region Events
        /// <summary>
        /// There are three cases. The load-time check clears isSwitchFlippedOnPageLoad. The revert
        /// after Cancel clears isDialogCancelled. Anything else is a user flip, and e.IsChecked
        /// picks the grant or withdraw message together with the matching isGranted argument.
        /// </summary>
        private void SwitchToggle(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!isSwitchFlippedOnPageLoad)
            {
                if (!isDialogCancelled)
                {
                    if (e.IsChecked)
                        DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), Resources.GetString(Resource.String.fsaStorePersonalDataProcessingConsentMessage), true);
                    else
                        DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), Resources.GetString(Resource.String.fsaStorePersonalDataNoProcessingConsentMessage), false);
                }
                else
                {
                    isDialogCancelled = false;
                }
            }
            else
            {
                isSwitchFlippedOnPageLoad = false;
            }
        }

        public void DisplayDialog(Context context, string title, string message, bool isGranted)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder mResumeAlertDialog = new AndroidX.AppCompat.App.AlertDialog.Builder(context, Resource.Style.CustomAlertDialog);

            if (!title.Equals(string.Empty))
                mResumeAlertDialog.SetTitle(title);

            mResumeAlertDialog.SetMessage(message);
            // Both buttons get null listeners here. Their Click events are attached after Show,
            // because GetButton returns the buttons only once the dialog is shown.
            mResumeAlertDialog.SetPositiveButton("Continue", (System.EventHandler<DialogClickEventArgs>)null);
            mResumeAlertDialog.SetNegativeButton("Cancel", (System.EventHandler<DialogClickEventArgs>)null);

            AndroidX.AppCompat.App.AlertDialog dialog = mResumeAlertDialog.Create();
            // With outside touches and Back both disabled, the user has to choose Continue or
            // Cancel.
            dialog.SetCanceledOnTouchOutside(false);
            dialog.SetCancelable(false);

            // The dialog is not shown on an activity that is already finishing, and in that case
            // no confirmation runs.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            Button okButton = dialog.GetButton((int)DialogButtonType.Positive);
            // Continue starts the save or revoke without awaiting it, since both are async void,
            // and then closes the dialog. These Click handlers replace the dialog's own button
            // handling, so each one dismisses the dialog itself.
            okButton.Click += (object sender, System.EventArgs args) =>
            {
                if (isGranted)
                    SaveConsent(Singleton.Instance.LoginDetails.LoginName);
                else
                    RevokeConsent(Singleton.Instance.LoginDetails.UserID);

                if (dialog.IsShowing)
                    dialog.Dismiss();
            };

            Button cancelButton = dialog.GetButton((int)DialogButtonType.Negative);
            cancelButton.Click += (object sender, System.EventArgs args) =>
            {
                // The flag is set before the revert because changing Checked raises CheckedChange
                // synchronously, and SwitchToggle must see the flag to skip reopening the dialog.
                isDialogCancelled = true;
                switchConsent.Checked = !switchConsent.Checked;

                if (dialog.IsShowing)
                    dialog.Dismiss();
            };
        }
        #endregion

        #region Service calls
        /// <summary>
        /// Loads the history for userID behind a progress dialog. If the network check fails,
        /// nothing is shown or changed. A non-empty list fills the RecyclerView; an empty one shows
        /// a notice and the no-items text. Any exception, including one from the repository, is
        /// logged locally with this page's id and reported in a generic dialog.
        /// </summary>
        private async void GetUserConsentHistory(long userID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your FSA Store Personal Data consent history..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var consentHistoryList = await ProfileRepository.GetUserConsentHistoryAsync(userID);

                    if (consentHistoryList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        SetConsentHistoryList(consentHistoryList);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), "No details to display");
                        txtNoItemsText.Visibility = ViewStates.Visible;
                        rvConsentHistory.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.FsaStoreAccessSettings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Creates a fresh LinearLayoutManager and adapter on each call, so a reload after save or
        /// revoke replaces the list instead of adding to it. It also swaps the no-items text for
        /// the list.
        /// </summary>
        private void SetConsentHistoryList(System.Collections.Generic.IList<Business.Models.UserConsentDTO> consentHistoryList)
        {
            consentListLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this);
            consentHistoryAdapter = new FsaStoreConsentHistoryAdapter(consentHistoryList, this);
            rvConsentHistory.SetLayoutManager(consentListLayoutManager);
            rvConsentHistory.SetAdapter(consentHistoryAdapter);
            txtNoItemsText.Visibility = ViewStates.Gone;
            rvConsentHistory.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Sends the revoke for userID and closes the progress dialog before checking the result. A
        /// false result shows an error and leaves the shared flag and the switch as they are. A
        /// true result clears the shared flag and reloads the history, which opens its own progress
        /// dialog.
        /// </summary>
        private async void RevokeConsent(long userID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Revoking your consent..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var result = await ProfileRepository.RevokeFsaStoreUserConsentAsync(userID);
                    AndroidUtils.DismissDialog(progressDialog);

                    if (!result)
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), "There was a problem saving your information. Please try again later.");
                    else
                    {
                        Singleton.Instance.IsFsaStoreUserConsentAccepted = false;
                        GetUserConsentHistory(Singleton.Instance.LoginDetails.UserID);
                    }
                }
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.FsaStoreAccessSettings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Works like RevokeConsent, but saves by login name instead of user id and sets the shared
        /// flag to true on success.
        /// </summary>
        private async void SaveConsent(string loginName)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your consent..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var result = await ProfileRepository.SaveFsaStoreUserConsentAsync(loginName);
                    AndroidUtils.DismissDialog(progressDialog);

                    if (!result)
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle), "There was a problem saving your information. Please try again later.");
                    else
                    {
                        Singleton.Instance.IsFsaStoreUserConsentAccepted = true;
                        GetUserConsentHistory(Singleton.Instance.LoginDetails.UserID);
                    }
                }
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.FsaStoreAccessSettings);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.lantaZaTitle),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }
        #endregion
    }
}
