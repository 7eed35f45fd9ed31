/*
 * Supplies claimant rows to a spinner. The closed spinner and each drop-down row are both drawn by
 * one private method. That method inflates a row layout, caches its name TextView in a holder
 * stored in the view's Tag, and fills it with the claimant's FullName. Count and the indexer read
 * the same list object the caller passed in.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using LantaZa.Business.Models;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class ClaimantSpinnerAdapter : BaseAdapter<ClaimantDTO>
    {

        private Context context;

        List<ClaimantDTO> claimants;

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so the adapter reflects that list
        /// as it is at each call.
        /// </summary>
        public ClaimantSpinnerAdapter(Context context, List<ClaimantDTO> claimantData)
        {
            this.context = context;
            claimants = claimantData;
        }

        public override int Count
        {
            get { return claimants.Count; }
        }

        public override ClaimantDTO this[int position]
        {
            get
            {
                return claimants[position];
            }
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the id, so an item's id changes if the list order changes.
            return position;
        }

        /// <summary>
        /// The closed spinner shows the selected item with the same row layout the drop-down uses.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomDropDownView(position, convertView, parent);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomDropDownView(position, convertView, parent);
        }

        private View GetCustomDropDownView(int position, View convertView, ViewGroup parent)
        {
            ClaimantSpinnerAdapterViewHolder holder = null;
            ClaimantDTO currentClaimant = claimants[position];

            // convertView is a row being recycled by the spinner. When it is null, a new row is
            // inflated and its TextView lookup is cached in the holder, so later reuse skips
            // FindViewById.
            View v = convertView;
            if (v == null)
            {
                holder = new ClaimantSpinnerAdapterViewHolder();
                LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                v = vi.Inflate(Resource.Layout.claimantcustomdropdown, null);
                holder.ClaimantNameTextView = v.FindViewById<TextView>(Resource.Id.claimant_name_customdropdown);
                v.Tag = holder;
            }
            else
            {
                holder = v.Tag as ClaimantSpinnerAdapterViewHolder;
            }

            // Runs for both new and recycled rows, so a reused view's old name is always
            // overwritten.
            holder.ClaimantNameTextView.SetText(currentClaimant.FullName, TextView.BufferType.Normal);

            return v;
        }
    }

    /// <summary>
    /// Object here resolves to Java.Lang.Object through the using, which lets an instance be stored
    /// in View.Tag.
    /// </summary>
    class ClaimantSpinnerAdapterViewHolder : Object
    {
        public TextView ClaimantNameTextView { get; set; }
    }
}
