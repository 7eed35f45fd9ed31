using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.Views;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Android.Graphics.Drawables;

using LantaZa.AndroidApp.Src.Adapters;
using LantaZa.Data;
using LantaZa.Data.Interfaces;
using LantaZa.AndroidApp.Src.Utilities;
using LantaZa.Business.Models;
using LantaZa.Business.Utilities;

namespace LantaZa.AndroidApp.Src.Activities
{
    /// <summary>
    /// SingleTop reuses an instance already at the top of the stack instead of running OnCreate
    /// again. The screen is fixed to portrait.
    /// </summary>
    [Activity(Label = "", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CoverageElectionStep2Activity : AppCompatActivity
    {
        // Declare UI controls
        private RecyclerView coveragesListRecyclerView, tierListRecyclerView;
        private TextView txtElectCoverageTitle, txtStep2Title, txtTotalCost;
        private View dividerLine;
        private Button btnNext, btnPrev;
        private LinearLayout lytElectionsTotalContainer, lytElectionsTotalSection, lytElectionsTotalHeader;
        private ImageView imgCoverageIcon;

        // Declare UI control variables
        private RecyclerView.LayoutManager coveragesListLayoutManager;

        // Declare DTO and Adapter variables
        public static IList<PBOnlineElectionCoverageDTO> electionCoveragesList;
        private CoverageElectionListAdapter coveragesListAdapter;
        private SelectedCoverageTierAdapter tierListAdapter;

        // Declare UI widget variables
        private CheckBox coverageCheckbox, tierCheckBox;
        private RadioButton tierRadioButton;
        /// <summary>
        /// isSMT and coveragePosition are set by OnCoverageItemClicked and read by the tier
        /// handlers. They always describe the coverage whose popup is currently open.
        /// </summary>
        private bool isSMT, hasSavedState;
        private int coveragePosition;

        // Other local variables
        private const string Tag = "***" + nameof(LantaZa) + ".CoverageElectionStepTwo***";
        /// <summary>
        /// Kept in a field so the catch in ValidateCoverageElection can dismiss the same dialog it
        /// showed.
        /// </summary>
        private Android.App.AlertDialog progressDialog = null;

        /// <summary>
        /// The repository is resolved from the container on every access, not cached.
        /// </summary>
        private IPBOnlineElectionRepository OnlineElectionRepository => IocRegistration.Instance.GetInstance<IPBOnlineElectionRepository>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "CoverageElectionStep2" layout resource  
            SetContentView(Resource.Layout.activity_coverageElectionStep2);

            // Set the custom Toolbar with a back navigation
            AndroidX.AppCompat.Widget.Toolbar toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.myToolbar);
            SetSupportActionBar(toolBar);

            // Enable the up navigation arrow
            if (SupportActionBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
            }

            // Instantiate UI widgets 
            imgCoverageIcon = FindViewById<ImageView>(Resource.Id.imgCoverageItem);
            txtElectCoverageTitle = FindViewById<TextView>(Resource.Id.txtElectCoverageTitle);
            dividerLine = FindViewById<View>(Resource.Id.divider);
            txtStep2Title = FindViewById<TextView>(Resource.Id.txtStep2Title);
            txtTotalCost = FindViewById<TextView>(Resource.Id.txtTotalCost);
            coveragesListRecyclerView = FindViewById<RecyclerView>(Resource.Id.coveragesList);
            btnNext = FindViewById<Button>(Resource.Id.btnNext);
            btnPrev = FindViewById<Button>(Resource.Id.btnPrev);
            lytElectionsTotalContainer = FindViewById<LinearLayout>(Resource.Id.electionsTotalContainer);
            lytElectionsTotalSection = FindViewById<LinearLayout>(Resource.Id.electionsTotalSection);
            lytElectionsTotalHeader = FindViewById<LinearLayout>(Resource.Id.electionsTotalHeader);

            // Check if there is a saved state to determine the coverages to display on the screen
            hasSavedState = Preferences.Get("HasStep2SavedState", false);

            // Saved Step 2 state wins over the intent extra, but only when the flag is set and the
            // stored JSON is non-empty. These keys must match the ones written in SavePageState.
            if (hasSavedState && !string.IsNullOrEmpty(Preferences.Get("SelectedCoveragesListKey", null)))
            {
                // Deserialize the userElectedCoveragesList and set it to the class variable
                electionCoveragesList = JsonConvert.DeserializeObject<List<PBOnlineElectionCoverageDTO>>
                    (Preferences.Get("SelectedCoveragesListKey", null));
            }
            else
            {
                // Set the list to the class variable electionCoveragesList
                electionCoveragesList = JsonConvert.DeserializeObject<List<PBOnlineElectionCoverageDTO>>(Intent.GetStringExtra("CoveragesListKeyForCoverageElection"));
            }

            // Handle the Next button click event
            btnNext.Click += (sender, args) =>
            {
                // Clone the userElectedCoveragesList for selected coverage tier data
                List<PBOnlineElectionCoverageDTO> userElectedCoverageList1 = new List<PBOnlineElectionCoverageDTO>();

                // The clone keeps electionCoveragesList apart from the filtering below. The list
                // bound to the adapter and saved by SavePageState must stay complete, with all
                // coverages, tiers and dependents, so going back or pressing Next again still
                // shows every option.
                foreach (var coverageItem in electionCoveragesList)
                {
                    List<PBCoverageTierDTO> clonedTierList = new List<PBCoverageTierDTO>();
                    List<PBCoveredDependentDTO> clonedDependentList = new List<PBCoveredDependentDTO>();

                    for (int i = 0; i < coverageItem.PBCoverageTiers.Count; i++)
                    {
                        clonedTierList.Add(new PBCoverageTierDTO
                        {
                            PBBenefitRateHeaderID = coverageItem.PBCoverageTiers[i].PBBenefitRateHeaderID,
                            TierName = coverageItem.PBCoverageTiers[i].TierName,
                            TierDisplayName = coverageItem.PBCoverageTiers[i].TierDisplayName,
                            TierDisplayNameShort = coverageItem.PBCoverageTiers[i].TierDisplayNameShort,
                            IsSelectedForOnlineElection = coverageItem.PBCoverageTiers[i].IsSelectedForOnlineElection,
                            BasePremium = coverageItem.PBCoverageTiers[i].BasePremium,
                            Premium = coverageItem.PBCoverageTiers[i].Premium,
                            TpaFee = coverageItem.PBCoverageTiers[i].TpaFee,
                            EmployerFee = coverageItem.PBCoverageTiers[i].EmployerFee,
                            TierIsSmoker = coverageItem.PBCoverageTiers[i].TierIsSmoker,
                            PersonIsSmoker = coverageItem.PBCoverageTiers[i].PersonIsSmoker,
                            SmokerSurchargeCalculationType = coverageItem.PBCoverageTiers[i].SmokerSurchargeCalculationType,
                            SmokerSurchargeAmount = coverageItem.PBCoverageTiers[i].SmokerSurchargeAmount,
                            IsIndividuallyRated = coverageItem.PBCoverageTiers[i].IsIndividuallyRated,
                            AgeLow = coverageItem.PBCoverageTiers[i].AgeLow,
                            AgeHigh = coverageItem.PBCoverageTiers[i].AgeHigh,
                            GenderName = coverageItem.PBCoverageTiers[i].GenderName
                        });
                    }

                    for (int i = 0; i < coverageItem.PBCoveredDependents.Count; i++)
                    {
                        clonedDependentList.Add(new PBCoveredDependentDTO
                        {
                            DependentID = coverageItem.PBCoveredDependents[i].DependentID,
                            FirstName = coverageItem.PBCoveredDependents[i].FirstName,
                            LastName = coverageItem.PBCoveredDependents[i].LastName,
                            IsCovered = coverageItem.PBCoveredDependents[i].IsCovered,
                            IsQB = coverageItem.PBCoveredDependents[i].IsQB,
                            RelationshipID = coverageItem.PBCoveredDependents[i].RelationshipID,
                            RelationshipName = coverageItem.PBCoveredDependents[i].RelationshipName
                        });
                    }

                    userElectedCoverageList1.Add(new PBOnlineElectionCoverageDTO
                    {
                        PBCoverageHeaderID = coverageItem.PBCoverageHeaderID,
                        BenefitName = coverageItem.BenefitName,
                        IsSelected = coverageItem.IsSelected,
                        IsUsingSMT = coverageItem.IsUsingSMT,
                        PBBenefitRateHeaderID = coverageItem.PBBenefitRateHeaderID,
                        CurrentTierName = coverageItem.CurrentTierName,// current user's selected tier
                        CurrentCost = coverageItem.CurrentCost,

                        PBCoverageTiers = clonedTierList,
                        PBCoveredDependents = clonedDependentList
                    });
                }

                List<PBOnlineElectionCoverageDTO> userElectedCoveragesList = new List<PBOnlineElectionCoverageDTO>();

                userElectedCoveragesList = userElectedCoverageList1
                    .Where(x => x.IsSelected)
                    .ToList();

                // Each selected coverage is cut down to the tiers flagged
                // IsSelectedForOnlineElection and the dependents flagged IsCovered. For example, a
                // coverage with 4 tiers (1 flagged) and 3 dependents (2 covered) goes to
                // validation with 1 tier and 2 dependents. Its PBBenefitRateHeaderID is then taken
                // from the first remaining flagged tier.
                for (int i = 0; i < userElectedCoveragesList.Count; i++)
                {
                    var selectedCoverage = userElectedCoveragesList[i];
                    List<PBCoverageTierDTO> selectedTiersList = new List<PBCoverageTierDTO>();
                    List<PBCoveredDependentDTO> selectedDependentsList = new List<PBCoveredDependentDTO>();

                    // Get the selected tier for this benefit
                    selectedTiersList = selectedCoverage.PBCoverageTiers.Where(k => k.IsSelectedForOnlineElection).ToList();

                    // Get the selected dependents for this benefit
                    selectedDependentsList = selectedCoverage.PBCoveredDependents.Where(l => l.IsCovered).ToList();

                    userElectedCoveragesList[i].PBCoveredDependents = selectedDependentsList.Select(x => new PBCoveredDependentDTO { 
                        DependentID = x.DependentID,
                        FirstName = x.FirstName,
                        LastName = x.LastName,
                        IsCovered = x.IsCovered,
                        IsQB = x.IsQB,
                        RelationshipID = x.RelationshipID,
                        RelationshipName = x.RelationshipName
                    }).ToList();

                    userElectedCoveragesList[i].PBCoverageTiers = selectedTiersList.Select(x => new PBCoverageTierDTO { 
                        PBBenefitRateHeaderID = x.PBBenefitRateHeaderID,
                        TierName = x.TierName,
                        TierDisplayName = x.TierDisplayName,
                        TierDisplayNameShort = x.TierDisplayNameShort,
                        IsSelectedForOnlineElection = x.IsSelectedForOnlineElection,
                        BasePremium = x.BasePremium,
                        Premium = x.Premium,
                        TpaFee = x.TpaFee,
                        EmployerFee = x.EmployerFee,
                        TierIsSmoker = x.TierIsSmoker,
                        PersonIsSmoker = x.PersonIsSmoker,
                        SmokerSurchargeCalculationType = x.SmokerSurchargeCalculationType,
                        SmokerSurchargeAmount = x.SmokerSurchargeAmount,
                        IsIndividuallyRated = x.IsIndividuallyRated,
                        AgeLow = x.AgeLow,
                        AgeHigh = x.AgeHigh,
                        GenderName = x.GenderName
                    }).ToList();

                    // We need these properties for the selected tier
                    userElectedCoveragesList[i].PBBenefitRateHeaderID = userElectedCoveragesList[i].PBCoverageTiers.Where(k => k.IsSelectedForOnlineElection)
                                                                        .FirstOrDefault().PBBenefitRateHeaderID;
                }

                // An empty selection never reaches the repository. A dialog asks for a coverage
                // instead.
                if (userElectedCoveragesList.Count > 0)
                {
                    // Validate the current selected Coverages
                    ValidateCoverageElection(userElectedCoveragesList);
                }
                else
                {
                    AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ELECTIONS_TITLE), "Please select a coverage from the list to proceed.");
                }
            };

