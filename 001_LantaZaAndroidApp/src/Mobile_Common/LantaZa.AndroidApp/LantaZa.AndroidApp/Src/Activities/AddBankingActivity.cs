/*
 * Shows a form for adding a bank account and sends it to the bank repository. On create, it loads
 * all banks, then fills an autocomplete of bank names. When a listed bank is picked, it fills a
 * spinner with that bank's routing numbers. Both lists start with the entries "Select" and
 * "Other", and "Other" reveals a free-text field. The selection handlers and ValidateFields write
 * the selectedBankID, selectedBankName and selectedRoutingNum fields, which the save handler reads
 * to build a SaveUserBankDetailDTO. A successful save appends the DTO to the shared
 * Singleton.Instance.UserBankDetails list and finishes with Result.Ok, while Cancel, Back and Up
 * finish with Result.Canceled.
 */
namespace LantaZa.AndroidApp.Src.Activities
{
    using Android.App;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using AndroidX.AppCompat.Widget;
    using Google.Android.Material.TextField;
    using LantaZa.AndroidApp.Src.Utilities;
    using LantaZa.Business.Models;
    using LantaZa.Business.Utilities;
    using LantaZa.Data;
    using LantaZa.Data.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Essentials;

    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AddBankingActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private ImageView imgBankingIcon;
        private TextView txtAddBankingTitle;
        private TextView txtRoutingNumTitle;
        private TextView txtAccountTypyeTitle;
        private TextView txtBankNameTitle;
        private TextInputLayout bankNameLayout, routingNumberLayout, accountNumberLayout;
        private RadioGroup accountTypeRadioGroup;
        private RadioButton rbChecking;
        private RadioButton rbSaving;
        private AutoCompleteTextView acTxtBankName;
        private Spinner spinnerRoutingNumber;
        private EditText edtAccountNumber, edtBankName, edtRoutingNumber;
        private CheckBox cbIsDefault, cbAllowAutoDraft;
        private Button btnCancel, btnSave;
        /// <summary>
        /// Bank rows returned by the repository, one per bank and routing number pair; it stays
        /// null until GetAllBanksDetails succeeds.
        /// </summary>
        private IList<BankDTO> banksList;
        /// <summary>
        /// Only routingNumbers is initialised here, and bankNames is built in SetAddBankingLayout;
        /// in both lists index 0 is "Select" and index 1 is "Other".
        /// </summary>
        private List<string> bankNames, routingNumbers = new List<string>();
        /// <summary>
        /// Distinct bank IDs in first-seen order; a bank name's position in bankNames minus 2 is
        /// used as the index into this list.
        /// </summary>
        private List<int> bankIDs;
        /// <summary>
        /// 1 means checking and 2 means saving, matching the radio mapping used on save.
        /// </summary>
        private int selectedAccountType;
        /// <summary>
        /// Null when the bank is "Other" or the routing number is typed in by hand.
        /// </summary>
        private int? selectedBankID;
        private string selectedRoutingNum, selectedBankName = "";
        private bool isPrimaryBankAccount;
        /// <summary>
        /// True when the user had no bank accounts when the screen opened; it locks the default
        /// checkbox and decides which list entry gets the new ID after saving.
        /// </summary>
        private bool isFirstBank;
        private const string Tag = "***LantaZa.AddBankingActivity***";
        /// <summary>
        /// Resolved from the IoC container on each access rather than stored.
        /// </summary>
        private IBankRepository BankRepository => IocRegistration.Instance.GetInstance<IBankRepository>();
        /// <summary>
        /// Reassigned by each async operation, so only the most recent progress dialog is
        /// dismissed.
        /// </summary>
        private AlertDialog progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.layout_add_banking_user_details);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgBankingIcon = FindViewById<ImageView>(Resource.Id.imgBankingIcon);
            txtAddBankingTitle = FindViewById<TextView>(Resource.Id.txtAddBankingTitle);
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
            // Auto-draft starts unchecked, so it is false in the DTO unless the user opts in while
            // the box is visible.
            cbAllowAutoDraft.Checked = false;
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            bankNameLayout = FindViewById<TextInputLayout>(Resource.Id.bankNameLayout);
            routingNumberLayout = FindViewById<TextInputLayout>(Resource.Id.routingNumberLayout);
            accountNumberLayout = FindViewById<TextInputLayout>(Resource.Id.accountNumberLayout);

            this.accountTypeRadioGroup.CheckedChange += this.radioGroup_CheckedChange;

            // Colours are applied only when a customisation element is configured, meaning an ID
            // above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            this.cbIsDefault.CheckedChange += isDefaultCheckedChanged;
            // Captured before the bank load starts because SetAddBankingLayout and AddBankDetails
            // both read it later.
            isFirstBank = Singleton.Instance.UserBankDetails.Count == 0;
            // Async void, so OnCreate returns before the banks arrive and the layout is finished
            // later on the UI thread.
            this.GetAllBanksDetails();
            btnSave.Click += SaveButtonOnClick;
            btnCancel.Click += CancelButtonOnClick;
        }

        /// <summary>
        /// The auto-draft box is shown only when this account is the default, opt-in is allowed and
        /// no recurring schedule exists (ID of zero or less). Unchecking default both hides and
        /// unchecks it, so a hidden box cannot carry true into the saved DTO.
        /// </summary>
        private void isDefaultCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (cbIsDefault.Checked && Singleton.Instance.IsAllowOptInTPAInitiatedPBAutoDraft)
            {
                if (Singleton.Instance.PBRecurringPaymentScheduleID > 0)
                {
                    cbAllowAutoDraft.Visibility = ViewStates.Gone;
                }
                else
                {
                    cbAllowAutoDraft.Visibility = ViewStates.Visible;

                }
            }
            else
            {
                cbAllowAutoDraft.Visibility = ViewStates.Gone;
                cbAllowAutoDraft.Checked = false;
            }

        }
        /// <summary>
        /// The same iconColor string is parsed once per view and tints the icon, titles, radio
        /// buttons, checkboxes, buttons and hint text.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgBankingIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtAddBankingTitle.SetTextColor(Color.ParseColor(iconColor));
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
        /// Cancel, Back and the Up button all end the screen the same way, returning
        /// Result.Canceled to the caller.
        /// </summary>
        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            this.SetResult(Result.Canceled);
            this.Finish();
        }

        /// <summary>
        /// The base method is not called, because this override finishes the activity itself.
        /// </summary>
        public override void OnBackPressed()
        {
            this.SetResult(Result.Canceled);
            this.Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Respond to the action bar's Up/Home button
                case Android.Resource.Id.Home:
                    // Close the activity
                    this.SetResult(Result.Canceled);
                    this.Finish();
                    return true;
                default:
                    // If we got here, the user's action was not
                    // recognized. Invoke the superclass to handle it.
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Any state other than Checking maps to 2; SaveButtonOnClick recomputes the value, so a
        /// missed event cannot change what is saved.
        /// </summary>
        private void radioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (rbChecking.Checked)
            {
                selectedAccountType = 1;
            }
            else
            {
                selectedAccountType = 2;
            }
        }

        /// <summary>
        /// Does nothing, and shows no dialog, when no network is available, which leaves the lists
        /// unbuilt. A null result shows a warning and skips the layout. Any exception is logged and
        /// reported in a dialog instead of escaping the async void method.
        /// </summary>
        private async void GetAllBanksDetails()
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var result = await this.BankRepository.GetBanksAsync();
                    if (result == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "No details for the selected benefit");
                        return;
                    }

                    // The dialog is dismissed before the layout is built, so the adapter setup
                    // runs with the form visible.
                    AndroidUtils.DismissDialog(progressDialog);

                    this.banksList = result;
                    this.SetAddBankingLayout();
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, 30);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Example: the rows (7,"A","r1"), (7,"A","r2") and (9,"B","r3") give bankIDs [7,9] and
        /// bankNames ["Select","Other","A","B"]. Picking "B", at index 3, then maps to bankIDs[1],
        /// which is 9.
        /// </summary>
        private void SetAddBankingLayout()
        {
            bankIDs = this.banksList.Select(x => x.BankID).Distinct().ToList();
            bankNames = banksList.Select(b => b.BankName).Distinct().ToList();
            bankNames.Insert(0, "Select");
            bankNames.Insert(1, "Other");
            ArrayAdapter<string> bankSelectionAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, bankNames);
            acTxtBankName.Adapter = bankSelectionAdapter;

            // Tapping the field opens the full dropdown without the user typing a prefix.
            acTxtBankName.Click += (object sender, EventArgs EventArgs) =>
            {
                acTxtBankName.ShowDropDown();
            };
            acTxtBankName.ItemClick += this.BankItemSelected;
            spinnerRoutingNumber.ItemSelected += this.RoutingNumSpinnerItemSelected;

            // A first account must be the default, so the box is checked and disabled. The
            // auto-draft visibility rule from isDefaultCheckedChanged is applied here as well.
            if (this.isFirstBank) // no Banking details for the user
            {
                cbIsDefault.Checked = true;
                cbIsDefault.Enabled = false;
                if (Singleton.Instance.IsAllowOptInTPAInitiatedPBAutoDraft)
                {
                    if (Singleton.Instance.PBRecurringPaymentScheduleID > 0)
                    {
                        cbAllowAutoDraft.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cbAllowAutoDraft.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    cbAllowAutoDraft.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // Later accounts start as non-default.
                this.cbIsDefault.Checked = false;
            }
        }

        /// <summary>
        /// Each pick first clears the routing list back to its two placeholder entries and hides
        /// the custom bank name field. The chosen name is then located by its text in bankNames.
        /// Index 0 ("Select") and -1 (not found) match neither branch below.
        /// </summary>
        private void BankItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            this.routingNumbers.Clear();
            this.bankNameLayout.Visibility = ViewStates.Gone;
            routingNumbers.Insert(0, "Select");
            this.routingNumbers.Insert(1, "Other");
            spinnerRoutingNumber.SetSelection(0);

            string selectedBank = this.acTxtBankName.Text;
            int indexOfSelectedBankName = this.bankNames.IndexOf(selectedBank);

            // An index above 1 is a real bank name from the repository list.
            if (indexOfSelectedBankName > 1)
            {

                //Get BankID by index -2 from bankIDs
                selectedBankID = this.bankIDs[indexOfSelectedBankName - 2];
                selectedBankName = this.bankNames[indexOfSelectedBankName];

                this.routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                this.routingNumbers.Insert(1, "Other");
                // Every routing number of the chosen bank follows the placeholders, so with bank 7
                // above the spinner holds ["Select","Other","r1","r2"].
                this.routingNumbers.AddRange(this.banksList.Where(x => x.BankID == selectedBankID).Select(x => x.RoutingNo).ToList());
                // A fresh adapter is attached so the spinner shows the rebuilt list, and the
                // selection is reset to "Select".
                ArrayAdapter<string> adapterRoutingNum = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, this.routingNumbers);
                this.spinnerRoutingNumber.Adapter = adapterRoutingNum;
                spinnerRoutingNumber.SetSelection(0);

            }
            else if (indexOfSelectedBankName == 1) //other
            {
                this.bankNameLayout.Visibility = ViewStates.Visible;
                this.edtBankName.Text = "";

                this.routingNumbers.Clear();
                routingNumbers.Insert(0, "Select");
                this.routingNumbers.Insert(1, "Other");
                ArrayAdapter<string> adapterRoutingNum = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, this.routingNumbers);
                this.spinnerRoutingNumber.Adapter = adapterRoutingNum;
                spinnerRoutingNumber.SetSelection(0);

                selectedBankID = null;
            }
        }

        /// <summary>
        /// The custom routing field is hidden on every selection and shown again only for position
        /// 1. A position above 1 stores the chosen number. Positions 0 and 1 leave
        /// selectedRoutingNum unchanged; ValidateFields rejects position 0 and overwrites the value
        /// for position 1.
        /// </summary>
        private void RoutingNumSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            this.routingNumberLayout.Visibility = ViewStates.Gone;
            if (e.Position > 1)
            {
                selectedRoutingNum = this.routingNumbers[e.Position];
            }
            else if (e.Position == 1)
            {
                this.routingNumberLayout.Visibility = ViewStates.Visible;
                this.edtRoutingNumber.Text = "";
            }
        }

        /// <summary>
        /// ValidateFields must run before the DTO is built, because it writes selectedBankName for
        /// "Other" and writes selectedRoutingNum and selectedBankID for a typed routing number.
        /// </summary>
        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            var isValid = this.ValidateFields();
            if (isValid)
            {
                SaveUserBankDetailDTO bankDetailsToSave = new SaveUserBankDetailDTO();
                // 0 marks a new record; the ID assigned by the server is filled in after
                // AddBankDetails succeeds.
                bankDetailsToSave.UserBankID = 0;
                bankDetailsToSave.UserID = Singleton.Instance.LoginDetails.UserID;
                bankDetailsToSave.ParticipantID = Singleton.Instance.LoginDetails.ParticipantID;
                bankDetailsToSave.FullName = Singleton.Instance.LoginDetails.FullName;
                bankDetailsToSave.BankID = this.selectedBankID;
                bankDetailsToSave.BankName = this.selectedBankName;
                bankDetailsToSave.RoutingNo = this.selectedRoutingNum;
                var accountNum = this.edtAccountNumber.Text.Trim();
                bankDetailsToSave.AccountNumber = accountNum;
                // ValidateFields requires at least four characters, so this takes the trailing
                // four; "123456789" gives "6789".
                bankDetailsToSave.LastFour = accountNum.Substring(accountNum.Length - 4);
                selectedAccountType = rbChecking.Checked ? 1 : 2;
                bankDetailsToSave.BankAccountTypeID = selectedAccountType;
                bankDetailsToSave.IsDefault = cbIsDefault.Checked;
                bankDetailsToSave.IsOptInTPAInitiatedPBAutoDraft = cbAllowAutoDraft.Checked;
                // Async void, so the click handler returns at once while the save continues.
                this.AddBankDetails(bankDetailsToSave);

            }
        }
        /// <summary>
        /// The repository returns the new record's ID, and any value above zero counts as success.
        /// Without a network nothing happens and no message is shown.
        /// </summary>
        private async void AddBankDetails(SaveUserBankDetailDTO bankDetailsToSave)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Saving your bank details..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    var result = await this.BankRepository.AddBankDetailsAsync(bankDetailsToSave);
                    if (result > 0)
                    {
                        // The form is cleared before the success alert, whose button closes the
                        // screen.
                        ClearSelections();

                        // The DTO object itself is appended to the shared list that other screens
                        // read.
                        Singleton.Instance.UserBankDetails.Add(bankDetailsToSave); // adding to global list for isdefault issue

                        // With existing accounts, a new default clears IsDefault on the entry at
                        // index 0, and the new ID goes to the last entry, the one just appended.
                        if (!this.isFirstBank)
                        {

                            if (bankDetailsToSave.IsDefault)
                            {
                                Singleton.Instance.UserBankDetails[0].IsDefault = false; // resetting isdefault for the zero index banking-detail
                            }

                            Singleton.Instance.UserBankDetails[Singleton.Instance.UserBankDetails.Count - 1].UserBankID = result;
                        }
                        else
                        {
                            // For a first account the list was empty before the append, so the new
                            // entry is at index 0.
                            Singleton.Instance.UserBankDetails[0].UserBankID = result;
                        }

                        // A persistent flag is set through Xamarin.Essentials Preferences to
                        // record that banking details changed.
                        Preferences.Set("HasBankingDetailsChangedKeyValue", true);
                        AndroidUtils.DismissDialog(progressDialog);
                        // DisplayAlert is used instead of AndroidUtils.DisplayDialog because its
                        // button also finishes the screen with Result.Ok.
                        this.DisplayAlert(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), this.Resources.GetString(Resource.String.mobile_app_add_bank_acc_toast_txt));

                        return;
                    }
                    // A result of zero or less keeps the form filled and reports that nothing was
                    // saved.
                    AndroidUtils.DismissDialog(progressDialog);
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Bank Details not saved!");

                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, 30);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "There is something wrong with your application, please contact your administrator.");
            }
        }
        /// <summary>
        /// Checks the bank, then the routing number, then the account number. The first failure
        /// shows a dialog and returns false. It also writes selection fields that SaveButtonOnClick
        /// reads.
        /// </summary>
        private bool ValidateFields()
        {
            // Blank text, or the placeholder "Select", counts as no bank chosen.
            if (acTxtBankName.Text.Equals("Select") || string.IsNullOrEmpty(acTxtBankName.Text.Trim()))
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Please select a Bank");
                return false;
            }
            else if (acTxtBankName.Text.Equals("Other"))
            {
                // For "Other", the typed and trimmed name replaces the selected name.
                this.selectedBankName = edtBankName.Text.Trim();
                if (string.IsNullOrWhiteSpace(selectedBankName))
                {
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Please enter a valid Bank Name");
                    return false;
                }
            }

            // Position 0 is "Select"; a position of -1 (nothing selected) is also rejected by this
            // check.
            if (spinnerRoutingNumber.SelectedItemPosition <= 0)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Please select a Routing Number");
                return false;
            }
            else if (spinnerRoutingNumber.SelectedItemPosition == 1)
            {
                // A typed routing number drops any bank ID, because it is not tied to a listed
                // bank.
                this.selectedRoutingNum = edtRoutingNumber.Text;
                this.selectedBankID = null;
                if (!AppUtils.IsRoutingNumberValid(selectedRoutingNum))
                {
                    AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Please enter a valid Routing Number");
                    return false;
                }
            }

            // At least four characters are required so the LastFour substring in SaveButtonOnClick
            // has enough input.
            if (edtAccountNumber.Text.Length < 4)
            {
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.pda_enrolledsummit_mbl_warninghdr_txt), "Please enter a valid Account Number");
                return false;
            }


            return true;
        }

        /// <summary>
        /// Resets the inputs after a successful save, before the success dialog closes the
        /// activity.
        /// </summary>
        private void ClearSelections()
        {
            //reset values
            edtBankName.Text = "";
            acTxtBankName.Text = "";
            edtRoutingNumber.Text = "";
            spinnerRoutingNumber.SetSelection(0);
            edtAccountNumber.Text = "";
            rbChecking.Selected = true;
            cbIsDefault.Checked = false;
            cbAllowAutoDraft.Checked = false;
        }

        /// <summary>
        /// Builds a one-button alert whose button both dismisses the dialog and ends the activity
        /// with Result.Ok; an empty title is left out.
        /// </summary>
        private void DisplayAlert(Context context, string title, string message)
        {
            var builder = new AlertDialog.Builder(context);
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);
            builder.SetNeutralButton(Resource.String.mobile_app_finish_enrollment_positive_button_text, (IDialogInterfaceOnClickListener)null);
            var dialog = builder.Create();
            // Only outside touches are blocked from dismissing the dialog.
            dialog.SetCanceledOnTouchOutside(false);
            // Showing a dialog on a finishing activity can throw, so the alert is skipped in that
            // case.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();
            var btn = dialog.GetButton((int)DialogButtonType.Neutral);
            // Stretches the neutral button across the dialog width and centres it.
            LinearLayout.LayoutParams neutralBtnLp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            neutralBtnLp.Weight = 1;
            neutralBtnLp.Gravity = GravityFlags.Center;
            btn.LayoutParameters = neutralBtnLp;
            // The IsShowing check means only the first tap dismisses the dialog, sets Result.Ok
            // and finishes the activity.
            btn.Click += (object sender, System.EventArgs args) => { if (dialog.IsShowing) { dialog.Dismiss(); this.SetResult(Result.Ok); this.Finish(); } };
        }


    }
}
