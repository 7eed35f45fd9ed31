/*
 * Binds service categories to a spinner and shows each one as "CategoryID - CategoryType". The
 * constructor supplies the list and UpdateList swaps it; Count, the indexer and GetView all read
 * the current list. GetView reuses a recycled row when its Tag carries a
 * ServiceCodeSpinnerAdapterViewHolder, the holder type declared beside ServiceCodeSpinnerAdapter.
 * Otherwise it inflates custom_spinner_item and caches the row's text view in a new holder.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class ServiceCategorySpinnerAdapter : BaseAdapter<ServiceCategoryDTO>
    {
        Context context;
        List<ServiceCategoryDTO> serviceCategoriesList;

        public ServiceCategorySpinnerAdapter(Context context, List<ServiceCategoryDTO> serviceCategories)
        {
            this.context = context;
            // Keeps the caller's list itself, not a copy, so the caller's later edits show up here
            // until UpdateList replaces it.
            serviceCategoriesList = serviceCategories;
        }

        public override int Count
        {
            get { return serviceCategoriesList.Count; }
        }

        public override ServiceCategoryDTO this[int position]
        {
            get { return serviceCategoriesList[position]; }
        }

        public void UpdateList(List<ServiceCategoryDTO> list)
        {
            // Copies via ToList, so after this call the adapter holds its own list instance,
            // unlike after construction.
            serviceCategoriesList = list.ToList();
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View serviceCategoryView = convertView;
            ServiceCodeSpinnerAdapterViewHolder holder = null;

            if (serviceCategoryView != null)
                holder = serviceCategoryView.Tag as ServiceCodeSpinnerAdapterViewHolder;

            // Null when there is no view to reuse or its Tag holds another type; a new row is
            // inflated in that case.
            if (holder == null)
            {
                holder = new ServiceCodeSpinnerAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

                serviceCategoryView = inflater.Inflate(Resource.Layout.custom_spinner_item, null);

                holder.TxtView = serviceCategoryView.FindViewById<TextView>(Resource.Id.txtview);

                //cache the view holder
                serviceCategoryView.Tag = holder;
            }


            ////Populate data 
            var serviceCategoryItem = serviceCategoriesList[position];

            // Id 7 and type X give "7 - X".
            holder.TxtView.SetText(serviceCategoryItem.CategoryID + " - " + serviceCategoryItem.CategoryType, TextView.BufferType.Normal);

            return serviceCategoryView;
        }
    }

    internal class ServiceCategorySpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView TxtView { get; set; }
    }
}
