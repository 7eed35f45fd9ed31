/*
 * Shows a participant's expenses as a set of totals and a pie chart with a legend. OnCreate binds
 * the views, wires up the spinner and radio handlers, and starts GetAllBenefits, which fills the
 * plan spinner. Choosing a plan fills the year spinner from the shared planYearAdapter. Choosing a
 * year works out a date range and fetches the expense summary, which fills the totals and the
 * category spinner and draws the chart. The expense lists, legendItemsList, percentages and colors
 * are fields that every redraw clears and rebuilds, so the chart builders and PlotPieChart must
 * run in that order on the same data.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using OxyPlot;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = Android.Graphics.Color;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
          ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ExpenseBreakdownActivity : AppCompatActivity
    {

        /// <summary>
        /// The same plotModel and pieSeries are kept for the life of the activity; PlotPieChart
        /// empties and refills them on each redraw.
        /// </summary>
        private PlotView plotView;
        private PlotModel plotModel;
        private PieSeries pieSeries;


        /// <summary>
        /// lytCategorySelector holds the category spinner. It is hidden for the claimant view and
        /// shown for the service view.
        /// </summary>
        private LinearLayout lytPiechart,
            lytCategorySelector;


        private Spinner categorySpinner,
            planSpinner,
            yearSpinner;

        private RadioGroup radioGroup;

        private RadioButton rbService,
             rbClaimant;
        private TextView txtExpensesummaryTitle,
            txtViewYourExpensebytitle,
            txtPickCategoryTitle,
            txtNoExpensesToDisplay;


        private TextView txtTotalExpenses,
            txtTotalIneligibleAmounts,
            txtTotalEligibleExpenses,
            txtTotalPaid,
            txtTotalUnpaid,
            txtPlanSpinnerTitle,
            txtYearSpinnerTitle;

        private View dividerLine;


        /// <summary>
        /// Read from the intent extra "ParticipantPlanIdKey". It becomes 0 when the extra is
        /// absent.
        /// </summary>
        private long ParticipantPlanID;

        /// <summary>
        /// percentages, colors and legendItemsList run in parallel: entry i of each describes slice
        /// i. Each chart builder rebuilds all three before calling PlotPieChart.
        /// </summary>
        List<double> percentages = new List<double>();
        string[] colors = new string[] { };
        private List<int> calendarYearsList;

        /// <summary>
        /// Both lists are kept sorted by amount, largest first. expensesByService is emptied at the
        /// start of each fetch, so the category and radio handlers draw nothing while a request is
        /// pending.
        /// </summary>
        IList<ExpensesBreakdownByServiceDTO> expensesByService;
        IList<ExpensesBreakdownByClaimantDTO> expensesByClaimant;
        IList<BenefitDTO> benefitsList;
        List<LegendItemDTO> legendItemsList;
        /// <summary>
        /// openEndedPlansDetails holds one made-up BenefitDTO per calendar year for a plan that is
        /// not annual renewal. selectedPlansDetails holds the real plan-year rows of the chosen
        /// plan, latest end date first.
        /// </summary>
        List<BenefitDTO> openEndedPlansDetails;
        List<BenefitDTO> selectedPlansDetails;
        RecyclerView legendsRecyclerView;
        ExpensePieChartLegendListAdapter piechartLegendListAdapter;
        RecyclerView.LayoutManager legendListLayoutManager;

        /// <summary>
        /// Tells YearSpinner_ItemSelected which list the year spinner's positions index:
        /// openEndedPlansDetails when true, selectedPlansDetails when false.
        /// </summary>
        bool isOpenEndedPlanSelected;
        /// <summary>
        /// A single adapter instance that the year spinner reuses. Plan changes swap its list
        /// through UpdateList instead of creating a new adapter.
        /// </summary>
        PlanYearSpinnerAdapter planYearAdapter;
        /// <summary>
        /// Replaced with a new dialog on every fetch, so the field only ever refers to the most
        /// recent request's dialog.
        /// </summary>
        Android.App.AlertDialog progressDialog;

        const string Tag = "***LantaZa.ExpenseBreakdownActivity***";

        /// <summary>
        /// Resolved from the IoC container each time it is read, not cached.
        /// </summary>
        private IAccountRepository AccountRepository => IocRegistration.Instance.GetInstance<IAccountRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.expense_breakdown_layout);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            plotView = FindViewById<PlotView>(Resource.Id.plotView);
            lytPiechart = FindViewById<LinearLayout>(Resource.Id.lytPiechart);
            lytCategorySelector = FindViewById<LinearLayout>(Resource.Id.lytCategorySelector);

            categorySpinner = FindViewById<Spinner>(Resource.Id.ExpensecategorySpinner);
            categorySpinner.ItemSelected += CategorySpinner_ItemSelected;
            planSpinner = FindViewById<Spinner>(Resource.Id.ExpensesPlanSpinner);
            planSpinner.ItemSelected += PlanSpinner_ItemSelected;
            yearSpinner = FindViewById<Spinner>(Resource.Id.ExpensesYearSpinner);
            yearSpinner.ItemSelected += YearSpinner_ItemSelected;
            legendsRecyclerView = FindViewById<RecyclerView>(Resource.Id.legendsRecyclerView);
            txtExpensesummaryTitle = FindViewById<TextView>(Resource.Id.txtExpensesummaryTitle);
            txtViewYourExpensebytitle = FindViewById<TextView>(Resource.Id.txtViewYourExpensebytitle);
            txtPickCategoryTitle = FindViewById<TextView>(Resource.Id.txtPickCategoryTitle);
            txtPlanSpinnerTitle = FindViewById<TextView>(Resource.Id.txtPlanSpinnerTitle);
            txtYearSpinnerTitle = FindViewById<TextView>(Resource.Id.txtYearSpinnerTitle);
            dividerLine = FindViewById<View>(Resource.Id.line3);
            txtNoExpensesToDisplay = FindViewById<TextView>(Resource.Id.txtNoExpensesToDisplay);
            txtTotalExpenses = FindViewById<TextView>(Resource.Id.txtTotalExpenses);
            txtTotalIneligibleAmounts = FindViewById<TextView>(Resource.Id.txtTotalIneligibleAmounts);
            txtTotalEligibleExpenses = FindViewById<TextView>(Resource.Id.txtTotalEligibleExpenses);
            txtTotalPaid = FindViewById<TextView>(Resource.Id.txtTotalPaid);
            txtTotalUnpaid = FindViewById<TextView>(Resource.Id.txtTotalUnpaid);
            radioGroup = FindViewById<RadioGroup>(Resource.Id.expenseBreakdownRadioGroup);
            rbService = FindViewById<RadioButton>(Resource.Id.rbService);
            rbClaimant = FindViewById<RadioButton>(Resource.Id.rbClaimant);
            radioGroup.CheckedChange += radioGroup_CheckedChange;

            // ParticipantPlanID is read here; the plan actually fetched is the one chosen in the
            // spinners.
            ParticipantPlanID = Intent.GetLongExtra("ParticipantPlanIdKey", 0);
            legendItemsList = new List<LegendItemDTO>();
            expensesByService = new List<ExpensesBreakdownByServiceDTO>();
            expensesByClaimant = new List<ExpensesBreakdownByClaimantDTO>();
            plotModel = new PlotModel();
            pieSeries = new PieSeries();
            // Branding colours are applied only when the login carries a customizable-element ID
            // above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }
            benefitsList = new List<BenefitDTO>();
            calendarYearsList = new List<int>();
            // The whole chain of spinners starts here, with the plans for the logged-in
            // participant.
            GetAllBenefits(Singleton.Instance.LoginDetails.ParticipantID);

        }

        /// <summary>
        /// Color.ParseColor throws on a string it cannot parse, so both colour strings from the
        /// login details must be valid colour strings. Only iconColor is applied, to the titles,
        /// the divider and the radio button tints.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            txtExpensesummaryTitle.SetTextColor(Color.ParseColor(iconColor));
            txtViewYourExpensebytitle.SetTextColor(Color.ParseColor(iconColor));
            txtPickCategoryTitle.SetTextColor(Color.ParseColor(iconColor));
            dividerLine.SetBackgroundColor(Color.ParseColor(iconColor));
            txtPlanSpinnerTitle.SetTextColor(Color.ParseColor(iconColor));
            txtYearSpinnerTitle.SetTextColor(Color.ParseColor(iconColor));
            rbClaimant.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            rbService.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));

        }

        /// <summary>
        /// The Home item is the up arrow enabled in OnCreate; it closes this activity. Other items
        /// go to the base class.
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

        /// <summary>
        /// Loads every benefit row for the participant and passes them to SetSpinnerData. With no
        /// network, the method does nothing: no dialog and no message. A null or empty result shows
        /// a message and leaves the plan spinner without an adapter. Any exception is logged and
        /// reported in a generic dialog.
        /// </summary>
        private async void GetAllBenefits(long participantID)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your expense details..");
            try
            {
                expensesByService.Clear();
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    // benefitsList is replaced here. Later plan and year lookups search this list.
                    benefitsList = await AccountRepository.GetAllBenefitsAsync(participantID);
                    if (benefitsList is null || !benefitsList.Any())
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.expense_summary_title), "You have no plans available.");
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        SetSpinnerData(benefitsList);

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 47);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.expense_summary_title), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// A plan can have several rows, one per plan year. Grouping on PlanID and PlanName lists
        /// each plan once. If one ID appears under two names, it appears twice. Each entry is
        /// written as "PlanName-PlanID", and PlanSpinner_ItemSelected parses it back. Position 0 is
        /// a placeholder that clears the view.
        /// </summary>
        private void SetSpinnerData(IList<BenefitDTO> benefitsList)
        {
            // Extract and remove duplicates based on PlanId
            var uniqueBenefitsList = benefitsList
                .GroupBy(x => new { x.PlanID, x.PlanName })
                .Select(x => new { x.Key.PlanID, x.Key.PlanName })
                .ToList();

            // Convert DTOs to strings
            var list = uniqueBenefitsList.Select(x => x.PlanName + "-" + x.PlanID).ToList();
            // Position 0 never maps to a plan. Both PlanSpinner_ItemSelected and the real plan
            // positions rely on that offset.
            list.Insert(0, "Select a Plan");

            // Set spinner data
            var dataAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, list);
            planSpinner.Adapter = dataAdapter;

            // Simulate the spinner's item selected event
            planSpinner.SetSelection(0);
        }


        /// <summary>
        /// Position 0 empties the year adapter, hides the chart and blanks the totals. Any other
        /// position looks up the plan's rows and fills the year adapter in one of two ways. For
        /// annual-renewal plans it uses the real plan-year rows. For other plans it builds one row
        /// per calendar year. In both cases, the year spinner gets the shared adapter again at the
        /// end.
        /// </summary>
        private void PlanSpinner_ItemSelected(object? sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position == 0)
            {
                var emptyPlansDetails = new List<BenefitDTO>();
                if (planYearAdapter is null)
                {
                    planYearAdapter = new PlanYearSpinnerAdapter(this, emptyPlansDetails);
                }
                else
                {
                    planYearAdapter.UpdateList(emptyPlansDetails);
                    planYearAdapter.NotifyDataSetChanged();

                }

                lytPiechart.Visibility = ViewStates.Gone;
                txtNoExpensesToDisplay.Visibility = ViewStates.Visible;
                ResetExpenseSummaryContents();
            }
            else
            {
                var selectedPlanName = planSpinner.SelectedItem.ToString();
                if (selectedPlansDetails is null)
                {
                    selectedPlansDetails = new List<BenefitDTO>();
                }
                else
                {
                    selectedPlansDetails.Clear();
                }
                // The plan ID is the text after the last '-', so plan names that contain dashes
                // still parse. For example, "Dental-Basic-42" yields "42". Rows are sorted latest
                // end date first, so position 0 of the year spinner is the most recent plan year.
                selectedPlansDetails = benefitsList
                    .Where(x => x.PlanID.Equals(selectedPlanName.Substring(selectedPlanName.LastIndexOf('-') + 1)))
                    .OrderByDescending(x => x.PlanEndDate).ToList();
                if (selectedPlansDetails.Any())
                {
                    // The first row's structure decides the branch for the whole plan.
                    // Annual-renewal plans already have one row per plan year, and those rows are
                    // used as they are.
                    if (selectedPlansDetails[0].PlanStructureID == (long)Business.AppConstants.AppEnums.AppPlanStructureType.AnnualRenewal)
                    {
                        isOpenEndedPlanSelected = false;
                        txtYearSpinnerTitle.Text = "Pick a Plan Year";
                        if (planYearAdapter is null)
                        {
                            planYearAdapter = new PlanYearSpinnerAdapter(this, selectedPlansDetails);
                        }
                        else
                        {
                            planYearAdapter.UpdateList(selectedPlansDetails);
                            planYearAdapter.NotifyDataSetChanged();
                        }
                    }
                    else
                    {
                        isOpenEndedPlanSelected = true;
                        txtYearSpinnerTitle.Text = "Pick a Year";
                        // A missing start date falls back to today, which gives a list with only
                        // the current year.
                        var startDate = selectedPlansDetails[0].PlanStartDate ?? DateTime.Now.Date;
                        calendarYearsList.Clear();
                        calendarYearsList = GetCalendarYears(startDate, DateTime.Now.Date);
                        if (openEndedPlansDetails is null)
                        {
                            openEndedPlansDetails = new List<BenefitDTO>();
                        }
                        else
                        {
                            openEndedPlansDetails.Clear();
                        }
                        // Each made-up row copies the real plan's identity and starts on 1 January
                        // of its year. The real start date is looked up again in
                        // YearSpinner_ItemSelected.
                        for (int year = 0; year < calendarYearsList.Count; year++)
                        {
                            BenefitDTO benefitsDTO = new BenefitDTO()
                            {
                                ParticipantPlanID = selectedPlansDetails[0].ParticipantPlanID,
                                PlanName = selectedPlansDetails[0].PlanName,
                                PlanStructureID = selectedPlansDetails[0].PlanStructureID,
                                PlanStartDate = new DateTime(calendarYearsList[year], 1, 1),
                                PlanEndDate = null
                            };
                            openEndedPlansDetails.Add(benefitsDTO);
                        }

                        // The years are generated oldest first, so reversing them puts the current
                        // year at position 0. For example, start year Y and current year Y+2
                        // become Y+2, Y+1, Y.
                        openEndedPlansDetails.Reverse();
                        if (planYearAdapter is null)
                        {
                            planYearAdapter = new PlanYearSpinnerAdapter(this, openEndedPlansDetails);
                        }
                        else
                        {
                            planYearAdapter.UpdateList(openEndedPlansDetails);
                            planYearAdapter.NotifyDataSetChanged();
                        }
                    }
                }

                // Choosing a real plan always shows the category selector again and puts it back
                // on "All Categories".
                lytCategorySelector.Visibility = ViewStates.Visible;
                categorySpinner.SetSelection(0);
            }
            // The adapter is assigned again even when it is the same instance, so the year spinner
            // picks up the list swapped in above.
            yearSpinner.Adapter = planYearAdapter;
            yearSpinner.SetSelection(0);
        }

        /// <summary>
        /// For annual-renewal plans, only the chosen row's ParticipantPlanID is sent, and both
        /// dates stay null. For open-ended plans, a one-year window is built instead. The window
        /// starts on the plan's real start date in the plan's first year and on 1 January in later
        /// years. It always ends on the day after 31 December, which is 1 January of the next year.
        /// </summary>
        private void YearSpinner_ItemSelected(object? sender, AdapterView.ItemSelectedEventArgs e)
        {
            string? selectedYear = null;
            string? selectedEndYear = null;
            long selectedParticipantPlanID = 0;

            if (isOpenEndedPlanSelected)
            {
                selectedParticipantPlanID = openEndedPlansDetails[e.Position].ParticipantPlanID;
                // The real start date comes from the original benefit rows, because the made-up
                // rows all start on 1 January.
                DateTime oegActualStartDate = benefitsList.Where(x => x.ParticipantPlanID == selectedParticipantPlanID).FirstOrDefault()!.PlanStartDate!.Value;
                DateTime givenYear = openEndedPlansDetails[e.Position].PlanStartDate!.Value;
                if (oegActualStartDate.Year == givenYear.Year)
                {
                    selectedYear = AppUtils.FormatDateToyyyyMMdd(oegActualStartDate);
                    selectedEndYear = AppUtils.FormatDateToyyyyMMdd(new DateTime(givenYear.Year, 12, 31).AddDays(1));
                }
                else
                {
                    selectedYear = AppUtils.FormatDateToyyyyMMdd(new DateTime(givenYear.Year, 1, 1));
                    selectedEndYear = AppUtils.FormatDateToyyyyMMdd(new DateTime(givenYear.Year, 12, 31).AddDays(1));
                }
            }
            else
            {
                selectedParticipantPlanID = selectedPlansDetails[e.Position].ParticipantPlanID;
            }
            GetExpensesSummaryAndBreakdown(selectedParticipantPlanID, selectedYear, selectedEndYear);
        }

        /// <summary>
        /// Position 0 ("All Categories") shows one slice per category. Any other position shows
        /// that category's items, one slice per service code. Nothing is redrawn while
        /// expensesByService is empty, for example during a fetch.
        /// </summary>
        private void CategorySpinner_ItemSelected(object? sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position > 0)
            {
                if (expensesByService.Count > 0)
                {
                    var selectedCategory = categorySpinner.SelectedItem.ToString();
                    // The filtered items all share one category, so ThenBy adds no tie-break. LINQ
                    // sorting is stable, so equal amounts keep their earlier order.
                    var expenseBreakdownByCategory = expensesByService.Where(x => x.ServiceCategory.Equals(selectedCategory)).OrderByDescending(y => y.Amount).ThenBy(z => z.ServiceCategory).ToList();
                    SetExpenseBreakdownBySubCategories(expenseBreakdownByCategory);
                }
            }
            else
            {
                if (expensesByService.Count > 0)
                {
                    SetExpenseBreakdownByServiceAllCategories(expensesByService);
                }
            }
        }

        /// <summary>
        /// Switching to claimant hides the category selector and draws claimants. Switching back to
        /// service shows the selector, resets it to "All Categories" and draws all categories. If
        /// the matching list is empty, the chart is left as it was.
        /// </summary>
        private void radioGroup_CheckedChange(object? sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (rbClaimant.Checked)
            {
                if (expensesByClaimant.Count > 0)
                {
                    lytCategorySelector.Visibility = ViewStates.Gone;
                    SetExpenseBreakdownByClaimant(expensesByClaimant);
                }
            }
            else
            {
                if (expensesByService.Count > 0)
                {
                    lytCategorySelector.Visibility = ViewStates.Visible;
                    categorySpinner.SetSelection(0);
                    SetExpenseBreakdownByServiceAllCategories(expensesByService);
                }
            }
        }

        /// <summary>
        /// With no network, nothing is fetched and no message is shown. A null result or a
        /// TotalExpenses of zero is treated as "no expenses": the totals are blanked and the chart
        /// is hidden.
        /// </summary>
        private async void GetExpensesSummaryAndBreakdown(long participantPlanID, string? startDate, string? endDate)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your expense details..");
            try
            {
                // Clearing this list first keeps the category and radio handlers from drawing
                // stale data while the request is pending.
                expensesByService.Clear();
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();
                    ExpensesDTO expensesResponseDTO = await AccountRepository.GetExpensesSummaryAndBreakdownAsync(participantPlanID, startDate, endDate);

                    if (expensesResponseDTO is null || expensesResponseDTO.TotalExpenses == 0)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.expense_summary_title), "You have no expenses to display.");
                        ResetExpenseSummaryContents();
                        lytPiechart.Visibility = ViewStates.Gone;
                        txtNoExpensesToDisplay.Visibility = ViewStates.Visible;
                        return;
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        lytPiechart.Visibility = ViewStates.Visible;
                        txtNoExpensesToDisplay.Visibility = ViewStates.Gone;
                        // Service is checked before the summary is drawn. If this raises
                        // CheckedChange, that handler finds expensesByService still empty and
                        // draws nothing. The claimant branch in SetExpenseSummaryAndShowBreakdown
                        // is then never taken on this path.
                        rbService.Checked = true;
                        SetExpenseSummaryAndShowBreakdown(expensesResponseDTO);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 47);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.expense_summary_title), "There is something wrong with your application, please contact your administrator.");
            }

        }

        /// <summary>
        /// Replaces both breakdown lists with copies sorted by amount, largest first, with ties
        /// ordered by name. It then writes the five totals as currency, rebuilds the category
        /// spinner and draws the chart for whichever radio button is checked. If a list is empty,
        /// the chart is hidden and the "no expenses" text is shown.
        /// </summary>
        private void SetExpenseSummaryAndShowBreakdown(ExpensesDTO expensesDetails)
        {
            //service initialize and sort service by category & amount
            expensesByService = expensesDetails.ExpensesBreakdownByService
                .OrderByDescending(y => y.Amount)
                .ThenBy(z => z.ServiceCategory)
                .ToList();

            expensesByClaimant = expensesDetails.ExpensesBreakdownByClaimant
                .OrderByDescending(y => y.Amount)
                .ThenBy(z => z.Claimant)
                .ToList();

            //set summary details
            txtTotalExpenses.Text = AppUtils.ConvertToCurrency(expensesDetails.TotalExpenses);
            txtTotalIneligibleAmounts.Text = AppUtils.ConvertToCurrency(expensesDetails.TotalIneligibleAmount);
            txtTotalEligibleExpenses.Text = AppUtils.ConvertToCurrency(expensesDetails.TotalEligibleExpenses);
            txtTotalPaid.Text = AppUtils.ConvertToCurrency(expensesDetails.TotalPaidExpenses);
            txtTotalUnpaid.Text = AppUtils.ConvertToCurrency(expensesDetails.TotalUnpaidAmount);

            // When there are no service items, the category spinner keeps its previous adapter.
            if (expensesByService.Count > 0)
            {
                //set category of service in spinner
                var serviceCategory = expensesByService.Select(x => x.ServiceCategory).Distinct().ToList();
                // Distinct keeps first-seen order, so categories appear in the order of their
                // largest single item. "Other" is removed from the spinner only. Its amounts still
                // appear as a slice in the all-categories chart.
                serviceCategory.Insert(0, "All Categories");
                serviceCategory.Remove("Other");
                var dataAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, serviceCategory);
                categorySpinner.Adapter = dataAdapter;
                lytCategorySelector.Visibility = ViewStates.Visible;
                //simulating category service spinner Item Selected Event
                categorySpinner.SetSelection(0);
            }

            if (rbClaimant.Checked)
            {
                if (expensesByClaimant.Count > 0)
                {
                    lytPiechart.Visibility = ViewStates.Visible;
                    txtNoExpensesToDisplay.Visibility = ViewStates.Gone;
                    SetExpenseBreakdownByClaimant(expensesByClaimant);
                }
                else
                {
                    lytPiechart.Visibility = ViewStates.Gone;
                    txtNoExpensesToDisplay.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                if (expensesByService.Count > 0)
                {
                    lytPiechart.Visibility = ViewStates.Visible;
                    txtNoExpensesToDisplay.Visibility = ViewStates.Gone;
                    SetExpenseBreakdownByServiceAllCategories(expensesByService);
                }
                else
                {
                    lytPiechart.Visibility = ViewStates.Gone;
                    txtNoExpensesToDisplay.Visibility = ViewStates.Visible;
                }
            }
        }


        /// <summary>
        /// Blanks only the five total fields. Callers hide the chart themselves.
        /// </summary>
        private void ResetExpenseSummaryContents()
        {
            txtTotalExpenses.Text = "";
            txtTotalIneligibleAmounts.Text = "";
            txtTotalEligibleExpenses.Text = "";
            txtTotalPaid.Text = "";
            txtTotalUnpaid.Text = "";
        }

        /// <summary>
        /// Builds one slice per claimant. Each percentage is the claimant's share of the summed
        /// amounts, rounded to two decimals. For example, 25 out of a total of 80 is 31.25. The
        /// palette has exactly one colour per claimant, so index i matches across colors,
        /// percentages and legendItemsList.
        /// </summary>
        private void SetExpenseBreakdownByClaimant(IList<ExpensesBreakdownByClaimantDTO> expensesByClaimant)
        {
            //Clearing for refresh 
            legendItemsList.Clear();
            percentages.Clear();

            //creating legendlist with amount and setting color in pie chart
            var total = expensesByClaimant.Sum(x => x.Amount);
            int serialNumber = 0;
            colors = OxyplotColorUtils.GenerateColorPalettArray(expensesByClaimant.Count);
            decimal percentageAmount = 0;
            foreach (var expense in expensesByClaimant)
            {
                decimal per = (expense.Amount / total) * 100;
                percentageAmount = decimal.Round(per, 2);
                percentages.Add((double)percentageAmount);


                LegendItemDTO legendItem = new LegendItemDTO
                {
                    ColorValue = colors[serialNumber],
                    SliceNumber = serialNumber + 1,
                    FundName = expense.Claimant,
                    Amount = AppUtils.ConvertToCurrency(expense.Amount) + " - " + percentageAmount.ToString() + "%",
                };
                legendItemsList.Add(legendItem);
                serialNumber++;
            }
            PlotPieChart(legendItemsList, percentages);
        }


        /// <summary>
        /// Groups the items by category, so one slice shows a category's summed amount. GroupBy
        /// keeps the order in which each key first appears, and the input is sorted by single-item
        /// amount. So slice order follows each category's largest item, not its total. For example,
        /// A with one item of 50 and B with items of 40 and 30 give A first at 50, then B at 70.
        /// </summary>
        private void SetExpenseBreakdownByServiceAllCategories(IList<ExpensesBreakdownByServiceDTO> expensesByServiceCategory)
        {
            //Clearing for refresh 
            legendItemsList.Clear();
            percentages.Clear();

            //Applying grouping & total amount for Piechart
            var groupedServicesCategory = expensesByServiceCategory.GroupBy(x => x.ServiceCategory)
                .Select(y => y)
                .ToList();
            // The total is the sum over all groups, so the group percentages share one base.
            var total = groupedServicesCategory.Sum(x => x.Sum(y => y.Amount));

            int serialNumber = 0;
            colors = OxyplotColorUtils.GenerateColorPalettArray(groupedServicesCategory.Count);
            decimal percentageAmount = 0;
            foreach (var group in groupedServicesCategory)
            {
                var amount = group.Sum(x => x.Amount);
                decimal per = (amount / total) * 100;
                percentageAmount = decimal.Round(per, 2);
                percentages.Add((double)percentageAmount);
                LegendItemDTO legendItem = new LegendItemDTO
                {
                    ColorValue = colors[serialNumber],
                    SliceNumber = serialNumber + 1,
                    FundName = group.Select(x => x.ServiceCategory).FirstOrDefault()!,
                    Amount = AppUtils.ConvertToCurrency(amount) + " - " + percentageAmount.ToString() + "%",
                };
                legendItemsList.Add(legendItem);
                serialNumber++;
            }
            PlotPieChart(legendItemsList, percentages);
        }

        /// <summary>
        /// Draws one slice per item of a single category, labelled by ServiceCode. The slices keep
        /// the amount order given by CategorySpinner_ItemSelected.
        /// </summary>
        private void SetExpenseBreakdownBySubCategories(IList<ExpensesBreakdownByServiceDTO> expensesBySubCategory)
        {
            //Clearing for refresh 
            legendItemsList.Clear();
            percentages.Clear();

            var total = expensesBySubCategory.Sum(x => x.Amount);
            int serialNumber = 0;
            colors = OxyplotColorUtils.GenerateColorPalettArray(expensesBySubCategory.Count);
            decimal percentageAmount = 0;
            foreach (var expense in expensesBySubCategory)
            {
                decimal per = (expense.Amount / total) * 100;
                percentageAmount = decimal.Round(per, 2);
                percentages.Add((double)percentageAmount);

                LegendItemDTO legendItem = new LegendItemDTO
                {
                    ColorValue = colors[serialNumber],
                    SliceNumber = serialNumber + 1,
                    FundName = expense.ServiceCode,
                    Amount = AppUtils.ConvertToCurrency(expense.Amount) + " - " + percentageAmount.ToString() + "%",
                };
                legendItemsList.Add(legendItem);
                serialNumber++;
            }
            PlotPieChart(legendItemsList, percentages);
        }

        /// <summary>
        /// Rebuilds the chart from the parallel lists. Slice i gets percentages[i], the colour
        /// colors[i] from the last builder call, and the label i+1, which matches SliceNumber in
        /// the legend. The legend list then gets a new layout manager and adapter. Exceptions are
        /// logged and leave the previous chart on screen.
        /// </summary>
        private void PlotPieChart(List<LegendItemDTO> legendItemsList, List<double> percentages)
        {

            try
            {

                // The same series is reused, so its slices and the model's series are cleared
                // first. Otherwise slices from the previous breakdown would stay on the chart.
                plotModel.Series.Clear();
                pieSeries.Slices.Clear();

                pieSeries.StrokeThickness = 1.0;
                pieSeries.InsideLabelFormat = null;
                // In OxyPlot pie format strings, {1} is the slice label, so only the slice number
                // is drawn outside each slice.
                pieSeries.OutsideLabelFormat = "{1}";
                pieSeries.AngleSpan = 360;
                pieSeries.StartAngle = 270;
                pieSeries.Stroke = OxyColors.White;
                pieSeries.Diameter = 0.9;

                for (var i = 0; i < legendItemsList.Count; i++)
                {

                    pieSeries.Slices.Add(new PieSlice((i + 1).ToString(), percentages[i])
                    {
                        IsExploded = false,
                        Fill = OxyColor.Parse(colors[i]),
                    });
                }
                plotModel.Series.Add(pieSeries);
                // Passing true makes OxyPlot update its data from the refilled series before the
                // model goes on the view.
                plotModel.InvalidatePlot(true);
                plotView.Model = plotModel;

                //legend list
                legendListLayoutManager = new LinearLayoutManager(this);
                legendsRecyclerView.SetLayoutManager(legendListLayoutManager);
                piechartLegendListAdapter = new ExpensePieChartLegendListAdapter(legendItemsList, this);
                legendsRecyclerView.SetAdapter(piechartLegendListAdapter);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 47);
            }
        }

        /// <summary>
        /// Both years are included. For example, start year Y and end year Y+2 give Y, Y+1, Y+2. If
        /// the start year is one after the end year, the count is zero and the list is empty. Any
        /// later start makes Enumerable.Range throw.
        /// </summary>
        private List<int> GetCalendarYears(DateTime startDate, DateTime endDate)
        {
            var startYear = startDate.Year;
            var endYear = endDate.Year;

            int count = endYear - startYear;
            return Enumerable.Range(startYear, count + 1).ToList();
        }
    }
}
