/*
 * Drives a claim form that uploads receipt files and submits a reimbursement claim, either as a
 * new claim or as a resumed draft ("unfinished claim") passed in as JSON through the launching
 * intent. OnCreate wires the views, clears locally stored receipt rows and starts
 * GetSnapClaimPageDetails; that call (after downloading a draft's receipts) hands off to
 * SetSnapClaimPageLayout to fill the spinners and fields. The choices cascade: picking a date
 * enables the service category spinner, a category rebuilds the service code list, and a code
 * triggers GetPlansForClaim for the plan spinner. Submit and "finish later" both run through
 * SubmitClaimReceipts, which uploads every receipt and collects the returned file IDs in
 * uploadedZipLineFileIDs before the claim payload is sent. Most state lives in shared fields that
 * these handlers read and overwrite, and progressDialog is replaced by each async step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Common.Apis;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.TextField;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.AppConstants;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using LantaZa.Data.Interfaces;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
	[Activity(LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SnapclaimActivity : BaseActivity
	{
		private TextView txtSnapclaimTitle, txtServiceStartDate, txtServiceEndDate, txtTermAndConditionsLink, txtNoBankAccText, txtsetOneUpNowLink, txtAddedImageCount,
			 txtClaimantTitle, txtServiceDatesTitles, txtReqestedPlanTitle, txtReimbursementMethodTitle, txtServiceCategoryTitle, txtServiceCodeTitle, txtUnfinishedClaimsLink, txtFinishLaterLink, txtFinishLaterNoteText;
		private TextInputLayout amountLayout, providerLayout, descriptionLayout, notesLayout;
		private Spinner claimantSpinner, planSpinner, reimbursementMethodSpinner, serviceCodeSpinner, serviceCategorySpinner;
		private EditText edtClaimAmount, edtProviderName, edtServiceDescription, edtNotes;
		private CheckBox cbTermsAndConditions;
		private LinearLayout lytAddReceipt, lytNoBankAccountNote;
		private Button btnSubmit, btnCancel, btnDelete;
		private ImageView imgSnapClaim, imgCameraIcon;
		
		/// <summary>
		/// Log tag passed to every Log.Error call in this activity.
		/// </summary>
		private const string Tag = "***LantaZa." + nameof(SnapclaimActivity) + "***";
		/// <summary>
		/// Resolved from the IoC container on every access rather than stored, so each call site
		/// gets whatever instance the container returns at that moment.
		/// </summary>
		private IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();
		/// <summary>
		/// Reassigned by each async step before it shows a spinner; every DismissDialog call and
		/// hasInternet act on the most recent one.
		/// </summary>
		private AlertDialog progressDialog;
		/// <summary>
		/// Filled by GetSnapClaimPageDetails; SetSnapClaimPageLayout, the category handler,
		/// SetReimbursementMethodSpinnerDefaults and GotoConfirmationScreen all dereference it, so
		/// none of them may run before a successful load.
		/// </summary>
		private SnapClaimPageDetailDTO snapclaimPageDetails;
		/// <summary>
		/// Index 0 is always the "select plan" placeholder inserted by GetPlansForClaim, so a
		/// spinner position maps straight to a list index and position 0 means nothing chosen.
		/// </summary>
		private IList<DestinationPlanDTO> destinantionPlans;
		/// <summary>
		/// Indexed directly by claimantSpinner.SelectedItemPosition; unlike the other lists it has
		/// no placeholder, so position 0 is a real claimant.
		/// </summary>
		private List<ClaimantDTO> claimantList;
		/// <summary>
		/// Index 0 holds a "Select -" placeholder with ID 0, keeping list indexes equal to spinner
		/// positions.
		/// </summary>
		private List<ServiceCategoryDTO> serviceCategories;
		/// <summary>
		/// Same placeholder-at-index-0 rule as serviceCategories; rebuilt whenever a category is
		/// chosen.
		/// </summary>
		private List<ServiceCodeDTO> serviceCodes;
		/// <summary>
		/// Payload used when a draft is submitted for reimbursement; its file ID list is attached
		/// only after all receipts upload.
		/// </summary>
		private ReimburseClaimDTO reimburseClaimsVaultClaim;
		/// <summary>
		/// Payload for "finish later"; built in SaveClaimToFinishLater and sent by
		/// SaveUnfinishedClaim.
		/// </summary>
		private SaveUnfinishedClaimDTO unfinishedClaimToSave;
		private DestinationPlanDTO selectedPlan;
		private string[] distributionMethods;
		/// <summary>
		/// Holds 2 when the bank option (spinner position 1) is usable and 1 for spinner position
		/// 2, or the page's own method ID when overriding is not allowed.
		/// </summary>
		private int selectedReimbursementMethod;
		private bool isStartDatePicked, isEndDatePicked;
		private long selectedServiceCategoryID, selectedServiceCodeID;
		private int selectedServiceCodePosition, selectedCategoryPosition;
		/// <summary>
		/// True only when the launching intent carries the unfinished-claim flag; then
		/// unfinishedClaim is non-null.
		/// </summary>
		private bool isUnFinishedClaim;
		private SaveSnapClaimDTO snapclaimDetailsToSave;
		private UnfinishedClaimDTO unfinishedClaim;
		/// <summary>
		/// Read from the local SQLite receipt table; stays null until the receipt picker returns Ok
		/// or a draft layout loads.
		/// </summary>
		private List<Receipt> receiptsToUpload;
		private ServiceCodeDTO defalutServiceCodeTitle;
		private ServiceCategoryDTO defaultServiceTitle;
		private ServiceCodeSpinnerAdapter serviceCodeSpinnerAdapter;
		private ServiceCategorySpinnerAdapter serviceCategorySpinnerAdapter;
		/// <summary>
		/// Hold default(DateTime) until a date is picked or restored from a draft.
		/// </summary>
		private DateTime startDateTime, endDateTime;
		/// <summary>
		/// Set to true in OnCreate and not changed afterwards; passed to the SQLite helper to
		/// select which receipt rows are read or deleted.
		/// </summary>
		private bool isSnapClaim;
		/// <summary>
		/// File IDs returned by the server for uploaded receipts; attached to whichever payload is
		/// sent and also used by DeleteOrphanedImages to remove them again.
		/// </summary>
		public List<long> uploadedZipLineFileIDs = new List<long>();
		/// <summary>
		/// Null until the first plan fetch; several handlers check it before touching the plan
		/// list.
		/// </summary>
		DestinationPlanSpinnerAdapter planSpinnerAdapter;
		
		/// <summary>
		/// Binds every view, attaches handlers, applies colour customization, reads the draft
		/// extras and starts the page-detail fetch; the form stays mostly disabled until that fetch
		/// completes.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.content_frame);
			LayoutInflater.Inflate(Resource.Layout.snapclaim, contentFrameLayout);
			lytAddReceipt= FindViewById<LinearLayout>(Resource.Id.lyt_add_receipt);
			lytNoBankAccountNote = FindViewById<LinearLayout>(Resource.Id.lyt_seton1up_msg);
			txtSnapclaimTitle = FindViewById<TextView>(Resource.Id.txt_snapclaim_title);
			txtServiceStartDate = FindViewById<TextView>(Resource.Id.txt_service_start_date);
			txtServiceEndDate = FindViewById<TextView>(Resource.Id.txt_service_end_date);
			txtTermAndConditionsLink = FindViewById<TextView>(Resource.Id.txt_term_of_service);
			txtServiceCategoryTitle = FindViewById<TextView>(Resource.Id.txt_service_Category);
			txtServiceCodeTitle = FindViewById<TextView>(Resource.Id.txt_service_Code);
			txtNoBankAccText = FindViewById<TextView>(Resource.Id.txt_seton1up_msg);
			txtsetOneUpNowLink = FindViewById<TextView>(Resource.Id.txt_setonlineup);
			txtAddedImageCount= FindViewById<TextView>(Resource.Id.txt_added_image_count);
			txtClaimantTitle = FindViewById<TextView>(Resource.Id.hd_claimant);
			txtServiceDatesTitles = FindViewById<TextView>(Resource.Id.hd_service_date);
			txtReqestedPlanTitle = FindViewById<TextView>(Resource.Id.hd_requested_plan);
			txtReimbursementMethodTitle = FindViewById<TextView>(Resource.Id.hd_reimbursement_method);
			txtUnfinishedClaimsLink = FindViewById<TextView>(Resource.Id.txt_unfinished_claims);
			txtFinishLaterLink = FindViewById<TextView>(Resource.Id.txt_finish_later);
			txtFinishLaterNoteText = FindViewById<TextView>(Resource.Id.txt_finish_later_note);
			amountLayout = FindViewById<TextInputLayout>(Resource.Id.lyt_amount);
			providerLayout = FindViewById<TextInputLayout>(Resource.Id.lyt_provider);
			descriptionLayout = FindViewById<TextInputLayout>(Resource.Id.lyt_description);
			notesLayout = FindViewById<TextInputLayout>(Resource.Id.lyt_notes);
			claimantSpinner = FindViewById<Spinner>(Resource.Id.spinner_claimant);
			planSpinner = FindViewById<Spinner>(Resource.Id.spinner_plan);
			reimbursementMethodSpinner = FindViewById<Spinner>(Resource.Id.spinner_reimbursement_method);
			serviceCodeSpinner = FindViewById<Spinner>(Resource.Id.spinner_service_code);
			serviceCategorySpinner = FindViewById<Spinner>(Resource.Id.spinner_service_category);
			serviceCategories = new List<ServiceCategoryDTO>();
			serviceCodes = new List<ServiceCodeDTO>();
			edtClaimAmount = FindViewById<EditText>(Resource.Id.edt_amount);
			edtProviderName = FindViewById<EditText>(Resource.Id.edt_provider);
			edtServiceDescription = FindViewById<EditText>(Resource.Id.edt_service_description);
			edtNotes = FindViewById<EditText>(Resource.Id.edt_notes);
			cbTermsAndConditions = FindViewById<CheckBox>(Resource.Id.cb_terms_condition);
			imgSnapClaim = FindViewById<ImageView>(Resource.Id.img_snapclaim);
			imgCameraIcon = FindViewById<ImageView>(Resource.Id.img_camera);
			btnDelete = FindViewById<Button>(Resource.Id.btn_delete);
			btnDelete.Click += DeleteButtonClicked;
			btnSubmit = FindViewById<Button>(Resource.Id.btn_submit);
			btnSubmit.Click += SubmitButtonClicked;
			btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);
			btnCancel.Click += CancelButtonClicked;
			lytAddReceipt.Click += AddReceiptClicked;
			planSpinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(OnPlanSpinnerItemSelected);
			reimbursementMethodSpinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(OnReimbursementMethodSpinnerItemSelected);
			isUnFinishedClaim = false;
			// The end date stays disabled until a start date is picked (or a draft is restored),
			// so an end date never exists without a start date.
			txtServiceEndDate.Enabled = false;
			isSnapClaim = true;
			txtTermAndConditionsLink.Click += ShowTermsAndConditions;
			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0) {
				ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
			}
			// A draft is recognised only by this boolean extra; its JSON body is read from a
			// separate extra.
			isUnFinishedClaim = Intent.GetBooleanExtra("IsUnfinishedClaimKey", false);
			if(isUnFinishedClaim)
			{
				unfinishedClaim = JsonConvert.DeserializeObject<UnfinishedClaimDTO>(Intent.GetStringExtra("SelectedUnfinishedClaimItem"));
			}
			
		
			// Clears leftover receipt rows so the receipt count starts at zero; for drafts,
			// GetSnapClaimPageDetails later inserts the downloaded receipts.
			SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);
			// GetSnapClaimPageDetails is async void, so it returns at its first await and the
			// lines below run before any page data has arrived.
			GetSnapClaimPageDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.OrganizationID);

			txtUnfinishedClaimsLink.Click += UnfinishedClaimsLink_Click;
			txtFinishLaterLink.Click += FinishLaterLink_Click;
			// The category and code handlers are attached here, and both spinners start disabled
			// until a date is picked or a draft layout enables them.
			serviceCategorySpinner.ItemSelected += ServiceCategorySpinner_ItemSelected;
			serviceCodeSpinner.ItemSelected += ServiceCodeSpinner_ItemSelected;
			serviceCodeSpinner.Enabled = false;
			serviceCategorySpinner.Enabled = false;

		}

		/// <summary>
		/// The Delete button is only made visible in the draft layout, so the confirmation's
		/// positive action always has an unfinishedClaim to delete.
		/// </summary>
		private void DeleteButtonClicked(object sender, EventArgs e)
		{
			ConfirmationDialog("Are you sure you want to delete this claim?", "Continue", false);
		}

		private void FinishLaterLink_Click(object sender, EventArgs e)
		{
			SaveClaimToFinishLater();
		}

		/// <summary>
		/// Opens the unfinished-claims list and closes this screen without the exit confirmation
		/// and without clearing local receipt rows.
		/// </summary>
		private void UnfinishedClaimsLink_Click(object sender, EventArgs e)
		{
			Intent intent = new Intent(this, typeof(UnfinishedClaimsActivity));
			StartActivity(intent);
			Finish();
		}

		/// <summary>
		/// Position 0 is the placeholder: the plan list is cleared in place (the adapter holds the
		/// same list object) so the plan spinner empties; any other position records the code and
		/// fetches plans for the current dates.
		/// </summary>
		private void ServiceCodeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			var position = e.Position;
			if (position == 0)
			{
				if (planSpinnerAdapter != null)
				{
					destinantionPlans.Clear();
					planSpinnerAdapter.UpdateList(destinantionPlans);
					planSpinnerAdapter.NotifyDataSetChanged();
				}
			
			}
			else
			{
				// Valid because serviceCodes has the placeholder at index 0, so spinner position
				// and list index match.
				selectedServiceCodeID = serviceCodes[position].ServiceCodeID;
				selectedServiceCodePosition = position;
				// Passes the current date fields; the claimant and category used for the lookup
				// are read inside GetPlansForClaim.
				GetPlansForClaim(startDateTime, endDateTime);
			}
		}

		/// <summary>
		/// Rebuilds the service code list for the chosen category, or resets codes and plans when
		/// the placeholder is chosen; either way the plan spinner goes back to its placeholder.
		/// </summary>
		private void ServiceCategorySpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			var position = e.Position;
			// Guards a restored draft: SetSnapClaimPageLayout has already selected the draft's
			// category, set selectedServiceCategoryID and built and selected the draft's code.
			// When the spinner then reports that same position, returning here keeps the code list
			// from being rebuilt and the restored code from being lost. Example: draft category ID
			// 12 at index 3, event position 3, ID 12 and codes enabled, so the handler exits.
			if (isUnFinishedClaim && serviceCategories.Any())
			{
				var selectedCategoryIndex = serviceCategories.FindIndex(x => x.ServiceCategoryID == unfinishedClaim.ServiceCategoryID);
				if(selectedCategoryIndex == position && selectedServiceCategoryID == unfinishedClaim.ServiceCategoryID && serviceCodeSpinner.Enabled)
				{
					return;
				}
			}
			// Placeholder chosen: service code goes back to its placeholder and is disabled, and
			// the plan list is emptied.
			if (position == 0)
			{
				if (serviceCodeSpinnerAdapter != null)
				{
					serviceCodeSpinner.SetSelection(0);
					serviceCodeSpinner.Enabled = false;
				}
				if (planSpinnerAdapter != null)
				{
					destinantionPlans.Clear();
					planSpinnerAdapter.UpdateList(destinantionPlans);
					planSpinnerAdapter.NotifyDataSetChanged();
				}
			}
			else
			{
				serviceCodeSpinner.Enabled = true;
				
				selectedServiceCategoryID = serviceCategories[position].ServiceCategoryID;
				selectedCategoryPosition = position;
				defalutServiceCodeTitle = new ServiceCodeDTO(0, null, "Select -");
				IList<ServiceDTO> services = snapclaimPageDetails.Services;
				serviceCodes.Clear();

				// Distinct (ServiceCodeID, Code, Description) triples among services in the chosen
				// category, ordered by Code with StringAndNumericComparer.
				serviceCodes = services.Where(x => x.ServiceCategoryID == selectedServiceCategoryID)
			.GroupBy(x => new { x.ServiceCodeID, x.Code, x.Description })
			.Select(x => new ServiceCodeDTO(x.Key.ServiceCodeID, x.Key.Code, x.Key.Description))
			.OrderBy(x => x.Code, new StringAndNumericComparer()).ToList();
				// The placeholder goes in after sorting so it always stays at index 0.
				serviceCodes.Insert(0, defalutServiceCodeTitle);
				serviceCodeSpinnerAdapter = new ServiceCodeSpinnerAdapter(this, serviceCodes);
				serviceCodeSpinner.Adapter = serviceCodeSpinnerAdapter;
			}
			// Any category change moves the plan back to its placeholder, so validation fails
			// until a plan fitting the new category is chosen again.
			if (planSpinner.Adapter != null)
			{
				planSpinner.SetSelection(0);
			}
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);
			SetRedDotForAlertsItem();
			SetNavDrawerIconCustomizations();
		}

		/// <summary>
		/// Called only when the login carries a customization element; Color.ParseColor throws for
		/// a colour string it cannot parse, and each colour is parsed once per use.
		/// </summary>
		private void ApplyPageCustomization(string iconColor, string textLinkColor)
		{
			//Logo and Title color & logo tint color
			imgSnapClaim.SetColorFilter(Color.ParseColor(iconColor));
			imgCameraIcon.SetColorFilter(Color.ParseColor(iconColor));
			txtSnapclaimTitle.SetTextColor(Color.ParseColor(iconColor));
			txtClaimantTitle.SetTextColor(Color.ParseColor(iconColor));
			txtServiceDatesTitles.SetTextColor(Color.ParseColor(iconColor));
			txtReqestedPlanTitle.SetTextColor(Color.ParseColor(iconColor));
			txtReimbursementMethodTitle.SetTextColor(Color.ParseColor(iconColor));
			txtServiceCategoryTitle.SetTextColor(Color.ParseColor(iconColor));
			txtServiceCodeTitle.SetTextColor(Color.ParseColor(iconColor));

			//lytNoBankAccountNote background color
			var background = (GradientDrawable)lytNoBankAccountNote.Background;
			background.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));
			lytNoBankAccountNote.Background = background;

			//text layout hint color
			amountLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			providerLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			descriptionLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			notesLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));

			//link text color
			txtTermAndConditionsLink.SetTextColor(Color.ParseColor(textLinkColor));
			txtsetOneUpNowLink.SetTextColor(Color.ParseColor(textLinkColor));
			txtUnfinishedClaimsLink.SetTextColor(Color.ParseColor(textLinkColor));
			txtFinishLaterLink.SetTextColor(Color.ParseColor(textLinkColor));

			//checkbox & buttons
			cbTermsAndConditions.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnSubmit.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
			btnDelete.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
		}

		/// <summary>
		/// Runs each time the screen returns to the foreground, for example back from the receipt
		/// picker or the banking screen, so the drawer keeps SnapClaim highlighted.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			navigationView.Menu.FindItem(Resource.Id.nav_SnapClaim).SetChecked(true);
		}

		/// <summary>
		/// Back never closes the screen directly; it goes through ConfirmBeforeExit, which clears
		/// receipts before finishing.
		/// </summary>
		public override void OnBackPressed()
		{
			ConfirmBeforeExit();
		}

		/// <summary>
		/// Handles two child screens: the receipt picker, after which the receipt rows are re-read
		/// from SQLite, and the banking screen, after which the bank option is unblocked.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (requestCode == AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE && resultCode == Result.Ok)
			{
				receiptsToUpload = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(isSnapClaim);
				txtAddedImageCount.Text = $"You have added {receiptsToUpload.Count} file(s).";
			}
			if (requestCode == AndroidConstants.ADD_BANKING_REQUEST_CODE && resultCode == Result.Ok)
			{
				// Mirrors the bank branch of OnReimbursementMethodSpinnerItemSelected: only when
				// position 1 is still selected and bank details now exist do submit and the method
				// ID change.
				if (reimbursementMethodSpinner.SelectedItemPosition == 1 && Singleton.Instance.UserBankDetails.Count > 0)
				{
					btnSubmit.Clickable = true;
					lytNoBankAccountNote.Visibility = ViewStates.Gone;
					selectedReimbursementMethod = 2;
				}
			}
		}

		private void SetOneUpNowLinkClicked(object sender, EventArgs args)
		{
			Intent addBankDetailIntent = new Intent(this, typeof(AddBankingActivity));
			StartActivityForResult(addBankDetailIntent, AndroidConstants.ADD_BANKING_REQUEST_CODE);
		}

		/// <summary>
		/// Dialog buttons get a null listener in the builder and a Click handler after Show,
		/// because AlertDialog only creates its buttons once shown; the same pattern is used by
		/// every dialog below.
		/// </summary>
		private void ShowTermsAndConditions(object sender, EventArgs e)
		{
			var builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
			builder.SetTitle(Resources.GetString(Resource.String.termsandcondition));
			builder.SetMessage(Resources.GetString(Resource.String.text_snapclaim_tos));
			builder.SetNeutralButton(Resource.String.ok, (EventHandler<DialogClickEventArgs>)null);
			var dialog = builder.Create();
			dialog.SetCanceledOnTouchOutside(false);   //prevent dismissing dialog by tapping outside it
			dialog.Show();
			var isExitDialogButton = dialog.GetButton((int)DialogButtonType.Neutral);
			isExitDialogButton.Click += (senders, arguments) =>
			{
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};

			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				isExitDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
			}
		}

		/// <summary>
		/// Position 1 is the bank option and position 2 the other method; position 0 is the
		/// placeholder and changes nothing. Without bank details the bank option blocks submit,
		/// shows the note and leaves selectedReimbursementMethod unchanged.
		/// </summary>
		private void OnReimbursementMethodSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (e.Position == 1)
			{
				if (Singleton.Instance.UserBankDetails.Count == 0)
				{
					btnSubmit.Clickable = false;
					lytNoBankAccountNote.Visibility = ViewStates.Visible;
					if (Singleton.Instance.IsBankDetailChangeAllowed)
					{
						txtNoBankAccText.Text = this.Resources.GetString(Resource.String.text_noonlinebankaccount);
						txtsetOneUpNowLink.Visibility = ViewStates.Visible;
						// Removing before adding keeps exactly one subscription however many times
						// position 1 is reselected.
						txtsetOneUpNowLink.Click -= SetOneUpNowLinkClicked;
						txtsetOneUpNowLink.Click += SetOneUpNowLinkClicked;
					}
					else
					{
						txtsetOneUpNowLink.Visibility = ViewStates.Gone;
						//To display underlining in Contact
						string changeContactText = Resources.GetString(Resource.String.text_changebankaccount);
						// The span covers the first occurrence of "contact" in the resource text;
						// adding 7, the word's length, gives the exclusive end index.
						var indexofcontact = changeContactText.IndexOf("contact");
						var indexofcontactCount = indexofcontact + 7;
						SpannableString spannableString = new SpannableString(changeContactText);
						var clickableSpan = new MyClickableSpan();
						clickableSpan.Click += v =>
						{
							Intent intent = new Intent(this, typeof(ContactActivity));
							this.StartActivity(intent);
						};
						// Makes the word tappable; a tap opens the contact screen.
						spannableString.SetSpan(clickableSpan, indexofcontact, indexofcontactCount, SpanTypes.ExclusiveExclusive);
						spannableString.SetSpan(new UnderlineSpan(), indexofcontact, indexofcontactCount, 0);
						// Link colour follows the customization when present, otherwise the app's
						// green button colour.
						if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
						{
							spannableString.SetSpan(new ForegroundColorSpan(Color.ParseColor(Singleton.Instance.LoginDetails.TextLinkColor)), indexofcontact, indexofcontactCount, SpanTypes.ExclusiveExclusive);

						}
						else
						{
							spannableString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.button_green))), indexofcontact, indexofcontactCount, SpanTypes.ExclusiveExclusive);

						}
						//Text Bold for Contact
						spannableString.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), indexofcontact, indexofcontactCount, SpanTypes.InclusiveInclusive);
						txtNoBankAccText.TextFormatted = spannableString;

						//Movement to provide click event on Contact
						txtNoBankAccText.MovementMethod = new LinkMovementMethod();
					}
				}
				else
				{
					btnSubmit.Clickable = true;
					lytNoBankAccountNote.Visibility = ViewStates.Gone;
					selectedReimbursementMethod = 2;
				}
			}
			else if (e.Position == 2)
			{
				btnSubmit.Clickable = true;
				lytNoBankAccountNote.Visibility = ViewStates.Gone;
				selectedReimbursementMethod = 1;
			}
		}

		/// <summary>
		/// Position 0 is the placeholder and is ignored, so selectedPlan keeps its previous value;
		/// ValidateClaimForm checks the spinner position rather than this field.
		/// </summary>
		private void OnPlanSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (e.Position > 0)
			{
				selectedPlan = destinantionPlans[e.Position];
			}
		}

		/// <summary>
		/// Loads the page data; for a draft it also downloads every receipt already on the server
		/// and stores them locally before laying out the page. Offline, the method does nothing and
		/// shows no message.
		/// </summary>
		private async void GetSnapClaimPageDetails(long participantID, long organizationID)
		{
			progressDialog = AndroidUtils.GetProgressBar(this, "Fetching details..");
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog.Show();
					var pageDetails = await ClaimRepository.GetSnapClaimPageDetailsAsync(participantID, organizationID);
					if (pageDetails == null)
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "No details to display");
						return;
					}
					snapclaimPageDetails = pageDetails;
					if (isUnFinishedClaim)
					{
						var receiptFiles = new List<Receipt>();
						// Each downloaded file becomes a local Receipt flagged as already uploaded
						// and carrying its server file ID; a null download is skipped.
						foreach (var receipt in unfinishedClaim.ClaimZipLineFiles)
						{
							var file = await ClaimRepository.GetUploadedReceiptFileAsync(receipt.FileGUID.ToString(), receipt.FileName);
							if(file != null)
							{
								var rec = new Receipt
								{
									IsSnapClaim = true,
									IsUploaded = true,
									ReceiptFile = file,
									ReceiptFileName = receipt.FileName,
									ClaimZipLineFileID = receipt.ClaimZipLineFileID
								};
								receiptFiles.Add(rec);
							}
						}
						// All-or-nothing: the page is laid out only when every file downloaded.
						// Example: 3 server files, 2 downloaded, so 3 != 2 and the retry dialog is
						// shown instead; Retry repeats this whole method.
						if(unfinishedClaim.ClaimZipLineFiles.Count() == receiptFiles.Count) {
							SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
							SQLiteDBHelper.GetInstance.InsertReceipts(receiptFiles);

							AndroidUtils.DismissDialog(progressDialog);
							SetSnapClaimPageLayout();
						}
						else
						{
							AndroidUtils.DismissDialog(progressDialog);
							DisplayDownloadRetryDialog(this, "Download Failed", "Some of the receipts were not downloaded. Do you want to retry?");
						}

					}
					else
					{
						AndroidUtils.DismissDialog(progressDialog);
						SetSnapClaimPageLayout();
					}
				}
			}
			catch(Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
			}
		}
		
		/// <summary>
		/// Order matters: the reimbursement adapter must exist before
		/// SetReimbursementMethodSpinnerDefaults selects a position, and serviceCategories and
		/// claimantList must be filled before the draft branch looks up indexes in them.
		/// </summary>
		private void SetSnapClaimPageLayout()
		{
			try {
				distributionMethods = Resources.GetStringArray(Resource.Array.arr_distribution_method);
				DistributionAdapter distributionAdapter = new DistributionAdapter(this, distributionMethods);
				reimbursementMethodSpinner.Adapter = distributionAdapter;
				SetReimbursementMethodSpinnerDefaults();
				
			    claimantList = snapclaimPageDetails.Claimants;
				ClaimantSpinnerAdapter claimantAdapter = new ClaimantSpinnerAdapter(this, claimantList);
				claimantSpinner.Adapter = claimantAdapter;
				
				//Service Categories and codes
				IList<ServiceDTO> services = snapclaimPageDetails.Services;
				// With no services the category spinner gets no adapter and keeps only the empty
				// list created in OnCreate.
				if (services != null && services.Any())
				{
					defaultServiceTitle = new ServiceCategoryDTO(0, null, "Select -");
					serviceCategories.Clear();
					// Distinct (ServiceCategoryID, CategoryID, CategoryType) triples ordered by
					// CategoryID with StringAndNumericComparer, then prefixed with the
					// placeholder.
					serviceCategories = services.GroupBy(x => new { x.ServiceCategoryID, x.CategoryID, x.CategoryType })
						.Select(x => new ServiceCategoryDTO(x.Key.ServiceCategoryID, x.Key.CategoryID, x.Key.CategoryType))
						.OrderBy(x => x.CategoryID, new StringAndNumericComparer()).ToList();
					serviceCategories.Insert(0, defaultServiceTitle);
					serviceCategorySpinnerAdapter = new ServiceCategorySpinnerAdapter(this, serviceCategories);
					serviceCategorySpinner.Adapter = serviceCategorySpinnerAdapter;
				}
				
				// New claim: date labels show placeholder text, both flags are cleared, the
				// finish-later link shows and Delete is hidden.
				if (!isUnFinishedClaim)
				{
					txtServiceStartDate.Text = "Start Date";
					txtServiceEndDate.Text = "End Date";
					isStartDatePicked = isEndDatePicked = false;

					txtFinishLaterLink.Visibility = ViewStates.Visible;
					txtFinishLaterNoteText.Visibility = ViewStates.Visible;
					btnDelete.Visibility = ViewStates.Gone;

					var dateTimeNow = DateTime.Now;
					txtServiceStartDate.Click += (object sender, EventArgs args) =>
				   {
					   // DatePickerDialog months are zero-based, hence Month - 1; for example
					   // March (3) opens at month index 2. Both pickers open at the date this
					   // layout ran.
					   DatePickerDialog dialog = new DatePickerDialog(this, OnStartDateSet, dateTimeNow.Year, dateTimeNow.Month - 1, dateTimeNow.Day);
					   dialog.Show();
				   };
					txtServiceEndDate.Click += (object sender, EventArgs args) =>
				 {
					 
				   DatePickerDialog dialog = new DatePickerDialog(this, OnEndDateSet, dateTimeNow.Year, dateTimeNow.Month - 1, dateTimeNow.Day);
					 if(isStartDatePicked)
					 {
						 // MinDate is milliseconds since the Unix epoch, so the end picker cannot
						 // go earlier than the chosen start date.
						 dialog.DatePicker.MinDate = ((long)(startDateTime - new DateTime(1970, 1, 1)).TotalMilliseconds);
					 }
					   dialog.Show();
				   };
				}
				else
				{
					// Draft: both dates count as picked and category and code are enabled straight
					// away; a date equal to sqlMinDateTime means it was not chosen when saved (see
					// SaveClaimToFinishLater), so its label shows the placeholder and the picker
					// opens at today.
					isStartDatePicked = isEndDatePicked = true;
					txtServiceEndDate.Enabled = true;
					startDateTime = unfinishedClaim.ServiceStartDate;
					endDateTime = unfinishedClaim.ServiceEndDate;
					serviceCategorySpinner.Enabled = true;
					serviceCodeSpinner.Enabled = true;
					
					DateTime dateTimeNowStart = DateTime.Now;
					if(unfinishedClaim.ServiceStartDate == AppConstants.sqlMinDateTime)
					{
						txtServiceStartDate.Text = Resources.GetString(Resource.String.text_start_date);
					}
					else
					{
						dateTimeNowStart = unfinishedClaim.ServiceStartDate;
						txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(unfinishedClaim.ServiceStartDate);
					}
					txtServiceStartDate.Click += (object sender, EventArgs args) =>
				 {
					 DatePickerDialog dialog = new DatePickerDialog(this, OnStartDateSet, dateTimeNowStart.Year, dateTimeNowStart.Month - 1, dateTimeNowStart.Day);
					 dialog.Show();
				 };
					DateTime dateTimeNowEnd = DateTime.Now;
					if(unfinishedClaim.ServiceEndDate == AppConstants.sqlMinDateTime)
					{
						txtServiceEndDate.Text = Resources.GetString(Resource.String.text_end_date);
					}
					else
					{
						dateTimeNowEnd = unfinishedClaim.ServiceEndDate;
						txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(unfinishedClaim.ServiceEndDate);
					}
					txtServiceEndDate.Click += (object sender, EventArgs args) =>
				 {
					 DatePickerDialog dialog = new DatePickerDialog(this, OnEndDateSet, dateTimeNowEnd.Year, dateTimeNowEnd.Month - 1, dateTimeNowEnd.Day);
					 if (isStartDatePicked)
					 {
						 dialog.DatePicker.MinDate = ((long)(startDateTime - new DateTime(1970, 1, 1)).TotalMilliseconds);
					 }
					 dialog.Show();
				 };
		
					// Restores category and code directly, using the same grouping query as the
					// category handler; the early return in ServiceCategorySpinner_ItemSelected
					// keeps this selection when the spinner later reports it, and the code
					// spinner's event then fetches plans, where the draft's plan is selected.
					if (unfinishedClaim.ServiceCategoryID != null)
					{
						var selectedCategoryIndex = serviceCategories.FindIndex(x => x.ServiceCategoryID == unfinishedClaim.ServiceCategoryID);
						serviceCategorySpinner.Enabled = true;
						serviceCategorySpinner.SetSelection(selectedCategoryIndex);
						selectedServiceCategoryID = unfinishedClaim.ServiceCategoryID.Value;
						
						serviceCodes.Clear();
						IList<ServiceDTO> snapclaimServices = snapclaimPageDetails.Services;
						serviceCodes = snapclaimServices.Where(x => x.ServiceCategoryID == unfinishedClaim.ServiceCategoryID)
						.GroupBy(x => new { x.ServiceCodeID, x.Code, x.Description })
						.Select(x => new ServiceCodeDTO(x.Key.ServiceCodeID, x.Key.Code, x.Key.Description))
						.OrderBy(x => x.Code, new StringAndNumericComparer()).ToList();
						defalutServiceCodeTitle = new ServiceCodeDTO(0, null, "Select -");
						serviceCodes.Insert(0, defalutServiceCodeTitle);
						serviceCodeSpinnerAdapter = new ServiceCodeSpinnerAdapter(this, serviceCodes);
						serviceCodeSpinner.Adapter = serviceCodeSpinnerAdapter;

						var selectedServiceCodeIndex = serviceCodes.FindIndex(y => y.ServiceCodeID == unfinishedClaim.ServiceCodeID);
						serviceCodeSpinner.Enabled = true;
						serviceCodeSpinner.SetSelection(selectedServiceCodeIndex);
					}

					var receiptCount = Xamarin.Essentials.Preferences.Get("SnapClaimDraftReceiptCountKey", 0);
					if(receiptsToUpload != null)
					{
						receiptsToUpload.Clear();
					}
					// Reloads the receipts GetSnapClaimPageDetails just inserted, so the count
					// reflects the downloaded files.
					receiptsToUpload = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(isSnapClaim);
					txtAddedImageCount.Text = $"You have added {receiptsToUpload.Count} file(s).";

					//Set Claimant Spinner Value
					var existingClaimIndex = claimantList.FindIndex(x => x.ClaimantUserID == unfinishedClaim.ClaimantUserID);
					claimantSpinner.SetSelection(existingClaimIndex);

					//Set reimbursement method Spinner Value
					if (unfinishedClaim.ClaimPaymentMethodID == (long)AppEnums.ReimbursementMethod.DirectDeposit)
					{
						reimbursementMethodSpinner.SetSelection(1);
					}
					else
					{
						reimbursementMethodSpinner.SetSelection(2);
					}

					// When the draft already has server files, this message replaces the count set
					// above.
					if(unfinishedClaim.ClaimZipLineFiles.Count > 0)
					{
						txtAddedImageCount.Text = $"You have already uploaded {unfinishedClaim.ClaimZipLineFiles.Count} file(s) for this claim.";
					}
					
					//Set other fields present in unfinished claims


					startDateTime = unfinishedClaim.ServiceStartDate;
					endDateTime = unfinishedClaim.ServiceEndDate;
					// Invariant culture matches the Convert.ToDecimal calls on submit, so the
					// restored amount parses back to the same value.
					edtClaimAmount.Text = unfinishedClaim.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
					edtProviderName.Text = unfinishedClaim.ProviderDescription;
					edtServiceDescription.Text = unfinishedClaim.ServiceDescription;
					edtNotes.Text = unfinishedClaim.Note;

					// Drafts cannot be saved for later again from this screen; they can be deleted
					// instead.
					txtFinishLaterLink.Visibility = ViewStates.Gone;
					txtFinishLaterNoteText.Visibility = ViewStates.Gone;
					btnDelete.Visibility = ViewStates.Visible;

				}

			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");

			}
		}

		/// <summary>
		/// The first pick (no end date yet) copies the start into the end date and enables the end
		/// picker. Later picks only move the start date and show an error when it falls after a
		/// chosen end date. On success the category spinner goes back to its placeholder, which
		/// through its handler disables codes and clears plans, so plans are fetched again for the
		/// new dates.
		/// </summary>
		private void OnStartDateSet(object sender, DatePickerDialog.DateSetEventArgs startDateEventArgs)
		{
			isStartDatePicked = true;
			if (!isEndDatePicked)
			{
				txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
				txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
				startDateTime = startDateEventArgs.Date;
				endDateTime = startDateEventArgs.Date;
				txtServiceEndDate.Enabled = true;
				serviceCategorySpinner.Enabled = true;
				serviceCategorySpinner.SetSelection(0);
            }
			else
			{ 
			   txtServiceStartDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(startDateEventArgs.Date);
			   startDateTime = startDateEventArgs.Date;
				// sqlMinDateTime as the end date means a draft saved without one, so there is
				// nothing to compare against.
				if (startDateTime > endDateTime && endDateTime != AppConstants.sqlMinDateTime)
			    { 
				    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Start Date cannot fall after End Date.");
				}
				else
				{
					btnSubmit.Enabled = true;
					serviceCategorySpinner.Enabled = true;
					serviceCategorySpinner.SetSelection(0);
				}
			}
		}

		/// <summary>
		/// Example: start 10 May and end 5 May shows the error and disables Submit; any valid end
		/// re-enables Submit and resets the category so plans are looked up again for the new
		/// range.
		/// </summary>
		private void OnEndDateSet(object sender, DatePickerDialog.DateSetEventArgs endDateEventArgs)
		{
			isEndDatePicked = true;
			txtServiceEndDate.Text = AppUtils.ConvertNullableDateTimeToMMDDYYYY(endDateEventArgs.Date);
			endDateTime = endDateEventArgs.Date;
			if (startDateTime > endDateTime)
			{ 
			 AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Start Date cannot fall after End Date.");
			  btnSubmit.Enabled = false;
			}
			else
			{
				btnSubmit.Enabled = true;
				serviceCategorySpinner.Enabled = true;
				serviceCategorySpinner.SetSelection(0);
			}
		}

		/// <summary>
		/// Fetches plans for the currently selected claimant, the chosen category and the date
		/// range. The parameters shadow the date fields and the dates are sent as yyyyMMdd strings.
		/// The list always ends with the placeholder at index 0, even when the server returns
		/// nothing.
		/// </summary>
		private async void GetPlansForClaim(DateTime startDateTime, DateTime endDateTime)
        {
			string serviceStartDate = AppUtils.FormatDateToyyyyMMdd(startDateTime);
			string serviceEndDate = AppUtils.FormatDateToyyyyMMdd(endDateTime);

			var defalutParticipantPlanTitle = new DestinationPlanDTO();
			defalutParticipantPlanTitle.PlanName = this.Resources.GetString(Resource.String.text_select_participantPlan);
            // Empties the list the current adapter still shows before the fetch starts.
            if (destinantionPlans != null)
            {
				destinantionPlans.Clear();
			}
			progressDialog = AndroidUtils.GetProgressBar(this, "Fetching plans..");
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog.Show();
					// claimantList is indexed by spinner position, so a claimant must be selected.
					destinantionPlans = await ClaimRepository.GetDestinationPlansAsync(Singleton.Instance.LoginDetails.ParticipantID, claimantList[claimantSpinner.SelectedItemPosition].ClaimantUserID, serviceStartDate, serviceEndDate, selectedServiceCategoryID);
					if (destinantionPlans != null && destinantionPlans.Count > 0)
					{
						AndroidUtils.DismissDialog(progressDialog);
						destinantionPlans.Insert(0, defalutParticipantPlanTitle);
						planSpinnerAdapter = new DestinationPlanSpinnerAdapter(this, destinantionPlans);
						planSpinner.Adapter = planSpinnerAdapter;
					}
					else
					{
						// No plans: an error is shown and the spinner gets only the placeholder,
						// so ValidateClaimForm cannot pass the plan check.
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There are no plans available for the selected Service details.");
						if (destinantionPlans != null)
						{
							destinantionPlans.Clear();
						}
						else
						{
							destinantionPlans = new List<DestinationPlanDTO>();
						}
						destinantionPlans.Insert(0, defalutParticipantPlanTitle);
						planSpinnerAdapter = new DestinationPlanSpinnerAdapter(this, destinantionPlans);
						planSpinner.Adapter = planSpinnerAdapter;
					}

					// Restores a draft's plan by PlanID; this runs on every plan fetch while the
					// screen holds a draft.
					if(isUnFinishedClaim && unfinishedClaim != null)
					{
						var selectedIndex = destinantionPlans.ToList().FindIndex(x => x.PlanID == unfinishedClaim.DestinationPlanID);
						planSpinner.SetSelection(selectedIndex);
					}
					
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
			}
		}

		/// <summary>
		/// The picker stores receipts in SQLite; OnActivityResult reads them back when it returns
		/// Ok.
		/// </summary>
		private void AddReceiptClicked(object sender, EventArgs e)
		{
			Intent intentClaimReceipt = new Intent(this, typeof(SnapclaimReceiptActivity));
			intentClaimReceipt.PutExtra("IsFromSnapClaimKey", true);
			StartActivityForResult(intentClaimReceipt, AndroidConstants.TO_SNAPCLAIM_RECEIPT_SELECTOR_REQUEST_CODE);
		}

		/// <summary>
		/// Unlike Back, Cancel closes without confirmation, after removing this screen's local
		/// receipt rows.
		/// </summary>
		private void CancelButtonClicked(object sender, EventArgs e)
		{
			SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);
			Finish();
		}
		

		/// <summary>
		/// Validates, builds either the draft-reimbursement payload or a new-claim payload from the
		/// form, then uploads receipts; the file IDs are attached to the payload only after every
		/// upload succeeds.
		/// </summary>
		private void SubmitButtonClicked(object sender, EventArgs e)
		{
			var isValidated = ValidateClaimForm();
			if (isValidated)
			{
				if(isUnFinishedClaim)
				{
					reimburseClaimsVaultClaim = new ReimburseClaimDTO
					{
						Amount = Convert.ToDecimal(edtClaimAmount.Text, System.Globalization.CultureInfo.InvariantCulture),
						ClaimantUserID = claimantList[claimantSpinner.SelectedItemPosition].ClaimantUserID,
						ClaimReceivedDate = unfinishedClaim.ClaimReceivedDate,
						DestinationPlanID = selectedPlan.PlanID,
						ExistingClaimDetailID = unfinishedClaim.ClaimDetailID,
						Note = edtNotes.Text.Trim(),
						ProviderDescription = edtProviderName.Text.Trim(),
						ReimbursementMethodID = selectedReimbursementMethod,
						ServiceCategoryID = (int)selectedServiceCategoryID,
						ServiceCodeID = (int)selectedServiceCodeID,
						ServiceDescription = edtServiceDescription.Text.Trim(),
						ServiceEndDate = endDateTime,
						ServiceStartDate = startDateTime,
						UserID = Singleton.Instance.LoginDetails.UserID
					};
				}
				else
				{
					snapclaimDetailsToSave = new SaveSnapClaimDTO();
					snapclaimDetailsToSave.OrganizationID = Singleton.Instance.LoginDetails.OrganizationID;
					snapclaimDetailsToSave.OrganizationName = Singleton.Instance.LoginDetails.OrganizationName;
					snapclaimDetailsToSave.LoginName = Singleton.Instance.LoginDetails.LoginName;
					snapclaimDetailsToSave.ParticipantID = Singleton.Instance.LoginDetails.ParticipantID;
					snapclaimDetailsToSave.UserID = Singleton.Instance.LoginDetails.UserID;
					snapclaimDetailsToSave.ClaimantUserID = claimantList[claimantSpinner.SelectedItemPosition].ClaimantUserID;
					snapclaimDetailsToSave.ReimbursementMethodID = selectedReimbursementMethod;
					snapclaimDetailsToSave.ServiceStartDate = startDateTime;
					snapclaimDetailsToSave.ServiceEndDate = endDateTime;
					snapclaimDetailsToSave.ServiceCategoryID = (int)selectedServiceCategoryID;
					snapclaimDetailsToSave.ServiceCodeID = (int)selectedServiceCodeID;
					snapclaimDetailsToSave.Amount = Convert.ToDecimal(edtClaimAmount.Text, System.Globalization.CultureInfo.InvariantCulture);
					snapclaimDetailsToSave.Provider = edtProviderName.Text.Trim();
					snapclaimDetailsToSave.ServiceDescription = edtServiceDescription.Text.Trim();
					snapclaimDetailsToSave.Notes = edtNotes.Text.Trim();
					snapclaimDetailsToSave.DestinationPlanID = selectedPlan.PlanID;
				}

				SubmitClaimReceipts(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.EmployerID, false);
			}
		}

		/// <summary>
		/// Uploads every receipt in receiptsToUpload one at a time and then routes by the flags:
		/// finish later saves a draft, a loaded draft is submitted for reimbursement, otherwise a
		/// new claim is saved. Offline, hasInternet dismisses the spinner and nothing else happens.
		/// </summary>
		private async void SubmitClaimReceipts(long participantID, long employerID, bool isFinishLater)
		{
			try
			{
				progressDialog = AndroidUtils.GetProgressBar(this, "Uploading receipts..");
				progressDialog.Show();
				// New claims start from an empty ID list; for a draft the list is not cleared
				// here.
				if (!isUnFinishedClaim)
				{
					uploadedZipLineFileIDs.Clear();
				}

				if (hasInternet(this))
				{
					var uploadedImageCount = 0;
					foreach (var receipt in receiptsToUpload)
					{
						long uploadedZiplineFileID = await UploadZipLineFile(receipt, participantID, employerID);
						if (uploadedZiplineFileID > 0)
						{
							uploadedZipLineFileIDs.Add(uploadedZiplineFileID);
							uploadedImageCount++;
						}
					}

					AndroidUtils.DismissDialog(progressDialog);
					// Success needs every upload to return an ID above 0. Example: 3 receipts
					// where one returns 0 gives 2 != 3, so the retry dialog appears, with
					// isFinishLater passed on so Retry resumes the same path. With no receipts, 0
					// == 0 and the claim is sent directly.
					if (receiptsToUpload.Count == uploadedImageCount)
					{
						if (isFinishLater)
						{
							unfinishedClaimToSave.UploadedZipLineFileIDs = uploadedZipLineFileIDs;
							SaveUnfinishedClaim();
						}
                        else if(isUnFinishedClaim)
                        {
							reimburseClaimsVaultClaim.UploadedZipLineFileIDs = uploadedZipLineFileIDs;
							SubmitUnfinishedClaimForReimbursement(reimburseClaimsVaultClaim);
						}
						else
						{
							snapclaimDetailsToSave.UploadedZipLineFileIDs = uploadedZipLineFileIDs;
							SubmitSnapClaim(snapclaimDetailsToSave);
						}
						
					}
					else
					{
						DisplayRetryDialog(this, "Upload Failed", "Some of the receipts that you selected were not uploaded. Do you want to retry?", isFinishLater);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
			}
		}

		/// <summary>
		/// Returns the server file ID, or 0 when the upload fails or throws; the caller counts 0 as
		/// a failed receipt. A successful upload also updates the local receipt row's status.
		/// </summary>
		private async Task<long> UploadZipLineFile(Receipt receipt, long participantID, long employerID)
		{
			try
			{
				var receiptDTO = new ReceiptDTO();
				receiptDTO.ReceiptFileName = receipt.ReceiptFileName;
				receiptDTO.ReceiptFile = receipt.ReceiptFile;
				var ziplineFileID = await ClaimRepository.UploadZipLineFileAsync(participantID, employerID, receiptDTO);
				if (ziplineFileID > 0)
				{
					SQLiteDBHelper.GetInstance.UpdateReceiptStatus(receipt.ReceiptID);
				}
				return ziplineFileID;
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				return 0;
			}
		}

		/// <summary>
		/// A claim number above 0 means success. The confirmation screen is opened before
		/// ResetSnapClaimPage because GotoConfirmationScreen reads the claimant spinner position
		/// and selectedPlan, which the reset changes.
		/// </summary>
		private async void SubmitSnapClaim(SaveSnapClaimDTO snapclaimDetailsToSave)
		{
			try
			{
				if (hasInternet(this))
				{
					 progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your claim..");
					 progressDialog.Show();
					 long claimNumber = await ClaimRepository.SaveSnapClaimAsync(snapclaimDetailsToSave);
					if (claimNumber > 0)
					{
						 AndroidUtils.DismissDialog(progressDialog);
						 GotoConfirmationScreen(claimNumber, snapclaimDetailsToSave);
						 SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);
						 ResetSnapClaimPage();
						 Finish();
					}
					else
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem submitting your claim. Please try again later.");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				// An ApiException or WebException as the inner exception gets the connection
				// message; any other failure gets the generic one.
				if(ex.InnerException is ApiException || ex.InnerException is WebException)
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.");
				}
				else
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem submitting your claim. Please try again later.");
				}
				

			}
		}

		/// <summary>
		/// Sends the draft's reimbursement payload; on success it clears local receipts, sets
		/// ClaimsVaultActivity.shouldReload so that screen knows to reload, and shows a success
		/// alert.
		/// </summary>
		private async void SubmitUnfinishedClaimForReimbursement(ReimburseClaimDTO reimburseClaimsVaultClaim)
		{
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog = AndroidUtils.GetProgressBar(this, "Submitting your claim..");
					progressDialog.Show();
					bool isSaved = await ClaimRepository.SubmitClaimForReimbursementAsync(reimburseClaimsVaultClaim);
					if (isSaved)
					{
						AndroidUtils.DismissDialog(progressDialog);
						SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
						ClaimsVaultActivity.shouldReload = true;
						AndroidUtils.DisplayAlert(this, "Success", "Claim submitted successfully.", true);
                    }
					else
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem submitting your claim. Please try again later.");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				if (ex.InnerException is ApiException || ex.InnerException is WebException)
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.");
				}
				else
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem submitting your claim. Please try again later.");
				}
			}
		}

		/// <summary>
		/// Builds readable labels by finding the first service whose category and code IDs both
		/// match the submitted ones ("CategoryID - CategoryType" and "Code - Description"); with no
		/// match both labels stay empty.
		/// </summary>
		private void GotoConfirmationScreen(long claimNumber, SaveSnapClaimDTO snapclaimDetails)
		{
			var serviceCategoryText = string.Empty;
			var serviceCodeText = string.Empty;
			var serviceDetail = snapclaimPageDetails.Services.Where(x => x.ServiceCategoryID == snapclaimDetails.ServiceCategoryID && x.ServiceCodeID == snapclaimDetails.ServiceCodeID).Select(x => x).FirstOrDefault();
			if (serviceDetail != null)
			{
				serviceCategoryText = serviceDetail.CategoryID + " - " + serviceDetail.CategoryType;
				serviceCodeText = serviceDetail.Code + " - " + serviceDetail.Description;
			}
			Intent snapclaimConfirmationIntent = new Intent(this, typeof(SnapclaimConfirmationActivity));
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfClaimNumberKey", claimNumber.ToString());
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfDetailsKey", JsonConvert.SerializeObject(snapclaimDetails));
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfServiceCategoryKey", serviceCategoryText);
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfServiceCodeKey", serviceCodeText);
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfClaimantNameKey", claimantList[claimantSpinner.SelectedItemPosition].FullName);
			snapclaimConfirmationIntent.PutExtra("SnapClaimConfPlanNameKey", selectedPlan.PlanName);
			StartActivity(snapclaimConfirmationIntent);
		}

		/// <summary>
		/// Captures whatever is filled in. Dates whose labels still show the placeholder text
		/// become sqlMinDateTime, placeholder spinner positions become null IDs, the payment method
		/// is null while the no-bank note is visible, and an empty amount becomes 0. A non-numeric
		/// amount makes Convert.ToDecimal throw, and the catch below logs it without showing a
		/// message.
		/// </summary>
		private void SaveClaimToFinishLater()
		{
			try {
				unfinishedClaimToSave = new SaveUnfinishedClaimDTO();
				unfinishedClaimToSave.ParticipantID = Singleton.Instance.LoginDetails.ParticipantID;
				unfinishedClaimToSave.ClaimantUserID = claimantList[claimantSpinner.SelectedItemPosition].ClaimantUserID;
				unfinishedClaimToSave.ServiceStartDate = txtServiceStartDate.Text.Equals(Resources.GetString(Resource.String.text_start_date))  ? AppConstants.sqlMinDateTime : startDateTime;
				unfinishedClaimToSave.ServiceEndDate = txtServiceEndDate.Text.Equals(Resources.GetString(Resource.String.text_end_date))  ? AppConstants.sqlMinDateTime : endDateTime;
				unfinishedClaimToSave.ServiceCategoryID = serviceCategorySpinner.SelectedItemPosition > 0 ? (int?)selectedServiceCategoryID : null;
				unfinishedClaimToSave.ServiceCodeID = serviceCodeSpinner.SelectedItemPosition > 0 ? (int?)selectedServiceCodeID : null;
				if (planSpinnerAdapter != null && planSpinner.SelectedItemPosition > 0)
				{
					unfinishedClaimToSave.DestinationPlanID = selectedPlan.PlanID;
				}
                else
                {
					unfinishedClaimToSave.DestinationPlanID = null;
				}
				if(lytNoBankAccountNote.Visibility == ViewStates.Visible)
				{
					unfinishedClaimToSave.ClaimPaymentMethodID = null;
				}
				else
				{
					unfinishedClaimToSave.ClaimPaymentMethodID = reimbursementMethodSpinner.SelectedItemPosition > 0 ? (int?)selectedReimbursementMethod : null;
				}
				unfinishedClaimToSave.Amount = string.IsNullOrEmpty(edtClaimAmount.Text) ? decimal.Zero : Convert.ToDecimal(edtClaimAmount.Text, System.Globalization.CultureInfo.InvariantCulture);
				unfinishedClaimToSave.ProviderDescription = edtProviderName.Text.Trim();
				unfinishedClaimToSave.ServiceDescription = edtServiceDescription.Text.Trim();
				unfinishedClaimToSave.Note = edtNotes.Text.Trim();

				var receipts = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(isSnapClaim);

				int itemCount = receipts.Count();
				// The draft's receipt count is stored under the same key the draft layout reads
				// back.
				Preferences.Remove("SnapClaimDraftReceiptCountKey");
				Preferences.Set("SnapClaimDraftReceiptCountKey", itemCount);



				// With receipts, they are uploaded first and SubmitClaimReceipts calls
				// SaveUnfinishedClaim once all succeed; without receipts the draft is saved
				// straight away with an empty ID list.
				if (itemCount > 0)
				{
					SubmitClaimReceipts(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.EmployerID, true);

				}
				else
				{
					unfinishedClaimToSave.UploadedZipLineFileIDs = new List<long>();
					SaveUnfinishedClaim();
				}
			}
			catch(Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
			}
		}


		/// <summary>
		/// A returned claim number above 0 means the draft was saved; local receipt rows are then
		/// removed and the alert tells the user where to find the draft.
		/// </summary>
		private async void SaveUnfinishedClaim()
		{
			try
			{
				if (hasInternet(this))
				{
					progressDialog = AndroidUtils.GetProgressBar(this, "Saving your claim for later..");
					progressDialog.Show();
					long claimNumber = await ClaimRepository.SaveUnfinishedClaimAsync(unfinishedClaimToSave);
					if (claimNumber > 0)
					{
						AndroidUtils.DismissDialog(progressDialog);
						SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);
						AndroidUtils.DisplayAlert(this, "Claim Saved", "Your claim has been saved to finish later. You can find this claim under Unfinished Claims.", true);
                    }
					else
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
					}
				}
			}
			catch(Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				if (ex.InnerException is ApiException || ex.InnerException is WebException)
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.");
				}
				else
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There was a problem submitting your claim. Please try again later.");
				}

			}
		}

		/// <summary>
		/// Deletes the draft on the server; on success it also asks the server to delete the files
		/// in uploadedZipLineFileIDs and clears local receipts. DeleteOrphanedImages is async void
		/// and not awaited, so it runs alongside the remaining steps.
		/// </summary>
		private async void DeleteUnfinishedClaim(long claimDetailID)
		{
			progressDialog = AndroidUtils.GetProgressBar(this, "Deleting Claim..");
			try
			{
				if (AndroidUtils.IsNetworkAvailable(this))
				{
					progressDialog.Show();
					bool result = await ClaimRepository.DeleteClaimAsync(claimDetailID);
					if (result == true)
					{
						DeleteOrphanedImages();
						SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayAlert(this, "Success", "Claim removed successfully.", true);

					}
					else
					{
						AndroidUtils.DismissDialog(progressDialog);
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Unable to delete the claim.");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DismissDialog(progressDialog);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");
			}
		}

		/// <summary>
		/// Sends the whole uploadedZipLineFileIDs list for deletion, even when empty; only a true
		/// result clears the list and removes the preference key. Failures are logged and nothing
		/// is shown.
		/// </summary>
		private async void DeleteOrphanedImages()
		{
			try
			{
				if(uploadedZipLineFileIDs != null)
                {
					bool result = await ClaimRepository.DeleteZipLineFilesAsync(uploadedZipLineFileIDs);
					if (result == true)
					{
						uploadedZipLineFileIDs.Clear();
						Xamarin.Essentials.Preferences.Remove("SnapClaimDraftUploadedReceiptsKey");
					}
				}
				
			}
			catch(Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
			}
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure shows its dialog and returns false.
		/// Dates are judged "unpicked" by comparing label text with the placeholder resource
		/// strings, and the category, code, plan and method spinners by position 0.
		/// </summary>
		private bool ValidateClaimForm()
		{
			// A new claim needs at least one local receipt; a draft may instead rely on files
			// already attached to it on the server.
			if(receiptsToUpload == null || receiptsToUpload.Count == 0)
			{
				if (!isUnFinishedClaim)
				{
					AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please include a receipt for your claim.");
					return false;
                }
                else
                {
					if(unfinishedClaim.ClaimZipLineFiles.Count == 0)
                    {
						AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please include a receipt for your claim.");
						return false;
					}

				}
				
			}

			if (txtServiceStartDate.Text.Equals(Resources.GetString(Resource.String.text_start_date)))
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please select a start date.");
				return false;

			}
			if (txtServiceEndDate.Text.Equals(Resources.GetString(Resource.String.text_end_date)))
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please select an end date.");
				return false;
			}
			if (startDateTime > endDateTime)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Start Date cannot fall after End Date.");
				return false;
			}
			if(serviceCategorySpinner.SelectedItemPosition == 0 || serviceCodeSpinner.SelectedItemPosition == 0)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please select a Service Category and Service Code for your claim.");
				return false;
			}
			if (planSpinner.SelectedItemPosition == 0)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please select a plan.");
				return false;
			}
			if (reimbursementMethodSpinner.SelectedItemPosition == 0)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please select a Reimbursement Method.");
				return false;
			}
			decimal amountResult;
			// A failed TryParse leaves 0, so text such as "abc" and "0.00" both get the
			// invalid-amount message.
			decimal.TryParse(edtClaimAmount.Text.Trim(), out amountResult);
			if (amountResult == decimal.Zero)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please enter a valid amount.");
				return false;
			}
			if (edtServiceDescription.Text.Trim().Equals(string.Empty))
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please enter a Description of Service.");
				return false;
			}
			if (!cbTermsAndConditions.Checked)
			{
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "Please acknowledge the Terms & Conditions.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clears the lists in place and notifies the adapters so the spinners empty. All three
		/// adapters must already exist, which the submit path guarantees because validation
		/// required a chosen category, code and plan.
		/// </summary>
		private void ResetSnapClaimPage()
		{
			receiptsToUpload.Clear();
			claimantSpinner.SetSelection(0);
			txtServiceStartDate.Text = "Start Date";
			txtServiceEndDate.Text = "End Date";
			destinantionPlans.Clear();
			planSpinnerAdapter.UpdateList(destinantionPlans);
			planSpinnerAdapter.NotifyDataSetChanged();
			serviceCodes.Clear();
			serviceCodeSpinnerAdapter.UpdateList(serviceCodes);
			serviceCodeSpinnerAdapter.NotifyDataSetChanged();
			serviceCategories.Clear();
			serviceCategorySpinnerAdapter.UpdateList(serviceCategories);
			serviceCategorySpinnerAdapter.NotifyDataSetChanged();
			serviceCodeSpinner.Enabled = false;
			serviceCategorySpinner.Enabled = false;
			SetReimbursementMethodSpinnerDefaults();
			edtClaimAmount.Text = "";
			edtProviderName.Text = "";
			edtServiceDescription.Text = "";
			edtNotes.Text = "";
			cbTermsAndConditions.Checked = false;
			txtServiceEndDate.Enabled = false;
			isEndDatePicked = false;
			isStartDatePicked = false;
			txtAddedImageCount.Text = "You have added 0 images.";  
		}

		/// <summary>
		/// Chooses the starting spinner position from the page's reimbursement method ID: a
		/// DirectDeposit default selects the bank option only when bank details exist, otherwise
		/// position 2. When overriding is not allowed the spinner is locked and the page's ID is
		/// used as is; otherwise the spinner handler sets the ID from the chosen position.
		/// </summary>
		public void SetReimbursementMethodSpinnerDefaults()
        {
			if (snapclaimPageDetails.ReimbursementMethodID == (int)AppEnums.ReimbursementMethod.Check)
			{
				reimbursementMethodSpinner.SetSelection(1);
			}
			else if (snapclaimPageDetails.ReimbursementMethodID == (int)AppEnums.OrganizationReimbursementMethod.Check)
			{
				reimbursementMethodSpinner.SetSelection(2);
			}
			else if (snapclaimPageDetails.ReimbursementMethodID == (int)AppEnums.ReimbursementMethod.DirectDeposit)
			{
				//Set to bank account if the bank account is setup
				if (Singleton.Instance.UserBankDetails.Count > 0)
				{
					reimbursementMethodSpinner.SetSelection(1);
				}
				else
				{
					reimbursementMethodSpinner.SetSelection(2);
				}
			}
			if(snapclaimPageDetails.IsAllowOverrideParticipantReimbursementMethod == false)
            {
				reimbursementMethodSpinner.Enabled = false;
				reimbursementMethodSpinner.Clickable = false;
				selectedReimbursementMethod = snapclaimPageDetails.ReimbursementMethodID;
			}
            else
            {
				reimbursementMethodSpinner.Enabled = true;
				reimbursementMethodSpinner.Clickable = true;
			}
		}

		/// <summary>
		/// Checks ActiveNetworkInfo on ConnectivityManager; when offline it also dismisses the
		/// current progressDialog, because SubmitClaimReceipts shows its spinner before calling
		/// this.
		/// </summary>
		public bool hasInternet(Context context)
		{
			var cm = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

			var isConnected = cm.ActiveNetworkInfo;

			if (isConnected != null && isConnected.IsConnected)
			{
				return true;
			}
			AndroidUtils.DismissDialog(progressDialog);
			return false;
		}

		/// <summary>
		/// Shown after a partial upload. Retry re-reads receipts from SQLite and runs the upload
		/// again with the same isFinishLater flag. Discard Claim asks the server to delete the
		/// files uploaded so far and leaves the form open.
		/// </summary>
		public void DisplayRetryDialog(Context context, string title, string message, bool isFinishLater)
		{
			var builder = new AlertDialog.Builder(context, Resource.Style.MyAlertDialogTheme);
			if (!title.Equals(string.Empty))
			{
				builder.SetTitle(title);
			}
			builder.SetMessage(message);
			builder.SetPositiveButton("Retry", (EventHandler<DialogClickEventArgs>)null);
			builder.SetNegativeButton("Discard Claim", (EventHandler<DialogClickEventArgs>)null);
			var dialog = builder.Create();
			dialog.SetCanceledOnTouchOutside(false);   //prevent dismissing dialog by tapping outside it
			// The dialog is not shown while the activity is finishing, but the button lookups
			// below still run.
			if (!((Activity)context).IsFinishing)
			{
				dialog.Show();
				
			}
			var isExitDialogButton = dialog.GetButton((int)DialogButtonType.Positive);
			isExitDialogButton.Click += (sender, args) =>
			{
				receiptsToUpload.Clear();
				receiptsToUpload = SQLiteDBHelper.GetInstance.GetAllReceiptsForUpload(isSnapClaim);
				SubmitClaimReceipts(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.EmployerID, isFinishLater);
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};
			var isCancelDialogButton = dialog.GetButton((int)DialogButtonType.Negative);

			isCancelDialogButton.Click += (sender, args) =>
			{
				DeleteOrphanedImages();
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};
			
			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				isExitDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
				isCancelDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
			}
		}

		/// <summary>
		/// Shown when a draft's receipts could not all be downloaded; Retry reruns the entire
		/// page-detail load including every download, and Cancel only closes the dialog, leaving
		/// the form without its layout data.
		/// </summary>
		public void DisplayDownloadRetryDialog(Context context, string title, string message)
		{
			var builder = new AlertDialog.Builder(context, Resource.Style.MyAlertDialogTheme);
			if (!title.Equals(string.Empty))
			{
				builder.SetTitle(title);
			}
			builder.SetMessage(message);
			builder.SetPositiveButton("Retry", (EventHandler<DialogClickEventArgs>)null);
			builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);
			var dialog = builder.Create();
			dialog.SetCanceledOnTouchOutside(false);   //prevent dismissing dialog by tapping outside it
			if (!((Activity)context).IsFinishing)
			{
				dialog.Show();

			}
			var isExitDialogButton = dialog.GetButton((int)DialogButtonType.Positive);
			isExitDialogButton.Click += (sender, args) =>
			{
				if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
				GetSnapClaimPageDetails(Singleton.Instance.LoginDetails.ParticipantID, Singleton.Instance.LoginDetails.OrganizationID);
			};
			var isCancelDialogButton = dialog.GetButton((int)DialogButtonType.Negative);

			isCancelDialogButton.Click += (sender, args) =>
			{
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};
			
			if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				isCancelDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
				isExitDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
			}
		}

		/// <summary>
		/// Generic confirmation whose positive button always deletes the loaded draft by its
		/// ClaimDetailID; nothing is shown while the activity is finishing.
		/// </summary>
		public void ConfirmationDialog(string message, string positiveButtonText, bool isExit)
		{
			try
			{

				var builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
				builder.SetTitle("Alert");
				builder.SetMessage(message);
				builder.SetPositiveButton(positiveButtonText, (EventHandler<DialogClickEventArgs>)null);
				builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);

				var dialog = builder.Create();
				dialog.SetCanceledOnTouchOutside(false);   //prevent dismissing dialog by tapping outside it
				if (IsFinishing)
				{
				    return;
				}
				dialog.Show();

				var isExitDialogButton = dialog.GetButton((int)DialogButtonType.Positive);
				isExitDialogButton.Click += (sender, args) =>
				{
					DeleteUnfinishedClaim(unfinishedClaim.ClaimDetailID);
					if (dialog.IsShowing)
					{
						dialog.Dismiss();
					}

				};
				var isCancelDialogButton = dialog.GetButton((int)DialogButtonType.Negative);

				isCancelDialogButton.Click += (sender, args) =>
				{
					if (dialog.IsShowing)
					{
						dialog.Dismiss();
					}
				};
				
				if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
				{
					isExitDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
					isCancelDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
				}
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");

			}
		}

		/// <summary>
		/// Exit clears the in-memory receipts and this screen's local receipt rows before
		/// finishing; Cancel just closes the dialog.
		/// </summary>
		public void ConfirmBeforeExit()
		{
			try
			{
				var builder = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
				builder.SetTitle("Alert");
				builder.SetMessage("Any data that you've entered will be lost. Are you sure you want to exit this page?");
				builder.SetPositiveButton("Exit", (EventHandler<DialogClickEventArgs>)null);
				builder.SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null);

				var dialog = builder.Create();
				dialog.SetCanceledOnTouchOutside(false);   //prevent dismissing dialog by tapping outside it
				if (IsFinishing)
				{
				    return;
				}
				dialog.Show();

				var isExitDialogButton = dialog.GetButton((int)DialogButtonType.Positive);
				isExitDialogButton.Click += (sender, args) =>
				{
					if (receiptsToUpload != null)
					{
						receiptsToUpload.Clear();
					}
					SQLiteDBHelper.GetInstance.DeleteAllReceipts(isSnapClaim);
					if (dialog.IsShowing)
					{
						dialog.Dismiss();
					}
					Finish();

				};
				var isCancelDialogButton = dialog.GetButton((int)DialogButtonType.Negative);

				isCancelDialogButton.Click += (sender, args) =>
				{
					if (dialog.IsShowing)
					{
						dialog.Dismiss();
					}
				};
				
				if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
				{
					isExitDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
					isCancelDialogButton.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
				}
			}
			catch(Exception ex)
			{
				Log.Error(Tag, ex.Message);
				AndroidUtils.LogLocalException(this, ex, (int)AppEnums.PageId.SnapClaim);
				AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.Error), "There is something wrong with your application, please contact your administrator.");

			}
		}

		/// <summary>
		/// ClickableSpan that forwards a tap to the Click delegate; with no delegate attached, taps
		/// are ignored.
		/// </summary>
		private class MyClickableSpan : ClickableSpan
		{
			public Action<View> Click;

			public override void OnClick(View widget)
			{
				Click?.Invoke(widget);
			}

		}
	}
}
