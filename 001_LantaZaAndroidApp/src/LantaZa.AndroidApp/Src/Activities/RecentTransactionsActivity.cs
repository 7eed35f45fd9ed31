/*
 * Lists the participant's recent transactions for one plan and opens a detail page for a tapped
 * row. OnCreate reads the plan id from the "ParticipantPlanIdKey" extra, applies branding and
 * calls GetTransactions. GetTransactions fetches the list through the transaction repository and
 * hands it to SetTransactionPageLayout, which builds the RecyclerView. A tap passes the row
 * position to TransactionDetailActivity and stores the adapter's list in the shared Singleton
 * alongside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    [global::Android.App.ActivityAttribute(Label = "", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class RecentTransactionsActivity : AppCompatActivity
    {
        private TextView txtTransactionPageTitle;
        private ImageView imgTransctionIcon;
        private AndroidX.RecyclerView.Widget.RecyclerView rvTransactionsList;
        private LinearLayout lytNoTxnsNote;

        private long participantPlanID;
        private long pbCoverageHeaderID;
        /// <summary>
        /// This field and the adapter stay null until SetTransactionPageLayout receives a non-empty
        /// list; rows that can raise ItemClick exist only after that.
        /// </summary>
        private AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager txnLayoutManager;
        /// <summary>
        /// GetTransactions sets this to an empty list first; it becomes null only if the repository
        /// returns null.
        /// </summary>
        private IList<TransactionDetailDTO> transactions;
        private TransactionsListAdapter transactionsListAdapter;

        private const string Tag = "***LantaZa.RecentTransactionsActivity***";

        private Android.App.AlertDialog progressDialog;

        private ITransactionRepository TransactionRepository
        {
            get
            {
                return IocRegistration.Instance.GetInstance<ITransactionRepository>();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_recent_transactions);

            var recentTransactionPageToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.appPageToolbar);
            SetSupportActionBar(recentTransactionPageToolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            this.txtTransactionPageTitle = FindViewById<TextView>(Resource.Id.txtTransactionPageTitle);
            this.imgTransctionIcon = FindViewById<ImageView>(Resource.Id.imgTransactionIcon);
            this.rvTransactionsList = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.rvTransactionsList);
            this.lytNoTxnsNote = FindViewById<LinearLayout>(Resource.Id.lytNoTxnsNote);

            //get the intent values
            this.participantPlanID = this.Intent.GetLongExtra("ParticipantPlanIdKey", 0);

            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor, Singleton.Instance.LoginDetails.TextLinkColor);
            }

            GetTransactions(Singleton.Instance.LoginDetails.UserID, Singleton.Instance.LoginDetails.ParticipantID, this.participantPlanID);
        }

        private void ApplyPageCustomization(string iconColor, string textLinkColor)
        {
            imgTransctionIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtTransactionPageTitle.SetTextColor(Color.ParseColor(iconColor));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    // Up goes through OnBackPressed, so it closes the page the same way the back
                    // key does.
                    OnBackPressed();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }

        }

        /// <summary>
        /// After the network check there are two outcomes. A null result shows the no-transactions
        /// note plus a dialog. Any list, even an empty one, shows the RecyclerView. For example, a
        /// plan id of 0 skips the fetch and leaves the empty list in place, so it takes the list
        /// branch; there SetTransactionPageLayout attaches no adapter and the note stays hidden.
        /// </summary>
        private async void GetTransactions(long userID, long participantID, long participantPlanID)
        {
            transactions = new List<TransactionDetailDTO>();

            // Created before the network check, so the catch block can dismiss it whichever step
            // threw.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching your Recent Transactions..");

            try
            {
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    this.progressDialog.Show();

                    // Only a positive plan id triggers the fetch; 0, the default when the extra is
                    // missing, keeps the empty list.
                    if (participantPlanID > 0)
                    {
                        Task<IList<TransactionDetailDTO>> transactionsTask = this.TransactionRepository.GetPlanRecentTransactionsAsync(userID, participantID, participantPlanID);
                        transactions = await transactionsTask;
                    }

                    if (transactions == null)
                    {
                        rvTransactionsList.Visibility = ViewStates.Gone;
                        lytNoTxnsNote.Visibility = ViewStates.Visible;
                        AndroidUtils.DismissDialog(this.progressDialog);
                        AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "No details to display");
                    }
                    else
                    {
                        rvTransactionsList.Visibility = ViewStates.Visible;
                        lytNoTxnsNote.Visibility = ViewStates.Gone;
                        // In this branch the dialog is dismissed inside SetTransactionPageLayout
                        // rather than here.
                        SetTransactionPageLayout();
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, 35);
                AndroidUtils.DismissDialog(this.progressDialog);
                AndroidUtils.DisplayDialog(this, this.Resources.GetString(Resource.String.errorPageTitle), "There is something wrong with your application, please contact your administrator.");
            }
        }

        private void SetTransactionPageLayout()
        {
            // With zero items the adapter and layout manager are never created, and only the
            // dismissal below runs.
            if (transactions.Count > 0)
            {
                txnLayoutManager = new LinearLayoutManager(this);
                transactionsListAdapter = new TransactionsListAdapter(transactions);
                rvTransactionsList.SetLayoutManager(txnLayoutManager);
                transactionsListAdapter.ItemClick += OnTransactionItemClick;
                rvTransactionsList.SetAdapter(transactionsListAdapter);
            }

            // The dismissal sits outside the count check, so the dialog also closes for an empty
            // list.
            AndroidUtils.DismissDialog(this.progressDialog);
        }

        //send each transaction element's position to transaction activity
        private void OnTransactionItemClick(object sender, int pos)
        {
            Intent transactionDetailPage = new Intent(this, typeof(TransactionDetailActivity));
            transactionDetailPage.PutExtra("SelectedTransactionItemPosition", pos);
            // The list is read from the adapter at click time and written to the shared Singleton
            // just before the detail page starts, which receives the position as an int extra.
            Singleton.Instance.Transactions = transactionsListAdapter.GetTransactions();
            this.StartActivity(transactionDetailPage);
        }
    }
}