            //Handle the Prev button click event
            btnPrev.Click += (sender, args) =>
            {
                // State is saved before leaving so the selections reappear if this screen is
                // opened again.
                SavePageState();

                // Go back to the previous page
                base.OnBackPressed();
            };

            // Apply the page customization
            // If we have customization data then use it, otherwise use default
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                // The icon colour is only applied when customization data exists. Otherwise the
                // layout defaults stay.
                ApplyPageCustomization(Singleton.Instance.LoginDetails.IconColor);
            }

            // Display the Coverages List
            SetCoveragesList();
        }

        /// <summary>
        /// Stores the full list, unselected coverages included, with their tier and dependent
        /// flags, so OnCreate can restore every check mark after navigating back here.
        /// </summary>
        private void SavePageState()
        {
            Preferences.Set("HasStep2SavedState", true);
            Preferences.Set("SelectedCoveragesListKey", JsonConvert.SerializeObject(electionCoveragesList));
        }

        /// <summary>
        /// Hardware back, the Prev button and the toolbar up arrow all save state first, so every
        /// exit path persists the selections.
        /// </summary>
        public override void OnBackPressed()
        {
            SavePageState();
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // This is the id raised by the up arrow enabled with SetDisplayHomeAsUpEnabled in
                // OnCreate.
                case Android.Resource.Id.Home:
                    SavePageState();
                    base.OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Color.ParseColor throws on a string it cannot parse. This method is only called when
        /// MobileCustomizableElementID is above zero.
        /// </summary>
        private void ApplyPageCustomization(string iconColor)
        {
            imgCoverageIcon.SetColorFilter(Color.ParseColor(iconColor));
            txtElectCoverageTitle.SetTextColor(Color.ParseColor(iconColor));
            txtStep2Title.SetTextColor(Color.ParseColor(iconColor));
            dividerLine.SetBackgroundColor(Color.ParseColor(iconColor));

            // Modify the total ELections header background color and use transparency
            GradientDrawable drawable = (GradientDrawable)lytElectionsTotalHeader.Background;
            drawable.SetColor((int)AndroidUtils.TintAndParseColor(iconColor, 0.5));

            lytElectionsTotalHeader.Background = drawable;

            btnNext.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
            btnPrev.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(iconColor));
        }

        /// <summary>
        /// Sets the UI widgets for the list of Coverages given
        /// </summary>
        private void SetCoveragesList()
        {
            // Set the layout manager for coveragesListRecyclerView
            coveragesListLayoutManager = new LinearLayoutManager(this);
            coveragesListRecyclerView.SetLayoutManager(coveragesListLayoutManager);

            // Assign the adapter for the Coverages List Recycler View
            coveragesListAdapter = new CoverageElectionListAdapter(electionCoveragesList);
            // The handler receives the adapter position, which indexes electionCoveragesList
            // directly.
            coveragesListAdapter.ItemClick += OnCoverageItemClicked;
            coveragesListRecyclerView.SetAdapter(coveragesListAdapter);

            // Set the elections total table UI
            SetElectionsTotalTableUI();
        }

        /// <summary>
        /// Handle the coverage list's item click event
        /// </summary>
        /// <param name="position">The position of the item clicked</param>
        private void OnCoverageItemClicked(object sender, int position)
        {
            // Get the position of the item clicked
            // Then get the view for that position (the LinearLayout)
            // Then get the coverage checkbox from within that LinearLayout
            coveragePosition = position;
            // The cast requires each coverage row's root view to be a LinearLayout.
            // coverageCheckbox is kept in a field because the popup buttons and
            // PopupDoneButtonClicked update this same row's box later.
            var linearLayout = (LinearLayout)coveragesListLayoutManager.FindViewByPosition(position);
            coverageCheckbox = ((View)linearLayout).FindViewById<CheckBox>(Resource.Id.chkSelectCoverage);

            // If we have customization data then use it, otherwise use default
            if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
            {
                coverageCheckbox.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
            }

            // Check if the user is using SMT for this coverage
            isSMT = electionCoveragesList[position].IsUsingSMT;

            // Check if this coverage is checked or unchecked
            if (!coverageCheckbox.Checked)
            {
                // An unchecked coverage opens the tier and dependent popup. A checked one is
                // simply deselected by the else branch, without a popup.
                try
                {
                    // Custom popup
                    var alertDialog = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.alertDialogTheme);
                    // Inflated with no parent. The dialog builder attaches the view through
                    // SetView.
                    View mycustomview = this.LayoutInflater.Inflate(Resource.Layout.popup_benefit_selected_tier, null);
                    alertDialog.SetView(mycustomview);

                    // Set up list view adapter
                    TextView customViewTitle = mycustomview.FindViewById<TextView>(Resource.Id.customViewTitle);
                    customViewTitle.Text = electionCoveragesList[position].BenefitName;
                    // Kept in a field because OnTierListItemClicked and PopupDoneButtonClicked
                    // reach the tier rows through it. It must refer to the list in the popup
                    // currently shown.
                    tierListRecyclerView = mycustomview.FindViewById<RecyclerView>(Resource.Id.benefitTiersList);
                    var tiersList = electionCoveragesList[position].PBCoverageTiers;
                    RecyclerView.LayoutManager tierListLayoutManager = new LinearLayoutManager(this);
                    tierListRecyclerView.SetLayoutManager(tierListLayoutManager);
                    tierListAdapter = new SelectedCoverageTierAdapter(tiersList, electionCoveragesList[position].IsUsingSMT, electionCoveragesList[position].PBBenefitRateHeaderID);
                    tierListRecyclerView.SetAdapter(tierListAdapter);

                    // Set the tier list item click event handler
                    tierListAdapter.ItemClick += OnTierListItemClicked;

                    // Inflate checkboxes for the dependent list
                    LinearLayout dependentContainer = mycustomview.FindViewById<LinearLayout>(Resource.Id.benefitDependentContainer);

                    // Add checkboxes for each dependent
                    foreach (var dependent in electionCoveragesList[position].PBCoveredDependents)
                    {
                        var cbDependent = new CheckBox(this);

                        // If we have customization data then use it, otherwise use default
                        if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                        {
                            cbDependent.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                        }

                        string relationshipName = dependent.FirstName + " " + dependent.LastName;
                        // Shows "First Last", or "First Last, Relationship" when a relationship
                        // name is present.
                        cbDependent.Text = string.IsNullOrEmpty(dependent.RelationshipName) ? relationshipName : relationshipName + ", " + dependent.RelationshipName;

                        // Only dependents with IsQB can be toggled. The others show their
                        // IsCovered state but cannot be changed.
                        cbDependent.Enabled = dependent.IsQB;

                        // Check if the user is currently covered
                        cbDependent.Checked = dependent.IsCovered;

                        // Assign a checked change event for this checkbox
                        cbDependent.CheckedChange += (object a, CompoundButton.CheckedChangeEventArgs args) =>
                        {
                            // The flag is written to the dependent in electionCoveragesList as
                            // soon as the box changes. This happens independently of whether the
                            // popup later ends with Done or Cancel.
                            if (cbDependent.Checked)
                            { 
                                dependent.IsCovered = true;
                            }
                            else
                            {
                                dependent.IsCovered = false;
                            }
                        };

                        // Add checkbox to the linear layout
                        dependentContainer.AddView(cbDependent);
                    }

                    // Define the positive and negative options from the custom popup UI
                    Button positiveButton = mycustomview.FindViewById<Button>(Resource.Id.positiveButton);
                    Button negativeButton = mycustomview.FindViewById<Button>(Resource.Id.negativeButton);

                    // If we have customization data then use it, otherwise use default
                    if (Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
                    {
                        customViewTitle.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                        positiveButton.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                        negativeButton.BackgroundTintList = ColorStateList.ValueOf(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
                    }

                    // Create and show the dialog popup
                    var dialogPopup = alertDialog.Create();
                    // A touch outside the popup does not close it, so the tier choice is resolved
                    // through Done or Cancel.
                    dialogPopup.SetCanceledOnTouchOutside(false);
                    // Requested before Show, because window features cannot be requested once the
                    // dialog's content has been added.
                    dialogPopup.RequestWindowFeature((int)WindowFeatures.NoTitle);

                    // This keeps a dialog window from being attached to an activity that is
                    // already finishing.
                    if (!IsFinishing)
                    {
                        dialogPopup.Show();
                    }

                    // Handle the dialog popup's positive and negative options
                    positiveButton.Click += (object r, EventArgs args) =>
                    {
                        // Call the done button clicked handler
                        PopupDoneButtonClicked(position);

                        // Dismiss the popup
                        if (dialogPopup != null && dialogPopup.IsShowing)
                        {
                            dialogPopup.Dismiss();
                        }
                    };

                    // Cancel drops the whole coverage selection, not just the popup's edits. Tier
                    // flags already stored on the coverage are left untouched. The totals ignore
                    // them because they only read tiers of coverages with IsSelected set.
                    negativeButton.Click += (object x, EventArgs args) =>
                    {
                        // Remove the coverageCheckbox check mark
                        coverageCheckbox.Checked = false;

                        // Reset the IsSelected property of the current Coverage item
                        electionCoveragesList[position].IsSelected = false;

                        // Update the LinearLayout and Textview widget used for displaying elections total
                        SetElectionsTotalTableUI();

                        // Dismiss the popup
                        if (dialogPopup != null && dialogPopup.IsShowing)
                        {
                            dialogPopup.Dismiss();
                        }
                    };
                }
                catch (Exception ex)
                {
                    // Log error information
                    Log.Error(Tag, ex.Message);
                    // On failure the popup is not shown and the coverage selection is left
                    // unchanged.
                    AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.CoverageElectionStep2);
                }
            }
            else
            {
                // Remove the coverageCheckbox check mark
                coverageCheckbox.Checked = false;

                // Reset the IsSelected property of the current Coverage item
                electionCoveragesList[position].IsSelected = false;

                // Update the ELections Total section
                SetElectionsTotalTableUI();
            }
        }

        /// <summary>
        /// Handle the tier list's item click event
        /// </summary>
        /// <param name="position">The position of the item clicked</param>
        private void OnTierListItemClicked(object sender, int position)
        {
            // Get the position of the item clicked
            // Then get the view for that position (the LinearLayout)
            var linearLayout = (LinearLayout)tierListRecyclerView.GetLayoutManager().FindViewByPosition(position);

            // Get the tier checkbox from within that LinearLayout
            tierCheckBox = ((View)linearLayout).FindViewById<CheckBox>(Resource.Id.chkSelectTier);

            // Get the tier radio button from within that LinearLayout
            tierRadioButton = ((View)linearLayout).FindViewById<RadioButton>(Resource.Id.radTier);

            // Need to check if this selected coverage is SMT or not
            if (isSMT == true)
            {
                // Show the tier checkbox
                tierCheckBox.Visibility = ViewStates.Visible;

                // A row click only checks an SMT tier. It never clears a box that is already
                // checked.
                if (!tierCheckBox.Checked)
                { 
                    tierCheckBox.Checked = true;
                }

                // SMT tiers use checkboxes, so the radio button stays hidden for them.
                tierRadioButton.Visibility = ViewStates.Gone;
            }
            else // this is not a SMT Benefit
            {
                // Loop over all tiers and deselect any checked radio button
                for (int i = 0; i < electionCoveragesList[coveragePosition].PBCoverageTiers.Count; i++)
                {
                    // Get the position of the item clicked
                    // Then get the view for that position (the LinearLayout)
                    var currentLinearLayout = (LinearLayout)tierListRecyclerView.GetLayoutManager().FindViewByPosition(i);

                    // Rows that are not laid out keep their current selection
                    if (currentLinearLayout == null)
                    {
                        continue;
                    }

                    // Get the tier radio button from within that LinearLayout
                    var currentRadioButton = ((View)currentLinearLayout).FindViewById<RadioButton>(Resource.Id.radTier);

                    // Uncheck any checked Radio Button that is not the selected item
                    if (i != position && currentRadioButton.Checked)
                    {
                        // One radio at a time is enforced by hand across the laid-out rows,
                        // because the radio buttons live in separate rows rather than one
                        // RadioGroup.
                        currentRadioButton.Checked = false;
                    }
                }

                // Show the tier Radio Button
                tierCheckBox.Visibility = ViewStates.Gone;
                // Toggling means a second click on the already checked tier clears it, which
                // leaves the coverage with no tier chosen.
                tierRadioButton.Visibility = ViewStates.Visible;

                // Toggle checked / unchecked Radio Button
                tierRadioButton.Checked = !tierRadioButton.Checked;
            }
        }

        /// <summary>
        /// Handle the Popup's Done Button Click Event
        /// </summary>
        private void PopupDoneButtonClicked(int position)
        {
            // Loop over all the tiers for this coverage
            for (int i = 0; i < electionCoveragesList[position].PBCoverageTiers.Count; i++)
            {
                // Get the position of the item clicked
                // Then get the view for that position (the LinearLayout)
                var linearLayout = (LinearLayout)tierListRecyclerView.GetLayoutManager().FindViewByPosition(i);

                // Rows that are not laid out keep their current selection
                if (linearLayout == null)
                {
                    continue;
                }

                // Get the tier checkbox from within that LinearLayout
                tierCheckBox = ((View)linearLayout).FindViewById<CheckBox>(Resource.Id.chkSelectTier);

                // Get the tier radio button from within that LinearLayout
                tierRadioButton = ((View)linearLayout).FindViewById<RadioButton>(Resource.Id.radTier);

                // Determine if this benefit is SMT
                if (isSMT == true)
                {
                    // For SMT, every laid-out row's flag is overwritten from its checkbox, so
                    // several tiers may be elected for one coverage.
                    if (tierCheckBox.Checked)
                    {
                        electionCoveragesList[position].PBCoverageTiers[i].IsSelectedForOnlineElection = true;
                    }
                    else
                    {
                        electionCoveragesList[position].PBCoverageTiers[i].IsSelectedForOnlineElection = false;
                    }
                }
                else
                {
                    // Check if the radio button is selected
                    if (tierRadioButton.Checked)
                    {
                        // For non-SMT, the flag mirrors the radio button. Only one row is expected
                        // to be checked, since OnTierListItemClicked unchecks the others.
                        electionCoveragesList[position].PBCoverageTiers[i].IsSelectedForOnlineElection = true;
                    }
                    else
                    {
                        electionCoveragesList[position].PBCoverageTiers[i].IsSelectedForOnlineElection = false;
                    }
                }
            }

            // Check if there is a Tier selected
            // If so, check mark the current coverage item
            var selectedTiers = electionCoveragesList[position].PBCoverageTiers.Where(x => x.IsSelectedForOnlineElection == true).ToList().Count;

            // A coverage is marked selected only when at least one tier ended up flagged. With
            // none flagged, IsSelected and the row checkbox are left as they were. The popup is
            // only opened for an unchecked coverage, so that coverage stays unchecked.
            if (selectedTiers > 0)
            {
                // The checkbox updated here is the coverage row last clicked, stored in
                // coverageCheckbox.
                coverageCheckbox.Checked = true;
                electionCoveragesList[position].IsSelected = true;
            }

            // Notify the adapter for the tiers list view that the data set has changed
            tierListAdapter.NotifyDataSetChanged();

            // Update the LinearLayout and Textview widget used for displaying elections total
            SetElectionsTotalTableUI();
        }

        /// <summary>
        /// Sets the LinearLayout and Textview widget used for displaying elections total
        /// </summary>
        private void SetElectionsTotalTableUI()
        {
            // Clear the view container
            lytElectionsTotalContainer.RemoveAllViews();

            // Declare a local variable to hold the total cost of all enrolled Benefits
            decimal totalCost = 0.0M;

            // Create a new subset for the list
            List<PBOnlineElectionCoverageDTO> electedBenefits = electionCoveragesList.ToList();

            // The table is rebuilt from scratch on every call, with one row per coverage. An
            // unselected coverage shows only its name and a zero amount.
            foreach (var item in electedBenefits)
            {
                // Setup the benefit and tier table, use linear layout
                LinearLayout benefitRow = new LinearLayout(this);
                benefitRow.Orientation = Orientation.Horizontal;
                // The two children take weights 7 and 3 out of 10, so the name gets 70% of the row
                // width and the amount gets 30%.
                benefitRow.WeightSum = (float)(10); //<! 70%, 30% >
                LinearLayout.LayoutParams benefitRowParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                // Create the benefit and tier name layout param and apply it to the TextView
                LinearLayout.LayoutParams textLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent);
                textLayoutParams.Weight = (float)(7); //<! 70%, 30% >
                // SetMargins takes pixels, so these gaps do not scale with screen density.
                textLayoutParams.SetMargins(5, 5, 0, 5); //<! left, top, right, bottom >

                // Create the benefit name TextView and style it
                TextView textBenefitAndTier = new TextView(this);
                textBenefitAndTier.Gravity = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.Start;
                textBenefitAndTier.SetTextColor(this.Resources.GetColor(Resource.Color.SummitGray));

                // Create the premium layout param and apply it to the TextView
                LinearLayout.LayoutParams totalLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent);
                totalLayoutParams.Weight = (float)(3); //<! 70%, 30% >
                totalLayoutParams.SetMargins(5, 5, 5, 5); //<! left, top, right, bottom >

                // Create the premium TextView and style it
                TextView txtPremium = new TextView(this);
                txtPremium.Gravity = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.End;
                txtPremium.SetTextColor(this.Resources.GetColor(Resource.Color.SummitGray));

                string tierNameList = "";
                decimal coverageTotal = 0.0M;

                // If the benefit is selected, display their name and tier name with cost
                if (item.IsSelected)
                {
                    // Get a list of all selected tiers
                    List<PBCoverageTierDTO> selectedTierList = item.PBCoverageTiers.Where(x => x.IsSelectedForOnlineElection == true).ToList();

                    // Get the selected tier display short names, separated by a bar
                    if (selectedTierList.Count == 1)
                    {
                        // The tier names carry a leading space, and the separator adds one more.
                        // Two tiers "A" and "B" give " A |  B", shown after "BenefitName : ".
                        tierNameList = " " + selectedTierList[0].TierDisplayNameShort;
                    }
                    else if (selectedTierList.Count > 1)
                    {
                        for (int j = 0; j < selectedTierList.Count; j++)
                        {
                            if (j + 1 == selectedTierList.Count)
                            {
                                tierNameList += " " + selectedTierList[j].TierDisplayNameShort;
                            }
                            else
                            {
                                tierNameList += " " + selectedTierList[j].TierDisplayNameShort + " | ";
                            }
                        }
                    }

                    textBenefitAndTier.Text = item.BenefitName + " : " + tierNameList;

                    foreach (PBCoverageTierDTO Tier in selectedTierList)
                    {
                        // A tier's cost is Premium + EmployerFee + TpaFee. BasePremium and
                        // SmokerSurchargeAmount are not added here. For example, tiers costing 100
                        // + 20 + 5 = 125 and 50 + 8 + 2 = 60 give a coverage total of 185, and
                        // totalCost sums these over all coverages.
                        decimal cost = Tier.Premium + Tier.EmployerFee + Tier.TpaFee;
                        coverageTotal += cost;
                    }

                    txtPremium.Text = AppUtils.ConvertToCurrency(coverageTotal);
                }
                else
                {
                    textBenefitAndTier.Text = item.BenefitName;
                    // This still formats the zero total so every row has an amount column.
                    txtPremium.Text = AppUtils.ConvertToCurrency(coverageTotal);
                }

                // Apply the TextView into the cell LinearLayout
                benefitRow.AddView(textBenefitAndTier, textLayoutParams);
                benefitRow.AddView(txtPremium, totalLayoutParams);

                // Add the cell layout to the table layout
                lytElectionsTotalContainer.AddView(benefitRow, benefitRowParams);

                // Add the current total cost to the electionsTotalCostTable
                totalCost += coverageTotal;
            }

            // Set the text widget with the total cost
            txtTotalCost.Text = "Total: " + AppUtils.ConvertToCurrency(totalCost);

            // Display the election total
            if (lytElectionsTotalSection.Visibility == ViewStates.Gone)
            {
                // The section is revealed the first time the totals are built.
                lytElectionsTotalSection.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Start an asynchronous process to validate the user elected coverages
        /// </summary>
        /// <param name="userElectedCoveragesList"></param>
        private async void ValidateCoverageElection(List<PBOnlineElectionCoverageDTO> userElectedCoveragesList)
        {
            // Start the progress bar
            progressDialog = AndroidUtils.GetProgressBar(this, "Validating your coverage election..");

            try
            {
                // Without a network, the method returns without showing the progress dialog or any
                // message.
                if (AndroidUtils.IsNetworkAvailable(this))
                {
                    progressDialog.Show();

                    // The result is read as follows: null means failure, "ok" in any letter case
                    // means success, and any other string is shown to the user as the validation
                    // message.
                    var process = OnlineElectionRepository.ValidatePBOnlineElectionAsync(userElectedCoveragesList);
                    var result = await process;

                    // Check the result from the validation process
                    if (result == null)
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ELECTIONS_TITLE), "There is something wrong with your application, please contact your administrator.");
                    }
                    else if (string.Equals(result, "ok", StringComparison.OrdinalIgnoreCase))
                    {
                        AndroidUtils.DismissDialog(progressDialog);

                        // Redirect to the page to complete the coverage elections (Step 3)
                        Intent intent = new Intent(this, typeof(CoverageElectionStep3Activity));
                        // Step 3 receives only the selected coverages, already cut down to their
                        // chosen tiers and covered dependents.
                        intent.PutExtra("SelectedCoveragesListKeyForStep3", JsonConvert.SerializeObject(userElectedCoveragesList));
                        this.StartActivity(intent);
                    }
                    else
                    {
                        AndroidUtils.DismissDialog(progressDialog);
                        AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ELECTIONS_TITLE), result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, ex.Message);
                AndroidUtils.LogLocalException(this, ex, (int)Business.AppConstants.AppEnums.PageId.CoverageElectionStep2);
                // The exception may come after Show, so the progress dialog is dismissed here as
                // well.
                AndroidUtils.DismissDialog(progressDialog);
                AndroidUtils.DisplayDialog(this, Resources.GetString(Resource.String.ELECTIONS_TITLE), "There is something wrong with your application, please contact your administrator.");
            }
        }
    }
}
