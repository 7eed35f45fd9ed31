/*
 * Shows the signed-in participant's card page. It fetches card details for the logged-in user and
 * participant from the card repository, then fills the card face, the mailed-to address, the PIN
 * and report/activate buttons, and a grid of dependents' cards. OnCreate binds the views, hides
 * the content sections until data arrives, applies optional colour customisation and the program
 * block banner, and then calls GetCardDetails, which hands off to SetCardPageLayout for rendering.
 * The shared cardDetails field holds the last fetched result and is read by every button and grid
 * click handler. Reporting, activating, or returning OK from the report screen re-runs
 * GetCardDetails to refresh the page.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Snackbar;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.Business.Models;
using Android.Content.Res;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Android.Views.InputMethods;
using Android.Content;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Appwidget;
using Android.Runtime;
using Android.Provider;
using Android.Gms.Common;
using Xamarin.Essentials;
using Java.Lang;
using Exception = System.Exception;
using Newtonsoft.Json;
using Android.Util;
using System.Net.Http;
using Android.Webkit;
using AndroidX.Core.Content.Resources;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTask keeps at most one instance in its task, so launching the page again brings the
    /// existing instance forward instead of creating another. The screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardActivity : BaseActivity, AdapterView.IOnItemClickListener
    {
        TextView txtCardsPageTitle;
        TextView txtCardNumber;
        TextView txtEffectiveDate;
        TextView txtExpiryDate;
        TextView txtCardHolderName;
        TextView txtCardStatus;
        TextView txtMailedDate;
        TextView txtMailedToLink;
        TextView txtShippingMethod;
        TextView txtTrackingNumber;
        TextView txtDetailsTitle;
        TextView txtDependentsWithCardTitle;
        TextView txtCardBlocked;
        LinearLayout lytCardsContent;
        LinearLayout lytNoCardIssuedMessage;
        LinearLayout lytDependentCardsLayout;
        LinearLayout lytDebitCardBackground;
        LinearLayout lytCardBlocked;
        ImageView imgCardsIcon;
        ImageView imgWarningIcon;
        GridView dependentsWithCardGridView;
        Button btnReportCard;
        Button btnRequestPin;
        LinkedDependentsAdapter gridviewAdapter;
        /// <summary>
        /// Last response from GetParticipantCardDetailsAsync. The click handlers read it without a
        /// null check, so they depend on a completed, non-null fetch.
        /// </summary>
        ParticipantCardDetailsDTO cardDetails;
        /// <summary>
        /// Kept so a refresh can detach the previous mailed-to lambda before attaching a new one.
        /// Without it, each refresh would add another handler and one tap would open several
        /// dialogs.
        /// </summary>
        EventHandler mailedToClickHandler;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private ICardRepository CardRepository => IocRegistration.Instance.GetInstance<ICardRepository>();

        private const string Tag = "***LantaZa.CardsActivity***";
        /// <summary>
        /// Shared by the three async operations. Each one replaces it with a new dialog, and the
        /// matching DismissDialog calls close whichever dialog was stored last.
        /// </summary>
        private AlertDialog progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            // The page layout is inflated into the base activity's ActivityContent frame, so the
            // FindViewById calls below only succeed after this inflate.
            var contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.ActivityContent);
            LayoutInflater.Inflate(Resource.Layout.activity_participant_card, contentFrameLayout);
            txtCardsPageTitle = FindViewById<TextView>(Resource.Id.txtCardsPageTitle);
            txtCardNumber = FindViewById<TextView>(Resource.Id.txtCardNumber);
            txtEffectiveDate = FindViewById<TextView>(Resource.Id.txtEffectiveDate);
            txtExpiryDate = FindViewById<TextView>(Resource.Id.txtExpiryDate);
            txtCardHolderName = FindViewById<TextView>(Resource.Id.txtCardHolderName);
            txtCardStatus = FindViewById<TextView>(Resource.Id.txtCardStatus);
            txtMailedDate = FindViewById<TextView>(Resource.Id.txtMailedDate);
            txtMailedToLink = FindViewById<TextView>(Resource.Id.txtMailedToLink);
            txtShippingMethod = FindViewById<TextView>(Resource.Id.txtShippingMethod);
            txtTrackingNumber = FindViewById<TextView>(Resource.Id.txtTrackingNumber);
            txtDetailsTitle = FindViewById<TextView>(Resource.Id.txtDetailsTitle);
            txtDependentsWithCardTitle = FindViewById<TextView>(Resource.Id.txtDependentsWithCardTitle);
            txtCardBlocked = FindViewById<TextView>(Resource.Id.txtCardBlocked);
            imgCardsIcon = FindViewById<ImageView>(Resource.Id.imgCardsIcon);
            dependentsWithCardGridView = FindViewById<GridView>(Resource.Id.dependentsWithCardGridView);
            btnReportCard = FindViewById<Button>(Resource.Id.btnReportCard);
            // Both button handlers are attached once here and switch behaviour on cardDetails at
            // click time, not on the button text.
            btnReportCard.Click += ReportCardOnClick;
            btnRequestPin = FindViewById<Button>(Resource.Id.btnRequestPIN);
            btnRequestPin.Click += RequestPinOnClick;
            lytCardsContent = FindViewById<LinearLayout>(Resource.Id.lytCardsContent);
            lytNoCardIssuedMessage = FindViewById<LinearLayout>(Resource.Id.lytNoCardIssuedMessage);
            lytDependentCardsLayout = FindViewById<LinearLayout>(Resource.Id.lytDependentCardsLayout);
            lytDebitCardBackground = FindViewById<LinearLayout>(Resource.Id.lytDebitCardBackground);
            lytCardBlocked = FindViewById<LinearLayout>(Resource.Id.lytCardBlocked);

            // Everything data-dependent starts hidden. SetCardPageLayout or the null branch of
            // GetCardDetails later decides which section and buttons to show.
            lytCardsContent.Visibility = ViewStates.Gone;
            lytNoCardIssuedMessage.Visibility = ViewStates.Gone;
            btnReportCard.Visibility = ViewStates.Gone;
            btnRequestPin.Visibility = ViewStates.Gone;


            // Customisation applies only when the element ID is positive. The colour strings go
            // straight to Color.ParseColor, which throws on a malformed value.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // The block banner is shown exactly when a program block message is present, and it
            // shows that message text.
            if (string.IsNullOrEmpty(Singleton.Instance.CardProgramBlockMessage))
            {
                lytCardBlocked.Visibility = ViewStates.Gone;
            }
            else
            {
                lytCardBlocked.Visibility = ViewStates.Visible;
                txtCardBlocked.Text = Singleton.Instance.CardProgramBlockMessage;
            }

            GetCardDetails(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
        }

        /// <summary>
        /// Tints the icon, titles, link and buttons with the configured colours. It also recolours
        /// the card background gradient and the block banner background.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgCardsIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtCardsPageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtMailedToLink.SetTextColor(Color.ParseColor(textLinkColor));
            txtDetailsTitle.SetTextColor(Color.ParseColor(iconColor));
            txtDependentsWithCardTitle.SetTextColor(Color.ParseColor(iconColor));
            btnRequestPin.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnReportCard.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            // Two-stop gradient that starts from a fixed dark colour and ends at the icon colour.
            int[] colors = new int[] { Color.ParseColor("#333333"), Color.ParseColor(iconColor) };
            // The casts require the background to be a LayerDrawable whose layer with id item is a
            // GradientDrawable. Any other drawable type throws InvalidCastException.
            var layerDrawable = (LayerDrawable)lytDebitCardBackground.Background;
            var gradientDrawable = ((GradientDrawable)layerDrawable.FindDrawableByLayerId(Resource.Id.item));
            gradientDrawable.SetColors(colors);
            lytDebitCardBackground.Background = layerDrawable;

            GradientDrawable drawable = (GradientDrawable)lytCardBlocked.Background;
            // The banner fill is derived from iconColor through AndroidUtils.TintAndParseColor
            // with a factor of 0.5, and the cast requires the banner background to be a
            // GradientDrawable.
            drawable.SetColor(AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytCardBlocked.Background = drawable;
        }
        /// <summary>
        /// Runs after OnCreate and the base activity's setup, then updates the alerts red dot and
        /// the drawer icon colours.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-checks the card item on every resume so the drawer highlights this page whenever
            // it returns to the foreground.
            navigationView.Menu.FindItem(Resource.Id.nav_cardning).SetChecked(true);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only a report screen that ends with Result.Ok triggers a refresh. Cancelling, or any
            // other request code, leaves the page as it was.
            if (requestCode == AndroidConstants.REPORT_CARD_REQUEST_CODE && resultCode == Result.Ok) //coming back from reportcard
            {
                GetCardDetails(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
            }
        }

        private void RequestPinOnClick(object sender, EventArgs e)
        {
            // Passes the card's CardDetailID so the PIN screen knows which card to act on.
            var intent = new Intent(this, typeof(CardRequestPinActivity));
            intent.PutExtra("ParticipantDependentCardDetailID", cardDetails.CardDetailID);
            StartActivity(intent);
        }

        /// <summary>
        /// One button serves two actions. Status is compared case-sensitively against localised
        /// string resources, so the server's status text must match them exactly. For example, an
        /// active card with replacement allowed opens ReportCardActivity, an active card without
        /// replacement is reported directly, a requested or lapsed card is activated, and any other
        /// status does nothing.
        /// </summary>
        private void ReportCardOnClick(object sender, EventArgs e)
        {
            if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_active)))
            {
                if(Singleton.Instance.IsLostStolenCardReplacementAllowed)
                {
                    var intent = new Intent(this, typeof(ReportCardActivity));
                    // Extras carry strings, so the states list is sent as JSON for the report
                    // screen to deserialize.
                    intent.PutExtra("StatesListKey", Newtonsoft.Json.JsonConvert.SerializeObject(cardDetails.States));
                    intent.PutExtra("ParticipantDependentCardDetailID", cardDetails.CardDetailID);
                    intent.PutExtra("CardUserIDKey", Singleton.Instance.LoginDetails.UserID);
                    intent.PutExtra("cardShippingAddressOptionID", cardDetails.CardShippingAddressOptionID);
                    // Started for a result with REPORT_CARD_REQUEST_CODE so OnActivityResult can
                    // recognise the return and reload.
                    StartActivityForResult(intent, AndroidConstants.REPORT_CARD_REQUEST_CODE);
                }
                else
                {
                    // Reports through the repository straight from this page, passing false as the
                    // replacement flag.
                    ReportCardLostOrStolen(cardDetails.CardDetailID, Singleton.Instance.LoginDetails.LoginName, cardDetails.CardIssuanceAddress, false);
                }
            }
            else if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_requested)) || cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_lapsed)))
            {
                ActivateCard();
            }
        }

        /// <summary>
        /// Runs fire-and-forget from a click. Because an async void method has no Task for a caller
        /// to observe, the catch block is what keeps exceptions from escaping.
        /// </summary>
        private async void ReportCardLostOrStolen(long cardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed)
        {
            // The dialog is created before the network check but only shown once a network is
            // available.
            progressDialog = AndroidUtils.GetProgressBar(this, "Reporting your Card as Lost/Stolen..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var apiResult = await CardRepository.ReportLostStolenAsync(cardDetailID, loginName, cardIssuanceAddress, isLostStolenCardReplacementAllowed);
                    // The repository returns a bool. On true the page reloads so the new card
                    // status appears, and on false only an error dialog is shown.
                    if (apiResult)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, "Alert", "You have reported your card as Lost/Stolen. Please contact your administrator to request a new card.");
                        GetCardDetails(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There was a problem Reporting your card as Lost/Stolen! Please try again later.");
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is written to the Android log and the local exception log under the
                // Cards page id, then the dialog is closed and a generic message is shown.
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.Cards);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Activates the card held in cardDetails and follows the same show, call, dismiss, report
        /// pattern as ReportCardLostOrStolen.
        /// </summary>
        private async void ActivateCard()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Activating your Card..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var apiResult = await CardRepository.ActivateCardAsync(cardDetails.CardDetailID);
                    if (apiResult)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "Your request for card activation has been initiated!");
                        // Reloads the details so the button and status reflect the activation
                        // request.
                        GetCardDetails(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There was a problem Activating your card! Please try again later.");
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.Cards);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Loads the card details and stores them in the shared field before the null check, so a
        /// null response also clears any previously loaded details. On null it shows the no-card
        /// message and closes the dialog itself. Otherwise SetCardPageLayout closes it.
        /// </summary>
        private async void GetCardDetails(long userID, long participantID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Card Details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    cardDetails = await CardRepository.GetParticipantCardDetailsAsync(userID, participantID);
                    if (cardDetails == null)
                    {
                        lytCardsContent.Visibility = ViewStates.Gone;
                        lytNoCardIssuedMessage.Visibility = ViewStates.Visible;
                        lytDependentCardsLayout.Visibility = ViewStates.Gone;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "No details to display");
                        return;
                    }
                    // Rendering, including dismissing the progress dialog, continues in
                    // SetCardPageLayout.
                    SetCardPageLayout(cardDetails);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.Cards);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// A CardDetailID above zero means a card exists. Zero or a negative value shows the
        /// no-card message instead. The dialog is dismissed at the end of both branches.
        /// </summary>
        private void SetCardPageLayout(ParticipantCardDetailsDTO participantCardDetails)
        {
            if (participantCardDetails.CardDetailID > 0)
            {
                lytCardsContent.Visibility = ViewStates.Visible;
                lytNoCardIssuedMessage.Visibility = ViewStates.Gone;
                // Reformats the masked prefix wherever it appears. For example, "XXXX-1234"
                // becomes "X X X X - 1234".
                txtCardNumber.Text = participantCardDetails.LastFour.Replace("XXXX-", "X X X X - ");
                txtEffectiveDate.Text = participantCardDetails.EffectiveDate;
                txtExpiryDate.Text = participantCardDetails.ExpirationDate;
                txtCardHolderName.Text = participantCardDetails.CardHolderName;
                txtCardStatus.Text = participantCardDetails.CardStatus;
                txtMailedDate.Text = participantCardDetails.MailedDate;
                txtShippingMethod.Text = participantCardDetails.ShippingMethod;
                txtTrackingNumber.Text = participantCardDetails.ShippingTrackingNumber;

                // Builds a multi-line address, skipping empty parts. For example, line1 "1 Main
                // St", empty line2, city "Springfield", a state name " Ohio " and zip "12345" give
                // "1 Main St\nSpringfield\nOhio 12345". When line1 is empty and line2 is not, the
                // result starts with a newline.
                var participantAddress = "";
                var newLine = "\n";
                var addressLine1 = participantCardDetails.CardIssuanceAddress.AddressLine1;
                var addressLine2 = participantCardDetails.CardIssuanceAddress.AddressLine2;
                var city = participantCardDetails.CardIssuanceAddress.City;
                // The state name is looked up by StateID in the response's States list.
                // FirstOrDefault yields null when no entry matches, and the state is then skipped.
                var state = participantCardDetails.States.Where(x => x.StateID == participantCardDetails.CardIssuanceAddress.StateID).Select(x => x.Name).FirstOrDefault();
                var zip = participantCardDetails.CardIssuanceAddress.ZipCode;
                if (!string.IsNullOrEmpty(addressLine1))
                {
                    participantAddress = addressLine1;
                }
                if (!string.IsNullOrEmpty(addressLine2))
                {
                    participantAddress = participantAddress + newLine + addressLine2;
                }
                if (!string.IsNullOrEmpty(city))
                {
                    participantAddress = participantAddress + newLine + city;
                }
                if (!string.IsNullOrEmpty(state))
                {
                    state = state.Trim();
                    participantAddress = participantAddress + newLine + state;
                }
                if (!string.IsNullOrEmpty(zip))
                {
                    // The zip goes on the same line as the state, separated by one space.
                    participantAddress = participantAddress + " " + zip;
                }
                // Detaches the handler from the previous refresh before the new lambda replaces
                // it.
                if (mailedToClickHandler != null)
                {
                    txtMailedToLink.Click -= mailedToClickHandler;
                }
                // The lambda captures participantAddress. When the address is empty, the first
                // click overwrites the captured variable with the no-address text, which later
                // clicks then reuse.
                mailedToClickHandler = (sender, args) =>
                {
                    if (string.IsNullOrEmpty(participantAddress))
                    {
                        participantAddress = Resources.GetString(Resource.String.no_shipping_address);
                    }
                    DisplayAlert(this, "Mailed To", participantAddress);
                };
                txtMailedToLink.Click += mailedToClickHandler;


                // The PIN button appears only for an active card with PIN enabled. Its text is
                // request when PinOffset is empty and change otherwise.
                if (participantCardDetails.IsCardPINEnabled && participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_active)))
                {
                    btnRequestPin.Visibility = ViewStates.Visible;
                    btnRequestPin.Text = (string.IsNullOrEmpty(participantCardDetails.PinOffset)) ? Resources.GetString(Resource.String.request_pin) : Resources.GetString(Resource.String.change_pin);
                }
                else
                {
                    btnRequestPin.Visibility = ViewStates.Gone;
                }
                // Active shows report lost/stolen. Issued, not enrolled and blocked hide the
                // button. Requested or lapsed show activate. Any other status leaves the button as
                // OnCreate or the previous refresh left it.
                if (participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_active)))
                {
                    btnReportCard.Text = Resources.GetString(Resource.String.report_lost_stolen);
                    btnReportCard.Visibility = ViewStates.Visible;
                }
                else if (participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_issued)))
                {
                    btnReportCard.Visibility = ViewStates.Gone;
                }
                else if (participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_notenrolled)))
                {
                    btnReportCard.Visibility = ViewStates.Gone;
                }
                else if (participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_blocked)))
                {
                    btnReportCard.Visibility = ViewStates.Gone;
                }
                else if (participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_requested)) || participantCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.card_lapsed)))
                {
                    btnReportCard.Text = Resources.GetString(Resource.String.activate_card);
                    btnReportCard.Visibility = ViewStates.Visible;
                }

                // A fresh adapter is built on each refresh. This activity is the item click
                // listener, so grid positions map onto cardDetails.Dependents.
                if (participantCardDetails.Dependents.Count > 0)
                {
                    gridviewAdapter = new LinkedDependentsAdapter(this, participantCardDetails.Dependents);
                    dependentsWithCardGridView.Adapter = gridviewAdapter;
                    dependentsWithCardGridView.OnItemClickListener = this;
                    lytDependentCardsLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    lytDependentCardsLayout.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                lytCardsContent.Visibility = ViewStates.Gone;
                lytNoCardIssuedMessage.Visibility = ViewStates.Visible;
                lytDependentCardsLayout.Visibility = ViewStates.Gone;
            }
            AndroidUtils.DismissDialog(progressDialog);
        }

        /// <summary>
        /// Shows a simple message dialog that touches outside cannot cancel. An empty title is left
        /// unset, and nothing is shown if the activity is already finishing, so no dialog is
        /// attached to a closing activity.
        /// </summary>
        private void DisplayAlert(Context context, string title, string message)
        {
            var builder = new AlertDialog.Builder(context);
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);
            builder.SetNeutralButton(Resource.String.ok, (EventHandler<DialogClickEventArgs>)null);

            AlertDialog dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            // The cast requires the context to be an Activity.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();
            // -3 is the neutral button id, and GetButton only returns the button after Show has
            // been called.
            Button neutralButton = dialog.GetButton(-3);

            neutralButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }

        /// <summary>
        /// Opens the tapped dependent's card. The position indexes the same Dependents list that
        /// was given to the adapter, and the dependent, the states list and the PIN flag are passed
        /// as extras.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            Intent dependentCardIntent = new Intent(this, typeof(DependentCardActivity));
            dependentCardIntent.PutExtra("SelectedDependentCard", Newtonsoft.Json.JsonConvert.SerializeObject(cardDetails.Dependents[position]));
            dependentCardIntent.PutExtra("StatesListKey", Newtonsoft.Json.JsonConvert.SerializeObject(cardDetails.States));
            dependentCardIntent.PutExtra("IsCardPinEnabled", cardDetails.IsCardPINEnabled);
            StartActivity(dependentCardIntent);
        }
    }
}
