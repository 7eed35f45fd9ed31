/*
 * Shows a fund allocation list in which each row has a fund's current percentage and its new
 * percentage. The new percentage is read-only text, or an editable field when the model is custom.
 * Each view holder owns its own TextWatcher. OnBindViewHolder tells the watcher which row it now
 * serves, and the attach and detach callbacks add and remove the watcher so that typing only has
 * an effect in on-screen rows. Edits are written straight into the static fundsDetailDTO list, and
 * the summed percentage is then pushed to InvstViewOrEditFundsAllocActivity through UpdateTotal.
 * Because the list is static, constructing another adapter replaces the data that every watcher
 * writes into.
 */
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Activities;


namespace LantaZa.AndroidApp.Src.Adapters
{
    internal class EditOrViewFundsAllocationListAdapter : RecyclerView.Adapter
    {
        private Android.Content.Context context;
        /// <summary>
        /// Static so that TextWatcher can reach the list without an adapter reference. It holds the
        /// list object the caller passed in, so edits show up in the caller's data.
        /// </summary>
        public static IList<FundDetailsDTO> fundsDetailDTO;
        /// <summary>
        /// Chooses whether the new percentage is shown in the editable EditText or in the read-only
        /// TextView.
        /// </summary>
        public bool isCustomModel;

        public EditOrViewFundsAllocationListAdapter(Android.Content.Context context, IList<FundDetailsDTO> fundDetails, bool isCustom)
        {
            this.context = context;
            isCustomModel = isCustom;
            fundsDetailDTO = fundDetails;
        }

        public override int ItemCount => fundsDetailDTO.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var data = fundsDetailDTO[position];

            var fundHolder = holder as EditOrViewFundsAllocationListAdapterViewHolder;

            //Before assigning the value to the below text fields, update the current position of this view holder's TextWatcher.
            fundHolder.myCustomTextWatcher.UpdatePosition(fundHolder.AdapterPosition);

            fundHolder.txtFundName.Text = data.FundName;
            fundHolder.txtTickr.Text = data.Ticker;
            fundHolder.txtSecType.Text = data.SecurityType;
            fundHolder.txtCurrentValue.Text = data.CurrentPercentage.ToString();

            // Each bind sets the visibility of both new-value views explicitly, so exactly one of
            // them is shown per row.
            if (isCustomModel)
            {
                fundHolder.txtNewValue.Visibility = ViewStates.Gone;
                fundHolder.edtNewValue.Visibility = ViewStates.Visible;
                fundHolder.edtNewValue.Text = data.Percentage.ToString();
            }
            else
            {
                fundHolder.txtNewValue.Visibility = ViewStates.Visible;
                fundHolder.edtNewValue.Visibility = ViewStates.Gone;
                fundHolder.txtNewValue.Text = data.Percentage.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = (LinearLayout)LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.fund_alloc_data_card, parent, false);

            // Every holder gets a new watcher, so no two rows share one.
            var viewHolder = new EditOrViewFundsAllocationListAdapterViewHolder(itemView, new TextWatcher(context));

            return viewHolder;
        }

