/*
 * Shows the pending investment transactions for one plan and lets the user cancel any of them.
 * OnCreate reads the plan ID from the intent and binds an adapter to a list field that this class
 * owns, then starts GetPendingInvestmentTransactions, which clears and refills that same list in
 * place. A delete tap raised by the adapter opens a Yes/No dialog. Yes runs
 * CancelPendingTransaction, and a successful cancel shows an OK dialog whose button fetches the
 * list again. Both network methods share the progressDialog field, and each call replaces it with
 * a new dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.App.ActionBar;
using AlertDialog = Android.App.AlertDialog;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop means an intent for this activity while it is already on top does not stack a
    /// second copy; the screen stays in portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PendingInvestmentTransactionsActivity : AppCompatActivity
    {
        #region Variables

        private ImageView imgPendingTransactionsIcon;
        private TextView txtPendingTransactionsTitle;

        /// <summary>
        /// The adapter is given this exact instance, so refreshes must mutate it with
        /// Clear/AddRange rather than assign a new list, or the adapter would keep showing the old
        /// rows.
        /// </summary>
        private List<PendingInvestmentTransactionDTO> pendingInvestmentTransactions;

        private PendingInvestmentTransactionAdapter pendingInvestmentTransactionAdapter;

        /// <summary>
        /// Each fetch or cancel overwrites this field, so later DismissDialog calls act on the
        /// dialog created most recently.
        /// </summary>
        private AlertDialog progressDialog;

        /// <summary>
        /// Read once in OnCreate and reused for the first fetch and for every confirmation dialog.
        /// </summary>
        private long planID;

        /// <summary>
        /// Resolved from the container on every access rather than cached in a field.
        /// </summary>
        private IInvestmentRepository InvestmentRepository => IocRegistration.Instance.GetInstance<IInvestmentRepository>();

        #endregion

        #region Constants

        private const string Tag = "***LantaZa.PendingInvestmentTransactionsActivity***";

        #endregion

        #region Overridden methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PendingInvestmentTransactions);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            imgPendingTransactionsIcon = FindViewById<ImageView>(Resource.Id.imgPendingTransactions);
            txtPendingTransactionsTitle = FindViewById<TextView>(Resource.Id.txtPendingTransactionsTitle);

            AndroidX.RecyclerView.Widget.RecyclerView pendingTransactionsList = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.pendingTransactionsList);

            // Custom colors apply only when the login details carry a customizable element ID
            // above zero; otherwise the layout's own colors stay.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                var mobileCustomizableElements = Singleton.Instance.LoginDetails;

                this.ApplyPageCustomization(iconColor: mobileCustomizableElements.IconColor,
                                            textLinkColor: mobileCustomizableElements.TextLinkColor);
            }

            // Falls back to 0 when the caller sets no extra, and that value is passed through to
            // the repository unchanged.
            planID = Intent.GetLongExtra("SelectedBenefitPlanId", 0);

            pendingTransactionsList.SetLayoutManager(new LinearLayoutManager(this));
            // The list is created before the adapter so the adapter holds the same instance that
            // later fetches fill.
            pendingInvestmentTransactions = new List<PendingInvestmentTransactionDTO>();
            pendingInvestmentTransactionAdapter = new PendingInvestmentTransactionAdapter(this, pendingInvestmentTransactions);
            pendingTransactionsList.SetAdapter(pendingInvestmentTransactionAdapter);

            // The item comes from the adapter row. A null BatchID becomes 0 through
            // GetValueOrDefault, and TpaID is read at tap time, not at creation.
            pendingInvestmentTransactionAdapter.DeleteTransactionClick += (sender, item) =>
            {
                this.DisplayConfirmationDialog(context: this,
                                               title: this.Resources.GetString(Resource.String.common_class_alert_dialog_title),
                                               message: this.CreateCancelTransactionConfirmationString(transactionDate: item.TransactionDate,
                                                                                                       transferType: item.TransferType,
                                                                                                       amount: item.Amount),
                                               planID: this.planID,
                                               tpaID: Singleton.Instance.TpaID,
                                               transferType: item.TransferType,
                                               batchId: item.BatchID.GetValueOrDefault());
            };

            // Runs as async void, so OnCreate returns before the data arrives and the list starts
            // out empty.
            this.GetPendingInvestmentTransactions(planID: this.planID);
        }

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

        #endregion

        #region Private methods

        /// <summary>
        /// Both the icon tint and the title text take iconColor. Color.ParseColor throws on a null
        /// or unparsable string.
        /// </summary>
        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgPendingTransactionsIcon.SetColorFilter(Android.Graphics.Color.ParseColor(iconColor));
            txtPendingTransactionsTitle.SetTextColor(Android.Graphics.Color.ParseColor(iconColor));
        }

        /// <summary>
        /// With no network nothing is shown and the list is left as it was. A null or empty result
        /// dismisses the progress dialog and raises an alert without touching the list. Otherwise
        /// the rows are replaced in place.
        /// </summary>
        private async void GetPendingInvestmentTransactions(long planID)
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Fetching pending transaction details..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();

                    var pendingTransactionResponse = await this.InvestmentRepository
                                                               .GetPendingInvestmentTransactionsAsync(participantPlanID: planID,
                                                                                                      tpaID: Singleton.Instance.TpaID);
                    if (pendingTransactionResponse == null || !pendingTransactionResponse.Any())
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayAlert(context: this,
                                                  title: this.Resources.GetString(Resource.String.common_text_exception),
                                                  message: "No pending transaction details found.",
                                                  ShouldActivityBeFinished: true);
                        return;
                    }

                    AndroidUtils.DismissDialog(this.progressDialog);
                    // Example: with three old rows and a two-item response, Clear empties the
                    // list, AddRange adds two, and NotifyDataSetChanged makes the adapter redraw
                    // every row.
                    this.pendingInvestmentTransactions?.Clear();
                    this.pendingInvestmentTransactions?.AddRange(pendingTransactionResponse);
                    this.pendingInvestmentTransactionAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the awaited repository call, is logged, closes
                // the progress dialog and shows a generic message; the list stays unchanged.
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 54);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this,
                                           Resources.GetString(Resource.String.common_text_exception),
                                           "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// Parameters come from the confirmation dialog's captured values. A false result shows an
        /// error and does no refresh. A true result reloads the list only after the user taps OK in
        /// the success dialog.
        /// </summary>
        private async void CancelPendingTransaction(long planID, long tpaID, string transactionType, int batchId)
        {
            this.progressDialog = AndroidUtils.GetProgressBar(this, "Cancelling the transaction..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();

                    bool isTransactionCancelled = await this.InvestmentRepository
                                                               .CancelPendingTransactionAsync(participantPlanID: planID,
                                                                                              tpaID: tpaID,
                                                                                              transactionType: transactionType,
                                                                                              batchId: batchId);

                    if (!isTransactionCancelled)
                    {
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this,
                                                   Resources.GetString(Resource.String.common_text_exception),
                                                   "Cancellation request of transaction not submitted!");
                        return;
                    }

                    AndroidUtils.DismissDialog(this.progressDialog);

                    // Among the dialog's handlers, only the OK button reloads the list, so the
                    // cancelled row stays visible until the user taps OK.
                    this.DisplayCustomDialog(context: this,
                                             title: this.Resources.GetString(Resource.String.common_text_exception),
                                             message: "Transaction cancelled.",
                                             planID: planID);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 54);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this,
                                           Resources.GetString(Resource.String.common_text_exception),
                                           "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The buttons are added with null listeners and wired after Show, because GetButton
        /// returns the buttons only once the dialog has been shown. Attaching Click replaces the
        /// button's built-in handler, so each handler dismisses the dialog itself.
        /// </summary>
        private void DisplayConfirmationDialog(Context context, string title, string message, long planID, long tpaID, string transferType, int batchId)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context, Resource.Style.AlertDialogCustom);

            // An empty title leaves the dialog untitled. The title must not be null, since Equals
            // is called on it.
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);

            builder.SetPositiveButton("Yes", (EventHandler<DialogClickEventArgs>)null);
            builder.SetNegativeButton("No", (EventHandler<DialogClickEventArgs>)null);

            var dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);

            // If the activity is finishing, this returns before Show and before the buttons are
            // wired, so no dialog appears and no cancellation can start. The context must be an
            // Activity for the cast to succeed.
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            var dialogYesButton = dialog.GetButton((int)DialogButtonType.Positive);
            dialogYesButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                // Uses the plan, TPA, type and batch values captured when the dialog was built.
                this.CancelPendingTransaction(planID: planID, tpaID: tpaID, transactionType: transferType, batchId: batchId);
            };

            var dialogNoButton = dialog.GetButton((int)DialogButtonType.Negative);
            dialogNoButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            };

            // Button colors are set after Show, because the buttons do not exist before then.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                dialogYesButton.SetTextColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                dialogNoButton.SetTextColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

        /// <summary>
        /// Uses the same build-show-wire order as DisplayConfirmationDialog, and its only button
        /// triggers a reload for planID.
        /// </summary>
        private void DisplayCustomDialog(Context context, string title, string message, long planID)
        {
            var builder = new AlertDialog.Builder(context, Resource.Style.AlertDialogCustom);
            if (!title.Equals(string.Empty))
            {
                builder.SetTitle(title);
            }
            builder.SetMessage(message);

            // OK sits in the negative slot, so it is looked up below with
            // DialogButtonType.Negative.
            builder.SetNegativeButton("OK", (EventHandler<DialogClickEventArgs>)null);

            var dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            if (((Activity)context).IsFinishing)
            {
                return;
            }
            dialog.Show();

            var dialogOkButton = dialog.GetButton((int)DialogButtonType.Negative);
            dialogOkButton.Click += (sender, args) =>
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                this.GetPendingInvestmentTransactions(planID: planID);
            };

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                dialogOkButton.SetTextColor(Android.Graphics.Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

        /// <summary>
        /// The match is case-sensitive, and a null transferType throws. Example: "Rebalance" gives
        /// "Are you sure you want to cancel the Rebalance transaction on &lt;date&gt; ?" with no
        /// amount. Any other type, such as "X", gives "...cancel this transaction to X
        /// &lt;formatted amount&gt; on &lt;date&gt; ?".
        /// </summary>
        private string CreateCancelTransactionConfirmationString(DateTime? transactionDate, string transferType, decimal? amount)
        {
            string formattedTransactionDate = AppUtils.ConvertNullableDateTimeToMMDDYYYY(dateTime: transactionDate);
            string formattedAmount = AppUtils.ConvertToCurrency(amount);

            if (transferType.Equals("Rebalance") || transferType.Equals("Transfer"))
            {
                return string.Format("Are you sure you want to cancel the {0} transaction on {1} ?",
                                     transferType,
                                     formattedTransactionDate);
            }

            return string.Format("Are you sure you want to cancel this transaction to {0} {1} on {2} ?",
                                     transferType,
                                     formattedAmount,
                                     formattedTransactionDate);
        }

        #endregion
    }
}
