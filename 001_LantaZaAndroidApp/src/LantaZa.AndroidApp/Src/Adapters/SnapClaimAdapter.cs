/*
 * An adapter with no data source: Count is fixed at 0, so a list or spinner bound to it has no
 * rows to request.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LantaZa.Business.Models;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class SnapClaimDistributionMethodAdapter : BaseAdapter
    {
        Context context;

        public SnapClaimDistributionMethodAdapter( Context context)
        {
            this.context = context;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, wrapped as a Java object, rather than any stored item.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            SnapClaimDistributionMethodAdapterViewHolder holder = null;

            if (view != null)
                holder = view.Tag as SnapClaimDistributionMethodAdapterViewHolder;

            if (holder == null)
            {
                holder = new SnapClaimDistributionMethodAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();

                view.Tag = holder;
            }
            return view;
        }

        public override int Count
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Declares no view fields; instances only occupy a row's Tag.
    /// </summary>
    class SnapClaimDistributionMethodAdapterViewHolder : Java.Lang.Object
    {

    }
}
