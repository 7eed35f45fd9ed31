/*
 * Shows the shared transaction list as swipeable detail pages, opening at the position passed in
 * the intent, with a tab strip kept in step with the pager. The adapter raises two events. The
 * payment-breakdown event opens a breakdown screen for the claim. The action event records the
 * chosen item and either opens receipt capture for a result or opens the repayment screen. When
 * receipt capture returns Ok, UploadAsync sends every locally stored receipt against the selected
 * item's ClaimDetailID. Only if all uploads succeed does it delete the local receipts, clear
 * IsReceiptRequired on matching items, and refresh both this adapter and the transactions list
 * adapter.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager2.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.Dialog;
using Google.Android.Material.Tabs;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using LantaZa.Data;
using LantaZa.Data.Database;
using LantaZa.Data.Database.Models;
using LantaZa.Data.Interfaces;
using Java.Lang;
using AlertDialog = Android.App.AlertDialog;
using Exception = Java.Lang.Exception;

namespace LantaZa.AndroidApp.Src.Activities
{
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TransactionDetailActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private const string Tag = "***LantaZa.TransactionDetailActivity***";
        /// <summary>
        /// OnActivityResult uses this code to recognize the return from the receipt screen.
        /// </summary>
        private const int ReceiptRequestCode = 6005;

        private AlertDialog progressDialog;
        /// <summary>
        /// Set by the action click and read by UploadAsync for its ClaimDetailID, so an upload only
        /// makes sense after that click.
        /// </summary>
        private TransactionDetailDTO selectedTransactionItem;
        private TransactionDetailAdapter transactionDetailAdapter;

        private IClaimRepository ClaimRepository => IocRegistration.Instance.GetInstance<IClaimRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_transaction_detail);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            ViewPager2 viewPager = FindViewById<ViewPager2>(Resource.Id.viewPager);
            // The adapter wraps the shared transaction list, and the starting page defaults to 0
            // when the extra is absent.
            transactionDetailAdapter = new TransactionDetailAdapter(this, Singleton.Instance.Transactions);
            viewPager.Adapter = transactionDetailAdapter;
            // Passing false jumps straight to the page without a scroll animation.
            viewPager.SetCurrentItem(Intent.GetIntExtra("SelectedTransactionItemPosition", 0), false);

            TabLayout tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            var tabConfigurationStrategy = new TabConfigurationStrategy();
            var tabLayoutMediator = new TabLayoutMediator(tabLayout, viewPager, tabConfigurationStrategy);
            // The mediator creates one tab per page and follows the pager. The strategy leaves
            // each tab without text or icon.
            tabLayoutMediator.Attach();

            transactionDetailAdapter.PbPaymentBreakdownClick += (sender, transactionItem) =>
            {
                Intent intent = new Intent(this, typeof(PBPaymentBreakdownActivity));
                intent.PutExtra("PBTransactionClaimNumberKey", transactionItem.ClaimNumber);
                // The amount is sent as a string produced by ToString, not as a number.
                intent.PutExtra("PBTransactionAmountKey", transactionItem.TransactionAmount.ToString());
                StartActivity(intent);
            };

            transactionDetailAdapter.ActionClick += (sender, transactionItem) =>
            {
                selectedTransactionItem = transactionItem;
                // Receipt capture takes priority over repayment. An item with neither flag set
                // only records the selection.
                if (transactionItem.IsReceiptRequired)
                {
                    Intent receiptsIntent = new Intent(this, typeof(SnapclaimReceiptActivity));
                    StartActivityForResult(receiptsIntent, ReceiptRequestCode);
                    return;
                }

                if (transactionItem.IsIneligibleTxn)
                {
                    string provider = transactionItem.MerchantName;
                    var repaymentIntent = new Intent(this, typeof(MakeARepaymentActivity));
                    // The repayment screen gets only strings: the service date and amount as
                    // formatted by AppUtils, and the balance due via ToString.
                    repaymentIntent.PutExtra("RepaymentServiceDateKey", AppUtils.ConvertNullableDateTimeToMMDDYYYY(transactionItem.ServiceStartDate));
                    repaymentIntent.PutExtra("RepaymentProviderKey", provider);
                    repaymentIntent.PutExtra("RepaymentTxnAmountKey", AppUtils.ConvertToCurrency(transactionItem.TransactionAmount));
                    repaymentIntent.PutExtra("RepaymentBalanceDueKey", transactionItem.BalanceDue.ToString());
                    repaymentIntent.PutExtra("RepaymentClaimProcessIdKey", transactionItem.ClaimProcessID);
                    StartActivity(repaymentIntent);
                    Finish();
                    // The static flag tells the transactions screen to reload. Finish does not
                    // stop this method, so the flag is still set.
                    TransactionsActivity.shouldReloadTransactions = true;
                }
            };

        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Check which request it is that we're responding to    
            if (requestCode == ReceiptRequestCode && resultCode == Result.Ok)
            {
                // UploadAsync is async void, so this callback returns before the upload finishes.
                UploadAsync();
            }
        }

        private async void UploadAsync()
        {
            // Nothing happens when no receipts are stored. The same false argument is passed to
            // the delete call below, so both calls work on the same set of receipts.
            List<Receipt> receipts = SQLiteDBHelper.GetInstance.GetAllReceipts(false);
            if (receipts.Count > 0)
            {
                int uploadedImageCount = 0;
                try
                {
                    // Without a network connection the method does nothing and the receipts remain
                    // stored.
                    if (AndroidUtils.IsNetworkAvailable(this))
                    {
                        progressDialog = AndroidUtils.GetProgressBar(this, "Uploading receipts..");
                        progressDialog.Show();

                        // Receipts are uploaded one at a time. A false result only leaves the
                        // count short, and the loop still continues.
                        foreach (var receipt in receipts)
                        {
                            var receiptItem = new ReceiptDTO()
                            {
                                ReceiptFileName = receipt.ReceiptFileName,
                                ReceiptFile = receipt.ReceiptFile
                            };
                            var task = await ClaimRepository.UploadReceiptAsync(Singleton.Instance.LoginDetails.ParticipantID,
                                Singleton.Instance.LoginDetails.EmployerID, selectedTransactionItem.ClaimDetailID, receiptItem);
                            if (task)
                            {
                                uploadedImageCount++;
                            }
                        }

                        // Local receipts are deleted only when every upload succeeded; for
                        // example, with 3 stored and 2 uploaded they are kept and the warning
                        // below is shown.
                        if (uploadedImageCount == receipts.Count)
                        {
                            SQLiteDBHelper.GetInstance.DeleteAllReceipts(false);

                            List<TransactionDetailDTO> transactionDetailItems = new List<TransactionDetailDTO>();
                            // Rebuilds the item list, clearing IsReceiptRequired on every item
                            // with the selected ClaimDetailID so their action no longer asks for a
                            // receipt.
                            foreach (var transactionItem in transactionDetailAdapter.GetTransactions())
                            {
                                if (transactionItem.ClaimDetailID == selectedTransactionItem.ClaimDetailID)
                                {
                                    transactionItem.IsReceiptRequired = false;
                                }

                                transactionDetailItems.Add(transactionItem);
                            }
                            transactionDetailAdapter.UpdateList(transactionDetailItems);
                            transactionDetailAdapter.NotifyDataSetChanged();
                            // The static list adapter of the transactions screen may be null, so
                            // it is only updated when it exists.
                            TransactionsActivity.transactionsListAdapter?.UpdateList(transactionDetailItems);
                            TransactionsActivity.transactionsListAdapter?.NotifyDataSetChanged();
                            return;
                        }

                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert),
                            "Some of the images that you've selected were not uploaded.");
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from the uploads or the database is logged both to the Android
                    // log and through LogLocalException, and the user sees a generic message.
                    Log.Error(Tag, ex.Message);
                    AndroidUtils.LogLocalException(this, ex, 11);
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.alert), "There is something wrong with your application, please contact your administrator.");
                }
                finally
                {
                    // Also runs after the early return on full success, so the progress dialog is
                    // closed on every path.
                    AndroidUtils.DismissDialog(progressDialog);
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The toolbar's up arrow behaves the same as the Back button.
            if (id == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Configures nothing, so tabs keep their default empty look.
        /// </summary>
        private class TabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
        {
            public void OnConfigureTab(TabLayout.Tab tab, int position)
            {
            }
        }
    }
}
