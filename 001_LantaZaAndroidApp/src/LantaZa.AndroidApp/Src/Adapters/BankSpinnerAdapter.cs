/*
 * Feeds a spinner with the user's bank accounts, showing each as its trimmed bank name and last
 * four digits. GetView uses the view-holder pattern: a new row is inflated and its TextView cached
 * in a BankListHolder stored on the view's Tag, while a recycled row takes the holder back from
 * its Tag.
 */
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using LantaZa.Business.Models;
using Android.Content;
using Java.Lang;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class BankSpinnerAdapter : BaseAdapter<UserBankDetailDTO>
    {
        private Context context;
        private List<UserBankDetailDTO> userBankList;

        public BankSpinnerAdapter(Context context, List<UserBankDetailDTO> userBankList)
        {
            this.context = context;
            this.userBankList = userBankList;
        }

        public override UserBankDetailDTO this[int position] => userBankList[position];

        /// <summary>
        /// Item ids are the positions themselves.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var view = convertView;
            BankListHolder holder = null;
            if (view == null)
            {
                holder = new BankListHolder();
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = inflater.Inflate(Resource.Layout.item_account_type, null);
                holder.TxtView = view.FindViewById<TextView>(Resource.Id.tvSpinnerItem);
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as BankListHolder;
            }
            var item = userBankList[position];
            // Only the bank name is trimmed, so a name with trailing spaces and last four 1234
            // shows as the name, a hyphen and 1234 with no spaces around the hyphen.
            holder.TxtView.Text = item.BankName.Trim() + "-" + item.LastFour;
            return view;
        }

        public override int Count => userBankList.Count;
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
    /// </summary>
    class BankListHolder : Object
    {
        public TextView TxtView { get; set; }
    }
}
