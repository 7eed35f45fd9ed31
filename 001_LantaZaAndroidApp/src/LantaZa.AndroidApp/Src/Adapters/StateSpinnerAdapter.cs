/*
 * Binds states to a spinner and shows each state's Name. GetView and GetDropDownView both delegate
 * to GetCustomDropDownView, so the closed spinner and its open drop-down list draw rows from the
 * same layout, custom_spinner_item3. That helper inflates a row and stores a StatesHolder in its
 * Tag when no view is offered for reuse. A reused view gets its holder back from the Tag.
 */
using Android.Widget;
using System.Collections.Generic;
using LantaZa.Business.Models;
using Android.Views;
using Android.Content;

namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class StateSpinnerAdapter : BaseAdapter<StateDTO>
    {
        Context context;
        List<StateDTO> states;

        public StateSpinnerAdapter(Context localContext, List<StateDTO> stateData)
        {
            context = localContext;
            // Keeps the caller's list by reference, and no member here replaces it.
            states = stateData;
        }

        public override int Count
        {
            get { return states.Count; }
        }

        public override StateDTO this[int position]
        {
            get { return states[position];  }
        }

        public override long GetItemId(int position)
        {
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


        private View GetCustomDropDownView(int position, View convertView, ViewGroup parent)
        {
            StatesHolder holder = null;

            // This local named states is the single item at position; this.states is the whole
            // list.
            StateDTO states = this.states[position];

            //The first time through here
            View listPlannerData = convertView;

            // Recycling depends only on convertView being non-null; the else branch reads back the
            // holder that the if branch stored in Tag.
            if (listPlannerData == null)
            {
                holder = new StatesHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            
                listPlannerData = inflater.Inflate(Resource.Layout.custom_spinner_item3, null);

                holder.StatesNameTextView = listPlannerData.FindViewById<TextView>(Resource.Id.txtStateView);

                listPlannerData.Tag = holder;

            }
            else
            {
                holder = listPlannerData.Tag as StatesHolder;

            }

            if (!states.Name.Equals(string.Empty))
            {
                holder.StatesNameTextView.SetText(states.Name, TextView.BufferType.Normal);
            }
            else
            {
                holder.StatesNameTextView.SetText(states.Name, TextView.BufferType.Normal);
            }
                
            return listPlannerData;
        }
    }

    /// <summary>
    /// Caches the row's text view so the lookup happens once per inflated row.
    /// </summary>
    internal class StatesHolder : Java.Lang.Object
    {
        public TextView StatesNameTextView { get; set; }
    }
}
