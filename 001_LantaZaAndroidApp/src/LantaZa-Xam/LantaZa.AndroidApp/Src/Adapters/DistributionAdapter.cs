/*
 * Supplies a spinner with a list of distribution method names and uses one row layout for both the
 * closed selection and the drop-down rows. Each row is recycled through a holder kept in the
 * view's Tag, so the row's TextView is looked up only when the row is first inflated.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class DistributionAdapter : BaseAdapter
    {
        private Context context;
        private string[] distributionMethods;

        /// <summary>
        /// The array is kept by reference. Count and each row read it live, and a position maps
        /// directly to an array index.
        /// </summary>
        public DistributionAdapter(Context context, string[] localDisbursementMethods)
        {
            this.context = context;
            distributionMethods = localDisbursementMethods;
        }

        public override int Count => distributionMethods.Length;

        public override Java.Lang.Object GetItem(int position)
        {
            return distributionMethods[position];
        }

        public override long GetItemId(int position)
        {
            // The position is used as the id, so an id is stable only while the array order stays
            // the same.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomDropDownView(position, convertView, parent);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomDropDownView(position, convertView, parent);
        }

        /// <summary>
        /// GetView and GetDropDownView both call this method, so the selected item and the open
        /// list look the same.
        /// </summary>
        private View GetCustomDropDownView(int position, View convertView, ViewGroup parent)
        {
            DistributionMethodHolder holder;
            string method = distributionMethods[position];
            View view = convertView;

            // A null convertView means there is no recycled row. A fresh row is inflated and its
            // TextView lookup is cached in a holder on the Tag.
            if (view == null)
            {
                holder = new DistributionMethodHolder();
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = inflater.Inflate(Resource.Layout.distribution_method_item, null);
                holder.txtDistMethod = view.FindViewById<TextView>(Resource.Id.txtDistMethod);
                view.Tag = holder;
            }
            else
            {
                // A reused row returns its holder from the Tag. The as-cast yields null if the Tag
                // holds anything else, and in that case the row's text is left as it was.
                holder = view.Tag as DistributionMethodHolder;
            }

            if (holder != null)
            {
                holder.txtDistMethod.Text = method;
            }

            return view;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so that an instance can be stored in View.Tag.
    /// </summary>
    internal class DistributionMethodHolder : Java.Lang.Object
    {
        public TextView txtDistMethod { get; set; }
    }
}
