/*
 * Shows the signed-in user's saved bank accounts from shared Singleton state, with edit and add
 * actions, or a note with a tappable "contact" link when changes are not allowed. OnCreate binds
 * every view once, applies login-configured colors when present, and then calls
 * SetBankingPageLayout. SetBankingPageLayout alone decides which sections are visible and what
 * text they hold. When AddBankingActivity or EditBankingActivity returns Ok, OnActivityResult
 * calls it again, so the screen always reflects whatever Singleton.Instance.UserBankDetails holds
 * at that moment. The edit icons tell EditBankingActivity which account slot to open through the
 * "IsPrimaryBankKey" extra.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using System.Collections.Generic;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using System;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses the existing instance when this activity is already on top of the stack,
    /// and the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BankingActivity : AppCompatActivity
    {


        /// <summary>
        /// View references below are assigned only in OnCreate; SetBankingPageLayout just changes
        /// their visibility and text, which is why it can be re-run any number of times.
        /// </summary>
        private LinearLayout lytBankingContents;
        private LinearLayout lytPrimaryBank;
        private LinearLayout lytSecondaryBank;
        private LinearLayout lytAddBank;
        private LinearLayout lytNoBankAccount;
        private LinearLayout lytSetOneUpNow;

        private ImageView imgEditBank1;
        private ImageView imgEditBank2;
        private ImageView imgBankingIcon;
        private ImageView imgAddBankIcon;

        private TextView txtBankingTitle;
        private TextView txtBankName1;
        private TextView txtBankName2;
        private TextView txtAccountNumber1;
        private TextView txtAccountNumber2;
        private TextView txtRoutingNumber1;
        private TextView txtRoutingNumber2;
        private TextView txtAccountType1;
        private TextView txtAccountType2;
        private TextView txtIsDetault1;
        private TextView txtIsDetault2;
        private TextView txtNoBankAccountNote;
        private TextView txtSetOneUpNowLink;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be inflated before any FindViewById call below, or every lookup
            // returns null.
            SetContentView(Resource.Layout.activity_banking);

            // Get stuff
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            lytBankingContents = FindViewById<LinearLayout>(Resource.Id.lytBankingContents);
            lytPrimaryBank = FindViewById<LinearLayout>(Resource.Id.lytPrimaryBank);
            lytSecondaryBank = FindViewById<LinearLayout>(Resource.Id.lytSecondaryBank);
            lytAddBank = FindViewById<LinearLayout>(Resource.Id.lytAddBank);
            lytNoBankAccount = FindViewById<LinearLayout>(Resource.Id.lytNoBankAccount);
            lytSetOneUpNow = FindViewById<LinearLayout>(Resource.Id.lytSetOneUpNow);

            imgEditBank1 = FindViewById<ImageView>(Resource.Id.imgEditBank1);
            imgEditBank2 = FindViewById<ImageView>(Resource.Id.imgEditBank2);
            imgBankingIcon = FindViewById<ImageView>(Resource.Id.imgBankingIcon);
            imgAddBankIcon = FindViewById<ImageView>(Resource.Id.imgAddBankIcon);

            txtBankingTitle = FindViewById<TextView>(Resource.Id.txtBankingTitle);
            txtBankName1 = FindViewById<TextView>(Resource.Id.txtBankName1);
            txtBankName2 = FindViewById<TextView>(Resource.Id.txtBankName2);
            txtAccountNumber1 = FindViewById<TextView>(Resource.Id.txtAccountNumber1);
            txtAccountNumber2 = FindViewById<TextView>(Resource.Id.txtAccountNumber2);
            txtRoutingNumber1 = FindViewById<TextView>(Resource.Id.txtRoutingNumber1);
            txtRoutingNumber2 = FindViewById<TextView>(Resource.Id.txtRoutingNumber2);
            txtAccountType1 = FindViewById<TextView>(Resource.Id.txtAccountType1);
            txtAccountType2 = FindViewById<TextView>(Resource.Id.txtAccountType2);
            txtIsDetault1 = FindViewById<TextView>(Resource.Id.txtIsDefault1);
            txtIsDetault2 = FindViewById<TextView>(Resource.Id.txtIsDefault2);
            txtNoBankAccountNote = FindViewById<TextView>(Resource.Id.txtNoBankAccountNote);
            txtSetOneUpNowLink = FindViewById<TextView>(Resource.Id.txtSetOneUpNowLink);

            // Custom colors are parsed only when a customization element id is positive; otherwise
            // the layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            // Runs after customization so the contact link built here can take the same link
            // color.
            SetBankingPageLayout(Singleton.Instance.UserBankDetails, Singleton.Instance.IsBankDetailChangeAllowed);



            // Events
            imgEditBank1.Click += EditIconOnClick;
            // Both edit icons share one handler, which tells them apart by view Id.
            imgEditBank2.Click += EditIconOnClick;

            // The add row and the "set one up now" link open the same screen with the same request
            // code, so OnActivityResult treats both alike.
            lytAddBank.Click += delegate
            {
                var intent = new Intent(this, typeof(AddBankingActivity));
                StartActivityForResult(intent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
            };

            txtSetOneUpNowLink.Click += delegate
            {
                var intent = new Intent(this, typeof(AddBankingActivity));
                StartActivityForResult(intent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
            };
        }

        /// <summary>
        /// iconColor tints the two icons and the title, and textLinkColor colors the link text;
        /// Color.ParseColor throws on a string it cannot parse.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            // Icons
            imgBankingIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtBankingTitle.SetTextColor(Color.ParseColor(iconColor));
            imgAddBankIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtSetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));

            // Background
            GradientDrawable background = (GradientDrawable)lytNoBankAccount.Background;
            background.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));
            lytNoBankAccount.Background = background;
            lytSetOneUpNow.Background = background;
        }

        /// <summary>
        /// Any sender other than the two edit icons would reach EditBankingActivity without the
        /// extra, but only those two are wired to this handler.
        /// </summary>
        private void EditIconOnClick(object sender, System.EventArgs e)
        {
            var imageView = (ImageView)sender;
            var intent = new Intent(this, typeof(EditBankingActivity));

            switch (imageView.Id)
            {
                case Resource.Id.imgEditBank1:
                    // true selects the first account slot and false the second, matching the order
                    // used in SetBankingPageLayout.
                    intent.PutExtra("IsPrimaryBankKey", true);
                    break;
                case Resource.Id.imgEditBank2:
                    intent.PutExtra("IsPrimaryBankKey", false);
                    break;
            }

            StartActivityForResult(intent, AndroidConstants.EDIT_BANKING_REQUEST_CODE);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Respond to the action bar's Up/Home button
                case Android.Resource.Id.Home:
                    // The Up arrow simply closes this screen instead of navigating to a parent
                    // activity.
                    Finish();
                    return true;

            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The request code is not checked, so an Ok result from either the add or the edit screen
        /// triggers a full rebuild; a cancelled result leaves the screen unchanged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // Reset layout
                SetBankingPageLayout(Singleton.Instance.UserBankDetails, Singleton.Instance.IsBankDetailChangeAllowed);
            }
        }

        /// <summary>
        /// Handles three states: no accounts, one account, and exactly two accounts. In each,
        /// isBankDetailChangeAllowed decides between edit and add controls and a read-only note
        /// with a contact link.
        /// </summary>
        private void SetBankingPageLayout(List<UserBankDetailDTO> userBankDetails, bool isBankDetailChangeAllowed)
        {
            if (userBankDetails.Count == 0) // User has no saved bank accounts
            {
                // With no accounts, both the account cards and the add row are hidden, and one of
                // the two message layouts takes their place.
                lytBankingContents.Visibility = ViewStates.Gone;
                lytAddBank.Visibility = ViewStates.Gone;

                if (isBankDetailChangeAllowed) // Show set up 1up now message
                {
                    lytSetOneUpNow.Visibility = ViewStates.Visible;
                    lytNoBankAccount.Visibility = ViewStates.Gone;
                }
                else // Show cannot update message
                {
                    lytNoBankAccount.Visibility = ViewStates.Visible;

                    #region "Link"
                    // The note text comes from a string resource, and the link covers only the
                    // word "contact" inside it.
                    var noBankAccountString = this.Resources.GetString(Resource.String.txt_cannot_set_1up_bank_account);

                    var startClick = noBankAccountString.IndexOf("contact");
                    // 7 is the length of "contact". For example, in "Please contact us" IndexOf
                    // returns 7, so the span covers characters 7 to 14.
                    var endClick = startClick + 7;

                    var mspan = new SpannableString(noBankAccountString);

                    // A fresh span is created on each rebuild, and its delegate opens
                    // ContactActivity.
                    MyClickableSpan clickableSpan = new MyClickableSpan();

                    clickableSpan.Click = new Action<View>((v) => {
                        StartActivity(new Intent(this, typeof(ContactActivity)));
                    });

                    mspan.SetSpan(clickableSpan, startClick, endClick,
                        SpanTypes.ExclusiveExclusive);

                    // Flag 0 adds an underline over the same range without specifying inclusive or
                    // exclusive ends.
                    mspan.SetSpan(new UnderlineSpan(), startClick, endClick, 0);

                    // The link uses the login's text link color when customization is active, and
                    // otherwise the app's colorAccent resource.
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        mspan.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), startClick, endClick, SpanTypes.ExclusiveExclusive);
                    }
                    else
                    {
                        mspan.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.colorAccent))), startClick, endClick, SpanTypes.ExclusiveExclusive);
                    }

                    mspan.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), startClick, endClick, SpanTypes.InclusiveInclusive);

                    txtNoBankAccountNote.TextFormatted = mspan;
                    // Without LinkMovementMethod the TextView does not pass taps to the
                    // ClickableSpan, so the link would not respond.
                    txtNoBankAccountNote.MovementMethod = new LinkMovementMethod();
                    #endregion

                    lytSetOneUpNow.Visibility = ViewStates.Gone;
                }
            }
            else // User has at least one bank accounts
            {
                // Every section is reset first so a rebuild starts from a known state. For
                // example, after going from two accounts to one, the second card is hidden again.
                lytBankingContents.Visibility = ViewStates.Visible;
                lytPrimaryBank.Visibility = ViewStates.Visible;
                lytNoBankAccount.Visibility = ViewStates.Gone;
                lytSetOneUpNow.Visibility = ViewStates.Gone;
                lytSecondaryBank.Visibility = ViewStates.Gone;

                // Bank 1
                txtBankName1.Text = userBankDetails[0].BankName;
                // Only the last four digits are shown behind a fixed mask, so a LastFour of "1234"
                // displays as "XXXXXX1234".
                txtAccountNumber1.Text = "XXXXXX" + userBankDetails[0].LastFour; 
                txtRoutingNumber1.Text = userBankDetails[0].RoutingNo;
                // Any account type id other than Savings is shown as "Checking Account".
                txtAccountType1.Text = userBankDetails[0].BankAccountTypeID == (int)Business.AppConstants.AppEnums.BankAccountTypes.Savings ? "Savings Account" : "Checking Account";
                txtIsDetault1.Text = userBankDetails[0].IsDefault ? "Default" : "";
                // Invisible, unlike Gone, keeps the icon's space, so the card layout does not
                // shift when editing is off.
                imgEditBank1.Visibility = isBankDetailChangeAllowed ? ViewStates.Visible : ViewStates.Invisible;


                // Builds the same contact link as the empty case, but from the
                // txt_cannot_set_bank_account resource, and shows it below the account cards.
                if (!isBankDetailChangeAllowed) // User has one bank details and the client doesn't allow user to update it
                {
                    #region "Link"
                    var cannotUpdateNoteString = this.Resources.GetString(Resource.String.txt_cannot_set_bank_account);
                    var startClick = cannotUpdateNoteString.IndexOf("contact");
                    var endClick = startClick + 7;
                    var mspan = new SpannableString(cannotUpdateNoteString);
                    MyClickableSpan clickableSpan = new MyClickableSpan();

                    clickableSpan.Click = new Action<View>((v) => {
                        StartActivity(new Intent(this, typeof(ContactActivity)));
                    });

                    mspan.SetSpan(clickableSpan, startClick, endClick,
                        SpanTypes.ExclusiveExclusive);

                    mspan.SetSpan(new UnderlineSpan(), startClick, endClick, 0);

                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        mspan.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), startClick, endClick, SpanTypes.ExclusiveExclusive);
                    }
                    else
                    {
                        mspan.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.colorAccent))), startClick, endClick, SpanTypes.ExclusiveExclusive);
                    }

                    mspan.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), startClick, endClick, SpanTypes.InclusiveInclusive);

                    txtNoBankAccountNote.TextFormatted = mspan;
                    txtNoBankAccountNote.MovementMethod = new LinkMovementMethod();
                    #endregion
                    
                    lytNoBankAccount.Visibility = ViewStates.Visible;
                }
                else
                {
                    lytAddBank.Visibility = ViewStates.Visible; // Add bank button
                }


                // Bank 2
                if (userBankDetails.Count == 2)
                {
                    lytSecondaryBank.Visibility = ViewStates.Visible;
                    lytAddBank.Visibility = ViewStates.Gone;

                    imgEditBank2.Visibility = isBankDetailChangeAllowed ? ViewStates.Visible : ViewStates.Invisible;
                    txtBankName2.Text = userBankDetails[1].BankName;
                    txtAccountNumber2.Text = "XXXXXX" + userBankDetails[1].LastFour;
                    txtRoutingNumber2.Text = userBankDetails[1].RoutingNo;
                    txtAccountType2.Text = userBankDetails[1].BankAccountTypeID == (int)Business.AppConstants.AppEnums.BankAccountTypes.Savings ? "Savings Account" : "Checking Account";
                    txtIsDetault2.Text = userBankDetails[1].IsDefault ? "Default" : "";
                }
            }
        }

        /// <summary>
        /// Adapts ClickableSpan to an assignable delegate, so each span's tap action can be set as
        /// a lambda; while Click is null, a tap does nothing.
        /// </summary>
        private class MyClickableSpan : ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                if (Click != null) Click(widget);
            }

        }

    }
}
