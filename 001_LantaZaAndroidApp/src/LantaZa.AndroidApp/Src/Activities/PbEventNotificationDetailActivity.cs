/*
 * Lists the attachments of one coverage event and opens a chosen attachment as a PDF. OnCreate
 * reads the coverage name and type plus a JSON PBEventDTO from the Intent and keeps the event in a
 * field. SetNotificationDetailsUI then builds the RecyclerView adapter from the event's
 * attachments with a "type - name" heading. Tapping an item raises ItemClick, which passes that
 * attachment's document IDs to GetAttachment; GetAttachment downloads the bytes through the
 * account repository and hands them to AndroidUtils to save and view. The download progress dialog
 * is kept in a field so both the success and failure paths can dismiss it.
 */
#region Imports

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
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
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;

#endregion

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PbEventNotificationDetailActivity : AppCompatActivity
    {
        #region Widgets:
        TextView txtTitle;
        RecyclerView recyclerViewEventsDetailList;
        RecyclerView.LayoutManager pbEventsDetailListLayoutManager;
        #endregion

        #region Private Members:
        const string Tag = "***LantaZa.PbEventNotificationDetailActivity***";
        /// <summary>
        /// Deserialized in OnCreate and read again by the click handler, which names the downloaded
        /// file after its Event.
        /// </summary>
        PBEventDTO selectedPbEventItem;
        string coverageName;
        string coverageType;
        /// <summary>
        /// A new dialog is created on each GetAttachment call; the field keeps the latest one.
        /// </summary>
        Android.App.AlertDialog downloadProgressDialogue;
        #endregion

        #region Repository Implementation
        IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();
        #endregion

        #region Create and Destroy
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.PbEventsNotificationDetail);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }


            // Name and type are used only in the list heading, joined as type, a dash, then name.
            coverageName = Intent.GetStringExtra("PbCoverageEventNotificationCoverageNameKey");
            coverageType = Intent.GetStringExtra("PbCoverageEventNotificationCoverageTypeKey");
            var eventString = Intent.GetStringExtra("PbCoverageEventNotificationDetailKey");
            // The adapter reads Attachements and Event from this object, so
            // SetNotificationDetailsUI must run after it is set.
            selectedPbEventItem = JsonConvert.DeserializeObject<PBEventDTO>(eventString);
            txtTitle = FindViewById<TextView>(Resource.Id.title);
            recyclerViewEventsDetailList = FindViewById<RecyclerView>(Resource.Id.recyclerViewMyFundsList);

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);

            // Called last because it needs both the deserialized event and the RecyclerView found
            // above.
            SetNotificationDetailsUI();
        }

        private void ApplyPageCustomization(string iconColor)
        {
            txtTitle.SetTextColor(Color.ParseColor(iconColor));
        }
        #endregion

        #region Actionbar Events
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Private Methods
        public void SetNotificationDetailsUI()
        {
            try
            {
                pbEventsDetailListLayoutManager = new LinearLayoutManager(this);
                recyclerViewEventsDetailList.SetLayoutManager(pbEventsDetailListLayoutManager);

                var pbEventNotificationDetailsListAdapter = new PBEventNotificationDetailsListAdapter(this, selectedPbEventItem.Attachements
                    , coverageType + " - " + coverageName, selectedPbEventItem.Event);
                // The handler is subscribed before SetAdapter, so it is in place before any row is
                // shown.
                pbEventNotificationDetailsListAdapter.ItemClick += OnEventDetailItemClick;
                recyclerViewEventsDetailList.SetAdapter(pbEventNotificationDetailsListAdapter);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 51);
                AndroidUtils.DismissDialog(downloadProgressDialogue);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void OnEventDetailItemClick(object sender, PBEventAttachmentDTO item)
        {
            // Every attachment of an event is saved under the same name: the event text plus
            // ".pdf".
            GetAttachment(item.ImagingServerDocumentIDs, selectedPbEventItem.Event + ".pdf");
        }

        /// <summary>
        /// async void handler, so errors are caught here because the click event cannot observe
        /// them. Without a network, no dialog is shown and nothing happens.
        /// </summary>
        private async void GetAttachment(string documentIDs, string fileName)
        {
            downloadProgressDialogue = AndroidUtils.GetProgressBar(this, "Getting attachment..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    downloadProgressDialogue.Show();
                    var attachment = await AccountRepository.GetPBEventAttachmentAsync(documentIDs);

                    // A null or zero-length byte array counts as no attachment.
                    if (attachment != null && attachment.Length > 0)
                    {
                        AndroidUtils.DismissDialog(downloadProgressDialogue);
                        // The name goes through CheckAndGenerateValidFileName before the bytes are
                        // written and opened.
                        fileName = AppUtils.CheckAndGenerateValidFileName(fileName);
                        AndroidUtils.SaveAndViewPdfFile(this, attachment, fileName);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(downloadProgressDialogue);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "No attachments available.");

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                // Logged with code 51, the same code used for setup failures here. The dialog is
                // then dismissed and a generic message is shown.
                AndroidUtils.LogLocalException(this, ex, 51);
                AndroidUtils.DismissDialog(downloadProgressDialogue);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_name), "There is something wrong with your application, please contact your administrator.");
            }
        }
        #endregion
    }
}
