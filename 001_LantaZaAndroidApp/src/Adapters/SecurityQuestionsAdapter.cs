using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using LantaZa.Business.Models;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace LantaZa.AndroidApp.Src.Adapters;
/// <summary>
/// The view-holder pattern is used here. A Holder is stored in each row's Tag, so recycled rows
/// skip FindViewById.
/// </summary>
class SecurityQuestionsAdapter : BaseAdapter<SecurityQuestionDTO>
{
    readonly Context context;

    private IList<SecurityQuestionDTO> securityQuestionList;

    public SecurityQuestionsAdapter(Context securityAdapterContext, IList<SecurityQuestionDTO> list)
    {
        context = securityAdapterContext;
        securityQuestionList = list;
    }

    public override SecurityQuestionDTO this[int position] => securityQuestionList[position];

    public override int Count => securityQuestionList.Count;

    public override long GetItemId(int position)
    {
        // The position is used as the item id, so ids change whenever items are inserted or
        // removed.
        return position;
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        View row = convertView;
        Holder holder;

        if (row == null)
        {
            holder = new Holder();

            // Inflates our layout
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // The row is inflated with a null parent, so layout params on its root element are not
            // applied.
            row = inflater.Inflate(Resource.Layout.ListItemSecurityQuestions, null);

            // Looks for the textview with id security
            holder.TxtView = row.FindViewById<TextView>(Resource.Id.txtSecurityQuestion);
            row.Tag = holder;
        }
        else
        {
            // A recycled row carries the Holder set when it was first inflated.
            holder = row.Tag as Holder;
        }

        // Gets the question for the current position and sets it to the holder
        SecurityQuestionDTO question = securityQuestionList[position];
        holder.TxtView.Text = question.Question;

        // Finally returns the view we created before with the data in it
        return row;
    }
}

/// <summary>
/// Holder derives from Java.Lang.Object because View.Tag only holds Java objects.
/// </summary>
class Holder : Object
{
    public TextView TxtView { get; set; }
}
