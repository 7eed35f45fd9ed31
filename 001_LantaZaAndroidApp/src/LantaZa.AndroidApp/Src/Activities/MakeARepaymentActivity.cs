/*
 * Collects a repayment toward a claim's balance due and submits it through the payment repository.
 * OnCreate reads the claim's details from Intent extras, binds the views and applies custom colors
 * when a customization is set. SetRepaymentLayout then picks one of three screens from the shared
 * Singleton bank list: a contact note, a note offering to add a bank, or the payment form. Submit
 * runs IsValidPayment, which also sets paymentAmount, before the DTO is built and sent. A non-null
 * result replaces the form with a confirmation, and any Ok result from the banking screens
 * rebuilds the layout.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Android.Content;
using LantaZa.Business.Models;
using Android.Views;
using AndroidX.Core.Content;
using System.Text;
using LantaZa.Business.Utilities;
using LantaZa.Data.Interfaces;
using LantaZa.Data;
using System.Text.RegularExpressions;
using Android.Runtime;
using Android.Content.Res;
using Google.Android.Material.TextField;
using Android.Graphics.Drawables;
using Android.Graphics;
using LantaZa.AndroidApp.Src.Utilities;
using Java.Lang;
using Android.Text;
using Android.Text.Style;
using Android.Text.Method;
using LantaZa.AndroidApp.Src.Adapters;


namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses an instance already at the top of the task instead of stacking a second
    /// one, and the screen is locked to portrait.
    /// </summary>
    [Activity(Label ="",LaunchMode =Android.Content.PM.LaunchMode.SingleTop,ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class MakeARepaymentActivity : AppCompatActivity
    {
        private ImageView imgMakeAPaymentIcon;
        private ImageView imgEditBanking;

        private TextView txtMakeRepaymentTitle;
        private TextView txtAccountOwnerValue; 
        private TextView txtSetOneUpNowLink; 
        private TextView txtServiceInfoValue; 
        private TextView txtAmountValue;
        private TextView txtBalancedueValue; 
        private TextView txtSignatureDate; 
        private TextView txtTermsText; 
        private TextView txtNoBankAccNote;
        private TextView txtBankAccTitle;
        private TextView txtIneligibleTxnTitle;
        private TextInputLayout notesLayout;
        private TextInputLayout repaymentAmountLayout;
        private TextInputLayout nameLayout;
        private TextInputLayout initialsLayout;

        private TextView txtConfirmationTitle;
        private TextView txtAccOwnerValue;
        private TextView txtBankAccValue;
        private TextView txtNotesValue;
        private TextView txtServiceDatesValue;
        private TextView txtConfirmationAmountValue;
        private TextView txtConfirmationTotalRepaymentValue;
        private TextView txtConfirmationNumberValue;
        private TextView txtProcessedDateValue;

        private LinearLayout lytRepaymentPageContents;
        private LinearLayout lytNoBankAccountText;
        private LinearLayout lytSetOneUpNote;
        private LinearLayout lytBankAccountRow;
        private LinearLayout lytPaymentContents;
        private LinearLayout lytRePaymentForm;
        private LinearLayout lytRepaymentConfirmation;

        private EditText edtNotes;
        private EditText edtRepaymentAmount;
        private EditText edtName;
        private EditText edtInitials; 
        private Spinner spinnerBankAccount; 
        private CheckBox cbTerms;

        private Button btnSubmit;
        private Button btnCancel;

        /// <summary>
        /// Raw Intent extras that are shown as received; only balanceDueAmt is parsed into a
        /// number.
        /// </summary>
        private string serviceDate, serviceProvider,txnAmount,balanceDueAmt;
        /// <summary>
        /// balanceDue is parsed once in OnCreate. paymentAmount is set only by IsValidPayment and
        /// is then read by the submit handler and by the confirmation screen.
        /// </summary>
        private decimal balanceDue, paymentAmount;
        /// <summary>
        /// Stays 0 when the extra is missing, and SubmitButtonClicked sends nothing unless it is
        /// greater than 0.
        /// </summary>
        private long claimProcessId;
        private Android.App.AlertDialog progressDialog;
        const string Tag = "***LantaZa.MakeARepaymentActivity***";
        /// <summary>
        /// Resolved from the IoC container on every access rather than stored in a field.
        /// </summary>
        private IPaymentRepository PaymentRepository { get { return IocRegistration.Instance.GetInstance<IPaymentRepository>(); } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.makearepayment);
			 
			//Toolbar will now take on default actionbar characteristics
			var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_default);

			SetSupportActionBar(toolbar);

			if (SupportActionBar != null)
			{
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetDisplayShowHomeEnabled(true); 
			}

			//Initialize UI components
			imgMakeAPaymentIcon = FindViewById<ImageView>(Resource.Id.imgMakeAPaymentIcon);
			imgEditBanking = FindViewById<ImageView>(Resource.Id.imgEditBanking);

			txtMakeRepaymentTitle = FindViewById<TextView>(Resource.Id.txtMakeRepaymentTitle);
			txtAccountOwnerValue = FindViewById<TextView>(Resource.Id.txtAccountOwnerValue);
			txtSetOneUpNowLink = FindViewById<TextView>(Resource.Id.txtSetOneUpNowLink);
			txtServiceInfoValue = FindViewById<TextView>(Resource.Id.txtServiceInfoValue);
			txtAmountValue = FindViewById<TextView>(Resource.Id.txtAmountValue);
			txtBalancedueValue = FindViewById<TextView>(Resource.Id.txtBalancedueValue);
			txtSignatureDate = FindViewById<TextView>(Resource.Id.txtSignatureDate);

			txtTermsText = FindViewById<TextView>(Resource.Id.txtTermsText);
			txtNoBankAccNote = FindViewById<TextView>(Resource.Id.txtNoBankAccNote);
			txtBankAccTitle = FindViewById<TextView>(Resource.Id.txtBankAccTitle);
			txtIneligibleTxnTitle = FindViewById<TextView>(Resource.Id.txtIneligibleTxnTitle);

			notesLayout = FindViewById<TextInputLayout>(Resource.Id.notesLayout);
			repaymentAmountLayout = FindViewById<TextInputLayout>(Resource.Id.repaymentAmountLayout);
			nameLayout = FindViewById<TextInputLayout>(Resource.Id.nameLayout);
			initialsLayout = FindViewById<TextInputLayout>(Resource.Id.initialsLayout);

			txtConfirmationTitle = FindViewById<TextView>(Resource.Id.txtConfirmationTitle);
			txtAccOwnerValue = FindViewById<TextView>(Resource.Id.txtAccOwnerValue);
			txtBankAccValue = FindViewById<TextView>(Resource.Id.txtBankAccValue);
			txtNotesValue = FindViewById<TextView>(Resource.Id.txtNotesValue);
			txtServiceDatesValue = FindViewById<TextView>(Resource.Id.txtServiceDatesValue);
			txtConfirmationAmountValue = FindViewById<TextView>(Resource.Id.txtConfirmationAmountValue);
			txtConfirmationTotalRepaymentValue = FindViewById<TextView>(Resource.Id.txtConfirmationTotalRepaymentValue);
			txtConfirmationNumberValue = FindViewById<TextView>(Resource.Id.txtConfirmationNumberValue);
			txtProcessedDateValue = FindViewById<TextView>(Resource.Id.txtProcessedDateValue);

			lytRePaymentForm = FindViewById<LinearLayout>(Resource.Id.lytRePaymentForm);
			lytRepaymentConfirmation = FindViewById<LinearLayout>(Resource.Id.lytRepaymentConfirmation);
			lytRepaymentPageContents = FindViewById<LinearLayout>(Resource.Id.lytRepaymentPageContents);
			lytNoBankAccountText = FindViewById<LinearLayout>(Resource.Id.lytNoBankAccountText);
			lytSetOneUpNote = FindViewById<LinearLayout>(Resource.Id.lytSetOneUpNote);
			lytBankAccountRow = FindViewById<LinearLayout>(Resource.Id.lytBankAccountRow);
			lytPaymentContents = FindViewById<LinearLayout>(Resource.Id.lytPayentContents);

			edtNotes = FindViewById<EditText>(Resource.Id.edtNotes);
			edtRepaymentAmount = FindViewById<EditText>(Resource.Id.edtRepaymentAmount);
			// Rewrites the amount text into a plain number whenever the field loses focus.
			edtRepaymentAmount.FocusChange += RepaymentAmountEditTextFocusChanged;
			edtName = FindViewById<EditText>(Resource.Id.edtName);
			edtInitials = FindViewById<EditText>(Resource.Id.edtInitials); 
			cbTerms = FindViewById<CheckBox>(Resource.Id.cbTerms); 
			spinnerBankAccount = FindViewById<Spinner>(Resource.Id.spinnerBankAccount);
			btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
			btnCancel = FindViewById<Button>(Resource.Id.btnCancel);

			serviceDate = Intent.GetStringExtra("RepaymentServiceDateKey");
			serviceProvider = Intent.GetStringExtra("RepaymentProviderKey"); 
			txnAmount = Intent.GetStringExtra("RepaymentTxnAmountKey"); 
			balanceDueAmt = Intent.GetStringExtra("RepaymentBalanceDueKey"); 
			claimProcessId = Intent.GetLongExtra("RepaymentClaimProcessIdKey", 0);

			balanceDue = new decimal();
			// If parsing fails, balanceDue stays 0, so every positive amount fails the range check
			// in IsValidPayment.
			Decimal.TryParse(balanceDueAmt, out balanceDue);

			//If page Customization Exists
			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				// Runs only when a customization ID is set; Color.ParseColor throws on color
				// strings it cannot parse.
				ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
			} 

			// Also runs from OnActivityResult, so everything it sets up must be safe to repeat.
			SetRepaymentLayout();

			btnSubmit.Click += SubmitButtonClicked;
			// Setting Canceled before Finish lets the calling screen tell a cancel apart from a
			// completed repayment.
			btnCancel.Click += (object sender, EventArgs args) => {
				SetResult(Result.Canceled);
				 Finish();
			};
		}

		/// <summary>
		/// Applies iconColor to icons, titles, hints, the checkbox and both buttons, and
		/// textLinkColor only to the set-up link.
		/// </summary>
		private void ApplyPageCustomization(string iconColor, string textLinkColor)
		{
			//Set respective customized colors on UI
			imgMakeAPaymentIcon.SetColorFilter(Color.ParseColor(iconColor));
			imgEditBanking.SetColorFilter(Color.ParseColor(iconColor));
			txtBankAccTitle.SetTextColor(Color.ParseColor(iconColor));
			txtIneligibleTxnTitle.SetTextColor(Color.ParseColor(iconColor));

			notesLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			repaymentAmountLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			nameLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			initialsLayout.DefaultHintTextColor = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			txtSetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));
			txtMakeRepaymentTitle.SetTextColor(Color.ParseColor(iconColor));
			txtConfirmationTitle.SetTextColor(Color.ParseColor(iconColor));
			cbTerms.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnSubmit.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(iconColor));

			// Get the background for the bank notes
			GradientDrawable bg = (GradientDrawable)lytNoBankAccountText.Background;

			// Modify the solid color of the bank notes background
			bg.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));

			// Reassign to the background of the bank notes
			lytNoBankAccountText.Background = bg;
			// The cast assumes the note's background is a GradientDrawable. Both notes are given
			// the same drawable instance, so a later change to one background shows on both.
			lytSetOneUpNote.Background = bg;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// The toolbar Up arrow closes the screen without calling SetResult, unlike the
				// Cancel button.
				case Android.Resource.Id.Home:
					this.Finish();
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private void SubmitButtonClicked(object sender, EventArgs e)
		{
			// Validation runs first, so with a claimProcessId of 0 the user still sees validation
			// dialogs but no request is made.
			if (IsValidPayment() && claimProcessId > 0)
			{
				SavePlanRepaymentDTO savePlanRepaymentDTO = new SavePlanRepaymentDTO();
				savePlanRepaymentDTO.Amount = paymentAmount;
				// Sends the displayed date string set by SetRepaymentLayout, not the time of
				// submission.
				savePlanRepaymentDTO.AuthorizationDate = txtSignatureDate.Text;
				savePlanRepaymentDTO.ClaimProcessID = claimProcessId;
				savePlanRepaymentDTO.Initial = edtInitials.Text;
				savePlanRepaymentDTO.Notes = edtNotes.Text;
				savePlanRepaymentDTO.Signature = edtName.Text;
				savePlanRepaymentDTO.UserID = Singleton.Instance.LoginDetails.UserID;
				// Spinner positions match list indexes because SetRepaymentLayout builds the
				// adapter from this same list.
				savePlanRepaymentDTO.UserBankID = Singleton.Instance.UserBankDetails[spinnerBankAccount.SelectedItemPosition].UserBankID;
				SavePlanRepaymentDTO(savePlanRepaymentDTO);
			}
		} 
		/// <summary>
		/// This is async void, so failures must be handled here. The progress dialog is created on
		/// each call, but the request and the dialog only run when a network is available.
		/// </summary>
		private async void SavePlanRepaymentDTO(SavePlanRepaymentDTO paymentDetailsToSave)
		{
			progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your payment request..");
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog.Show();
					SavePlanRepaymentResultDTO planRepsayResult = await PaymentRepository.SavePlanRepaymentAsync(paymentDetailsToSave);
					// A null result is treated as a failed save; the dialog is dismissed and the
					// form stays on screen.
					if (planRepsayResult is null)
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), "There was a problem submitting your payment request. Please try again later.");
						return;
					}
					else
					{
						// The confirmation is filled while the progress dialog is still showing
						// and is dismissed only afterwards.
						ShowRepaymentConfirmation(planRepsayResult);
						AndroidUtils.DismissDialog(progressDialog);
					}
				}
			}
			catch (System.Exception ex)
			{
				global::Android.Util.Log.Error(Tag, ex.Message);
				//Dismis circle progress
				AndroidUtils.LogLocalException(this, ex, 28);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), "There is something wrong with your application, please contact your administrator.");
			}
		}

		/// <summary>
		/// Hides the form and shows the confirmation. The bank row is read again from the spinner's
		/// current position in the shared list.
		/// </summary>
		private void ShowRepaymentConfirmation(SavePlanRepaymentResultDTO paymentResponse)
		{
			lytRePaymentForm.Visibility = ViewStates.Gone;
			lytRepaymentConfirmation.Visibility = ViewStates.Visible;

			int pos = spinnerBankAccount.SelectedItemPosition;
			string lastFour = Singleton.Instance.UserBankDetails[pos].LastFour;
			txtAccOwnerValue.Text = Singleton.Instance.LoginDetails.FullName;
			txtBankAccValue.Text = Singleton.Instance.UserBankDetails[pos].BankName + " - " + lastFour;
			txtNotesValue.Text = edtNotes.Text;
			txtServiceDatesValue.Text = serviceDate;
			// The Amount field shows the balance due, and the total shows what was paid. For
			// example, a balance of 150 with a payment of 100 shows 150 and 100.
			txtConfirmationAmountValue.Text = AppUtils.ConvertToCurrency(balanceDue);
			txtConfirmationTotalRepaymentValue.Text = AppUtils.ConvertToCurrency(paymentAmount);
			txtConfirmationNumberValue.Text = paymentResponse.PlanRepaymentID.ToString();
			txtProcessedDateValue.Text = paymentResponse.ProcessedDate;
		}

		/// <summary>
		/// Any Ok result, whatever the request code, rebuilds the layout from the current Singleton
		/// bank list.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Editing/adding bank details were successful
			if (resultCode == Result.Ok)
			{
				// Reset the activity layout, so the updated banking details are visible
				SetRepaymentLayout();
			}
		}

		/// <summary>
		/// Chooses among three states. With no accounts and no permission to change banking, it
		/// shows a contact note. With no accounts but permission, it shows the note offering to add
		/// a bank. Otherwise it shows the bank row and payment contents.
		/// </summary>
		private void SetRepaymentLayout()
		{
			// No bank accounts
			if (Singleton.Instance.UserBankDetails.Count == 0)
			{
				lytBankAccountRow.Visibility = ViewStates.Gone;
				lytPaymentContents.Visibility = ViewStates.Gone;

				// If the user is not allowed to change banking, don't show the "Set up 1-Up" note
				if (!Singleton.Instance.IsBankDetailChangeAllowed)
				{
					lytSetOneUpNote.Visibility = ViewStates.Gone;
					lytNoBankAccountText.Visibility = ViewStates.Visible;

					string txtWholeNote = Resources.GetString(Resource.String.txtNoBankAccNote);
					// The resource text must contain "contact"; otherwise start is -1 and SetSpan
					// throws for the negative index.
					int start = txtWholeNote.IndexOf("contact");
					int end = start + "contact".Length;

					SpannableString ss = new SpannableString(txtWholeNote);
					MyClickableSpan myClickableSpan = new MyClickableSpan();
					myClickableSpan.Click = (v) =>
					{
						StartActivity(new Intent(this, typeof(ContactActivity)));
					};
					// Tapping the span opens ContactActivity, but only because LinkMovementMethod
					// is set on the TextView below.
					ss.SetSpan(myClickableSpan, start, end, SpanTypes.ExclusiveExclusive);

					// Apply an underline for the contact link
					ss.SetSpan(new UnderlineSpan(), start, end, 0);

					// Colour the contact link
					if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
					{
						// Uses the customized link color when a customization exists, otherwise
						// the app's primary color.
						ss.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)),
							start, end, SpanTypes.ExclusiveExclusive);
					}
					else
					{
						ss.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.colorPrimary))),
									start, end, SpanTypes.ExclusiveExclusive);
					}

					// Bold the contact link
					ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.InclusiveInclusive);

					txtNoBankAccNote.TextFormatted = ss;
					txtNoBankAccNote.MovementMethod = new LinkMovementMethod();
				}
				else // Show the "Set up 1-Up" optional note
				{
					lytSetOneUpNote.Visibility = ViewStates.Visible;
					lytNoBankAccountText.Visibility = ViewStates.Gone;

					// Removing the handler before adding it keeps repeated layout rebuilds from
					// stacking duplicate click handlers.
					txtSetOneUpNowLink.Click -= SetOneUpNowLinkClicked;
					txtSetOneUpNowLink.Click += SetOneUpNowLinkClicked;
				}
			}
			else // User has bank accounts set up
			{
				lytSetOneUpNote.Visibility = ViewStates.Gone;
				lytNoBankAccountText.Visibility = ViewStates.Gone;
				lytBankAccountRow.Visibility = ViewStates.Visible;
				lytPaymentContents.Visibility = ViewStates.Visible;

				// The edit-banking icon is shown only when bank changes are allowed, and its
				// handler gets the same remove-then-add guard.
				imgEditBanking.Visibility = Singleton.Instance.IsBankDetailChangeAllowed ? ViewStates.Visible : ViewStates.Gone;
				imgEditBanking.Click -= EditBankingClicked;
				imgEditBanking.Click += EditBankingClicked;

				// A new adapter is built on each rebuild so accounts added or edited elsewhere
				// appear.
				BankSpinnerAdapter bankSpinnerAdapter = new BankSpinnerAdapter(this, Singleton.Instance.UserBankDetails);
				spinnerBankAccount.Adapter = bankSpinnerAdapter;

				// Selects the account marked default. If several are marked, the last one wins; if
				// none is, the spinner keeps its first item.
				int i = 0;
				foreach (UserBankDetailDTO userBank in Singleton.Instance.UserBankDetails)
				{
					if (userBank.IsDefault)
					{
						spinnerBankAccount.SetSelection(i);
					}
					++i;
				}
			}
			txtAccountOwnerValue.Text = Singleton.Instance.LoginDetails.FullName;
			txtServiceInfoValue.Text = serviceDate + " " + serviceProvider;
			txtAmountValue.Text = txnAmount;
			txtBalancedueValue.Text = AppUtils.ConvertToCurrency(balanceDue);
			// Today's date is captured each time the layout is built and is later sent as the
			// authorization date.
			txtSignatureDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(DateTime.Now);

			// Authorization text for payment
			string txtAuthorize = this.Resources.GetString(Resource.String.txtAuthorizeRepayment);
			// Fills the *Employer* and *TPA* placeholders; string.Replace with a null value
			// deletes the placeholder instead.
			txtAuthorize = txtAuthorize.Replace("*Employer*", Singleton.Instance.LoginDetails.OrganizationName); // Employer Name
			txtAuthorize = txtAuthorize.Replace("*TPA*", Singleton.Instance.TpaName); // TPA/Claim Admin Name
			txtTermsText.Text = txtAuthorize.Trim();
		}

		private void SetOneUpNowLinkClicked(object sender, EventArgs args)
		{
			Intent addBankIntent = new Intent(this, typeof(AddBankingActivity));
			// The result comes back through OnActivityResult, which rebuilds the layout.
			StartActivityForResult(addBankIntent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
		}

		private void EditBankingClicked(object sender, EventArgs args)
		{
			// Spinner position 0 is passed to the edit screen as the primary bank.
			bool isPrimaryBank = spinnerBankAccount.SelectedItemPosition == 0 ? true : false;
			Intent editBankIntent = new Intent(this, typeof(EditBankingActivity));
			editBankIntent.PutExtra("IsPrimaryBankKey", isPrimaryBank);
			StartActivityForResult(editBankIntent, AndroidConstants.EDIT_BANKING_REQUEST_CODE);
		}

		/// <summary>
		/// Forwards span clicks to an assignable delegate, so a lambda that captures the activity
		/// can handle them; if no delegate is set, the click is ignored.
		/// </summary>
		private class MyClickableSpan : ClickableSpan
		{
			public Action<View> Click;
			public override void OnClick(View widget)
			{
				Click?.Invoke(widget);
			}
		}

		/// <summary>
		/// When focus leaves the field, commas are stripped and an empty or lone "." becomes "0".
		/// For example, "1,250.50" becomes "1250.50".
		/// </summary>
		private void RepaymentAmountEditTextFocusChanged(object sender, View.FocusChangeEventArgs e)
		{
			if (!e.HasFocus)
			{
				string currentRepaymentAmount = edtRepaymentAmount.Text.Replace(",", "");
				if (currentRepaymentAmount == "" || currentRepaymentAmount.Equals("."))
				{
					currentRepaymentAmount = "0";
				}

				edtRepaymentAmount.Text = currentRepaymentAmount;
			}
		}

		/// <summary>
		/// Checks in a fixed order: amount, name, initials, then the terms box. The first failure
		/// shows a dialog and returns false. As a side effect it rewrites the amount text and sets
		/// paymentAmount.
		/// </summary>
		public bool IsValidPayment()
		{
			// Convert the repayment amount into a valid decimal number
			var res = edtRepaymentAmount.Text.Replace(",", "");
			if (res == "" || res.Equals("."))
			{
				res = "0";
			}
			edtRepaymentAmount.Text = res;

			// Parses with the invariant culture, so "." is the decimal point. Convert.ToDecimal
			// throws FormatException for text such as "1.2.3".
			paymentAmount = Convert.ToDecimal(res, System.Globalization.CultureInfo.InvariantCulture);

			// Checks Payment Amount is greater than 0 and <= balance due
			if (paymentAmount <= 0 || paymentAmount > balanceDue)
			{
				// The amount must be greater than 0 and no more than balanceDue. With a balance of
				// 150, "150.00" passes while "150.01" and "0" fail.
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), "Please enter a valid amount.");
				return false;
			}

			string name = edtName.Text;
			string initials = edtInitials.Text;

			if (!string.IsNullOrEmpty(name))
			{
				name = name.Trim();

				// The trimmed name must start with letters. A single apostrophe, comma, period,
				// space or hyphen may then appear, followed by a letter or space. "Mary-Jane
				// O'Neil" passes, while "J2" fails.
				if (!Regex.IsMatch(name, @"^[a-zA-Z]+(([',. -][a-zA-Z ])?[a-zA-Z]*)*$"))
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), Resources.GetString(Resource.String.errFullName));
					return false;
				}
			}
			else
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), Resources.GetString(Resource.String.errFullName));
				return false;
			}



			// Empty initials and initials that fail the pattern show the same message.
			if (string.IsNullOrEmpty(initials))
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), Resources.GetString(Resource.String.errInitials));
				return false;
			}
			else
			{
				// Checks Initials are letters only and no more than 3 characters.
				initials = initials.Trim();
				// After trimming, the initials must be one to three letters. "AB" passes, while
				// "ABCD" and "A.B" fail.
				if (!Regex.IsMatch(initials, @"^[A-Za-z]{1,3}$"))
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), Resources.GetString(Resource.String.errInitials));
					return false;
				}
			}

			// The authorization box must be checked last, after all the field checks have passed.
			if (!cbTerms.Checked)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.errorNoNetwork), "Please check the Authorization checkbox before submitting the payment request.");
				return false;
			}

			return true;
		}


	}
}
