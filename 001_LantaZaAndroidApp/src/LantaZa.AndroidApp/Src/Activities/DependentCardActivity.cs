/*
 * Shows one dependent's payment card and lets the user activate it, report it lost or stolen, or
 * open PIN setup. OnCreate binds the views, hides every section, reads the dependent, the states
 * list and the PIN flag from the launching Intent, and starts GetDependentCardDetails. That method
 * fetches card details from the card repository and passes them to SetCardPageLayout, which picks
 * the panel and buttons to show by comparing the card status with string resources. The click
 * handlers read the dependentCardDetails field set by the latest fetch. A successful report, a
 * successful activation, or an Ok result from ReportCardActivity starts a new fetch so the screen
 * shows the new status.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Android.Gms.Tasks.Tasks;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DependentCardActivity : AppCompatActivity
    {
        /// <summary>
        /// Filled from the fetched card details; txtMailedToLink acts as a link that opens the
        /// mailing address in an alert.
        /// </summary>
        private TextView txtCardsPageTitle, txtCardNumber, txtEffectiveDate, txtExpiryDate, txtCardHolderName, txtCardStatus, txtMailedDate,
            txtMailedToLink, txtShippingMethod, txtTrackingNumber;
        private LinearLayout lytCardsContent, lytNoCardIssuedMessage;
        private ImageView imgCardsIcon;
        private Button btnReportCard, btnRequestPin;

        /// <summary>
        /// Replaced by each fetch and read by the button handlers; it stays null until a fetch
        /// returns data.
        /// </summary>
        private CardDetailsDTO dependentCardDetails;
        /// <summary>
        /// Read from the JSON extra "SelectedDependentCard"; its UserID keys every fetch and is
        /// forwarded to ReportCardActivity.
        /// </summary>
        private DependentDTO selectedDependent;
        /// <summary>
        /// Turns the address StateID into a display name and is forwarded, serialized again, to
        /// ReportCardActivity.
        /// </summary>
        private List<StateDTO> statesList;

        /// <summary>
        /// Intent extra that defaults to false; together with an active status it decides whether
        /// the PIN button appears.
        /// </summary>
        private bool isCardPinEnabled;

        /// <summary>
        /// Holds the current Mailed To handler so a later layout pass can detach it first; without
        /// that, each fetch would add another handler and one click would open several alerts.
        /// </summary>
        private EventHandler mailedToClickHandler;

        private const String Tag = "***LantaZa." + nameof(DependentCardActivity) + "***";

        /// <summary>
        /// Shared by the three async operations; each operation replaces it with a new dialog, so a
        /// dismiss acts on the most recently created one.
        /// </summary>
        private AlertDialog progressDialog;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private ICardRepository CardRepository => IocRegistration.Instance.GetInstance<ICardRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState); 

            SetContentView(Resource.Layout.activity_dependentCard);

            Toolbar tlb = FindViewById<Toolbar>(Resource.Id.tlb_participant_card);
            SetSupportActionBar(tlb);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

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

            imgCardsIcon = FindViewById<ImageView>(Resource.Id.imgCardsIcon);

            btnReportCard = FindViewById<Button>(Resource.Id.btnReportCard);
            btnReportCard.Click += ReportCardOnClick;

            btnRequestPin = FindViewById<Button>(Resource.Id.btnRequestPin);
            btnRequestPin.Click += RequestPinOnClick;

            lytCardsContent = FindViewById<LinearLayout>(Resource.Id.lyt_cards_content);
            lytNoCardIssuedMessage = FindViewById<LinearLayout>(Resource.Id.lyt_no_card_issued);
            // Both panels and both buttons start hidden, so nothing can be tapped before card data
            // arrives; SetCardPageLayout decides what to reveal.
            lytCardsContent.Visibility = ViewStates.Gone;
            lytNoCardIssuedMessage.Visibility = ViewStates.Gone;
            btnReportCard.Visibility = ViewStates.Gone;
            btnRequestPin.Visibility = ViewStates.Gone;

            // The launcher must supply both JSON extras, because selectedDependent is dereferenced
            // below without a null check.
            selectedDependent = JsonConvert.DeserializeObject<DependentDTO>(Intent.GetStringExtra("SelectedDependentCard"));
            statesList = JsonConvert.DeserializeObject<List<StateDTO>>(Intent.GetStringExtra("StatesListKey"));
            isCardPinEnabled = Intent.GetBooleanExtra("IsCardPinEnabled", false);
            // Custom colours apply only when the login carries a customizable element ID above
            // zero.
            if (Utilities.Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Utilities.Singleton.Instance.LoginDetails.IconColor, Utilities.Singleton.Instance.LoginDetails.TextLinkColor);
            }

            GetDependentCardDetails(selectedDependent.UserID);
        }

        /// <summary>
        /// Tints the title, the icon and both buttons with iconColor, and the Mailed To link with
        /// textLinkColor; both strings must be in a form Color.ParseColor accepts, such as
        /// "#RRGGBB", or it throws.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            txtCardsPageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtMailedToLink.SetTextColor(Color.ParseColor(textLinkColor));

            imgCardsIcon.SetColorFilter(Color.ParseColor(iconColor));

            btnReportCard.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnRequestPin.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// The button appears only after SetCardPageLayout ran for an active card, so
        /// dependentCardDetails is set when this runs; the card detail ID is the only data handed
        /// over.
        /// </summary>
        private void RequestPinOnClick(object sender, EventArgs e)
        {
            Intent cardRequestPinIntent = new Intent(this, typeof(CardRequestPinActivity));
            cardRequestPinIntent.PutExtra("ParticipantDependentCardDetailID", dependentCardDetails.CardDetailID);
            
            StartActivity(cardRequestPinIntent);
        }

        /// <summary>
        /// One button serves two actions, chosen by the same status comparison SetCardPageLayout
        /// used to label it: active reports the card lost or stolen, issued or inactive activates
        /// it, and any other status does nothing.
        /// </summary>
        private void ReportCardOnClick(object sender, EventArgs e)
        {
            if (dependentCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_ACTIVE_STATUS)))
            {
                // When replacement is allowed, ReportCardActivity collects the details and its
                // result comes back through OnActivityResult under REPORT_CARD_REQUEST_CODE.
                if (Utilities.Singleton.Instance.IsLostStolenCardReplacementAllowed)
                {
                    Intent reportCardIntent = new Intent(this, typeof(ReportCardActivity));
                    reportCardIntent.PutExtra("StatesListKey", JsonConvert.SerializeObject(statesList));
                    reportCardIntent.PutExtra("ParticipantDependentCardDetailID", dependentCardDetails.CardDetailID);
                    reportCardIntent.PutExtra("CardUserIDKey", selectedDependent.UserID);
                    reportCardIntent.PutExtra("cardShippingAddressOptionID", dependentCardDetails.CardShippingAddressOptionID);

                    StartActivityForResult(reportCardIntent, Utilities.AndroidConstants.REPORT_CARD_REQUEST_CODE);
                }
                else
                {
                    // Without replacement the report goes straight to the repository, using the
                    // card's current issuance address and false for replacement.
                    ReportCardLostOrStolen(dependentCardDetails.CardDetailID, Utilities.Singleton.Instance.LoginDetails.LoginName, dependentCardDetails.CardIssuanceAddress, false);
                }
            }
            else if (dependentCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_ISSUED_STATUS)) ||
                dependentCardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_INACTIVE_STATUS)))
            {
                ActivateCard();
            }
        }

        /// <summary>
        /// The toolbar up arrow closes this activity instead of navigating to a parent screen.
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

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result from the report screen triggers a new fetch; a cancel leaves the
            // current layout as it is.
            if (requestCode.Equals(Utilities.AndroidConstants.REPORT_CARD_REQUEST_CODE))
            {
                if ((int)resultCode == (int)Result.Ok)
                {
                    GetDependentCardDetails(selectedDependent.UserID);
                }
            }
        }

        /// <summary>
        /// async void, so callers continue at once and failures are handled only by the catch
        /// below. Without a network connection the method returns without showing the dialog or
        /// changing the layout.
        /// </summary>
        private async void GetDependentCardDetails(long userID)
        {
            progressDialog = Utilities.AndroidUtils.GetProgressBar(this, "Fetching your Card Details..");
            try
            {
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    dependentCardDetails = await CardRepository.GetDependentCardDetailsAsync(userID);

                    // A null result means nothing to show; the dialog is dismissed here because
                    // SetCardPageLayout, which normally dismisses it, is skipped on this path.
                    if (dependentCardDetails == null)
                    {
                        lytCardsContent.Visibility = ViewStates.Gone;
                        lytNoCardIssuedMessage.Visibility = ViewStates.Visible;
                        Utilities.AndroidUtils.DismissDialog(progressDialog);
                        Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "No details to display");
                    }
                    else
                    {
                        SetCardPageLayout(dependentCardDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                Utilities.AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.DependentCard);
                Utilities.AndroidUtils.DismissDialog(progressDialog);
                Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// A CardDetailID of zero or less counts as no card issued; on that path the buttons keep
        /// the visibility they had before.
        /// </summary>
        private void SetCardPageLayout(CardDetailsDTO cardDetails)
        {
            if (cardDetails.CardDetailID > 0)
            {
                lytCardsContent.Visibility = ViewStates.Visible;
                lytNoCardIssuedMessage.Visibility = ViewStates.Gone;

                // For example "XXXX-1234" becomes "X X X X - 1234"; text without that prefix is
                // shown unchanged.
                txtCardNumber.Text = cardDetails.LastFour.Replace("XXXX-", "X X X X - ");
                txtEffectiveDate.Text = cardDetails.EffectiveDate;
                txtExpiryDate.Text = cardDetails.ExpirationDate;
                txtCardHolderName.Text = cardDetails.CardHolderName;
                txtCardStatus.Text = cardDetails.CardStatus;

                txtMailedDate.Text = cardDetails.MailedDate;
                txtShippingMethod.Text = cardDetails.ShippingMethod;
                txtTrackingNumber.Text = cardDetails.ShippingTrackingNumber;

                string participantAddress = "";
                string skipLine = "\n";

                string addressLine1 = cardDetails.CardIssuanceAddress.AddressLine1;
                string addressLine2 = cardDetails.CardIssuanceAddress.AddressLine2;
                string city = cardDetails.CardIssuanceAddress.City;
                // FirstOrDefault yields null when no state matches the StateID, and the state line
                // is then left out.
                string state = (from x in statesList where x.StateID == cardDetails.CardIssuanceAddress.StateID select x.Name).FirstOrDefault();
                string zipCode = cardDetails.CardIssuanceAddress.ZipCode;
                // AddressLine1, City and ZipCode are compared with Equals, so they must be
                // non-null; AddressLine2 and the state name may be null. For example "1 Main St",
                // null, "Town", "Ohio ", "12345" gives "1 Main St\nTown\nOhio 12345". An empty
                // first line makes the text start with a line break.
                if (!addressLine1.Equals(string.Empty))
                {
                    participantAddress = addressLine1;
                }
                if (!string.IsNullOrEmpty(addressLine2))
                {
                    participantAddress = participantAddress + skipLine + addressLine2;
                }
                if (!city.Equals(string.Empty))
                {
                    participantAddress = participantAddress + skipLine + city;
                }
                if (!string.IsNullOrEmpty(state))
                {
                    state = state.Trim();
                    participantAddress = participantAddress + skipLine + state;
                }
                if (!zipCode.Equals(string.Empty))
                {
                    participantAddress = participantAddress + " " + zipCode;
                }

                // Detach the handler from an earlier layout pass before adding the new one.
                if (mailedToClickHandler != null)
                {
                    txtMailedToLink.Click -= mailedToClickHandler;
                }
                // The lambda captures participantAddress; if the address is empty, the first click
                // swaps in the resource text, and later clicks reuse it.
                mailedToClickHandler = (object sender, EventArgs args) =>
                {
                    if (string.IsNullOrEmpty(participantAddress))
                    {
                        participantAddress = Resources.GetString(Resource.String.NoMailingAddressUploaded);
                    }
                    DisplayAlert(this, "Mailed To", participantAddress);
                };
                txtMailedToLink.Click += mailedToClickHandler;

                // The label reads "set" when no PinOffset is stored and "change" otherwise.
                if (isCardPinEnabled && cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_ACTIVE_STATUS)))
                {
                    btnRequestPin.Visibility = ViewStates.Visible;
                    btnRequestPin.Text = String.IsNullOrEmpty(cardDetails.PinOffset) ? Resources.GetString(Resource.String.TXT_SET_PIN) 
                        : Resources.GetString(Resource.String.TXT_CHANGE_PIN);
                }
                else
                {
                    btnRequestPin.Visibility = ViewStates.Gone;
                }

                // Report button by status: active shows report lost or stolen, replaced and
                // reported hide it, issued and inactive show activate. Any other status keeps the
                // earlier text and visibility.
                if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_ACTIVE_STATUS)))
                {
                    btnReportCard.Text = Resources.GetString(Resource.String.REPORT_STOLEN_LOST);
                    btnReportCard.Visibility = ViewStates.Visible;
                }
                else if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_REPLACED_STATUS)))
                {
                    btnReportCard.Visibility = ViewStates.Gone;
                }
                else if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_REPORTED_STATUS)))
                {
                    btnReportCard.Visibility = ViewStates.Gone;
                }
                else if (cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_ISSUED_STATUS)) ||
                         cardDetails.CardStatus.Equals(Resources.GetString(Resource.String.TXT_INACTIVE_STATUS)))
                {
                    btnReportCard.Text = Resources.GetString(Resource.String.TXT_ACTIVATE_CARD);
                    btnReportCard.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                lytCardsContent.Visibility = ViewStates.Gone;
                lytNoCardIssuedMessage.Visibility = ViewStates.Visible;
            }

            // Runs on both branches, so the fetch dialog closes whether or not a card was issued.
            Utilities.AndroidUtils.DismissDialog(progressDialog);
        }

        /// <summary>
        /// The replacement flag passes through to the repository unchanged; the only caller here
        /// passes false.
        /// </summary>
        private async void ReportCardLostOrStolen(long cardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress,
            bool isLostStolenCardReplacementAllowed)
        {
            progressDialog = Utilities.AndroidUtils.GetProgressBar(this, "Reporting your Card as Lost/Stolen..");
            try
            {
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // A true result means the report was accepted; a new fetch then shows the
                    // updated status.
                    var isStolen = await CardRepository.ReportLostStolenAsync(cardDetailID, loginName, cardIssuanceAddress, isLostStolenCardReplacementAllowed);
                    if (isStolen)
                    {
                        Utilities.AndroidUtils.DismissDialog(progressDialog);
                        Utilities.AndroidUtils.DisplayDialog(this, "Alert", "You have reported your card as Lost/Stolen. " +
                            "Please contact your administrator to request a new card.");
                        GetDependentCardDetails(selectedDependent.UserID);
                    }
                    else
                    {
                        Utilities.AndroidUtils.DismissDialog(progressDialog);
                        Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "There was a problem Reporting your card as Lost/Stolen! Please try again later.");
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                Utilities.AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.DependentCard);
                LantaZa.AndroidApp.Src.Utilities.AndroidUtils.DismissDialog(progressDialog);
                Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Activates the card from the latest fetch; the success message appears under the error
        /// title resource, and a new fetch follows.
        /// </summary>
        private async void ActivateCard()
        {
            progressDialog = Utilities.AndroidUtils.GetProgressBar(this, "Activating your Card..");
            try
            {
                if (LantaZa.AndroidApp.Src.Utilities.AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // Despite its name, isStolen holds whether activation succeeded.
                    var isStolen = await CardRepository.ActivateCardAsync(dependentCardDetails.CardDetailID);
                    if (isStolen)
                    {
                        Utilities.AndroidUtils.DismissDialog(progressDialog);
                        Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "Your request for card activation has been initiated!");
                        GetDependentCardDetails(selectedDependent.UserID);
                    }
                    else
                    {
                        Utilities.AndroidUtils.DismissDialog(progressDialog);
                        Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "There was a problem Activating your card! Please try again later.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                Utilities.AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.DependentCard);
                Utilities.AndroidUtils.DismissDialog(progressDialog);
                Utilities.AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ErrorDefaultTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Builds an OK-only alert that ignores touches outside it, and skips the title when it is
        /// empty.
        /// </summary>
        private void DisplayAlert(Context context, string title, string message)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);

            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);
            builder.SetNeutralButton(Resource.String.TXT_OK_BUTTON, (EventHandler<DialogClickEventArgs>)null);

            var dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // Showing a dialog on a finishing activity can fail, so the alert is dropped in that
            // case.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            // The button exists only after Show, which is why its Click handler is attached here
            // and not through the builder.
            Android.Widget.Button alertOkButton = dialog.GetButton((int)DialogButtonType.Neutral);
            alertOkButton.Click += (object sender, EventArgs args) =>
            {
                // Dismiss only while still showing, so a repeated tap is harmless.
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };
        }
    }
}
