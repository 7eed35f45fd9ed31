/*
 * Shows the signed-in participant's transaction history as a list that can be searched, sorted and
 * filtered. A fetch from the transaction repository fills transactions. The filter popup either
 * fetches again for a new date range or narrows the loaded list into filteredTransactionsList. The
 * search box narrows whichever of those is active into searchedTransactionsList, and the sort menu
 * reorders the active list. The flags hasOtherFiltersApplied and hasSearchQueryApplied record
 * which list is current, and every view change goes through the one static
 * TransactionsListAdapter. Tapping a row hands the adapter's list and the row position to
 * TransactionDetailActivity.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Util;

namespace LantaZa.AndroidApp.Src.Activities
{

    /// <summary>
    /// SingleTask reuses an existing instance instead of creating a new one, so OnCreate does not
    /// run again on return; OnResume and the static reload flag handle refreshing in that case.
    /// </summary>
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TransactionsActivity : BaseActivity
    {
        /// <summary>
        /// The filter-popup views (txtStartDate, txtEndDate, txtReimbursementTypeFilter and the row
        /// layouts) are assigned each time the popup is built, so they point at the most recent
        /// dialog's views.
        /// </summary>
        TextView txtTransactionPageTitle, txtTransactionDateRangeMessage, txtStartDate, txtEndDate, txtReimbursementTypeFilter;
        ImageView imgTransctionIcon, imgFilter, imgSort;
        EditText edtSearchBox;
        LinearLayout lytNoTxnsNote, lytPlanTypeRow, lytClaimantRow, lytStatusRow;
        RecyclerView rvTransactionsList;
        /// <summary>
        /// These spinners belong to the most recent filter dialog and keep their selections after
        /// it closes; ApplyOtherFilters reads them later, so it needs the popup to have been shown
        /// at least once.
        /// </summary>
        Spinner amountSpinner, claimantSpinner, reimbursementSpinner, statusSpinner, planTypeSpinner, transactionTypeSpinner;
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        private ITransactionRepository TransactionRepository => IocRegistration.Instance.GetInstance<ITransactionRepository>();
        /// <summary>
        /// Each option array feeds one spinner, and index 0 is always "Select", meaning "no
        /// filter"; spinner positions index straight into these arrays.
        /// </summary>
        string[] amountRangeOptions, txnTypes, statusTypes, claimants, planTypes, reimbursementMethods;
        /// <summary>
        /// The current date window as display strings; they are parsed with the en-US culture, so
        /// month comes before day. They are shared by the page label, the popup's date fields and
        /// the reload in OnResume.
        /// </summary>
        string strStartDate, strEndDate;
        /// <summary>
        /// hasDateFilterApplied is set only when a date is picked in the current popup, and it
        /// decides whether Apply fetches again or filters locally. The other two flags decide which
        /// list search and sort start from.
        /// </summary>
        bool hasDateFilterApplied, hasOtherFiltersApplied, hasSearchQueryApplied;
        /// <summary>
        /// Set by the amount spinner; an upper limit of 0 means the range has no upper bound.
        /// </summary>
        decimal iFilterAmountUpperLimit, iFilterAmountLowerLimit;
        /// <summary>
        /// Public and static so code outside this activity can ask for a fresh fetch the next time
        /// this screen resumes.
        /// </summary>
        public static bool shouldReloadTransactions = false;
        RecyclerView.LayoutManager txnLayoutManager;
        /// <summary>
        /// The full set from the last fetch; filters and search derive new lists from it and never
        /// change it, although a date refetch clears it.
        /// </summary>
        IList<TransactionDetailDTO> transactions;
        IList<TransactionDetailDTO> filteredTransactionsList, searchedTransactionsList;
        /// <summary>
        /// Static, so the instance outlives this activity object; it is replaced on each full load
        /// and otherwise updated in place.
        /// </summary>
        public static TransactionsListAdapter transactionsListAdapter;
        const string Tag = "***LantaZa.TransactionsActivity***";
        AlertDialog progressDialog;

        /// <summary>
        /// Inflates the page into the base activity's content frame, starts the initial fetch,
        /// wires search, filter and sort, then applies branding colours.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // flContent comes from the layout set by base.OnCreate, so that call must come first
            // or the lookup finds nothing to inflate into.
            FrameLayout contentFrameLayout = FindViewById<FrameLayout>(Resource.Id.flContent);
            LayoutInflater.Inflate(Resource.Layout.transactionslistlayout, contentFrameLayout);

            txtTransactionPageTitle = FindViewById<TextView>(Resource.Id.txtTransactionPageTitle);
            txtTransactionDateRangeMessage = FindViewById<TextView>(Resource.Id.txtTransactionDateRangeMessage);
            imgTransctionIcon = FindViewById<ImageView>(Resource.Id.imgTransctionIcon);
            imgFilter = FindViewById<ImageView>(Resource.Id.imgFilter);
            imgSort = FindViewById<ImageView>(Resource.Id.imgSort);
            edtSearchBox = FindViewById<EditText>(Resource.Id.edtSearchBox);
            rvTransactionsList = FindViewById<RecyclerView>(Resource.Id.rvTransactionsList);
            lytNoTxnsNote = FindViewById<LinearLayout>(Resource.Id.lytNoTxnsNote);

            // The default window runs from 365 days ago to today. It drives the date label and the
            // popup pickers even though the first fetch below sends null dates.
            strStartDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(DateTime.Now.AddDays(-365));
            strEndDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(DateTime.Now);
            hasOtherFiltersApplied = false;
            hasSearchQueryApplied = false;
            // GetTransactions is async void and returns at its first await, so the layout manager
            // set below is in place before the adapter is attached.
            GetTransactions(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, 0, 0, null, null);

            edtSearchBox.AfterTextChanged += EdtSearchBox_AfterTextChanged;
            imgFilter.Click += FilterIconClicked;

            // One popup menu is built once and reused for every tap on the sort icon.
            var sortMenu = new PopupMenu(this.ApplicationContext, imgSort);
            var menu = sortMenu.Menu;
            sortMenu.MenuInflater.Inflate(Resource.Menu.txnsortmenu, menu);
            sortMenu.MenuItemClick += SortMenuItemClick;
            imgSort.Click += delegate
            {
                sortMenu.Show();
            };

            txnLayoutManager = new LinearLayoutManager(this);
            rvTransactionsList.SetLayoutManager(txnLayoutManager);

            // Branding colours apply only when the login carries a customisation id above zero.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
        }

        /// <summary>
        /// Tints the page icons and the title with the configured colour; Color.ParseColor throws
        /// on a string it cannot parse as a colour.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgTransctionIcon.SetColorFilter(Color.ParseColor(iconColor));
            imgFilter.SetColorFilter(Color.ParseColor(iconColor));
            imgSort.SetColorFilter(Color.ParseColor(iconColor));
            txtTransactionPageTitle.SetTextColor(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Picks the list now on screen and hands a sorted copy to the adapter. Search takes
        /// priority over filters, and filters take priority over the full list. The sorted copy is
        /// not stored, so a later search or filter starts again from the unsorted lists.
        /// </summary>
        private void SortMenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // With nothing loaded, the tap does nothing.
            if (transactions != null && transactions.Any())
            {
                IList<TransactionDetailDTO> list = new List<TransactionDetailDTO>();
                list = transactions.ToList();
                if (hasOtherFiltersApplied)
                    list = filteredTransactionsList;
                if (hasSearchQueryApplied)
                    list = searchedTransactionsList.ToList();
                try
                {
                    if (list != null && list.Any())
                    {
                        IList<TransactionDetailDTO> sortedTxns = new List<TransactionDetailDTO>();
                        switch (e.Item.ItemId)
                        {
                            case Resource.Id.sort_amountlowtohigh:
                                // GetAmountForSorting and GetDateForSorting supply the keys.
                                // OrderBy is stable, so rows with equal keys keep their current
                                // relative order.
                                sortedTxns = list.OrderBy(x => x.GetAmountForSorting()).ToList();
                                break;
                            case Resource.Id.sort_amounthightolow:
                                sortedTxns = list.OrderByDescending(x => x.GetAmountForSorting()).ToList();
                                break;
                            case Resource.Id.sort_datemostrecent:
                                sortedTxns = list.OrderByDescending(x => x.GetDateForSorting()).ToList();
                                break;
                            case Resource.Id.sort_datemostdistant:
                                sortedTxns = list.OrderBy(x => x.GetDateForSorting()).ToList();
                                break;
                            default:
                                break;
                        }
                        // Replacing the adapter's list and then notifying redraws every row.
                        transactionsListAdapter.UpdateList(sortedTxns);
                        transactionsListAdapter.NotifyDataSetChanged();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, ex.Message);
                    AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Transaction);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "There is something wrong with your application, please contact your administrator.");
                }
            }
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            SetRedDotForAlertsItem();
            SetNavDrawerIconCustomizations();
        }

        /// <summary>
        /// Marks this screen in the navigation drawer on each resume. When the static flag is set,
        /// it fetches again using the date window currently shown.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            navigationView.Menu.FindItem(Resource.Id.nav_HistoricalTransactions).SetChecked(true);
            if (shouldReloadTransactions)
            {
                GetTransactions(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, 0, 0, strStartDate, strEndDate);
            }
        }

        /// <summary>
        /// Runs on every edit of the search box, including when the text is cleared in code after
        /// the filter popup's Apply or Cancel.
        /// </summary>
        private void EdtSearchBox_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            FilterTransactionsOnSearch(e.Editable.ToString());
        }

        /// <summary>
        /// Case-insensitive substring search over each transaction's GetSearchableFields text. For
        /// example, "pharm" matches a row whose fields contain "Pharmacy". It searches the filtered
        /// list when filters are active and non-empty, and the full list otherwise. A fresh
        /// searchedTransactionsList is built on each call, and the adapter always gets the result,
        /// even when that result is empty.
        /// </summary>
        private void FilterTransactionsOnSearch(string v)
        {
            try
            {
                IList<TransactionDetailDTO> list = new List<TransactionDetailDTO>();
                searchedTransactionsList = new List<TransactionDetailDTO>();
                // When filters are flagged but their list is null or empty, list stays empty, and
                // the else-if further down then shows the full set.
                if (hasOtherFiltersApplied && filteredTransactionsList != null && filteredTransactionsList.Count > 0)
                    list = filteredTransactionsList.ToList();
                else if (!hasOtherFiltersApplied && transactions != null && transactions.Count > 0)
                    list = transactions.ToList();
                if (!string.IsNullOrEmpty(v))
                {
                    searchedTransactionsList.Clear();
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            var searchEntity = item.GetSearchableFields();
                            // Both sides are lower-cased with the current culture, so the match
                            // ignores case; no other normalisation is done.
                            if (searchEntity.ToLower().Contains(v.ToLower()))
                            {
                                searchedTransactionsList.Add(item);
                            }
                        }
                    }
                    else if (transactions != null && transactions.Any())
                        searchedTransactionsList = transactions;
                    hasSearchQueryApplied = true;
                }
                else
                {
                    // An empty query shows the filtered list when filters are active, or else the
                    // full set, so clearing the box restores the unsearched view.
                    hasSearchQueryApplied = false;
                    searchedTransactionsList.Clear();
                    if (hasOtherFiltersApplied)
                    {
                        searchedTransactionsList = filteredTransactionsList;
                    }
                    else if (transactions != null && transactions.Any())
                        searchedTransactionsList = transactions;
                }
                transactionsListAdapter.UpdateList(searchedTransactionsList);
                transactionsListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Transaction);
            }
        }

        /// <summary>
        /// Fetches the default or current window and rebuilds the list. participantPlanID and
        /// pbCoverageHeaderID are not passed on to the repository. When no network is available,
        /// nothing happens: no dialog and no message. A null result shows the empty-state layout
        /// and an alert. A non-null result, even an empty one, goes through
        /// SetTransactionPageLayout.
        /// </summary>
        private async void GetTransactions(long userID, long participantID, long? participantPlanID, long? pbCoverageHeaderID, string startDate, string endDate)
        {
            // The reload flag is cleared before the fetch, so a resume that happens during the
            // fetch does not start a second one.
            shouldReloadTransactions = false;
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Transactions..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    var taskDetail = TransactionRepository.GetTransactionsAsync(userID, participantID, startDate, endDate);
                    // async void: any exception after this await lands in the catch block here,
                    // not in the caller, and the caller has already returned.
                    transactions = await taskDetail;

                    if (transactions == null)
                    {
                        rvTransactionsList.Visibility = ViewStates.Gone;
                        lytNoTxnsNote.Visibility = ViewStates.Visible;
                        txtTransactionDateRangeMessage.Visibility = ViewStates.Gone;
                        // The dialog is dismissed on every exit path; it stays up only when there
                        // is no network, and in that case it was never shown.
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "No transactions to display");
                        return;
                    }

                    rvTransactionsList.Visibility = ViewStates.Visible;
                    lytNoTxnsNote.Visibility = ViewStates.Gone;
                    txtTransactionDateRangeMessage.Visibility = ViewStates.Visible;
                    SetTransactionPageLayout();
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.Transaction);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Fills the date label with the start and end strings in place of the *startdate* and
        /// *enddate* markers in the txnlabel resource. An empty result shows the no-transactions
        /// note instead. Either way, a new adapter is built over transactions and attached,
        /// replacing any earlier one, and ItemClick is wired to the new instance.
        /// </summary>
        private void SetTransactionPageLayout()
        {
            if (transactions.Count > 0)
            {
                txtTransactionDateRangeMessage.Text = Resources.GetString(Resource.String.txnlabel).Replace("*startdate*", strStartDate).Replace("*enddate*", strEndDate);
            }
            else
            {
                // Replaced with a fresh empty list so the adapter gets a non-null list.
                transactions = new List<TransactionDetailDTO>();
                rvTransactionsList.Visibility = ViewStates.Gone;
                lytNoTxnsNote.Visibility = ViewStates.Visible;
                txtTransactionDateRangeMessage.Visibility = ViewStates.Gone;
            }

            transactionsListAdapter = new TransactionsListAdapter(transactions);
            transactionsListAdapter.ItemClick += OnTransactionItemClick;
            rvTransactionsList.SetAdapter(transactionsListAdapter);        
        }

        /// <summary>
        /// Passes only the row position in the intent. The adapter's current list goes to the
        /// shared singleton, so the detail screen can index the same ordering of sort, search and
        /// filter that the user tapped on.
        /// </summary>
        void OnTransactionItemClick(object sender, int pos)
        {
            Android.Content.Intent transactionDetailIntent = new Android.Content.Intent(this, typeof(TransactionDetailActivity));
            transactionDetailIntent.PutExtra("SelectedTransactionItemPosition", pos);
            Singleton.Instance.Transactions = transactionsListAdapter.GetTransactions();
            StartActivity(transactionDetailIntent);
        }

        /// <summary>
        /// Both flags are reset before the popup opens. A date filter counts only if a date is
        /// picked this time, and until Apply succeeds, search runs over the full list.
        /// </summary>
        private void FilterIconClicked(object sender, EventArgs e)
        {
            hasDateFilterApplied = false;
            hasOtherFiltersApplied = false;
            DisplayFilterPopUp();
        }

        /// <summary>
        /// Builds the filter dialog with fresh views each time. Spinner choices come from the
        /// distinct values in the loaded transactions, with "Select" at index 0. Only the amount
        /// and transaction-type spinners have selection handlers; the others are read when Apply
        /// runs. Apply runs the filters, and both Apply and Cancel clear the search box and close
        /// the dialog.
        /// </summary>
        private void DisplayFilterPopUp()
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                var view = LayoutInflater.Inflate(Resource.Layout.activity_transactions_filter, null);
                alert.SetView(view);

                amountSpinner = view.FindViewById<Spinner>(Resource.Id.amountSpinner);
                claimantSpinner = view.FindViewById<Spinner>(Resource.Id.claimantSpinner);
                reimbursementSpinner = view.FindViewById<Spinner>(Resource.Id.reimbursementSpinner);
                statusSpinner = view.FindViewById<Spinner>(Resource.Id.statusSpinner);
                planTypeSpinner = view.FindViewById<Spinner>(Resource.Id.planTypeSpinner);
                transactionTypeSpinner = view.FindViewById<Spinner>(Resource.Id.txnTypeSpinner);

                var btnApply = view.FindViewById<Button>(Resource.Id.btnApply);
                var btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                var lblFilter = view.FindViewById<TextView>(Resource.Id.lblFilter);
                lytPlanTypeRow = view.FindViewById<LinearLayout>(Resource.Id.lytPlanTypeRow);
                lytClaimantRow = view.FindViewById<LinearLayout>(Resource.Id.lytClaimantRow);
                lytStatusRow = view.FindViewById<LinearLayout>(Resource.Id.lytStatusRow);
                txtReimbursementTypeFilter = view.FindViewById<TextView>(Resource.Id.txtReimbursementTypeFilter);

                // For the PB participant type, the plan, claimant and status rows are hidden and
                // the method row is relabelled as payment method.
                if (Singleton.Instance.LoginDetails.MobileAppParticpantType == (int)Business.AppConstants.AppEnums.MobileAppParticpantType.PB)
                {
                    lytPlanTypeRow.Visibility = ViewStates.Gone;
                    lytClaimantRow.Visibility = ViewStates.Gone;
                    lytStatusRow.Visibility = ViewStates.Gone;
                    txtReimbursementTypeFilter.Text = "Payment method";
                }
                else
                {
                    lytPlanTypeRow.Visibility = ViewStates.Visible;
                    lytClaimantRow.Visibility = ViewStates.Visible;
                    lytStatusRow.Visibility = ViewStates.Visible;
                    txtReimbursementTypeFilter.Text = "Reimbursement method";
                }

                txtStartDate = view.FindViewById<TextView>(Resource.Id.txtStartdate);
                txtEndDate = view.FindViewById<TextView>(Resource.Id.txtEndDate);
                txtStartDate.Text = strStartDate;
                txtEndDate.Text = strEndDate;

                DateTime dateTimeNow = DateTime.Now;
                // Both strings are parsed with the en-US culture to seed the pickers. A string
                // that does not parse throws here, and the catch logs it without showing the
                // dialog.
                DateTime startDateTime = DateTime.Parse(this.strStartDate, new CultureInfo("en-US"));
                DateTime endDateTime = DateTime.Parse(this.strEndDate, new CultureInfo("en-US"));

                txtStartDate.Click += delegate
                {
                    // Android's DatePicker counts months from zero, hence Month - 1; for example,
                    // March (3) is passed as 2.
                    DatePickerDialog startDatePickerDialog = new DatePickerDialog(this, OnStartDateSet, startDateTime.Year, startDateTime.Month - 1, startDateTime.Day);
                    DateTime epoch = new DateTime(1970, 1, 1);
                    // MaxDate takes milliseconds since 1970-01-01, so no date after the moment the
                    // popup opened can be picked.
                    startDatePickerDialog.DatePicker.MaxDate = (long)(dateTimeNow - epoch).TotalMilliseconds;
                    startDatePickerDialog.Show();
                };

                txtEndDate.Click += delegate
                {
                    DatePickerDialog endDatePickerDialog = new DatePickerDialog(this, OnEndDateSet, endDateTime.Year, endDateTime.Month - 1, endDateTime.Day);
                    DateTime epoch = new DateTime(1970, 1, 1);
                    endDatePickerDialog.DatePicker.MaxDate = (long)(dateTimeNow - epoch).TotalMilliseconds;
                    endDatePickerDialog.Show();
                };

                if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                {
                    lblFilter.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    txtStartDate.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    txtEndDate.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    btnCancel.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    btnApply.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                }

                // With nothing loaded, the spinners get no adapters. ApplyOtherFilters then stops
                // at its empty-list check before it reads them.
                if (transactions != null && transactions.Any())
                {
                    // Null values are dropped before Distinct; status drops empty strings as well.
                    // Values keep the order in which they first appear in transactions.
                    List<string> strnTxnTypes = transactions.Where(x => x.TransactionType != null).Select(y => y.TransactionType).Distinct().ToList();
                    strnTxnTypes.Insert(0, "Select");
                    txnTypes = new string[strnTxnTypes.Count()];
                    txnTypes = strnTxnTypes.ToArray();

                    List<string> strnStatusTypes = transactions.Where(x => !String.IsNullOrEmpty(x.TransactionStatus)).Select(y => y.TransactionStatus).Distinct().ToList();
                    strnStatusTypes.Insert(0, "Select"); statusTypes = new string[strnStatusTypes.Count()]; statusTypes = strnStatusTypes.ToArray();
                    List<string> strnClaimants = transactions.Where(x => x.Claimant != null).Select(y => y.Claimant).Distinct().ToList();
                    strnClaimants.Insert(0, "Select"); claimants = new string[strnClaimants.Count()]; claimants = strnClaimants.ToArray();
                    List<string> strnPlanTypes = transactions.Where(x => x.PlanType != null).Select(y => y.PlanType).Distinct().ToList();
                    strnPlanTypes.Insert(0, "Select"); planTypes = new string[strnPlanTypes.Count()]; planTypes = strnPlanTypes.ToArray();
                    List<string> strnReimbursementMethods = transactions.Where(x => x.PaymentMethod != null).Select(y => y.PaymentMethod).Distinct().ToList();
                    strnReimbursementMethods.Insert(0, "Select"); reimbursementMethods = new string[strnReimbursementMethods.Count()]; reimbursementMethods = strnReimbursementMethods.ToArray();
                    // Positions in this array must line up with the cases in
                    // AmountRangeFilterItemSelected; adding or reordering a range means changing
                    // both.
                    amountRangeOptions = new string[] { "Select", "$1 to $100", "$101 to $250", "$251 to $500", "$501 to $1000", "$1001 to $2500", "above $2500" };

                    var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, amountRangeOptions);
                    amountSpinner.Adapter = adapter;
                    amountSpinner.ItemSelected += AmountRangeFilterItemSelected;

                    var txnTypesAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, txnTypes);
                    transactionTypeSpinner.Adapter = txnTypesAdapter;
                    transactionTypeSpinner.ItemSelected += TransactionTypeFilterItemSelected;

                    var planTypeAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, planTypes);
                    planTypeAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
                    planTypeSpinner.Adapter = planTypeAdapter;

                    var statusAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, statusTypes);
                    statusAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
                    statusSpinner.Adapter = statusAdapter;

                    var claimantAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, claimants);
                    claimantAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
                    claimantSpinner.Adapter = claimantAdapter;

                    var reimbursementMethodAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, reimbursementMethods);
                    reimbursementMethodAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
                    reimbursementSpinner.Adapter = reimbursementMethodAdapter;
                }

                AlertDialog dialogPopup = alert.Create();
                // Tapping outside does not close the dialog, so Apply and Cancel are the intended
                // ways out.
                dialogPopup.SetCanceledOnTouchOutside(false);
                dialogPopup.RequestWindowFeature((int)WindowFeatures.NoTitle);
                // Show is skipped while the activity is finishing, since a dialog cannot attach to
                // a window that is going away.
                if (!IsFinishing) dialogPopup.Show();

                btnApply.Click += delegate
                {
                    ApplyClicked();
                    // Clearing the box sends an empty query to FilterTransactionsOnSearch, which
                    // then shows the filtered or full list and not a stale search result.
                    edtSearchBox.Text = "";
                    if (dialogPopup != null && dialogPopup.IsShowing) dialogPopup.Dismiss();
                };

                btnCancel.Click += delegate
                {
                    edtSearchBox.Text = "";
                    if (dialogPopup != null && dialogPopup.IsShowing) dialogPopup.Dismiss();
                };

            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.Transaction);
            }
        }

        /// <summary>
        /// Maps the amount spinner position to bounds. ApplyOtherFilters keeps rows with amount
        /// &gt; lower - 1 and amount &lt;= upper. For example, position 2 keeps amounts above 100
        /// up to 250, so 100.50 counts in that range. Position 6 sets upper to 0, meaning above
        /// 2500 with no cap. Position 0 leaves the old bounds in place, but ApplyOtherFilters
        /// ignores them at that position.
        /// </summary>
        private void AmountRangeFilterItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            switch (e.Position)
            {
                case 1:
                    iFilterAmountLowerLimit = 1; iFilterAmountUpperLimit = 100;
                    break;
                case 2:
                    iFilterAmountLowerLimit = 101; iFilterAmountUpperLimit = 250;
                    break;
                case 3:
                    iFilterAmountLowerLimit = 251; iFilterAmountUpperLimit = 500;
                    break;
                case 4:
                    iFilterAmountLowerLimit = 501; iFilterAmountUpperLimit = 1000;
                    break;
                case 5:
                    iFilterAmountLowerLimit = 1001; iFilterAmountUpperLimit = 2500;
                    break;
                case 6:
                    iFilterAmountLowerLimit = 2501; iFilterAmountUpperLimit = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picking "Premium Payment" hides the plan, claimant and status rows and relabels the
        /// method row, the same as the PB participant layout; any other choice shows them. The rows
        /// are only hidden, so their spinner selections still apply in ApplyOtherFilters.
        /// </summary>
        private void TransactionTypeFilterItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (txnTypes[e.Position].Equals("Premium Payment"))
            {
                lytPlanTypeRow.Visibility = ViewStates.Gone;
                lytClaimantRow.Visibility = ViewStates.Gone;
                lytStatusRow.Visibility = ViewStates.Gone;
                txtReimbursementTypeFilter.Text = "Payment method";
            }
            else
            {
                lytPlanTypeRow.Visibility = ViewStates.Visible;
                lytClaimantRow.Visibility = ViewStates.Visible;
                lytStatusRow.Visibility = ViewStates.Visible;
                txtReimbursementTypeFilter.Text = "Reimbursement method";
            }
        }

        /// <summary>
        /// Picking either date marks the popup's dates as changed. The new text is read back from
        /// the text fields when Apply runs.
        /// </summary>
        void OnStartDateSet(object sender, DatePickerDialog.DateSetEventArgs startDateEventArgs)
        {
            hasDateFilterApplied = true;
            this.txtStartDate.Text = AppUtils.ConvertDateTimeToString(startDateEventArgs.Date);
        }

        void OnEndDateSet(object sender, DatePickerDialog.DateSetEventArgs endDateEventArgs)
        {
            hasDateFilterApplied = true;
            this.txtEndDate.Text = AppUtils.ConvertDateTimeToString(endDateEventArgs.Date);
        }

        /// <summary>
        /// When a date was picked, validates the range and fetches again for it; the other filters
        /// are applied after that fetch. Otherwise it filters the already loaded list. Exceptions
        /// here are only logged, with no alert.
        /// </summary>
        private void ApplyClicked()
        {
            try
            {
                if (hasDateFilterApplied)
                {
                    // The fields are updated before validation, so a rejected range still becomes
                    // the window used by OnResume reloads and the next popup.
                    strStartDate = txtStartDate.Text;
                    strEndDate = txtEndDate.Text;
                    CultureInfo culture = new CultureInfo("en-US");
                    DateTime datStartDate = Convert.ToDateTime(strStartDate, culture);
                    DateTime datEndDate = Convert.ToDateTime(strEndDate, culture);
                    // Equal start and end dates are allowed; only a start after the end is
                    // rejected.
                    if (datStartDate > datEndDate)
                    {
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "Start Date cannot fall after End Date.");
                        return;
                    }
                    else
                    {
                        GetDateFilteredTransactions(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, 0, 0, datStartDate, datEndDate);
                    }
                }
                else
                {
                    ApplyOtherFilters(transactions);
                }

            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
            }
        }

        /// <summary>
        /// Fetches the chosen range, sending the dates as strings from FormatDateToyyyyMMdd. It
        /// then updates the label and runs ApplyOtherFilters over the new list, so the other popup
        /// choices still take effect. A null result shows the empty state and an alert. With no
        /// network, the list and screen are left unchanged.
        /// </summary>
        private async void GetDateFilteredTransactions(long userID, long participantID, long? participantPlanID, long? pbCoverageHeaderID, DateTime startDate, DateTime endDate)
        {
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Transactions..");
            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    // Clear empties the list object itself. The adapter from
                    // SetTransactionPageLayout and any search list that shares it are emptied too,
                    // and the notify shows that before the fetch.
                    if (transactions != null)
                        transactions.Clear();
                    transactionsListAdapter?.NotifyDataSetChanged();
                    progressDialog.Show();

                    var taskDetail = TransactionRepository.GetTransactionsAsync(userID, participantID, AppUtils.FormatDateToyyyyMMdd(startDate), AppUtils.FormatDateToyyyyMMdd(endDate));
                    transactions = await taskDetail;

                    if (transactions == null)
                    {
                        rvTransactionsList.Visibility = ViewStates.Gone;
                        lytNoTxnsNote.Visibility = ViewStates.Visible;
                        txtTransactionDateRangeMessage.Visibility = ViewStates.Gone;
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "No details to display");
                        return;
                    }

                    AndroidUtils.DismissDialog(progressDialog);
                    txtTransactionDateRangeMessage.Visibility = ViewStates.Visible;

                    // These locals hide the fields of the same names; the fields were already set
                    // from the popup text in ApplyClicked.
                    string strStartDate = AppUtils.ConvertDateTimeToString(startDate);
                    string strEndDate = AppUtils.ConvertDateTimeToString(endDate);
                    txtTransactionDateRangeMessage.Text = Resources.GetString(Resource.String.txnlabel)
                                        .Replace("*startdate*", strStartDate).Replace("*enddate*", strEndDate);

                    rvTransactionsList.Visibility = ViewStates.Visible;
                    lytNoTxnsNote.Visibility = ViewStates.Gone;
                    ApplyOtherFilters(transactions);
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
                AndroidUtils.LogLocalException(this, e, (int)Business.AppConstants.AppEnums.PageId.Transaction);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Narrows the given list with each spinner that is past "Select". The filters combine with
        /// AND, and the string ones need exact equality. Each step builds a new list, so the input
        /// is not modified. A non-empty result is stored in filteredTransactionsList and shown, and
        /// hasOtherFiltersApplied is set even when no spinner was used. An empty result shows the
        /// no-transactions note and clears the flag.
        /// </summary>
        private void ApplyOtherFilters(IList<TransactionDetailDTO> filteredTransactions)
        {
            if (filteredTransactions.Count > 0)
            {
                if (transactionTypeSpinner.SelectedItemPosition > 0)
                {
                    string selectedTxnType = transactionTypeSpinner.SelectedItem.ToString();
                    filteredTransactions = filteredTransactions.Where(x => x.TransactionType == selectedTxnType).ToList();
                }
                if (planTypeSpinner.SelectedItemPosition > 0)
                {
                    string selectedPlanType = planTypeSpinner.SelectedItem.ToString();
                    filteredTransactions = filteredTransactions.Where(x => x.PlanType == selectedPlanType).ToList();
                }
                if (amountSpinner.SelectedItemPosition > 0)
                {
                    // An upper limit of 0 comes only from the "above $2500" option, so the range
                    // has no top.
                    if (iFilterAmountUpperLimit == 0)
                        filteredTransactions = filteredTransactions.Where(x => x.GetAmountForSorting() > iFilterAmountLowerLimit - 1).ToList();
                    else
                    {
                        filteredTransactions = filteredTransactions.Where(x => x.GetAmountForSorting() > iFilterAmountLowerLimit - 1 && x.GetAmountForSorting() <= iFilterAmountUpperLimit).ToList();
                    }
                }
                if (claimantSpinner.SelectedItemPosition > 0)
                {
                    string selectedClaimant = claimantSpinner.SelectedItem.ToString();
                    filteredTransactions = filteredTransactions.Where(x => x.Claimant == selectedClaimant).ToList();
                }
                if (statusSpinner.SelectedItemPosition > 0)
                {
                    string selectedStatus = statusSpinner.SelectedItem.ToString();
                    filteredTransactions = filteredTransactions.Where(x => x.TransactionStatus == selectedStatus).ToList();
                }
                if (reimbursementSpinner.SelectedItemPosition > 0)
                {
                    string selectedReimbursementMethod = reimbursementSpinner.SelectedItem.ToString();
                    filteredTransactions = filteredTransactions.Where(x => x.PaymentMethod == selectedReimbursementMethod).ToList();
                }
                if (filteredTransactions.Count > 0)
                {
                    rvTransactionsList.Visibility = ViewStates.Visible;
                    lytNoTxnsNote.Visibility = ViewStates.Gone;
                    txtTransactionDateRangeMessage.Visibility = ViewStates.Visible;
                    hasOtherFiltersApplied = true;
                    filteredTransactionsList = filteredTransactions.ToList();
                    // The adapter is normally present after a load. A new one is created only if
                    // none exists yet, and ItemClick is wired to it so taps still open details.
                    if (transactionsListAdapter != null)
                    {
                        transactionsListAdapter.UpdateList(filteredTransactions);
                        transactionsListAdapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        transactionsListAdapter = new TransactionsListAdapter(filteredTransactions);
                        transactionsListAdapter.ItemClick += OnTransactionItemClick;
                        rvTransactionsList.SetAdapter(transactionsListAdapter);
                    }
                }
                else
                {
                    rvTransactionsList.Visibility = ViewStates.Gone;
                    lytNoTxnsNote.Visibility = ViewStates.Visible;
                    txtTransactionDateRangeMessage.Visibility = ViewStates.Gone;
                    hasOtherFiltersApplied = false;
                }
            }
            else
            {
                // An empty input list hides the list and clears the flag, but leaves the date
                // label as it was.
                rvTransactionsList.Visibility = ViewStates.Gone;
                lytNoTxnsNote.Visibility = ViewStates.Visible;
                hasOtherFiltersApplied = false;
            }
        }
    }
}
