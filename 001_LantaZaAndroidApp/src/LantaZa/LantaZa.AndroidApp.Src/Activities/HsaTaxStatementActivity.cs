/*
 * Lets a user pick an HSA statement or tax form type, then a year (and a month for monthly
 * statements), and download that document as a PDF. OnCreate reads the available statement types,
 * plan effective date and participant plan ID from the launching Intent, and shows one radio
 * button per available type. Choosing a radio button fetches that type's years into its own year
 * spinner. Choosing a monthly year fetches the months. Spinner handlers store the choices in
 * selectedYear and selectedMonth. The Get Statement button reads those fields plus
 * checkedRadioBtnId, so they must be set before it is tapped.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static LantaZa.Business.AppConstants.AppEnums;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTask launch mode keeps one instance of this screen in its task, and portrait
    /// orientation is fixed for it.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]

    public class HsaTaxStatementActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Parsed once in OnCreate from an ISO round-trip string and passed to both the years
        /// lookup and the months lookup.
        /// </summary>
        private DateTime planEffectiveDate;
        /// <summary>
        /// Read from the Intent, with this field's default of 0 used when the extra is absent. Sent
        /// with every years and document request.
        /// </summary>
        private long participantPlanID;
        private ImageView imgTaxStatementIcon;
        private TextView txtTaxStatementTitle;
        private TextView txtTaxFormsTitle;
        private TextView txtMonthlyYearSelectorTitle;
        private TextView txtMonthlyMonthSelectorTitle;
        private TextView txtAnnualYearSelectorTitle;
        private TextView txt1099YearSelectorTitle;
        private TextView txt5498YearSelectorTitle;
        private TextView txt8889YearSelectorTitle;
        private RadioGroup rdgpStatementSelector;
        private RadioButton rbMonthly;
        private RadioButton rbAnnual;
        private RadioButton rb5498;
        private RadioButton rb1099;
        private RadioButton rb8889;

        private Android.Widget.Button btnGetStatement;
        private Spinner spinnerYearMonthly;
        private Spinner spinnerMonth;
        private Spinner spinnerYearAnnual;
        private Spinner spinnerYear1099;
        private Spinner spinnerYear5498;
        private Spinner spinnerYear8889;

        /// <summary>
        /// Availability flags, one per statement type. They are computed from the Intent's
        /// statement list and only decide which radio buttons are shown.
        /// </summary>
        private bool hasAnnual;
        private bool hasMonthly;
        private bool has1099;
        private bool has5498;
        private bool has8889;

        private LinearLayout lytSelectorForMonthly;
        private LinearLayout lytSelectorForAnnual;
        private LinearLayout lytSelectorFor1099;
        private LinearLayout lytSelector5498;
        private LinearLayout lytSelector8889;

        /// <summary>
        /// Log tag used by every Log.Error call in this activity.
        /// </summary>
        private const string Tag = "***LantaZa.HsaTaxStatementActivity***";

        /// <summary>
        /// Shared by the years fetch and the months fetch. Each fetch replaces it with a new
        /// progress bar before showing it.
        /// </summary>
        private Android.App.AlertDialog progressDialog;
        /// <summary>
        /// Kept apart from progressDialog so a document download has its own loader.
        /// </summary>
        private Android.App.AlertDialog downloadProgressDialogue;
        
        /// <summary>
        /// Holds an AppHSAStatementType value cast to int. It is set by the radio handler and picks
        /// which year spinner SetYearSpinnerData fills.
        /// </summary>
        private int selectedStatementId;
        /// <summary>
        /// Year of the current selection. It stays 0 when nothing valid is chosen, and
        /// GetStatements refuses to download while it is 0.
        /// </summary>
        private int selectedYear;
        /// <summary>
        /// Holds the Value of the chosen month item, not its position in the spinner. A value of 0
        /// means no usable month.
        /// </summary>
        private long selectedMonth;
        /// <summary>
        /// Repository result, re-sorted newest first. It is overwritten on each radio change, and
        /// the adapter built from it is attached to one spinner.
        /// </summary>
        private IList<string> yearsList;
        /// <summary>
        /// Text/Value pairs for the months. MonthSpinner_ItemSelected maps the spinner's display
        /// text back to a Value through this list.
        /// </summary>
        private IList<SelectListItemDTO> monthsList;
        /// <summary>
        /// Copy of the radio group's checked id. GetStatements uses it instead of reading the group
        /// again, so it reflects the last CheckedChange event.
        /// </summary>
        private int checkedRadioBtnId;
        /// <summary>
        /// Deserialized from the Intent. Only the Value of each item is checked, against the
        /// AppHSAStatementType members.
        /// </summary>
        private List<SelectListItemDTO> availableStatementsList;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();
        /// <summary>
        /// Finds views and wires handlers first, then reads the Intent inside try. The
        /// CheckedChange handler is attached only after the availability flags exist, and the
        /// button visibility is then applied. If any step in the try throws, the rest of it is
        /// skipped and a generic error dialog is shown. For example, a missing statements extra or
        /// a bad date string stops setup there.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_hsa_tax_statement);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.tlbTaxStatement);
            base.SetSupportActionBar(toolbar);

            // SupportActionBar can be null if the toolbar did not register. In that case the
            // home/up arrow is simply not enabled.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // All flags start false, so any type not found in the Intent list stays hidden.
            hasAnnual = hasMonthly = has1099 = has5498 = has8889 = false;

            imgTaxStatementIcon = FindViewById<ImageView>(Resource.Id.imgHsaStatementIcon);
            txtTaxStatementTitle = FindViewById<TextView>(Resource.Id.txtAccountStatementTitle);
            txtTaxFormsTitle = FindViewById<TextView>(Resource.Id.txtTaxForms);
            txtMonthlyYearSelectorTitle = FindViewById<TextView>(Resource.Id.txtMonthlyYearSelectorTitle);
            txtMonthlyMonthSelectorTitle = FindViewById<TextView>(Resource.Id.txtMonthlyMonthSelectorTitle);
            txtAnnualYearSelectorTitle = FindViewById<TextView>(Resource.Id.txtAnnualYearSelectorTitle);
            txt1099YearSelectorTitle = FindViewById<TextView>(Resource.Id.txt1099YearSelectorTitle);
            txt5498YearSelectorTitle = FindViewById<TextView>(Resource.Id.txt5498YearSelectorTitle);
            txt8889YearSelectorTitle = FindViewById<TextView>(Resource.Id.txt8889YearSelectorTitle);

            rdgpStatementSelector = FindViewById<RadioGroup>(Resource.Id.rdgStatementSelector);
            rbMonthly = FindViewById<RadioButton>(Resource.Id.rbMonthlyStatement);
            rbAnnual = FindViewById<RadioButton>(Resource.Id.rbAnnualStatement);
            rb5498 = FindViewById<RadioButton>(Resource.Id.rb5498);
            rb1099 = FindViewById<RadioButton>(Resource.Id.rb1099);
            rb8889 = FindViewById<RadioButton>(Resource.Id.rb8889);

            lytSelectorForMonthly = FindViewById<LinearLayout>(Resource.Id.lytMonthlyStatementSelector);
            lytSelectorForAnnual = FindViewById<LinearLayout>(Resource.Id.lytAnnualStatementSelector);
            lytSelectorFor1099 = FindViewById<LinearLayout>(Resource.Id.lyt1099StatementSelector);
            lytSelector5498 = FindViewById<LinearLayout>(Resource.Id.lyt5498StatementSelector);
            lytSelector8889 = FindViewById<LinearLayout>(Resource.Id.lyt8889StatementSelector);

            spinnerYearMonthly = FindViewById<Spinner>(Resource.Id.spnYearMonthly);
            spinnerMonth = FindViewById<Spinner>(Resource.Id.spnMonth);
            spinnerYearAnnual = FindViewById<Spinner>(Resource.Id.spnYearAnnual);
            spinnerYear1099 = FindViewById<Spinner>(Resource.Id.spnYear1099);
            spinnerYear5498 = FindViewById<Spinner>(Resource.Id.spnYear5498);
            spinnerYear8889 = FindViewById<Spinner>(Resource.Id.spnYear8889);

            btnGetStatement = FindViewById<Button>(Resource.Id.btnGetHsaStatement);

            //Spinners
            spinnerYearMonthly.ItemSelected += YearSpinner_ItemSelected;
            spinnerYearAnnual.ItemSelected += YearSpinner_ItemSelected;
            spinnerYear1099.ItemSelected += YearSpinner_ItemSelected;
            spinnerYear5498.ItemSelected += YearSpinner_ItemSelected;
            spinnerYear8889.ItemSelected += YearSpinner_ItemSelected;
            spinnerMonth.ItemSelected += MonthSpinner_ItemSelected;
            // Starts empty so the list is never null before the first years fetch replaces it.
            yearsList = new List<string>();

            btnGetStatement.Click += BtnGetStatement_Click;

            //Retrieve data from intent
            try
            {
                var intent = Intent;

                // Deserialization happens inside the try. A missing or malformed extra throws
                // there, or makes the Where calls below throw, and that ends in the error dialog.
                availableStatementsList = JsonConvert.DeserializeObject<List<SelectListItemDTO>>(this.Intent.GetStringExtra("AvailableHSAStatementsKey"));

                var strPlaneEffectiveDate = intent.GetStringExtra("HsaPlanEffectiveDateKey");
                // The "O" round-trip format needs the full ISO 8601 shape, such as
                // 2020-01-01T00:00:00.0000000. Any other shape throws FormatException.
                planEffectiveDate = DateTime.ParseExact(strPlaneEffectiveDate, "O", System.Globalization.CultureInfo.InvariantCulture);

                // Passing the field itself as the default leaves it at 0 when the key is missing.
                participantPlanID = intent.GetLongExtra("HsaParticipantPlanIDKey", participantPlanID);

                // A type counts as available when at least one list item's Value equals its enum
                // number. Duplicate items change nothing.
                hasAnnual = availableStatementsList.Where(x => x.Value == (int)AppHSAStatementType.Annual).Any();
                hasMonthly = availableStatementsList.Where(x => x.Value == (int)AppHSAStatementType.Monthly).Any();
                has5498 = availableStatementsList.Where(x => x.Value == (int)AppHSAStatementType.Form5498).Any();
                has1099 = availableStatementsList.Where(x => x.Value == (int)AppHSAStatementType.Form1099).Any();
                has8889 = availableStatementsList.Where(x => x.Value == (int)AppHSAStatementType.Form8889).Any();

                // Custom colors apply only when a customizable element id is set. An invalid
                // IconColor string makes Color.ParseColor throw, which is caught below.
                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
                }

                rdgpStatementSelector.CheckedChange += radioGroup_CheckedChange;

                // Must run after the flags above are set, because it reads them to show or hide
                // each radio button.
                SetHsaAccountStatementLayout();

            }
            catch (Exception ex)
            {
                // Logs and records the failure under the HsaTaxStatement page id before telling
                // the user.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.HsaTaxStatement);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Parses the same color string for every view, tinting the icon, all titles, every radio
        /// button and the button background with one color.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {            
            imgTaxStatementIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtTaxStatementTitle.SetTextColor(Color.ParseColor(iconColor));
            txtTaxFormsTitle.SetTextColor(Color.ParseColor(iconColor));
            txtMonthlyYearSelectorTitle.SetTextColor(Color.ParseColor(iconColor));
            txtMonthlyMonthSelectorTitle.SetTextColor(Color.ParseColor(iconColor));
            txtAnnualYearSelectorTitle.SetTextColor(Color.ParseColor(iconColor));
            txt1099YearSelectorTitle.SetTextColor(Color.ParseColor(iconColor));
            txt5498YearSelectorTitle.SetTextColor(Color.ParseColor(iconColor));
            txt8889YearSelectorTitle.SetTextColor(Color.ParseColor(iconColor));

            rbMonthly.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rbAnnual.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rb1099.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rb5498.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rb8889.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

            btnGetStatement.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Resets selectedYear first, so a non-numeric or non-positive entry leaves it at 0. For
        /// the monthly spinner, a valid year such as "2023" starts the months fetch and then stores
        /// 2023. GetAvailableMonths returns at its first await, so selectedYear is set before the
        /// months arrive.
        /// </summary>
        private void YearSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            selectedYear = 0;
            string strSelectedItem = spinner.SelectedItem.ToString();

            if (spinner.Id == Resource.Id.spnYearMonthly)
            {
                // Parsed as long because GetAvailableMonths takes a long. A failed parse yields 0
                // and skips the fetch.
                long.TryParse(strSelectedItem, out long yearValue);
                if (yearValue > 0)
                {
                    // Clears the previous year's months before the new fetch replaces the list.
                    monthsList = new List<SelectListItemDTO>();
                    GetAvailableMonths(planEffectiveDate, yearValue);
                    selectedYear = (int)yearValue;
                }
            }
            else
            {
                // For the non-monthly spinners, a failed parse sets selectedYear to 0, which
                // blocks the download later.
                int.TryParse(strSelectedItem, out selectedYear);
            }

        }
        /// <summary>
        /// Turns the displayed month text into its Value through monthsList. If no item's Text
        /// matches, FirstOrDefault gives 0. A negative Value is also stored as 0. When monthsList
        /// is empty, selectedMonth keeps its old value.
        /// </summary>
        private void MonthSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string strSelectedItem = spinnerMonth.SelectedItem.ToString();

            if (monthsList != null && monthsList.Any())
            {
                var monthValue = monthsList.Where(x => x.Text.Equals(strSelectedItem)).Select(x => x.Value).FirstOrDefault();
                selectedMonth = monthValue > 0 ? monthValue : 0;
            }

        }
        /// <summary>
        /// CheckedRadioButtonId is -1 when the group has no selection, so such events are ignored.
        /// Each case records the statement type, fetches that type's years, and shows only the
        /// matching selector layout.
        /// </summary>
        private void radioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            checkedRadioBtnId = rdgpStatementSelector.CheckedRadioButtonId;

            if (checkedRadioBtnId != 0 && checkedRadioBtnId != -1)
            {
                switch (checkedRadioBtnId)
                {
                    case Resource.Id.rbMonthlyStatement:

                        //make Year & Month Selector Visible
                        selectedStatementId = (int)AppHSAStatementType.Monthly;
                        // Starts an async years fetch and returns at its first await. The layout
                        // changes below therefore happen before the spinner has data.
                        GetAvailableYears(participantPlanID, planEffectiveDate, selectedStatementId, Singleton.Instance.TpaID);
                        lytSelectorForMonthly.Visibility = ViewStates.Visible;
                        lytSelectorForAnnual.Visibility = ViewStates.Gone;
                        lytSelectorFor1099.Visibility = ViewStates.Gone;
                        lytSelector5498.Visibility = ViewStates.Gone;
                        lytSelector8889.Visibility = ViewStates.Gone;
                        break;

                    case Resource.Id.rbAnnualStatement:
                        //Year selector visible
                        selectedStatementId = (int)AppHSAStatementType.Annual;
                        GetAvailableYears(participantPlanID, planEffectiveDate, selectedStatementId, Singleton.Instance.TpaID);
                        lytSelectorForMonthly.Visibility = ViewStates.Gone;
                        lytSelectorForAnnual.Visibility = ViewStates.Visible;
                        lytSelectorFor1099.Visibility = ViewStates.Gone;
                        lytSelector5498.Visibility = ViewStates.Gone;
                        lytSelector8889.Visibility = ViewStates.Gone;
                        break;

                    case Resource.Id.rb1099:
                        //Year selector visible
                        selectedStatementId = (int)AppHSAStatementType.Form1099;
                        GetAvailableYears(participantPlanID, planEffectiveDate, selectedStatementId, Singleton.Instance.TpaID);
                        lytSelectorForMonthly.Visibility = ViewStates.Gone;
                        lytSelectorForAnnual.Visibility = ViewStates.Gone;
                        lytSelectorFor1099.Visibility = ViewStates.Visible;
                        lytSelector5498.Visibility = ViewStates.Gone;
                        lytSelector8889.Visibility = ViewStates.Gone;
                        break;

                    case Resource.Id.rb5498:
                        //Year selector visible
                        selectedStatementId = (int)AppHSAStatementType.Form5498;
                        GetAvailableYears(participantPlanID, planEffectiveDate, selectedStatementId, Singleton.Instance.TpaID);
                        lytSelectorForMonthly.Visibility = ViewStates.Gone;
                        lytSelectorForAnnual.Visibility = ViewStates.Gone;
                        lytSelectorFor1099.Visibility = ViewStates.Gone;
                        lytSelector5498.Visibility = ViewStates.Visible;
                        lytSelector8889.Visibility = ViewStates.Gone;
                        break;

                    case Resource.Id.rb8889:
                        //Year selector visible
                        selectedStatementId = (int)AppHSAStatementType.Form8889;
                        GetAvailableYears(participantPlanID, planEffectiveDate, selectedStatementId, Singleton.Instance.TpaID);
                        lytSelectorForMonthly.Visibility = ViewStates.Gone;
                        lytSelectorForAnnual.Visibility = ViewStates.Gone;
                        lytSelectorFor1099.Visibility = ViewStates.Gone;
                        lytSelector5498.Visibility = ViewStates.Gone;
                        lytSelector8889.Visibility = ViewStates.Visible;
                        break;
                }
            }

        }

        /// <summary>
        /// Does nothing when the network is unavailable. Otherwise it shows the loader and awaits
        /// the years. It then either fills the right spinner or resets selectedYear to 0 and shows
        /// a no-details dialog. Being async void, its exceptions are handled only by the catch
        /// here.
        /// </summary>
        private async void GetAvailableYears(long participantPlanID, DateTime planEffectiveDate, int selectedStatementId, long tpaID)
        {
            //SetProgressBar
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Available Years..");

            //show loader
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    yearsList = await AccountRepository.GetStatementAvailableYearsAsync(participantPlanID, planEffectiveDate, selectedStatementId, tpaID);
                    if (yearsList != null && yearsList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        // Sorts the year strings in descending order so index 0 is the latest. For
                        // example, ["2021","2023","2022"] becomes 2023, 2022, 2021. String order
                        // matches number order only while all years have the same digit count.
                        yearsList = yearsList.OrderByDescending(x => x).ToList();
                        SetYearSpinnerData(selectedStatementId);
                    }
                    else
                    {
                        // An empty result clears any earlier year, so a download for this type is
                        // refused until years exist.
                        selectedYear = 0;

                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No details available.");
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.HsaTaxStatement);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }
        /// <summary>
        /// Same flow as GetAvailableYears, but keyed only by the plan effective date and year, not
        /// by plan ID or statement type. A non-empty result fills the month spinner. An empty one
        /// resets selectedMonth to 0.
        /// </summary>
        private async void GetAvailableMonths(DateTime planEffectiveDate, long year)
        {
            //SetProgressBar
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Available Months..");

            //show loader
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    // Replaces the empty list created by YearSpinner_ItemSelected.
                    // MonthSpinner_ItemSelected then searches this list.
                    monthsList = await AccountRepository.GetStatementAvailableMonthsAsync(planEffectiveDate, year);

                    if (monthsList != null && monthsList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);                        
                        SetMonthSpinnerData();
                    }
                    else
                    {
                        selectedMonth = 0;

                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No details available.");
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.HsaTaxStatement);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Copies each item's Text and reverses it for display. Items returned as A, B, C appear as
        /// C, B, A, and index 0 is selected.
        /// </summary>
        private void SetMonthSpinnerData()
        {
            List<string> monthsStringList = new List<string>();            
            foreach (var item in monthsList)
            {
                monthsStringList.Add(item.Text);
            }
            // Only the display strings are reversed. monthsList keeps repository order, which is
            // fine because the lookup matches on text, not position.
            monthsStringList.Reverse();

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, monthsStringList);
            spinnerMonth.Adapter = adapter;
            spinnerMonth.SetSelection(0);
        }
        /// <summary>
        /// Builds one adapter over yearsList and attaches it only to the spinner for the given
        /// type. Selecting index 0 picks the newest year. A type id outside the five cases leaves
        /// all spinners unchanged.
        /// </summary>
        private void SetYearSpinnerData(int selectedStatementId)
        {
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, yearsList);

            switch (selectedStatementId)
            {
                case (int)AppHSAStatementType.Monthly:
                    spinnerYearMonthly.Adapter = adapter;
                    spinnerYearMonthly.SetSelection(0);

                    break;

                case (int)AppHSAStatementType.Annual:
                    spinnerYearAnnual.Adapter = adapter;
                    spinnerYearAnnual.SetSelection(0);
                    break;

                case (int)AppHSAStatementType.Form5498:
                    spinnerYear5498.Adapter = adapter;
                    spinnerYear5498.SetSelection(0);
                    break;

                case (int)AppHSAStatementType.Form1099:
                    spinnerYear1099.Adapter = adapter;
                    spinnerYear1099.SetSelection(0);
                    break;

                case (int)AppHSAStatementType.Form8889:
                    spinnerYear8889.Adapter = adapter;
                    spinnerYear8889.SetSelection(0);
                    break;
            }
        }

        /// <summary>
        /// This method Sets UI Layout for account statements
        /// </summary>
        private void SetHsaAccountStatementLayout()
        {                                  
            // A hidden radio button cannot be checked, so only types present in the Intent list
            // can reach GetAvailableYears.
            rbMonthly.Visibility = hasMonthly ? ViewStates.Visible : ViewStates.Gone;
            rbAnnual.Visibility = hasAnnual ? ViewStates.Visible : ViewStates.Gone;
            rb1099.Visibility = has1099 ? ViewStates.Visible : ViewStates.Gone;
            rb5498.Visibility = has5498 ? ViewStates.Visible : ViewStates.Gone;
            rb8889.Visibility = has8889 ? ViewStates.Visible : ViewStates.Gone;

            // The tax forms heading is shown only when at least one of the 1099, 5498 or 8889
            // forms is available. The monthly and annual types do not affect it.
            if(!has1099 && !has5498 && !has8889)
            {
                txtTaxFormsTitle.Visibility = ViewStates.Gone;
            }
            else
            {
                txtTaxFormsTitle.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Uses the TPA id from the app-wide singleton, the same one used for the years lookup.
        /// </summary>
        private void BtnGetStatement_Click(object sender, EventArgs e)
        {
            GetStatements(Singleton.Instance.TpaID);            
        }

        /// <summary>
        /// Needs a checked radio button. Then, depending on its id, it checks that a year (and for
        /// monthly, a month) has been stored. It requests the PDF bytes and hands them with a built
        /// file name to SaveAndViewPdfFile. When the network is unavailable, nothing happens after
        /// the radio check.
        /// </summary>
        private async void GetStatements(long tpaID)
        {
            //SetProgressBar
            downloadProgressDialogue = AndroidUtils.GetProgressBar(this, "Getting your account statement..");

            //show loader
            try
            {
                // Uses the id saved by radioGroup_CheckedChange. If no radio button was ever
                // checked it is still 0, which leads to the select-an-option message.
                if (checkedRadioBtnId != 0 && checkedRadioBtnId != -1)
                {                    
                    if (AndroidUtils.IsNetworkAvailable(this))
                    {
                        downloadProgressDialogue.Show();

                        byte[] contentData = null;
                        string fileName = null;

                        switch (checkedRadioBtnId)
                        {                            

                            case Resource.Id.rbMonthlyStatement:
                                //get the selected year and month
                                if (selectedMonth > 0 && selectedYear > 0)
                                {
                                    // The file name uses the spinners' display strings, while the
                                    // request uses the stored numeric fields. For month text X and
                                    // year 2023, the file name is HSA_Statement_X_2023.pdf.
                                    string strMonthSelected = spinnerMonth.SelectedItem.ToString();
                                    string strYearSelected = spinnerYearMonthly.SelectedItem.ToString();

                                    fileName = $"HSA_Statement_{strMonthSelected}_{strYearSelected}.pdf";

                                    // selectedMonth is a long, narrowed to int for the request.
                                    contentData = await AccountRepository.GetHSAStatementDocumentAsync(participantPlanID, (int)selectedMonth, selectedYear, tpaID);
                                }
                                else
                                {
                                    // When validation fails, contentData stays null, so the
                                    // empty-result dialog after the switch is shown as well.
                                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");
                                }
                                break;

                            case Resource.Id.rbAnnualStatement:
                                //get the selected year
                                if (selectedYear > 0)
                                {
                                    string strYearSelected = spinnerYearAnnual.SelectedItem.ToString();

                                    fileName = $"HSA_Statement_{strYearSelected}.pdf";

                                    // Annual statements use their own repository call that takes
                                    // no month. The file name has the year only, such as
                                    // HSA_Statement_2023.pdf.
                                    contentData = await AccountRepository.GetHSAAnnualStatementDocumentAsync(participantPlanID, selectedYear, tpaID);
                                }
                                else
                                {
                                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");
                                }                                
                                break;

                            case Resource.Id.rb1099:
                                //get the selected year
                                if (selectedYear > 0)
                                {
                                    string strYearSelected = spinnerYear1099.SelectedItem.ToString();

                                    // The three tax forms share one repository call. Only the form
                                    // type argument and the file name prefix differ, such as
                                    // Form1099_2023.pdf.
                                    fileName = $"Form1099_{strYearSelected}.pdf";

                                    //get the tax year documents
                                    contentData = await AccountRepository.GetHSATaxYearDocumentAsync(participantPlanID, selectedYear, (int)AppHSAStatementType.Form1099, tpaID);
                                }
                                else
                                {
                                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");
                                }
                                break;

                            case Resource.Id.rb5498:
                                //get the selected year
                                if (selectedYear > 0)
                                {
                                    string strYearSelected = spinnerYear5498.SelectedItem.ToString();

                                    fileName = $"Form5498_{strYearSelected}.pdf";

                                    //get the tax year documents
                                    contentData = await AccountRepository.GetHSATaxYearDocumentAsync(participantPlanID, selectedYear, (int)AppHSAStatementType.Form5498, tpaID);
                                }
                                else
                                {
                                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");
                                }
                            break;

                            case Resource.Id.rb8889:
                                //get the selected year
                                if (selectedYear > 0)
                                {
                                    string strYearSelected = spinnerYear8889.SelectedItem.ToString();

                                    fileName = $"Form8889_{strYearSelected}.pdf";

                                    //get the tax year documents
                                    contentData = await AccountRepository.GetHSATaxYearDocumentAsync(participantPlanID, selectedYear, (int)AppHSAStatementType.Form8889, tpaID);
                                }
                                else
                                {
                                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");
                                }
                                break;
                        }
                        
                        // The loader is dismissed before the result is checked, whichever case
                        // ran.
                        AndroidUtils.DismissDialog(downloadProgressDialogue);
                        // Both null and zero-length responses count as "no statement". Only
                        // non-empty bytes are saved and opened.
                        if (contentData != null && contentData.Length > 0)
                        {
                            AndroidUtils.SaveAndViewPdfFile(this, contentData, fileName);
                        }
                        else
                        {
                            AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "No statement details available.");                            
                        }                      
                        
                    }                    
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "Please select an option.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.HsaTaxStatement);
                AndroidUtils.DismissDialog(downloadProgressDialogue);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.app_error_dialog_title), "There is something wrong with your application, please contact your administrator.");
            }           

        }
        /// <summary>
        /// Treats the toolbar's home/up arrow as the back button. Other menu items go to the base
        /// implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

    }
}
