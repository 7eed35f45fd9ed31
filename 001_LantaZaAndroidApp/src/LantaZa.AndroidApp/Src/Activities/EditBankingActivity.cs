/*
 * Lets the user edit one of two stored bank accounts in Singleton.Instance.UserBankDetails: index
 * 0 when the "IsPrimaryBankKey" intent extra is true, index 1 otherwise. OnCreate wires the views
 * and starts GetAllBanksDetails, which loads the banks and passes them to SetEditBankLayout to
 * fill the bank-name dropdown and routing-number spinner with the stored values preselected. The
 * selection handlers keep selectedBankID, selectedBankName and selectedRoutingNum in step with the
 * user's picks. Both lists reserve position 0 for "Select" and 1 for "Other". Save runs
 * ValidateFields, which may also rewrite those fields, then UpdateBankDetails sends the data and
 * mirrors it into the shared singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Color = Android.Graphics.Color;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// Single-task launch mode brings an existing instance forward instead of stacking a second
    /// copy, and the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditBankingActivity : AppCompatActivity
    {
        private ImageView imgEditBankingIcon;
        private TextView txtEditBankingTitle;
        private TextView txtRoutingNumTitle;
        private TextView txtAccountTypyeTitle;
        private TextView txtBankNameTitle;

        private TextInputLayout bankNameLayout;
        private TextInputLayout routingNumberLayout;
        private TextInputLayout accountNumberLayout;
        
        private RadioGroup accountTypeRadioGroup;
        private RadioButton rbChecking;
        private RadioButton rbSaving;
        private AutoCompleteTextView acTxtBankName;
        private Spinner spinnerRoutingNumber;
        
        private EditText edtAccountNumber;
        private EditText edtBankName;
        private EditText edtRoutingNumber;
        private CheckBox cbIsDefault;
        private CheckBox cbAllowAutoDraft;

        private Button btnCancel;
        private Button btnSave;

        /// <summary>
        /// Spinner items: 0 is "Select", 1 is "Other" (the number is then typed into
        /// edtRoutingNumber), and from 2 on real routing numbers; rebuilt whenever the bank choice
        /// changes.
        /// </summary>
        private List<string> routingNumbers = new List<string>();

        /// <summary>
        /// Bank rows from the repository; BankItemSelected filters them by BankID to list one
        /// bank's routing numbers.
        /// </summary>
        private IList<BankDTO> banksList;
        /// <summary>
        /// Dropdown names: 0 "Select", 1 "Other", 2 the stored bank's name, then the distinct names
        /// from banksList starting at 3.
        /// </summary>
        private List<string> bankNames = new List<string>();
        /// <summary>
        /// Distinct bank IDs in list order; bankIDs[i - 3] is read as the ID of bankNames[i], so
        /// the two lists must line up one-to-one.
        /// </summary>
        private List<int> bankIDs;
        
        /// <summary>
        /// Log tag used when writing caught exceptions to the Android log.
        /// </summary>
        private const string Tag = "***LantaZa.EditBankingActivity***";
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private IBankRepository BankRepository => IocRegistration.Instance.GetInstance<IBankRepository>();
        
        /// <summary>
        /// The singleton entry being edited; SetEditBankLayout seeds the form from it and the
        /// auto-draft visibility rules read its flags.
        /// </summary>
        private UserBankDetailDTO bankingDetails;
        /// <summary>
        /// The selected* fields hold the values submitted on save. They start as the stored
        /// account's values in SetEditBankLayout and are changed by the selection handlers and
        /// ValidateFields; a null selectedBankID marks a bank or routing number typed by the user
        /// rather than picked from banksList.
        /// </summary>
        private int selectedAccountType;
        private string selectedBankName = "";
        private int? selectedBankID;
        private string selectedRoutingNum;

        /// <summary>
        /// True when editing index 0; UpdateBankDetails uses it to pick which singleton entry to
        /// update and which one loses default status.
        /// </summary>
        private bool isPrimaryBankAccount;
        
        /// <summary>
        /// Wires views and handlers, picks the account to edit, then starts the asynchronous bank
        /// load; the form only receives its values once that load succeeds.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.mydata_edit_banking);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgEditBankingIcon = FindViewById<ImageView>(Resource.Id.imgEditBankingIcon);
            txtEditBankingTitle = FindViewById<TextView>(Resource.Id.txtEditBankingTitle);
            txtRoutingNumTitle = FindViewById<TextView>(Resource.Id.txtRoutingNumTitle);
            txtAccountTypyeTitle = FindViewById<TextView>(Resource.Id.txtAccountTypyeTitle);
            txtBankNameTitle = FindViewById<TextView>(Resource.Id.txtBankNameTitle);
            acTxtBankName = FindViewById<AutoCompleteTextView>(Resource.Id.acTxtBankName);
            spinnerRoutingNumber = FindViewById<Spinner>(Resource.Id.spinnerRoutingNumber);
            edtAccountNumber = FindViewById<EditText>(Resource.Id.edtAccountNumber);
            edtBankName = FindViewById<EditText>(Resource.Id.edtBankName);
            edtRoutingNumber = FindViewById<EditText>(Resource.Id.edtRoutingNumber);
            rbChecking = FindViewById<RadioButton>(Resource.Id.rbChecking);
            rbSaving = FindViewById<RadioButton>(Resource.Id.rbSaving);
            accountTypeRadioGroup = FindViewById<RadioGroup>(Resource.Id.accountTypeRadioGroup);

            cbIsDefault = FindViewById<CheckBox>(Resource.Id.cbIsDefault);
            cbAllowAutoDraft = FindViewById<CheckBox>(Resource.Id.cbAllowAutoDraft);
            // Starts unchecked; SetEditBankLayout later applies the stored opt-in value.
            cbAllowAutoDraft.Checked = false;
            // The handler reads bankingDetails, which is assigned below, so the checkbox must not
            // change state before that assignment; its first change happens in SetEditBankLayout.
            cbIsDefault.CheckedChange += isDefaultCheckedChanged;

            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);

            bankNameLayout = FindViewById<TextInputLayout>(Resource.Id.bankNameLayout);
            routingNumberLayout = FindViewById<TextInputLayout>(Resource.Id.routingNumberLayout);
            accountNumberLayout = FindViewById<TextInputLayout>(Resource.Id.accountNumberLayout);
            
            // A missing extra defaults to false, selecting the second account; that case needs
            // UserBankDetails to hold at least two entries or the index access throws.
            var bankToEdit = Intent.GetBooleanExtra("IsPrimaryBankKey", false);
            isPrimaryBankAccount = bankToEdit;
            bankingDetails = bankToEdit
                ? Singleton.Instance.UserBankDetails[0]
                : Singleton.Instance.UserBankDetails[1];
            
            accountTypeRadioGroup.CheckedChange += radioGroup_CheckedChange;
            // Custom colours apply only when a customization element ID above zero is set.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor,
                    Singleton.Instance.LoginDetails.TextLinkColor);
            }
            
            // async void: OnCreate carries on wiring the buttons without waiting for the banks to
            // load.
            GetAllBanksDetails();
            
            btnSave.Click += SaveButtonOnClick;
            btnCancel.Click += CancelButtonOnClick;
        }

        /// <summary>
        /// Every tinted view gets the one colour parsed from iconColor: the icon, the titles, both
        /// radio buttons, both checkboxes, both buttons and the hint colour of each input layout.
        /// Color.ParseColor throws on a string it cannot parse, which would fail OnCreate.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgEditBankingIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtEditBankingTitle.SetTextColor(Color.ParseColor(iconColor));
            
            rbChecking.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rbSaving.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            cbIsDefault.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            cbAllowAutoDraft.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnSave.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnCancel.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            txtBankNameTitle.SetTextColor(Color.ParseColor(iconColor));
            txtRoutingNumTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAccountTypyeTitle.SetTextColor(Color.ParseColor(iconColor));
            
            routingNumberLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            bankNameLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            accountNumberLayout.DefaultHintTextColor = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Shows the auto-draft option only when the account is marked default, is not disabled for
        /// NSF, the opt-in feature is allowed and no recurring payment schedule exists (ID not
        /// above zero). Otherwise it hides and unchecks the box, because SaveButtonOnClick reads
        /// Checked regardless of visibility.
        /// </summary>
        private void isDefaultCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (cbIsDefault.Checked && !bankingDetails.IsDisabledForNSF && Singleton.Instance.IsAllowOptInTPAInitiatedPBAutoDraft &&
                !(Singleton.Instance.PBRecurringPaymentScheduleID > 0))
            {
                cbAllowAutoDraft.Visibility = ViewStates.Visible;
            }
            else
            {
                cbAllowAutoDraft.Visibility = ViewStates.Gone;
                cbAllowAutoDraft.Checked = false;
            }
        }

        /// <summary>
        /// Leaves without saving; the caller receives Result.Canceled.
        /// </summary>
        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The toolbar up arrow behaves like Cancel.
            if (id == Android.Resource.Id.Home)
            {
                SetResult(Result.Canceled);
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// ValidateFields must run first because it may overwrite selectedBankName,
        /// selectedRoutingNum and selectedBankID, which are copied into the request below.
        /// </summary>
        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            var validateFields = ValidateFields();

            if (validateFields)
            {
                var bankDetailsToSave = new SaveUserBankDetailDTO();
                // UserBankID identifies which stored account is updated; user identity comes from
                // the login details.
                bankDetailsToSave.UserBankID = bankingDetails.UserBankID;
                bankDetailsToSave.UserID = Singleton.Instance.LoginDetails.UserID;
                bankDetailsToSave.ParticipantID = Singleton.Instance.LoginDetails.ParticipantID;
                bankDetailsToSave.FullName = Singleton.Instance.LoginDetails.FullName;

                bankDetailsToSave.BankID = selectedBankID;
                bankDetailsToSave.BankName = selectedBankName;
                bankDetailsToSave.RoutingNo = selectedRoutingNum;
                var accountNumber = edtAccountNumber.Text.Trim();
                bankDetailsToSave.AccountNumber = accountNumber;
                // Last four characters of the trimmed number, e.g. "000123456789" gives "6789".
                bankDetailsToSave.LastFour = accountNumber.Substring(accountNumber.Length - 4);
                
                // Re-derived from the radio button here, so the sent value reflects the current
                // choice whatever radioGroup_CheckedChange last stored.
                selectedAccountType = rbChecking.Checked ? (int) Business.AppConstants.AppEnums.BankAccountTypes.Checking : (int) Business.AppConstants.AppEnums.BankAccountTypes.Savings;
                bankDetailsToSave.BankAccountTypeID = selectedAccountType;
                bankDetailsToSave.IsDefault = cbIsDefault.Checked ? true : false;
                // Sent as is; isDefaultCheckedChanged unchecks the box whenever it hides it.
                bankDetailsToSave.IsOptInTPAInitiatedPBAutoDraft = cbAllowAutoDraft.Checked;
                
                UpdateBankDetails(bankDetailsToSave);
            }
        }

        /// <summary>
        /// Loads all banks, then builds the form through SetEditBankLayout. With no network
        /// reported nothing is shown and the form stays empty; a null result shows a message and
        /// stops; any exception is logged locally and a generic error dialog replaces the progress
        /// dialog.
        /// </summary>
        private async void GetAllBanksDetails()
        {
            // Assigned before the try so the catch block can dismiss it.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    
                    var banksResult = await BankRepository.GetBanksAsync();

                    if (banksResult == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                            "No details for the selected benefit");
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    banksList = banksResult;
                    SetEditBankLayout();
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.EditBanking);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }
        
        /// <summary>
        /// Fills both selectors and every control from bankingDetails, then sets the selected*
        /// fields to the stored values so a save without changes resubmits the same bank, routing
        /// number and account.
        /// </summary>
        private void SetEditBankLayout()
        {
            // bankIDs and bankNames are built independently; position k in one is assumed to match
            // position k in the other.
            bankIDs = banksList.Select(x => x.BankID).Distinct().ToList();
            bankNames = banksList.Select(b => b.BankName).Distinct().ToList();
            bankNames.Insert(0, "Select");
            bankNames.Insert(1, "Other");
            // The stored name sits at 2 even if it also appears later; IndexOf returns the first
            // match, so picking it from the dropdown resolves to 2 and restores the stored
            // account, e.g. a name at 2 and 7 resolves to 2.
            bankNames.Insert(2, bankingDetails.BankName);
            
            routingNumbers.Clear();
            routingNumbers.Insert(0, "Select");
            routingNumbers.Insert(1, "Other");
            // Only the stored routing number is offered at first; a bank's full list appears once
            // a listed bank is picked.
            routingNumbers.Insert(2, bankingDetails.RoutingNo);
            spinnerRoutingNumber.SetSelection(2);
            
            var adapterBankName = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, bankNames);
            acTxtBankName.Adapter = adapterBankName;
            // Opens the full list on tap without any typing.
            acTxtBankName.Click += delegate { acTxtBankName.ShowDropDown(); };
            acTxtBankName.Text = bankingDetails.BankName;
            acTxtBankName.ItemClick += BankItemSelected;
            
            var adapterRoutingNumber = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, routingNumbers);
            spinnerRoutingNumber.Adapter = adapterRoutingNumber;
            // Preselects the stored routing number at position 2.
            spinnerRoutingNumber.SetSelection(2); 
            spinnerRoutingNumber.ItemSelected += RoutingNumberItemSelected;
            
            selectedBankID = bankingDetails.BankID;
            selectedBankName = bankingDetails.BankName;
            selectedRoutingNum = bankingDetails.RoutingNo;

            // Any account type other than Checking shows as Savings.
            if (bankingDetails.BankAccountTypeID == (int)Business.AppConstants.AppEnums.BankAccountTypes.Checking)
            {
                rbChecking.Checked = true;
                rbSaving.Checked = false;
            }
            else
            {
                rbChecking.Checked = false;
                rbSaving.Checked = true;
            }
            
            // A default account cannot be unchecked here; a non-default one can be promoted.
            cbIsDefault.Enabled = !bankingDetails.IsDefault;
            // If this changes the check state, isDefaultCheckedChanged runs at once and may
            // uncheck the auto-draft box; setting the stored opt-in on the next line afterwards
            // keeps the stored value.
            cbIsDefault.Checked = bankingDetails.IsDefault;
            cbAllowAutoDraft.Checked = bankingDetails.IsOptInTPAInitiatedPBAutoDraft;
            
            // Same rule as isDefaultCheckedChanged, applied directly because setting Checked
            // raises no change event when the state is unchanged.
            if (bankingDetails.IsDefault && Singleton.Instance.IsAllowOptInTPAInitiatedPBAutoDraft &&
                !(Singleton.Instance.PBRecurringPaymentScheduleID > 0) && !bankingDetails.IsDisabledForNSF)
            {
                cbAllowAutoDraft.Visibility = ViewStates.Visible;
            }
            else
            {
                cbAllowAutoDraft.Visibility = ViewStates.Gone;
            }
            
            edtAccountNumber.Text = bankingDetails.AccountNumber;
        }
        
        /// <summary>
        /// Sends the request and, when the repository returns true, copies the submitted values
        /// into the edited singleton entry so the in-memory copy matches what was sent. A false
        /// result shows a failure message, no network does nothing, and exceptions are logged and
        /// reported as in GetAllBanksDetails.
        /// </summary>
        private async void UpdateBankDetails(SaveUserBankDetailDTO bankDetailsToSave)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Updating your bank details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    
                    var updated = await BankRepository.UpdateBankDetailsAsync(bankDetailsToSave);

                    if (!updated)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                            "Bank Details not updated!");
                        return;
                    }

                    if (isPrimaryBankAccount)
                    {
                        Singleton.Instance.UserBankDetails[0].BankID = bankDetailsToSave.BankID;
                        Singleton.Instance.UserBankDetails[0].BankName = bankDetailsToSave.BankName;
                        Singleton.Instance.UserBankDetails[0].RoutingNo = bankDetailsToSave.RoutingNo;
                        Singleton.Instance.UserBankDetails[0].AccountNumber = bankDetailsToSave.AccountNumber;
                        Singleton.Instance.UserBankDetails[0].BankAccountTypeID = bankDetailsToSave.BankAccountTypeID;
                        Singleton.Instance.UserBankDetails[0].IsDefault = bankDetailsToSave.IsDefault;
                        Singleton.Instance.UserBankDetails[0].LastFour = bankDetailsToSave.LastFour;
                        Singleton.Instance.UserBankDetails[0].IsOptInTPAInitiatedPBAutoDraft =
                            bankDetailsToSave.IsOptInTPAInitiatedPBAutoDraft;
                        // Only one account may be default: making this one default clears default
                        // and auto-draft on the other entry, if one exists.
                        if (Singleton.Instance.UserBankDetails.Count > 1 && bankDetailsToSave.IsDefault)
                        {
                            Singleton.Instance.UserBankDetails[1].IsDefault = false;
                            Singleton.Instance.UserBankDetails[1].IsOptInTPAInitiatedPBAutoDraft = false;
                        }
                    }
                    else
                    {
                        Singleton.Instance.UserBankDetails[1].BankID = bankDetailsToSave.BankID;
                        Singleton.Instance.UserBankDetails[1].BankName = bankDetailsToSave.BankName;
                        Singleton.Instance.UserBankDetails[1].RoutingNo = bankDetailsToSave.RoutingNo;
                        Singleton.Instance.UserBankDetails[1].AccountNumber = bankDetailsToSave.AccountNumber;
                        Singleton.Instance.UserBankDetails[1].BankAccountTypeID = bankDetailsToSave.BankAccountTypeID;
                        Singleton.Instance.UserBankDetails[1].IsDefault = bankDetailsToSave.IsDefault;
                        Singleton.Instance.UserBankDetails[1].LastFour = bankDetailsToSave.LastFour;
                        Singleton.Instance.UserBankDetails[1].IsOptInTPAInitiatedPBAutoDraft =
                            bankDetailsToSave.IsOptInTPAInitiatedPBAutoDraft;
                        // Index 0 always exists when index 1 does, so no count check is needed
                        // here.
                        if (bankDetailsToSave.IsDefault)
                        {
                            Singleton.Instance.UserBankDetails[0].IsDefault = false;
                            Singleton.Instance.UserBankDetails[0].IsOptInTPAInitiatedPBAutoDraft = false;
                        }
                    }

                    // Persistent flag, stored through Xamarin.Essentials preferences, recording
                    // that banking details changed.
                    Xamarin.Essentials.Preferences.Set("HasBankingDetailsChangedKeyValue", true);
                    AndroidUtils.DismissDialog(progressDialog);
                    // This dialog's OK button finishes the activity with Result.Ok.
                    DisplayAlert(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                        Resources.GetString(Resource.String.profile_ok_edit));
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.EditBanking);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                    "There is something wrong with your application, please contact your administrator.");
            }
        }
        /// <summary>
        /// Reacts to a dropdown pick by its position in bankNames: above 2 a listed bank, 2 the
        /// stored bank, 1 "Other", 0 "Select". Each case rebuilds routingNumbers and gives the
        /// spinner a new adapter. A text missing from the list gives -1, which matches no case, so
        /// only the bank-name input is hidden.
        /// </summary>
        private void BankItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Hidden first; only the "Other" case shows it again.
            bankNameLayout.Visibility = ViewStates.Gone;
            
            var selectedBankName = acTxtBankName.Text;
            var selectedBankIndex = bankNames.IndexOf(selectedBankName);

            if (selectedBankIndex > 2)
            {
                // Offset by the three reserved entries, e.g. index 5 reads bankIDs[2].
                selectedBankID = bankIDs[selectedBankIndex - 3];
                this.selectedBankName = bankNames[selectedBankIndex];
                routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                routingNumbers.Insert(1, "Other");
                // All routing numbers of the picked bank follow "Select" and "Other", so the first
                // one lands at position 2.
                routingNumbers.AddRange(banksList
                    .Where(x => x.BankID == selectedBankID)
                    .Select(x => x.RoutingNo)
                    .ToList());
                
                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, routingNumbers);
                spinnerRoutingNumber.Adapter = adapter;
                // Back to "Select", so the user must choose a routing number; ValidateFields
                // rejects position 0.
                spinnerRoutingNumber.SetSelection(0);

                // Cleared; the stored number comes back only when the stored bank is picked again.
                edtAccountNumber.Text = "";
            }
            else if(selectedBankIndex == 2)
            {
                // Restores the stored bank, routing number and account number as they were when
                // the screen opened.
                selectedBankID = bankingDetails.BankID;
                this.selectedBankName = bankingDetails.BankName;
                routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                routingNumbers.Insert(1, "Other");
                routingNumbers.Insert(2, bankingDetails.RoutingNo);
                
                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, routingNumbers);
                spinnerRoutingNumber.Adapter = adapter;
                spinnerRoutingNumber.SetSelection(2);

                edtAccountNumber.Text = bankingDetails.AccountNumber;
            }
            else if (selectedBankIndex == 1)
            {
                // The bank name is typed into edtBankName; ValidateFields copies it into
                // selectedBankName on save.
                bankNameLayout.Visibility = ViewStates.Visible;
                edtBankName.Text = "";
                
                routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                routingNumbers.Insert(1, "Other");
                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, routingNumbers);
                spinnerRoutingNumber.Adapter = adapter;
                spinnerRoutingNumber.SetSelection(0);
                // A null ID marks a bank not taken from banksList.
                selectedBankID = null;
                
                edtAccountNumber.Text = "";
            }
            
            // Choosing "Select" resets the form like "Other" but keeps the bank-name input hidden;
            // ValidateFields rejects a "Select" text on save.
            if (selectedBankIndex == 0)
            {
                bankNameLayout.Visibility = ViewStates.Gone;
                edtBankName.Text = "";
                
                routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                routingNumbers.Insert(1, "Other");
                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, routingNumbers);
                spinnerRoutingNumber.Adapter = adapter;
                spinnerRoutingNumber.SetSelection(0);
                selectedBankID = null;
                
                edtAccountNumber.Text = "";
            }
        }

        /// <summary>
        /// Position above 1 takes the routing number from the list; 1 ("Other") shows a blank input
        /// whose text ValidateFields reads on save; 0 leaves selectedRoutingNum unchanged, and
        /// since ValidateFields rejects position 0 that value is not saved.
        /// </summary>
        private void RoutingNumberItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            routingNumberLayout.Visibility = ViewStates.Gone;
            if (e.Position > 1)
            {
                selectedRoutingNum = routingNumbers[e.Position];
            }
            else if(e.Position == 1)
            {
                routingNumberLayout.Visibility = ViewStates.Visible;
                edtRoutingNumber.Text = "";
            }
        }

        /// <summary>
        /// Tracks the radio choice; SaveButtonOnClick recomputes the same value from rbChecking
        /// before sending.
        /// </summary>
        private void radioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (rbChecking.Checked)
                selectedAccountType = (int)Business.AppConstants.AppEnums.BankAccountTypes.Checking;
            else
                selectedAccountType = (int)Business.AppConstants.AppEnums.BankAccountTypes.Savings;
        }

        /// <summary>
        /// Checks run in order and the first failure shows a dialog and returns false. It also sets
        /// selectedBankName for "Other" and, for a typed routing number, sets selectedRoutingNum
        /// and clears selectedBankID, so it must run before those fields are read.
        /// </summary>
        private bool ValidateFields()
        {
            if (acTxtBankName.Text.Equals("Select"))
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                    "Please select a Bank");
                return false;
            }
            
            if (acTxtBankName.Text.Equals("Other"))
            {
                selectedBankName = edtBankName.Text.Trim();
                if (string.IsNullOrWhiteSpace(selectedBankName))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                        "Please enter a valid Bank Name");
                    return false;
                }
            }
            else
            {
                var acTxtBankNameText = acTxtBankName.Text;
                // bankNames includes the stored name as well as every listed one, so any of them
                // passes this check.
                if (!bankNames.Contains(acTxtBankNameText))
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                        "You have entered a Bank Name that is not in the list. To add new Bank details, please type 'Other' and pick the 'Other' option from the dropdown.");
                    return false;
                }
            }
            
            if (spinnerRoutingNumber.SelectedItemPosition == 0)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                    "Please select a Routing Number");
                return false;
            }

            if (spinnerRoutingNumber.SelectedItemPosition == 1)
            {
                // Read untrimmed from the input; a typed routing number is not tied to a listed
                // bank, so the bank ID is dropped.
                selectedRoutingNum = edtRoutingNumber.Text;
                selectedBankID = null;

                if (!selectedRoutingNum.IsRoutingNumberValid())
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                        "Please enter a valid Routing Number");
                    return false;
                }
            }

            // Counts characters before trimming, e.g. "123" fails and "1234" passes.
            if (edtAccountNumber.Text.Length < 4)
            {
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.mobile_alert_active_title),
                    "Please enter a valid Account Number");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Shows a one-button message whose OK button closes it and finishes the activity with
        /// Result.Ok; in this class it is called only after a successful update.
        /// </summary>
        private void DisplayAlert(Context context, string title, string message)
        {
            var builder = new Android.App.AlertDialog.Builder(context);

            // An empty title is left off.
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);

            // No listener here; the Click handler attached below does the work.
            builder.SetNeutralButton(Resource.String.mobile_alert_ok_button, (EventHandler<DialogClickEventArgs>) null);

            var dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // No dialog is shown once the activity is finishing.
            if (((Activity) context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            // AlertDialog buttons exist only once the dialog is shown, so the button is fetched
            // afterwards, then stretched across the full width and centred.
            var imageButton = dialog.GetButton((int) DialogButtonType.Neutral);
            var layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            layout.Weight = 1;
            layout.Gravity = GravityFlags.Center;
            imageButton.LayoutParameters = layout;

            // Dismisses, then finishes. Outside touches cannot close the dialog, but Back still
            // can, which skips this handler and leaves the activity open.
            imageButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                    SetResult(Result.Ok);
                    Finish();
                }
            };
        }
    }
}
