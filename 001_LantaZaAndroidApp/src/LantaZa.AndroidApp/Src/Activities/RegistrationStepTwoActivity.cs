/*
 * Runs the second step of a registration flow: it reads values carried over from step one, shows
 * two security-question spinners filled from a repository, a horizontal list of nine selectable
 * authentication images, and fields for a pass phrase and a password. OnCreate builds the image
 * list first and then starts an asynchronous question fetch. When that fetch ends and a
 * saved-state flag is set, earlier entries are restored from Preferences and SecureStorage.
 * Leaving by back or Up saves the current entries. Next checks the fields in a fixed order and
 * forwards everything, with the step-one values, to the confirmation activity in a new bundle.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using Android.Text.Method;
using Android.Text;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses the instance already at the top of the task instead of stacking a second
    /// copy, and the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class RegistrationStepTwoActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag for the error entries written in the catch blocks.
        /// </summary>
        private const string Tag = "***LantaZa.RegistrationStepTwoActivity***";
        /// <summary>
        /// Created in GetSecurityQuestions, shown only once the network check passes, and dismissed
        /// on each way out of that method.
        /// </summary>
        Android.App.AlertDialog progressDialog;

        /// <summary>
        /// Set to this in OnCreate and used as the context for dialogs, adapters and the network
        /// check.
        /// </summary>
        Context registrationContext;

        /// <summary>
        /// Null until the fetch returns a list. Both spinner adapters are built over this same
        /// list, so a spinner's selected position is used directly as an index into it.
        /// </summary>
        IList<SecurityQuestionDTO> securityQuestionList;

        /// <summary>
        /// This list is changed in place with Clear and AddRange and never reassigned, so the
        /// reference passed to the adapter constructor stays the one being updated before
        /// NotifyDataSetChanged.
        /// </summary>
        List<AuthImageItemDTO> authImageItems = new List<AuthImageItemDTO>();
        AuthenticationImageListAdapter authImageAdapter;
        RecyclerView.LayoutManager authImageLayoutManager;

        /// <summary>
        /// The first five values come from the step-one bundle and are only passed on by
        /// NextButtonOnClick.
        /// </summary>
        string strEncryptedUserId, strLoginName, strEmployerName, strParticipantName, strEmailId, selectedAuthImageName;
        /// <summary>
        /// 0 means no image is chosen. Real ids run from 1 to 9, and Next rejects 0.
        /// </summary>
        int selectedAuthImageId = 0;

        Spinner questionOneSpinner, questionTwoSpinner;
        EditText edtAnswerOne, edtAnswerTwo, edtPassPhrase, edtPassword, edtConfirmPassword;
        ImageView imgPasswordUnmask1, imgPasswordUnmask2;
        RecyclerView authImageRecyclerView;

        Button btnNext;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_registration_two);

            registrationContext = this;

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // The starting intent is expected to carry a StepOneBundle extra. The values read from
            // it are not checked here.
            Bundle stepOneBundle = Intent.GetBundleExtra("StepOneBundle");

            strEncryptedUserId = stepOneBundle.GetString("EncryptedUserID");
            strLoginName = stepOneBundle.GetString("Name");
            strEmployerName = stepOneBundle.GetString("EmployerName");
            strParticipantName = stepOneBundle.GetString("ParticipantName");
            strEmailId = stepOneBundle.GetString("EmailID");

            questionOneSpinner = FindViewById<Spinner>(Resource.Id.questionOneSpinner);
            questionTwoSpinner = FindViewById<Spinner>(Resource.Id.questionTwoSpinner);
            edtAnswerOne = FindViewById<EditText>(Resource.Id.answerOneEditField);
            edtAnswerTwo = FindViewById<EditText>(Resource.Id.answerTwoEditField);
            edtPassPhrase = FindViewById<EditText>(Resource.Id.passPhraseTextField);
            edtPassword = FindViewById<EditText>(Resource.Id.passwordTextField);
            edtConfirmPassword = FindViewById<EditText>(Resource.Id.confirmPasswordTextField);
            authImageRecyclerView = FindViewById<RecyclerView>(Resource.Id.authImageList);

            imgPasswordUnmask1 = FindViewById<ImageView>(Resource.Id.passwordUnmask);
            imgPasswordUnmask2 = FindViewById<ImageView>(Resource.Id.confirmpasswordUnmask);
            // Both icons share one handler, which tells them apart by the sender's view id.
            imgPasswordUnmask1.Click += UnmaskPasswordToggle;
            imgPasswordUnmask2.Click += UnmaskPasswordToggle;

            btnNext = FindViewById<Button>(Resource.Id.NextButton);
            btnNext.Click += NextButtonOnClick;

            // This has to run before the fetch, because the restore that runs at the end of the
            // fetch reads authImageItems and authImageAdapter.
            SetAuthImagesUI();
            // GetSecurityQuestions is async void, so OnCreate returns before the questions arrive.
            GetSecurityQuestions(Singleton.Instance.TpaID);

        }

        public override void OnBackPressed()
        {
            // Entries are saved before the activity finishes so that a later visit can restore
            // them.
            SaveCurrentPageState();
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's Up arrow is handled like the back key: it saves, finishes and
                // returns true to consume the event. Every other item goes to the base class.
                case global::Android.Resource.Id.Home:
                    {
                        SaveCurrentPageState();

                        base.OnBackPressed();
                        return true;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Spinner positions and the image id and name go to plain Preferences. Answers, pass
        /// phrase and both password fields go through SetSecureValue. The HasSavedState flag is
        /// what GetSecurityQuestions checks before restoring. Empty text is stored as "".
        /// </summary>
        private void SaveCurrentPageState()
        {
            Preferences.Set("HasSavedState", true);
            Preferences.Set("QuestionOneSpinnerPositionKey", questionOneSpinner.SelectedItemPosition);
            Preferences.Set("QuestionTwoSpinnerPositionKey", questionTwoSpinner.SelectedItemPosition);
            SetSecureValue("SelectedAnswerOneKey", string.IsNullOrEmpty(edtAnswerOne.Text) ? "" : edtAnswerOne.Text);
            SetSecureValue("SelectedAnswerTwoKey", string.IsNullOrEmpty(edtAnswerTwo.Text) ? "" : edtAnswerTwo.Text);
            Preferences.Set("SelectedAuthImageIdKey", selectedAuthImageId);
            Preferences.Set("SelectedAuthImageNameKey", selectedAuthImageName);
            SetSecureValue("PassphraseKey", string.IsNullOrEmpty(edtPassPhrase.Text) ? "" : edtPassPhrase.Text);
            SetSecureValue("PasswordKey", string.IsNullOrEmpty(edtPassword.Text) ? "" : edtPassword.Text);
            SetSecureValue("ConfirmPasswordKey", string.IsNullOrEmpty(edtConfirmPassword.Text) ? "" : edtConfirmPassword.Text);
        }

        private static void SetSecureValue(string key, string value)
        {
            try
            {
                // The returned task is discarded, so this method returns without waiting for the
                // write to finish.
                _ = SecureStorage.SetAsync(key, value);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
            }
            // Removes any plain preference with the same key, so the value is held only in
            // SecureStorage.
            Preferences.Remove(key);
        }

        /// <summary>
        /// A missing key (null) and any exception both come back as "", so callers can assign the
        /// result straight to an EditText.
        /// </summary>
        private static async Task<string> GetSecureValueAsync(string key)
        {
            try
            {
                return await SecureStorage.GetAsync(key) ?? "";
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Awaits the five secure reads one after another, then applies every value. Absent
        /// Preferences keys fall back to 0 or "". This runs only from GetSecurityQuestions, after
        /// the spinner adapters have been set if the list was non-null.
        /// </summary>
        private async void SetPageUIFromSavedState()
        {
            string savedAnswerOne = await GetSecureValueAsync("SelectedAnswerOneKey");
            string savedAnswerTwo = await GetSecureValueAsync("SelectedAnswerTwoKey");
            string savedPassphrase = await GetSecureValueAsync("PassphraseKey");
            string savedPassword = await GetSecureValueAsync("PasswordKey");
            string savedConfirmPassword = await GetSecureValueAsync("ConfirmPasswordKey");
            int savedQuestionOneSpinnerPositionKey = Preferences.Get("QuestionOneSpinnerPositionKey", 0);
            int savedQuestionTwoSpinnerPositionKey = Preferences.Get("QuestionTwoSpinnerPositionKey", 0);
            int savedAuthImageId = Preferences.Get("SelectedAuthImageIdKey", 0);
            string savedAuthImageName = Preferences.Get("SelectedAuthImageNameKey", "");

            questionOneSpinner.SetSelection(savedQuestionOneSpinnerPositionKey);
            questionTwoSpinner.SetSelection(savedQuestionTwoSpinnerPositionKey);
            edtAnswerOne.Text = savedAnswerOne;
            edtAnswerTwo.Text = savedAnswerTwo;
            edtPassPhrase.Text = savedPassphrase;
            edtPassword.Text = savedPassword;
            edtConfirmPassword.Text = savedConfirmPassword;

            selectedAuthImageId = savedAuthImageId;
            selectedAuthImageName = savedAuthImageName;
            // The image selection is rebuilt only for a saved id above 0. For example, a saved 3
            // marks the auth_clock item as selected and clears the other eight.
            if (selectedAuthImageId > 0)
            {
                // The loop sets the flags on the existing items. tempList gathers those same items
                // in the same order, so refilling the list changes only their IsSelected values.
                List<AuthImageItemDTO> tempList = new List<AuthImageItemDTO>();
                tempList.Clear();
                foreach (AuthImageItemDTO item in authImageItems)
                {
                    if (item.ImageId.Equals(selectedAuthImageId))
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                    tempList.Add(item);
                }

                authImageItems.Clear();
                authImageItems.AddRange(tempList);

                authImageAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Clears any selection and builds nine items, pairing authImageNames[i] with
        /// authImageIds[i]. The loop is bounded by the names array, so the two arrays must keep the
        /// same length.
        /// </summary>
        private void SetAuthImagesUI()
        {
            selectedAuthImageId = 0;
            selectedAuthImageName = "";

            string[] authImageNames = { "auth_bulb", "auth_camera", "auth_clock", "auth_math", "auth_letter", "auth_paint", "auth_image", "auth_calc", "auth_dress" };
            int[] authImageIds = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

            authImageItems.Clear();
            for (int i = 0; i < authImageNames.Length; i++)
            {
                AuthImageItemDTO item = new AuthImageItemDTO();

                item.ImageName = authImageNames[i];
                item.ImageId = authImageIds[i];
                item.IsSelected = false;
                authImageItems.Add(item);
            }

            // The third argument turns on reverse layout, so items are laid out from the end of
            // the row: auth_bulb, the first item, sits at the far end rather than the start.
            authImageLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, true);
            authImageRecyclerView.SetLayoutManager(authImageLayoutManager);
            authImageAdapter = new AuthenticationImageListAdapter(authImageItems, registrationContext);
            // The adapter's ItemClick supplies the tapped DTO to OnAuthImageItemClick.
            authImageAdapter.ItemClick += OnAuthImageItemClick;
            authImageRecyclerView.SetAdapter(authImageAdapter);
            authImageRecyclerView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Keeps a single selection. It records the tapped id and name, then sets IsSelected only
        /// on the row with that id. Tapping an image that is already selected leaves it selected.
        /// For example, tapping id 5 stores auth_letter.
        /// </summary>
        private void OnAuthImageItemClick(object sender, AuthImageItemDTO item)
        {
            selectedAuthImageId = item.ImageId;
            selectedAuthImageName = item.ImageName;

            List<AuthImageItemDTO> tempList = new List<AuthImageItemDTO>();
            tempList.Clear();
            foreach (AuthImageItemDTO row in authImageItems)
            {
                if (row.ImageId.Equals(item.ImageId))
                {
                    row.IsSelected = true;
                }
                else
                {
                    row.IsSelected = false;
                }
                tempList.Add(row);
            }

            authImageItems.Clear();
            authImageItems.AddRange(tempList);

            authImageAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The checks run in order and the first failure shows a dialog and returns: questions
        /// loaded, two different question ids, both answers non-empty, an image chosen, pass
        /// phrase, then password.
        /// </summary>
        private void NextButtonOnClick(object sender, EventArgs e)
        {
            if (securityQuestionList == null)
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Security questions are not available. Please try again later.");
                return;
            }

            // Positions index securityQuestionList directly because both spinner adapters wrap
            // that list.
            string strQuestionOne = securityQuestionList[(int)questionOneSpinner.SelectedItemPosition].Question;
            string strQuestionTwo = securityQuestionList[(int)questionTwoSpinner.SelectedItemPosition].Question;

            int securityQstOneId = securityQuestionList[(int)questionOneSpinner.SelectedItemPosition].SecurityQuestionID;
            int securityQstTwoId = securityQuestionList[(int)questionTwoSpinner.SelectedItemPosition].SecurityQuestionID;

            if (securityQstOneId == securityQstTwoId)
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Security questions cannot be the same.");
                return;
            }

            // Only null or empty text is rejected here; the answers are not trimmed, so an answer
            // of spaces passes.
            if (string.IsNullOrEmpty(edtAnswerOne.Text) || string.IsNullOrEmpty(edtAnswerTwo.Text))
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Answer field cannot be empty.");
                return;
            }

            if (selectedAuthImageId == 0 || string.IsNullOrEmpty(selectedAuthImageName))
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Please select and authentication image.");
                return;
            }

            if (!PassPhraseValidation())
            {
                // A failed pass phrase clears only its own field. A failed password check clears
                // both password fields.
                edtPassPhrase.Text = "";
                return;
            }

            if (!IsValidPassword())
            {
                edtPassword.Text = "";
                edtConfirmPassword.Text = "";
                return;
            }

            Intent intent = new Intent(this, typeof(RegistrationConfirmationActivity));

            Bundle bundle = new Bundle();

            bundle.PutString("ParticipantName", strParticipantName);
            bundle.PutString("EmployerName", strEmployerName);
            bundle.PutString("Name", strLoginName);
            // The password and pass phrase are forwarded as typed, untrimmed, even though they
            // were checked after trimming.
            bundle.PutString("PasswordKey", edtPassword.Text);
            bundle.PutString("EmailID", strEmailId);
            bundle.PutString("EncryptedUserID", strEncryptedUserId);
            bundle.PutString("QuestionOneKey", strQuestionOne);
            bundle.PutString("QuestionTwoKey", strQuestionTwo);
            bundle.PutInt("QuestionOneIdKey", securityQstOneId);
            bundle.PutInt("QuestionTwoIdKey", securityQstTwoId);
            bundle.PutString("AnswerOneKey", edtAnswerOne.Text);
            bundle.PutString("answerTwoKey", edtAnswerTwo.Text);
            bundle.PutInt("AuthImgIdKey", selectedAuthImageId);
            bundle.PutString("AuthImgNameKey", selectedAuthImageName);
            bundle.PutString("PassphraseKey", edtPassPhrase.Text);

            intent.PutExtra("StepTwoBundle", bundle);

            StartActivity(intent);

        }

        /// <summary>
        /// Resolved from IocRegistration on every access; nothing is cached in this class.
        /// </summary>
        private IUserRepository UserRepository
        {
            get
            {
                return IocRegistration.Instance.GetInstance<IUserRepository>();
            }
        }

        private async void GetSecurityQuestions(long tpaID)
        {
            // The dialog is created before the try so the catch block can dismiss it.
            progressDialog = AndroidUtils.GetProgressBar(this, "Fetching Security Questions..");
            try
            {
                // With no network the method returns quietly: the list stays null, no restore
                // runs, and Next later shows the not-available message.
                if (!AndroidUtils.IsNetworkAvailable(registrationContext))
                {
                    AndroidUtils.DismissDialog(progressDialog);
                    return;
                }

                progressDialog.Show();

                securityQuestionList = await UserRepository.GetSecurityQuestionsAsync(tpaID);
                AndroidUtils.DismissDialog(progressDialog);
                if (securityQuestionList != null)
                {

                    // Each spinner gets its own adapter instance, but both read the same list, so
                    // positions line up with each other.
                    SecurityQuestionsAdapter questionOneAdapter = new SecurityQuestionsAdapter(registrationContext, securityQuestionList);
                    questionOneSpinner.Adapter = questionOneAdapter;
                    SecurityQuestionsAdapter questionTwoAdapter = new SecurityQuestionsAdapter(registrationContext, securityQuestionList);
                    questionTwoSpinner.Adapter = questionTwoAdapter;
                }
                else
                {
                    AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Security questions are not available. Please try again later.");
                }

                // Saved entries are restored whenever the flag is set, even when the question list
                // came back null. An exception before this point skips the restore.
                if (Preferences.Get("HasSavedState", false))
                {
                    SetPageUIFromSavedState();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(Tag, ex.Message);
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError),
                "There is something wrong with your application, please contact your administrator.");
            }
        }

        /// <summary>
        /// The text is trimmed first, and empty or space-only input is rejected before the pattern
        /// check. The pattern allows letters, digits, period, question mark and space. For example,
        /// "My dog?" passes and "pass-phrase" fails on the hyphen.
        /// </summary>
        private bool PassPhraseValidation()
        {
            string str = edtPassPhrase.Text.Trim();
            if (string.IsNullOrEmpty(str))
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Please enter a pass phrase.");
                return false;
            }

            var match = Regex.Match(str, "^[a-zA-Z0-9.? ]*$", RegexOptions.IgnoreCase);

            if (match.Success)
                return true;
            else
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Special characters are not allowed in the pass phrase.");


            return false;

        }

        /// <summary>
        /// Each icon toggles only its own field. If the field's InputType is exactly text plus
        /// visible-password, it is masked with PasswordTransformationMethod and shows the off icon;
        /// any other InputType, including the one it starts with, is switched to visible with no
        /// transformation and the on icon.
        /// </summary>
        private void UnmaskPasswordToggle(object sender1, EventArgs e)
        {
            ImageView image = (ImageView)sender1;
            switch (image.Id)
            {
                case Resource.Id.passwordUnmask:
                    {
                        if (edtPassword.InputType == (Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword))
                        {
                            edtPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                            edtPassword.TransformationMethod = PasswordTransformationMethod.Instance;
                            imgPasswordUnmask1.SetImageResource(Resource.Drawable.ic_visibility_off);
                        }
                        else
                        {
                            edtPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
                            edtPassword.TransformationMethod = null;
                            imgPasswordUnmask1.SetImageResource(Resource.Drawable.ic_visibility_on);
                        }
                    }
                    break;
                case Resource.Id.confirmpasswordUnmask:
                    {
                        if (edtConfirmPassword.InputType == (Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword))
                        {
                            edtConfirmPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                            edtConfirmPassword.TransformationMethod = PasswordTransformationMethod.Instance;
                            imgPasswordUnmask2.SetImageResource(Resource.Drawable.ic_visibility_off);
                        }
                        else
                        {
                            edtConfirmPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
                            edtConfirmPassword.TransformationMethod = null;
                            imgPasswordUnmask2.SetImageResource(Resource.Drawable.ic_visibility_on);
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Both values are compared after trimming, and the match is checked first, so a mismatched
        /// pair gets the "same" message whatever its length. The trimmed length must then be
        /// between 8 and 25 inclusive. For example, "abc12345" is 8 and passes, while " abc1234 "
        /// trims to 7 and fails.
        /// </summary>
        private bool IsValidPassword()
        {
            if (edtPassword.Text.Trim().Equals(edtConfirmPassword.Text.Trim()))
            {
                if (edtPassword.Text.Trim().Length >= 8
                    && edtPassword.Text.Trim().Length <= 25)
                {
                    return true;
                }
                else
                {
                    AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Password must be 8-25 characters long.");
                    return false;
                }
            }
            else
            {
                AndroidUtils.DisplayDialog(registrationContext, Resources.GetString(Resource.String.MsgTitleError), "Both passwords must be the same.");
                return false;
            }
        }
    }

}
