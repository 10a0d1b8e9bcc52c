/*
 * Loads the lifestyle reports of one category and prepares each for a gauge display.
 * ApplyQueryAttributes reads Category_Id and Back from the navigation query and, unless Back is
 * true, calls GetLifeStyleReportsAsync. That method checks connectivity and fetches the reports
 * and the top menu categories, which are cached in GlobalClass.TopMenuCategories and fetched again
 * when the language changes. It then derives label texts, band opacities and purple visibility for
 * each report before adding it to CategoryReportDetailsList. SelectReport opens LifeStylePage with
 * the chosen report and the icon and title of its category; IsBusy blocks overlapping loads, and
 * errors are logged through ToolsService.SaveError.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using ZenveRia.Services;
using ZenveRia.View;
using ZenveRia.Model;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Alerts;
using System.Collections;
using CommunityToolkit.Maui.Core;

namespace ZenveRia.ViewModel;

public partial class LifeStylePlanReportsViewModel : BaseViewModel, IQueryAttributable
{
    #region Fileds
    /// <summary>
    /// Must be assigned before ApplyQueryAttributes loads data, since that path writes
    /// SetCategorySelected on it.
    /// </summary>
    public LifeStylePlanReportsPage CurrentPage { get; set; }
    /// <summary>
    /// Stays -1 until ApplyQueryAttributes reads it from the query; SelectReport uses it to find
    /// the current category.
    /// </summary>
    int Category_Id = -1;
    [ObservableProperty]
    public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList = new ObservableCollection<CategoryReportDetails>();
    [ObservableProperty]
    public ObservableCollection<SummaryCategory> _Categories = new ObservableCollection<SummaryCategory>();
    [ObservableProperty]
    public int _Page;
    [ObservableProperty]
    public bool _NoLifestyle;
    #endregion

    #region Services
    LifeStyleService LifeStyleService;
    #endregion

    #region ctor
    public LifeStylePlanReportsViewModel(LifeStyleService LifeStyleService, IConnectivity connectivity, ToolsService toolsService)
    {
        this.LifeStyleService = LifeStyleService;
        this.connectivity = connectivity;
        ToolsService = toolsService;

        ShowBack = false;
        ShowMenu = true;
    }
    #endregion

    #region Methods
    public async Task GetLifeStyleReportsAsync(int Category_Id)
    {
        try
        {
            // A call made while a load is running shows a "Is Busy!" toast and loads nothing.
            if (!IsBusy)
            {
                IsBusy = true;
                IsLoading = true;
                // Both flags are cleared before the alert so that a later call can load again.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsLoading = false;
                    IsBusy = false;
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                    return;
                }

                #region Geting From Server
                List<CategoryReportDetails> result = await LifeStyleService.GetLifeStyleReports(Category_Id);


                String user_language = Preferences.Get("user_language", "en-US");
                // The categories are fetched again when the cache is empty, when CurrentLang is
                // unset, or when it differs from the saved language; after a switch from "en-US"
                // to another culture, CurrentLang still holds "en-US", so the list is reloaded in
                // the new language.
                if (GlobalClass.TopMenuCategories == null || CurrentLang == null || CurrentLang != user_language)
                {
                    Summary summary = await LifeStyleService.GetTopMenuCategory();
                    Categories = summary.SummaryList.ToObservableCollection();
                    GlobalClass.TopMenuCategories = Categories;
                }
                else
                {
                    Categories = GlobalClass.TopMenuCategories;
                }

                CurrentLang = user_language;


                #endregion

                // The existing collection is cleared in place rather than replaced, so bindings
                // keep the same instance.
                if (CategoryReportDetailsList.Count != 0)
                {
                    CategoryReportDetailsList.Clear();
                }

                // NoLifestyle reflects only the server count, so reports later skipped for having
                // more than 3 divisions still count as results.
                if (result.Count == 0)
                {
                    NoLifestyle = true;
                }
                else
                {
                    NoLifestyle = false;
                }


                // Each report has its own try block, so a report that throws, for example one with
                // fewer than two gauge labels, is logged and left out while the rest are still
                // added.
                foreach (CategoryReportDetails CategoryReportDetails in result)
                {
                    try
                    {
                        // Reports with more than 3 gauge divisions are skipped without any
                        // message.
                        if (CategoryReportDetails.GaugeNumOfDivisions <= 3)
                        {
                            bool ok = false;
                            String Color = String.Empty;
                            String label_text = String.Empty;
                            // The outcome is matched by outcome_id against the first, second and
                            // then third label (the third only when it exists), and the first
                            // match wins.
                            if (CategoryReportDetails.OutcomeId == CategoryReportDetails.GaugeLabels[0].outcome_id)
                            {
                                Color = CategoryReportDetails.GaugeLabels[0].label_color;
                                label_text = CategoryReportDetails.GaugeLabels[0].label_text;
                                ok = true;
                            }

                            if (ok == false && CategoryReportDetails.OutcomeId == CategoryReportDetails.GaugeLabels[1].outcome_id)
                            {
                                Color = CategoryReportDetails.GaugeLabels[1].label_color;
                                label_text = CategoryReportDetails.GaugeLabels[1].label_text;
                                ok = true;
                            }

                            if (CategoryReportDetails.GaugeLabels.Count() > 2 && ok == false && CategoryReportDetails.OutcomeId == CategoryReportDetails.GaugeLabels[2].outcome_id)
                            {
                                Color = CategoryReportDetails.GaugeLabels[2].label_color;
                                label_text = CategoryReportDetails.GaugeLabels[2].label_text;
                                ok = true;
                            }

                            // When no id matches, OutcomeColor is compared with the label colors
                            // in the same order; if nothing matches, Color stays empty, so every
                            // band is dimmed and purple is hidden.
                            if (ok == false)
                            {
                                if (CategoryReportDetails.OutcomeColor == CategoryReportDetails.GaugeLabels[0].label_color)
                                {
                                    Color = CategoryReportDetails.GaugeLabels[0].label_color;
                                    label_text = CategoryReportDetails.GaugeLabels[0].label_text;
                                }
                                else if (CategoryReportDetails.OutcomeColor == CategoryReportDetails.GaugeLabels[1].label_color)
                                {
                                    Color = CategoryReportDetails.GaugeLabels[1].label_color;
                                    label_text = CategoryReportDetails.GaugeLabels[1].label_text;
                                }
                                else if (CategoryReportDetails.GaugeLabels.Count() > 2 && CategoryReportDetails.OutcomeColor == CategoryReportDetails.GaugeLabels[2].label_color)
                                {
                                    Color = CategoryReportDetails.GaugeLabels[2].label_color;
                                    label_text = CategoryReportDetails.GaugeLabels[2].label_text;
                                }
                            }





                            // Reading GaugeLabels[1] requires at least two labels; ThirdLabel is
                            // only written when a third exists.
                            CategoryReportDetails.FirstLabel = CategoryReportDetails.GaugeLabels[0].label_text;
                            CategoryReportDetails.SecoundLabel = CategoryReportDetails.GaugeLabels[1].label_text;
                            if (CategoryReportDetails.GaugeLabels.Count() > 2)
                            {
                                CategoryReportDetails.ThirdLabel = CategoryReportDetails.GaugeLabels[2].label_text;
                            }



                            // A single icon is padded with an empty string so the list holds two
                            // entries.
                            if (CategoryReportDetails.CategoryIcons.Count() == 1)
                            {
                                CategoryReportDetails.CategoryIcons.Add("");
                            }

                            // Each of green, red and yellow lights one band at opacity 1 and
                            // leaves the others at 0.2; for example, Color "red" gives HighRisk 1,
                            // LowRisk 0.2 and TypicalRisk 0.2.
                            if (Color == "green")
                            {
                                CategoryReportDetails.LowRiskOpacity = 1;
                            }
                            else
                            {
                                CategoryReportDetails.LowRiskOpacity = 0.2;
                            }


                            if (Color == "red")
                            {
                                CategoryReportDetails.HighRiskOpacity = 1;
                            }
                            else
                            {
                                CategoryReportDetails.HighRiskOpacity = 0.2;
                            }


                            if (Color == "yellow")
                            {
                                CategoryReportDetails.TypicalRiskOpacity = 1;
                            }
                            else
                            {
                                CategoryReportDetails.TypicalRiskOpacity = 0.2;
                            }


                            // Purple has no band of its own; it instead shows the matched label
                            // text, and PurpleText is left unchanged for other colors.
                            if (Color == "purple")
                            {
                                CategoryReportDetails.PurpleVisible = true;
                                CategoryReportDetails.PurpleText = label_text;
                            }
                            else
                            {
                                CategoryReportDetails.PurpleVisible = false;
                            }


                            CategoryReportDetailsList.Add(CategoryReportDetails);
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetLifeStyleReportsAsync", Client = GlobalClass.CurrentProfile.UniqId });
                    }
                }

                IsLoading = false;
                IsBusy = false;
            }
            else
            {
                await Toast.Make("Is Busy!").Show();
            }
        }
        catch (Exception ex)
        {
            // Any failure outside the per-report blocks, such as the service calls, lands here and
            // clears both flags so the page can load again.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetLifeStyleReportsAsync", Client = GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Declared async void, so every failure must be caught inside. A missing "Category_Id" or
    /// "Back" key throws and is logged, and in that case no load happens.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {

            //First Time Page
            PageTitle = Resources.Langueges.AppResources.LifestylePlanTitle;
            Category_Id = Convert.ToInt32(query["Category_Id"]);
            PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {Resources.Langueges.AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";

            //Get Reports Categories
            if (!Convert.ToBoolean(query["Back"]))
            {
                await GetLifeStyleReportsAsync(Category_Id);
                // These are set only after the load finishes, so the page's selected category
                // matches the data shown.
                GlobalClass.CallCategoryFromLifeStylePage = true;
                CurrentPage.SetCategorySelected = Category_Id;
            }
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "ApplyQueryAttributes", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }
    #endregion

    #region Commands

    [RelayCommand]
    async Task SelectReport(CategoryReportDetails CategoryReportDetails)
    {
        try
        {
            IsLoading = true;
            // A null selection only toggles IsLoading and does not navigate.
            if (CategoryReportDetails != null)
            {
                // The category is looked up in the cached list by Category_Id; if no entry
                // matches, reading its IconName throws, and the catch below logs the error.
                SummaryCategory summaryCategory = GlobalClass.TopMenuCategories.Where(G => G.Id == Category_Id).FirstOrDefault();

                // A relative route pushes LifeStylePage onto the navigation stack without
                // animation and passes the report and category details as parameters.
                await Shell.Current.GoToAsync($"LifeStylePage",
                    false,
                    new Dictionary<string, object>
                    {
                    ["Report_Id"] = CategoryReportDetails.Report_Id,
                    ["Category_Id"] = Category_Id,
                    ["Report"] = CategoryReportDetails.Title,
                    ["CategoryIcon"] = summaryCategory.IconName,
                    ["Category"] = summaryCategory.Title
                    });
            }

            IsLoading = false;


        }
        catch (Exception ex)
        {
            IsLoading = false;
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "SelectReport", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }
    #endregion

}
