/*
 * Binds service codes to a spinner as "Code - Description". The constructor supplies a list held
 * by reference, and UpdateList replaces it with a ToList copy. GetView recycles rows through a
 * view holder cached in the view's Tag and inflates custom_spinner_item2 when none is found.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class ServiceCodeSpinnerAdapter : BaseAdapter<ServiceCodeDTO>
    {
        Context context;
        /// <summary>
        /// Holds the constructor's list by reference until UpdateList swaps in a copy.
        /// </summary>
        List<ServiceCodeDTO> serviceCodesList;

        public ServiceCodeSpinnerAdapter(Context context, List<ServiceCodeDTO> serviceCodes)
        {
            this.context = context;
            serviceCodesList = serviceCodes;
        }

        public override ServiceCodeDTO this[int position]
        {
            get { return serviceCodesList[position]; }
        }
        public void UpdateList(List<ServiceCodeDTO> list)
        {
            serviceCodesList = list.ToList();
        }

        public override int Count
        {
            get { return serviceCodesList.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View serviceCodeView = convertView;
            ServiceCodeSpinnerAdapterViewHolder holder = null;

            // A recycled view is reused only when its Tag is this holder type; otherwise the
            // as-cast yields null.
            if (serviceCodeView != null)
                holder = serviceCodeView.Tag as ServiceCodeSpinnerAdapterViewHolder;

            if (holder == null)
            {
                holder = new ServiceCodeSpinnerAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
                
                serviceCodeView = inflater.Inflate(Resource.Layout.custom_spinner_item2, null);

                holder.TxtView = serviceCodeView.FindViewById<TextView>(Resource.Id.txtview);

                //cache the view holder
                serviceCodeView.Tag = holder;
            }


            //Populate data 
            var serviceCodeItem = serviceCodesList[position];

            // Code C and description D give "C - D".
            holder.TxtView.SetText(serviceCodeItem.Code + " - " + serviceCodeItem.Description, TextView.BufferType.Normal);

            return serviceCodeView;
        }
    }

    /// <summary>
    /// Also used by ServiceCategorySpinnerAdapter; it caches the row's single text view, so
    /// FindViewById runs once per inflated row.
    /// </summary>
    internal class ServiceCodeSpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }

    }
}
