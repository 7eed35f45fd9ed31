/*
 * Shows a payment form for an amount passed in through the intent and lets the user pay it by bank
 * transfer (ACH) or by card. OnCreate binds the views and handlers, reads the amount due and then
 * calls GetPBPaymentDetails, which loads the fee, fee payer and card maximum from the payment
 * repository and only then calls SetPaymentScreenLayout to fill the spinners and totals. Picking a
 * payment method in the spinner switches which sections are visible, sets the fee and terms text,
 * and sets isCreditOrDebitCardSelected. Save runs ValidateInputs, which stores paymentAmount, and
 * then goes to SubmitPayment for ACH or RedirectToPaymentPortal for card, and each of these
 * finishes the activity on success. Login details, bank accounts and feature switches are read
 * from Singleton.Instance throughout.
 */
namespace LantaZa.AndroidApp.Src.Activities
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using Android.App;
	using Android.Content;
	using Android.Content.Res;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Text;
	using Android.Text.Method;
	using Android.Text.Style;
	using Android.Util;
	using Android.Views;
	using Android.Views.InputMethods;
	using AndroidX.Core.Content;
	using Android.Widget;
	using AndroidX.AppCompat.App;
	using Xamarin.Essentials;
	using AndroidX.Browser.CustomTabs;
	using AndroidNetUri = Android.Net.Uri;
	using LantaZa.Business.Models;
	using LantaZa.Business.Utilities;
	using LantaZa.Data;
	using LantaZa.Data.Interfaces;
	using LantaZa.AndroidApp.Src.Adapters;
	using LantaZa.AndroidApp.Src.Utilities;
	using CheckBox = Android.Widget.CheckBox;
	using AlertDialog = Android.App.AlertDialog;

    /// <summary>
    /// SingleTask keeps one instance of this screen in its task, and the form is locked to
    /// portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MakeAPaymentActivity : AppCompatActivity
    {
        private TextView txtMakeAPaymentTitile;
        private TextView txtTotalAmountDueValue;
        private TextView txtTotalPaymentAmount;
        private TextView txtTermsAndConditions;
        private TextView noBankNoteTextView;
        private TextView txtBankAccountTitle;
        private TextView txtPaymentMethodTitle;
        private TextView txtNotesText;
        private TextView txtServiceFee;
        private TextView txtPaymentDate;
        private EditText edtPaymentAmountValue;
        private LinearLayout noBankAccountMessageLayout;
        private LinearLayout bankAccountRowLayout;
        private LinearLayout paymentEntryContentLayout;
        private RelativeLayout paymentDateSelectorLayout;
        private View viewDividerLine;
        private Spinner paymentMethodSpinner;
        private Spinner bankAccountSpinner;
        private ImageView imgPaymentIcon;
        private ImageView imgEditBankIcon;
        private ImageView imgCalendarIcon;
        private CheckBox acknowledgementCheckbox;
        private Button btnCancel;
        private Button btnSave;
        /// <summary>
        /// Amount accepted by ValidateInputs and sent with the ACH payment or the card redirect; it
        /// stays zero until an amount above zero passes validation.
        /// </summary>
        private decimal paymentAmount;
        /// <summary>
        /// Service fee from the payment details. Totals include it only when feePayerID is 1, and
        /// it is replaced by 2 when the ACH fee setting is off.
        /// </summary>
        private decimal feeAmount;
        /// <summary>
        /// Amount due taken from the intent extra; stays zero when the extra is missing or empty.
        /// </summary>
        private decimal totalAmountDueValue;
		/// <summary>
		/// Upper limit for card payments, checked in ValidateInputs; it is zero when the details
		/// come back null, so any positive card amount then fails that check.
		/// </summary>
		private decimal aciSpeedpayMaxAmount;
		/// <summary>
		/// Set by the method spinner; on Save it chooses between SubmitPayment and
		/// RedirectToPaymentPortal, and it decides whether the card maximum applies.
		/// </summary>
		private bool isCreditOrDebitCardSelected;
        /// <summary>
        /// When this is 1, the fee row is shown and the fee is added to every total; any other
        /// value leaves the totals without the fee.
        /// </summary>
        private int feePayerID;
	    /// <summary>
	    /// Sent as AuthorizationDate on ACH payments; it starts at the current time and is replaced
	    /// by the date picker.
	    /// </summary>
	    private DateTime paymentAuthorizationDate;
		/// <summary>
		/// Shared by the three async calls. Each call creates a new dialog before use, so a later
		/// call replaces the reference.
		/// </summary>
		private AlertDialog progressDialog;
        private const string Tag = "***LantaZa.MakeAPaymentActivity***";
        /// <summary>
        /// Resolved from the container on every access rather than held in a field.
        /// </summary>
        private IPaymentRepository PaymentRepository { get => IocRegistration.Instance.GetInstance<IPaymentRepository>(); }

		/// <summary>
		/// Views and click handlers are bound before the amount is read and before
		/// GetPBPaymentDetails, because its async result fills those views through
		/// SetPaymentScreenLayout.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.make_a_payment_content);

            // Set up toolbar
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // Making the toolbar the action bar is what routes its home arrow to
            // OnOptionsItemSelected.
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Text Views
            noBankAccountMessageLayout = FindViewById<LinearLayout>(Resource.Id.noBankAccountMessageLayout);
            bankAccountRowLayout = FindViewById<LinearLayout>(Resource.Id.bankAccountRowLayout);
            paymentEntryContentLayout = FindViewById<LinearLayout>(Resource.Id.paymentEntryContentLayout);
            paymentDateSelectorLayout = FindViewById<RelativeLayout>(Resource.Id.paymentDateSelectorLayout);
            noBankNoteTextView = FindViewById<TextView>(Resource.Id.noBankNoteTextView);
            txtNotesText = FindViewById<TextView>(Resource.Id.notesTextView);
            txtServiceFee = FindViewById<TextView>(Resource.Id.serviceFeeTextView);
            paymentMethodSpinner = FindViewById<Spinner>(Resource.Id.paymentMethodSpinner);

            // Spinner and Text Views
            txtMakeAPaymentTitile = FindViewById<TextView>(Resource.Id.makeAPaymentTitleTextView);
            txtTotalAmountDueValue = FindViewById<TextView>(Resource.Id.totalAmountDueTextView);
            txtTotalPaymentAmount = FindViewById<TextView>(Resource.Id.totalPaymentTextView);
            txtTermsAndConditions = FindViewById<TextView>(Resource.Id.termsAndConditions);
            viewDividerLine = FindViewById<View>(Resource.Id.viewDividerLine);
            txtBankAccountTitle = FindViewById<TextView>(Resource.Id.bankAccountTextView);
            txtPaymentMethodTitle = FindViewById<TextView>(Resource.Id.paymentMethodTextView);
            txtPaymentDate = FindViewById<TextView>(Resource.Id.dateTextView);

            // Edit text BFA value field
            edtPaymentAmountValue = FindViewById<EditText>(Resource.Id.paymentAmountEditText);

            // Image Views
            imgPaymentIcon = FindViewById<ImageView>(Resource.Id.paymentIcon);
            imgCalendarIcon = FindViewById<ImageView>(Resource.Id.calendarIcon);
            imgCalendarIcon.Click += ShowDatePicker;
            imgEditBankIcon = FindViewById<ImageView>(Resource.Id.editBankIcon);
            imgEditBankIcon.Click += EditBankIconOnClick;

            // Bank Account Spinner
            bankAccountSpinner = FindViewById<Spinner>(Resource.Id.bankAccountSpinner);

            // CheckBox
            acknowledgementCheckbox = FindViewById<CheckBox>(Resource.Id.acknowledgementCheckbox);

            // Cancel and Save Buttons
            btnCancel = FindViewById<Button>(Resource.Id.cancelButton);
            btnCancel.Click += CancelButtonOnClick;
            btnSave = FindViewById<Button>(Resource.Id.saveButton);
            btnSave.Click += SaveButtonOnClick;

            // Retrieve any data passed to this activity
            var totalAmountDueValue = Intent.GetStringExtra("TotalAmountDueKey");
            var culture = new System.Globalization.CultureInfo("en-US");
            // Convert.ToDateTime given a DateTime returns it unchanged, so the payment date starts
            // at the current time whatever the culture.
            this.paymentAuthorizationDate = Convert.ToDateTime(DateTime.Now, culture);
            this.txtPaymentDate.Text = AppUtils.ConvertDateTimeToString(this.paymentAuthorizationDate);

            // A missing or empty extra leaves the amount due at zero; a present value is parsed
            // with the device's current culture.
            if (!string.IsNullOrEmpty(totalAmountDueValue))
                this.totalAmountDueValue = Convert.ToDecimal(totalAmountDueValue);

        	// Hide the edit icon when bank details cannot be changed
			if (!Singleton.Instance.IsBankDetailChangeAllowed)
			    this.imgEditBankIcon.Visibility = ViewStates.Invisible;

			// Custom colors apply only when an element ID above zero is set, and the two color
			// strings are then passed to Color.ParseColor.
			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
				ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);

			// Called last, since its result calls SetPaymentScreenLayout, which needs every view
			// bound above.
			GetPBPaymentDetails(Singleton.Instance.LoginDetails.OrganizationID);
        }

		/// <summary>
		/// DatePickerDialog counts months from zero, so today.Month - 1 is passed; for example,
		/// March (3) is passed as 2.
		/// </summary>
		private void ShowDatePicker(object sender, EventArgs e)
		{
		    DateTime today = DateTime.Now;
		    DatePickerDialog dialog = new DatePickerDialog(this, OnDateSet, today.Year, today.Month - 1, today.Day);
		    // A MinDate of the current time keeps days before today from being chosen.
		    dialog.DatePicker.MinDate = Java.Lang.JavaSystem.CurrentTimeMillis();
		    dialog.Show();
		}

       /// <summary>
       /// Stores the chosen day as the payment date and shows it in the date field.
       /// </summary>
       private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			var culture = new System.Globalization.CultureInfo("en-US");
			this.paymentAuthorizationDate = Convert.ToDateTime(e.Date, culture);
			this.txtPaymentDate.Text = AppUtils.ConvertDateTimeToString(this.paymentAuthorizationDate);
		}

		/// <summary>
		/// Update UI (font, color, background color) based on module configuration received from PB
		/// </summary>
		/// <param name="iconColor"></param>
		/// <param name="textLinkColor"></param>
		private void ApplyPageCustomization(string iconColor, string textLinkColor)
		{
			// Dynamically change icons color
			imgPaymentIcon.SetColorFilter(Color.ParseColor(iconColor));
			imgEditBankIcon.SetColorFilter(Color.ParseColor(iconColor));
			imgCalendarIcon.SetColorFilter(Color.ParseColor(iconColor));

			// Dynamically change text color
			txtMakeAPaymentTitile.SetTextColor(Color.ParseColor(iconColor));
			txtBankAccountTitle.SetTextColor(Color.ParseColor(iconColor));
			txtPaymentMethodTitle.SetTextColor(Color.ParseColor(iconColor));

			// Dynamically change viewDivider, checkbox, and button colors
			acknowledgementCheckbox.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			viewDividerLine.SetBackgroundColor(Color.ParseColor(iconColor));
			btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

			// Dynamically change message box color
			var background = (GradientDrawable)noBankAccountMessageLayout.Background;
			background.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));
			noBankAccountMessageLayout.Background = background;
		}

		private void EditBankIconOnClick(object sender, EventArgs e)
		{
			// Position 0 in the bank spinner is sent as the primary account. The edit screen's
			// result comes back through OnActivityResult.
			var isBankPrimary = bankAccountSpinner.SelectedItemPosition == 0 ? true : false;
			var intent = new Intent(this, typeof(EditBankingActivity));
			intent.PutExtra("IsPrimaryBankKey", isBankPrimary);
			StartActivityForResult(intent, AndroidConstants.EDIT_BANKING_REQUEST_CODE);
		}

		/// <summary>
		/// After the edit or add banking screen returns Ok, the layout is rebuilt so the spinner
		/// shows the updated UserBankDetails. Other request codes and results other than Ok are
		/// ignored.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (requestCode.Equals(AndroidConstants.EDIT_BANKING_REQUEST_CODE) || requestCode.Equals(AndroidConstants.ADD_BANKING_REQUEST_CODE))
			{
				if (resultCode == Result.Ok)
				{
					SetPaymentScreenLayout();
				}
			}
		}

		/// <summary>
		/// Back and the toolbar home arrow both finish with Canceled, the same result as the Cancel
		/// button.
		/// </summary>
		public override void OnBackPressed()
        {
            base.SetResult(Result.Canceled);
            this.Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                base.SetResult(Result.Canceled);
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

		/// <summary>
		/// With no network the method returns without showing the dialog or calling
		/// SetPaymentScreenLayout, so the spinners and totals stay empty. Exceptions from the await
		/// or from the layout step land in the catch below.
		/// </summary>
		private async void GetPBPaymentDetails(long organizationID)
		{
			progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your premium billing payment details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var pbPaymentDetails = await PaymentRepository.GetPBPaymentDetailsAsync(organizationID);
					// A null result zeroes the maximum, fee payer and fee. No fee is then shown,
					// and card amounts above zero fail the maximum check.
					if (pbPaymentDetails == null)
                    {
                        this.aciSpeedpayMaxAmount = 0;
                        this.feePayerID = 0;
                        this.feeAmount = 0;
                    }
                    else
                    {
                        this.aciSpeedpayMaxAmount = pbPaymentDetails.AciSpeedPayMaxPaymentAmount;
                        this.feePayerID = pbPaymentDetails.FeePayerID;
                        this.feeAmount = pbPaymentDetails.ServiceFee;
                        // When the ACH fee setting is off, the server's fee is replaced by a fixed
                        // 2.
                        if (!Singleton.Instance.IsPbAchFeeConfigEnabled)
                            feeAmount = 2;
					}

					// The dialog is closed before the layout is built; an exception thrown while
					// building it still reaches the catch and its second dismiss.
					AndroidUtils.DismissDialog(progressDialog);
					SetPaymentScreenLayout();
				}
			}
            catch (Exception ex)
            {
                // Errors are logged, the dialog closed and a generic message shown; the fields
                // keep the values they had.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 25);
				AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
		}

        /// <summary>
        /// Fills the method spinner, amount field, total and bank spinner. It runs after the
        /// payment details load and again after a banking screen returns Ok.
        /// </summary>
        private void SetPaymentScreenLayout()
		{
			var options = new List<string>();

		    // The list follows the two payment switches, so it can hold ACH, card, both or
		    // neither; with both, ACH comes first and is selected.
		    if (Singleton.Instance.IsAllowAchPayment)
		    {
				options.Add("ACH");
				// The date row is shown only when ACH is allowed; choosing card later hides it
				// again.
				paymentDateSelectorLayout.Visibility = ViewStates.Visible;
			}

		    if (Singleton.Instance.IsAllowCardPayment)
				options.Add("Credit/Debit Card");

			var paymentMethodSpinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, options);
            this.paymentMethodSpinner.Adapter = paymentMethodSpinnerAdapter;
            // Selecting an item runs PaymentMethodSpinnerItemSelected, which sets the visible
            // sections and texts.
            this.paymentMethodSpinner.ItemSelected += PaymentMethodSpinnerItemSelected;
            this.paymentMethodSpinner.SetSelection(0);

            this.txtTotalAmountDueValue.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue);
			decimal enteredAmount = 0;
			// The amount is parsed from its own string and shown with N2; under en-US, 1234.5
			// shows as "1,234.50". ValidateInputs and OnEditTextKeyPress remove the comma before
			// parsing.
			decimal.TryParse(this.totalAmountDueValue.ToString(), out enteredAmount);
			edtPaymentAmountValue.Text = enteredAmount.ToString("N2");
            this.edtPaymentAmountValue.KeyPress += OnEditTextKeyPress;

			// With feePayerID 1 and a fee of 2, an amount due of 100 gives a total of 102;
			// otherwise the total is 100.
			if (this.feePayerID == 1)
				this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue + this.feeAmount);
			else
				this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue);

			var bankSpinnerAdapter = new BankSpinnerAdapter(this, Singleton.Instance.UserBankDetails);
            this.bankAccountSpinner.Adapter = bankSpinnerAdapter;			
            var bankCounter = 0;
			// Selects the account marked IsDefault. If several are marked, the last one wins; with
			// none, the spinner stays at its first row.
			foreach (var bankAccount in Singleton.Instance.UserBankDetails)
			{
				if (bankAccount.IsDefault)
					this.bankAccountSpinner.SetSelection(bankCounter);

				bankCounter++;
			}
		}

		private void PaymentMethodSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Branches on the item text, so these strings must match the ones added in
			// SetPaymentScreenLayout.
			if (this.paymentMethodSpinner.SelectedItem.ToString().Equals("ACH"))
			{
			    isCreditOrDebitCardSelected = false;
				// With no saved bank accounts, the bank row and the entry form are hidden and only
				// the message box is shown.
				if (Singleton.Instance.UserBankDetails.Count == 0)
				{
					bankAccountRowLayout.Visibility = ViewStates.Gone;
					noBankAccountMessageLayout.Visibility = ViewStates.Visible;
				    paymentEntryContentLayout.Visibility = ViewStates.Gone;

					// When bank details can't be changed, the word "contact" in the note becomes a
					// bold, underlined link to ContactActivity.
					if (Singleton.Instance.IsBankDetailChangeAllowed == false)
					{
						var messageString = this.Resources.GetString(Resource.String.no_bank_note_2_text);
						// The resource text must contain "contact", because the span starts at its
						// index and covers its 7 characters.
						var indexOfContact = messageString.IndexOf("contact");
						var endingIndex = indexOfContact + 7;
						var spannableString = new SpannableString(messageString);
						var contactBenefitsClickableSpan = new MyClickableSpan();
						contactBenefitsClickableSpan.Click += v =>
						{
							this.StartActivity(new Intent(this, typeof(ContactActivity)));
						};

						spannableString.SetSpan(contactBenefitsClickableSpan, indexOfContact, endingIndex, SpanTypes.ExclusiveExclusive);
						spannableString.SetSpan(new UnderlineSpan(), indexOfContact, endingIndex, 0);
						// The link color is TextLinkColor when customization is on, otherwise
						// colorPrimaryDark.
						if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
							spannableString.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), indexOfContact, endingIndex, SpanTypes.ExclusiveExclusive);
						else
							spannableString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.colorPrimaryDark))), indexOfContact, endingIndex, SpanTypes.ExclusiveExclusive);

						spannableString.SetSpan(new StyleSpan(TypefaceStyle.Bold), indexOfContact, endingIndex, SpanTypes.InclusiveInclusive);
						noBankNoteTextView.TextFormatted = spannableString;
						// LinkMovementMethod is what lets the ClickableSpan receive taps.
						noBankNoteTextView.MovementMethod = new LinkMovementMethod();
					}
					else
					{
						// The two notes are joined with a space, and the text from character 39 to
						// the end links to the add banking screen. The joined text must be longer
						// than 39 characters for that range.
						var messageStringNoBank = this.Resources.GetString(Resource.String.no_bank_note_1_text) + " " + this.Resources.GetString(Resource.String.no_bank_note_2_text);
						var spannableString = new SpannableString(messageStringNoBank);
						var goToAddBankingClickableSpan = new MyClickableSpan();
						goToAddBankingClickableSpan.Click += v =>
						{
							this.GoToAddBankingPage();
						};

						spannableString.SetSpan(goToAddBankingClickableSpan, 39, messageStringNoBank.Length, SpanTypes.ExclusiveExclusive);
						if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
							spannableString.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), 39, messageStringNoBank.Length, SpanTypes.ExclusiveExclusive);
						else
						spannableString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.colorPrimaryDark))), 39, messageStringNoBank.Length, SpanTypes.ExclusiveExclusive);
						noBankNoteTextView.TextFormatted = spannableString;
						noBankNoteTextView.MovementMethod = new LinkMovementMethod();
					}
				}
				else
				{
					//Set UI fields for ACH Payment
					noBankAccountMessageLayout.Visibility = ViewStates.Gone;
					// With at least one account, the bank row and form are shown, and the fee,
					// note and total are set from feePayerID.
					bankAccountRowLayout.Visibility = ViewStates.Visible;
				    paymentEntryContentLayout.Visibility = ViewStates.Visible;

					if (this.feePayerID == 1)
					{
						txtServiceFee.Visibility = ViewStates.Visible;
						// With a fee of 2 this reads "+ " and the currency text for 2, then "
						// Service Fee"; the note resource gets the same currency text through its
						// format slot.
						txtServiceFee.Text = "+ " + AppUtils.ConvertToCurrency(this.feeAmount) + " Service Fee";
						txtNotesText.Text = String.Format(this.Resources.GetString(Resource.String.msg2fordomesticdeposit), AppUtils.ConvertToCurrency(this.feeAmount));
						this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue + this.feeAmount);
					}
					else
					{
						txtServiceFee.Visibility = ViewStates.Gone;
						txtNotesText.Text = this.Resources.GetString(Resource.String.noservicefeemsg);
						this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue);
					}

					// A single account leaves nothing to choose, so its spinner is disabled.
					if (Singleton.Instance.UserBankDetails.Count == 1)
						bankAccountSpinner.Enabled = false;
					else
						bankAccountSpinner.Enabled = true;

					var termAndConText = this.Resources.GetString(Resource.String.termsandconditions);
					// The *Employer* and *TPA* markers in the terms text are replaced with the
					// organization name and TpaName.
					termAndConText = termAndConText.Replace("*Employer*", Singleton.Instance.LoginDetails.OrganizationName);
					termAndConText = termAndConText.Replace("*TPA*", Singleton.Instance.TpaName);
					txtTermsAndConditions.Text = termAndConText.Trim();
				}
			}
			else if (this.paymentMethodSpinner.SelectedItem.ToString().Equals("Credit/Debit Card"))
			{
			    // Card payments use no bank account, date or fee here, so those rows are hidden
			    // and the total is the amount due alone.
			    paymentDateSelectorLayout.Visibility = ViewStates.Gone;
                isCreditOrDebitCardSelected = true;
				bankAccountRowLayout.Visibility = ViewStates.Gone;
				noBankAccountMessageLayout.Visibility = ViewStates.Gone;
			    paymentEntryContentLayout.Visibility = ViewStates.Visible;

				txtServiceFee.Visibility = ViewStates.Gone;
				this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(this.totalAmountDueValue);
				txtNotesText.Text = this.Resources.GetString(Resource.String.msgfordebitcardpayment);
				// Choosing card resets the entered amount to the amount due; choosing ACH does
				// not.
				decimal enteredAmount = 0;
				decimal.TryParse(this.totalAmountDueValue.ToString(), out enteredAmount);
				edtPaymentAmountValue.Text = enteredAmount.ToString("N2");

				// Card uses the claimtermsandconditions text with the same two markers.
				var termAndConText = this.Resources.GetString(Resource.String.claimtermsandconditions);
				termAndConText = termAndConText.Replace("*Employer*", Singleton.Instance.LoginDetails.OrganizationName);
				termAndConText = termAndConText.Replace("*TPA*", Singleton.Instance.TpaName);
                txtTermsAndConditions.Text = termAndConText.Trim();
			}

		}
        /// <summary>
        /// Forwards span taps to the Click delegate so the spans above can use lambdas; with Click
        /// unset, a tap does nothing.
        /// </summary>
        class MyClickableSpan : ClickableSpan
        {
            public Action<View> Click;

            public override void OnClick(View widget)
            {
                Click?.Invoke(widget);
            }
        }

        /// <summary>
        /// Opens add banking for a result, and OnActivityResult rebuilds the layout when it returns
        /// Ok.
        /// </summary>
        private void GoToAddBankingPage()
		{
			var intent = new Intent(this, typeof(AddBankingActivity));
			StartActivityForResult(intent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
		}

		private void CancelButtonOnClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            this.Finish();
        }

        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            // ValidateInputs must pass first, because it sets the paymentAmount that both paths
            // read.
            var isReadyToContinue = ValidateInputs();

            if (isReadyToContinue)
            {
				if (isCreditOrDebitCardSelected == false)
				{
					var paymentDetailsToSave = new SavePBPaymentDTO
					{
						UserBankID = Singleton.Instance.UserBankDetails[this.bankAccountSpinner.SelectedItemPosition].UserBankID,
						FeeAmount = this.feeAmount,
						PaymentAmount = this.paymentAmount,
						ParticipantID = Singleton.Instance.LoginDetails.ParticipantID,
						OrganizationID = Singleton.Instance.LoginDetails.OrganizationID,
					    FeePayerID = feePayerID,
                        AuthorizationDate = this.paymentAuthorizationDate,
                    };
					SubmitPayment(paymentDetailsToSave);
				}
				else
				{
					// Card payments hand the participant, TpaID and validated amount to the
					// redirect instead of saving here.
					RedirectToPaymentPortal(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.TpaID, this.paymentAmount);
				}
			}
        }

		/// <summary>
		/// Cleans the entered text, recomputes the total, then checks in order: amount above zero,
		/// card amount within the maximum, checkbox ticked. The first failure shows a dialog and
		/// returns false.
		/// </summary>
		private bool ValidateInputs()
		{
			// Commas are removed, and an empty field or a lone "." becomes "0"; "1,234.50" becomes
			// "1234.50" and is written back to the field.
			var paymentAmountString = this.edtPaymentAmountValue.Text.Replace(",", "");
			if (paymentAmountString == "" || paymentAmountString.Equals("."))
				paymentAmountString = "0";
			this.edtPaymentAmountValue.Text = paymentAmountString;

            // Set the TotalPayment amount again based on the edit text amount change, 
			// just before moving on to Submit. This will take care of any case 
			// where the KeyPress stuff isn't properly handling the amount change.
			decimal payAmount = Convert.ToDecimal(paymentAmountString, System.Globalization.CultureInfo.InvariantCulture);
			if (this.feePayerID == 1)
				this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(payAmount + this.feeAmount);
			else
                this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(payAmount);

            // Zero or less stops here, before the maximum and checkbox checks.
            if (payAmount <= 0)
            {
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title), "Please enter a valid amount.");
				return false;
			}
            else if ((payAmount > this.aciSpeedpayMaxAmount) && (isCreditOrDebitCardSelected))
            {
                // The maximum applies only to card payments; ACH amounts have no upper check here.
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title), "The maximum payment amount cannot exceed $" + this.aciSpeedpayMaxAmount + ".");
                return false;
            }
            else
            {
                // The amount is stored before the checkbox test, so it is kept even when that test
                // fails.
                this.paymentAmount = payAmount;

                if (false == this.acknowledgementCheckbox.Checked)
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title), "Please check the Authorization checkbox before submitting the payment request.");
                    return false;
                }                
            }

			return true;
		}

		/// <summary>
		/// Saves the ACH payment. A null result shows an error and keeps the form open. Any other
		/// result is shown in the success dialog, whose OK button finishes the activity with Ok.
		/// </summary>
		private async void SubmitPayment(SavePBPaymentDTO paymentDetailsToSave)
        {
			progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your payment request..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var confirmationNumber = await PaymentRepository.SavePBPaymentAsync(paymentDetailsToSave);
					if (confirmationNumber == null)
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title), "There was a problem submitting your payment request. Please try again later.");
					}
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // DisplayCustomDialog's OK button, not this line, ends the activity.
                        DisplayCustomDialog(this, "Payment Posted", "Your payment was posted at " + confirmationNumber + ".");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 25);
				AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }

		/// <summary>
		/// Only an Enter key-down is handled; other keys pass through with Handled false so typing
		/// still works. On Enter, with feePayerID 1 and a fee of 2, an amount of 50 totals 52,
		/// while 0 or less totals 0 with no fee added.
		/// </summary>
		protected void OnEditTextKeyPress(object sender, View.KeyEventArgs e)
		{
		    if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                e.Handled = true;

			    DismissKeyboard();

                var selectedView = (EditText)sender;
			    var paymentAmountString = selectedView.Text.Replace(",", "");
			    if (paymentAmountString == "" || paymentAmountString.Equals("."))
			        paymentAmountString = "0";
			    this.edtPaymentAmountValue.Text = paymentAmountString;

			    // The invariant culture expects "." as the decimal separator, which matches the
			    // comma-free text built above.
			    decimal payAmount = Convert.ToDecimal(paymentAmountString, System.Globalization.CultureInfo.InvariantCulture);
			    if (this.feePayerID == 1)
			        payAmount = payAmount > 0 ? payAmount + this.feeAmount : 0;
			    else
			        payAmount = payAmount > 0 ? payAmount : 0;

			    this.txtTotalPaymentAmount.Text = AppUtils.ConvertToCurrency(payAmount);
            }
            else
            {
                e.Handled = false;
            }
		}

		/// <summary>
		/// Hides the soft keyboard of the focused view; with no focused view it does nothing.
		/// </summary>
		private void DismissKeyboard()
		{
		    var view = this.CurrentFocus;
		    if (view != null)
		    {
		        var inputMethodManager = (InputMethodManager)this.GetSystemService(InputMethodService);
		        inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
		    }
		}

        /// <summary>
        /// Shows a one-button message that can't be dismissed by an outside tap. An empty title is
        /// left out, and nothing is shown while the activity is finishing.
        /// </summary>
        public void DisplayCustomDialog(Android.Content.Context context, string title, string message)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context, Resource.Style.DialogTheme);

            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);

            // The null listener leaves click handling to the handler added below. GetButton only
            // returns the button once the dialog has been shown.
            builder.SetNeutralButton("OK", (System.EventHandler<DialogClickEventArgs>)null);

            AlertDialog dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            Button button = dialog.GetButton((int)DialogButtonType.Neutral);
            // A full-width, weight-1, centered layout stretches the OK button across the dialog.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.Weight = 1;
            layoutParams.Gravity = Android.Views.GravityFlags.Center;
            button.LayoutParameters = layoutParams;

            button.Click += new System.EventHandler((object sender, System.EventArgs args) =>
            {
                // Dismiss, the Ok result and Finish run only while the dialog is still showing.
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();

                	SetResult(Result.Ok);
                	Finish();
				}
            });

            // With customization on, the OK text uses IconColor.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                button.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

		/// <summary>
		/// Fetches an encrypted single sign-on URL for the amount and opens it in a custom tab.
		/// With no network, nothing happens.
		/// </summary>
		private async void RedirectToPaymentPortal(long participantID, long tpaID, decimal paymentAmount)
		{
            progressDialog = AndroidUtils.GetProgressBar(this, "Redirecting to payment portal...");
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog.Show();

					var redirectUrl = await PaymentRepository.GetAciSpeedPaySsoUrlAsync(participantID, tpaID, paymentAmount);
					// A null URL shows an error and keeps the form open so the user can try again.
					if (redirectUrl == null)
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title), "There was a problem while redirecting to payment portal. Please try again later.");
					}
					else
					{
                        AndroidUtils.DismissDialog(progressDialog);

                        var builder = new CustomTabsIntent.Builder();
                        
                        //Customize color of the toolbar for CustomTab
                        CustomTabColorSchemeParams defaultColors;
                        // The tab toolbar uses IconColor when customization is on, otherwise
                        // customTabToolBarColor.
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            defaultColors = new CustomTabColorSchemeParams.Builder().SetToolbarColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor).ToArgb()).Build();
                        }
                        else
                        {
                            defaultColors = new CustomTabColorSchemeParams.Builder().SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.customTabToolBarColor)).Build();
                        }
                        builder.SetDefaultColorSchemeParams(defaultColors);

						// The tab slides in from the right on open and out to the right on close,
						// and its share item is turned off.
						builder.SetStartAnimations(this, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
						builder.SetExitAnimations(this, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
						builder.SetShareState(CustomTabsIntent.ShareStateOff);

                        var customTabsIntent = builder.Build();
                        // SetPackage limits the intent to the named browser package.
                        customTabsIntent.Intent.SetPackage("com.android.chrome");

                        // The URL arrives encrypted. DataEncryptor decrypts it with the key read
                        // from SecureStorage under the given name, and the result is parsed into
                        // an Android Uri.
                        customTabsIntent.LaunchUrl(this, AndroidNetUri.Parse(DataEncryptor.DecryptText(redirectUrl, await SecureStorage.GetAsync("XESS_Droid_Key_1qaz!QAZ"))));

                        // The activity finishes right after the tab opens, so it is no longer on
                        // the back stack when the tab closes.
                        this.Finish();
                    }
				}
			}
			catch (Exception ex)
			{
				// Errors are logged, the dialog closed and a generic message shown, as in the
				// other async calls.
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, 25);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.error_alert_title),
					"There is something wrong with your application, please contact your administrator.");
			}
		}
	}
}