        //Once the new holder instance is reused,attach the TextWatcher. 
        // If this is not done, then there will be indexing issue.
        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            var holderTemp = holder as EditOrViewFundsAllocationListAdapterViewHolder;
            holderTemp.enableTextWatcher();
        }

        //When the holder is not in display(means when the holder is inactive), detach the TextWatcher
        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            var holderTemp = holder as EditOrViewFundsAllocationListAdapterViewHolder;
            holderTemp.disableTextWatcher();
        }
    }

    public class EditOrViewFundsAllocationListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ItemViewLayout { get; set; }
        public TextView txtFundName;
        public TextView txtTickr;
        public TextView txtSecType;
        public TextView txtCurrentValue;
        public TextView txtNewValue;
        public EditText edtNewValue;
        public TextWatcher myCustomTextWatcher;

        public EditOrViewFundsAllocationListAdapterViewHolder(LinearLayout view, TextWatcher myCustomTextWatcher) : base(view)
        {

            ItemViewLayout = view;
            this.myCustomTextWatcher = myCustomTextWatcher;

            txtFundName = (TextView)(ItemViewLayout.FindViewById(Resource.Id.lblFundName));
            txtTickr = (TextView)(ItemViewLayout.FindViewById(Resource.Id.lblTickr));
            txtSecType = (TextView)(ItemViewLayout.FindViewById(Resource.Id.txtSecType));
            txtCurrentValue = (TextView)(ItemViewLayout.FindViewById(Resource.Id.txtCurrValue));
            txtNewValue = (TextView)(ItemViewLayout.FindViewById(Resource.Id.txtNewValue));

            edtNewValue = (EditText)(ItemViewLayout.FindViewById(Resource.Id.edtNewValue));
            edtNewValue.FocusChange += EdtNewValue_FocusChange;

            // When the login has a customizable element id above zero, the security type text uses
            // the login's IconColor, parsed as a color string.
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                txtSecType.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }
        }

        /// <summary>
        /// Clears the field on gaining focus so the user types a fresh value. On losing focus,
        /// empty text becomes "0", a parsed value above 100 becomes "0" (for example "150" becomes
        /// "0"), and any other value is rewritten in its parsed form. Text that fails to parse
        /// leaves val at 0, so it is also shown as "0". Each of these Text assignments fires the
        /// attached TextWatcher, which updates the stored percentage to match.
        /// </summary>
        private void EdtNewValue_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            EditText edt = sender as EditText;
            if (edt.HasFocus)
            {
                edt.Text = string.Empty;
            }
            else if (string.IsNullOrEmpty(edt.Text))
            {
                edt.Text = "0";
            }
            else
            {
                var val = 0.00;
                double.TryParse(edt.Text, out val);

                edt.Text = val > 100 ? "0" :  val.ToString();
            }
        }

        /// <summary>
        /// Called from OnViewAttachedToWindow, so a row only listens for edits while it is on
        /// screen.
        /// </summary>
        public void enableTextWatcher()
        {
            edtNewValue.AddTextChangedListener(myCustomTextWatcher);
        }

        public void disableTextWatcher()
        {
            edtNewValue.RemoveTextChangedListener(myCustomTextWatcher);

        }
    }


    /// <summary>
    /// Listens to one row's EditText. The position field says which entry of the static list to
    /// update, so UpdatePosition has to set it before any text changes arrive.
    /// </summary>
    public class TextWatcher : Java.Lang.Object, ITextWatcher
    {

        int position;
        Android.Content.Context mContext;

        public TextWatcher(Android.Content.Context context)
        {
            mContext = context;
        }

        public void UpdatePosition(int pos)
        {
            position = pos;
        }

        public void AfterTextChanged(IEditable s)
        {

        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {

        }

        /// <summary>
        /// Runs on every keystroke. Empty text or a lone "." counts as 0, and any other text is
        /// parsed by AppUtils.ConvertToDouble. The result replaces that row's Percentage, and then
        /// all the percentages are summed. For example, rows at 40, 30 and 20 with the third
        /// retyped as 30 give a total of 100, which is passed to UpdateTotal. The total is reported
        /// only when the context is InvstViewOrEditFundsAllocActivity.
        /// </summary>
        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            string txt = s.ToString();
            var val = 0.00;
            if (!string.IsNullOrEmpty(txt) && txt != ".")
            {
                val = AppUtils.ConvertToDouble(txt);
            }

            EditOrViewFundsAllocationListAdapter.fundsDetailDTO[position].Percentage = val;

            var total = EditOrViewFundsAllocationListAdapter.fundsDetailDTO.Sum(x => x.Percentage);

            if (mContext is InvstViewOrEditFundsAllocActivity act)
            {
                act.UpdateTotal(total, EditOrViewFundsAllocationListAdapter.fundsDetailDTO);
            }
        }
    }
}
