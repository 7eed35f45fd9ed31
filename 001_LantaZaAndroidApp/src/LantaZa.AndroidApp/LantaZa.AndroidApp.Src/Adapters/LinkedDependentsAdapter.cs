/*
 * Backs a ListView of linked dependents, showing each DependentDTO's full name in a row. Rows are
 * recycled through convertView, with a holder object kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Adapters
{
    class LinkedDependentsAdapter : BaseAdapter
    {
        private Context context;
        private List<DependentDTO> linkedDependentsList;

        public LinkedDependentsAdapter(Context context, List<DependentDTO> dependents)
        {
            this.context = context;
            linkedDependentsList = dependents;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, converted to a Java object, rather than the
            // DependentDTO.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LinkedDependentsAdapterViewHolder holder;
            // The row is inflated and its TextView cached only when no view is offered for reuse;
            // otherwise the holder stored in Tag is reused.
            if (view == null)
            {
                holder = new LinkedDependentsAdapterViewHolder();
                var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = layoutInflater.Inflate(Resource.Layout.linkedDependentsListRow, null);
                holder.TxtView = view.FindViewById<TextView>(Resource.Id.txtName);
                view.Tag = holder;
            }
            else {
                holder = view.Tag as LinkedDependentsAdapterViewHolder;
            }

            DependentDTO dependent = linkedDependentsList[position];
            holder.TxtView.Text = dependent.FullName;
            return view;
        }

        public override int Count => linkedDependentsList.Count;
    }

    /// <summary>
    /// A Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    class LinkedDependentsAdapterViewHolder : Java.Lang.Object {
        public TextView TxtView { get; set; }
    }
}
