/*
 * Shell passes in a category id, and the view model downloads that category's report-detail items.
 * It prepares each item for display: gauge segment colours, which segment is highlighted,
 * risk-level opacities and a purple outcome label. It then shows the items in two pagers: a list
 * view of 5 per page, which adds segment widths and a score thumb, and an overview of 15 per page.
 * CategoryReportDetails_Raw holds the downloaded result and feeds both pagers, so a load must
 * finish before either paging command can produce rows. IsBusy stops a load or bookmark save from
 * starting while another is running, and every failure is sent to ToolsService.SaveError rather
 * than shown to the user.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.CustomControl;
using ZenveRia.Model;
using ZenveRia.Services;
using ZenveRia.View;
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Devices;

namespace ZenveRia.ViewModel;

public partial class CategoryReportDetailsPageViewModel : BaseViewModel,IQueryAttributable
{
    /// <summary>
    /// Stays -1 until ApplyQueryAttributes reads "Category_Id" from the navigation query.
    /// SelectReport forwards it, and the error logs of the paging methods record it. The two load
    /// methods take a parameter with the same name, which hides this field inside them.
    /// </summary>
    int Category_Id = -1;

    /// <summary>
    /// Holds the whole server result for the current category, including items that the gauge
    /// filter later leaves out. The page counts come from its size, and both pagers slice it with
    /// Skip/Take. It stays null until a load succeeds, so a paging command run before that throws
    /// inside its outer try and only logs.
    /// </summary>
    public List<CategoryReportDetails> CategoryReportDetails_Raw { get; set; }
    /// <summary>
    /// Top-menu categories for the page. The load methods rebuild it when the language preference
    /// changes and refill it from the GlobalClass cache when it is empty.
    /// </summary>
    public ObservableCollection<SummaryCategory> Categories { get; set; } = new();

    /// <summary>
    /// Generates PaginationHolder_List_IsVisible. ListPageGenearte shows the list pager and
    /// OverViewPaginationGenerate hides it, so at most one pager is visible after a paging call.
    /// </summary>
    [ObservableProperty]
    public bool _paginationHolder_List_IsVisible;
    /// <summary>
    /// Generates PaginationHolder_OverView_IsVisible, the opposite of the list flag.
    /// OverViewPaginationGenerate sets it true and ListPageGenearte sets it false.
    /// </summary>
    [ObservableProperty]
    public bool _paginationHolder_OverView_IsVisible;

    /// <summary>
    /// Each rebuild assigns a new list instead of changing this one. A plain List raises no change
    /// events, so only replacing it through the generated List_Paginations setter makes the bound
    /// pager redraw.
    /// </summary>
    [ObservableProperty]
    public List<Pagination>  _List_Paginations = new();
    /// <summary>
    /// Page buttons for the overview, replaced as a whole on each OverViewPaginationGenerate call,
    /// in the same way as the list buttons.
    /// </summary>
    [ObservableProperty]
    public List<Pagination>  _OverView_Paginations = new();
    
    [ObservableProperty]
    public int _Page;

    /// <summary>
    /// Number of list pages: the raw item count divided by 5, rounded up. The load methods set it
    /// and ListPageGenearte reads it when it rebuilds the page buttons, so it must be set before
    /// list paging works.
    /// </summary>
    public int ListPaginationCount { get; set; }
    /// <summary>
    /// Number of overview pages: the raw count divided by 15, rounded up.
    /// OverViewPaginationGenerate recomputes it on every call instead of relying on the load.
    /// </summary>
    public int OverViewPaginationCount { get; set; }
    
    /// <summary>
    /// Rows for the overview. A load fills it with every item that passes the gauge filter, and
    /// OverViewPaginationGenerate then narrows it to one 15-item slice.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList = new();

    /// <summary>
    /// Rows for the list view: at most 5 items from one page, with widths, margins and score
    /// placement filled in by ListPageGenearte.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList_ForListView = new();

    /// <summary>
    /// The page and nav bar are assigned from outside. ApplyQueryAttributes uses both, so they must
    /// be set before Shell delivers the query, or that call throws and only logs.
    /// </summary>
    public CategoryReportDetailsPage CurrentPage { get; set; }
    public NavBarControl Navbar { get; set; }
    CategoryReportDetailsService CategoryReportDetailsService;
    LifeStyleService LifeStyleService;

    /// <summary>
    /// The dependencies come from the container. connectivity and ToolsService are members
    /// inherited from BaseViewModel, and DisplayStatus and ShowBack set that base class's page
    /// chrome flags.
    /// </summary>
    public CategoryReportDetailsPageViewModel(CategoryReportDetailsService categoryReportDetailsService, IConnectivity connectivity,ToolsService toolsService, LifeStyleService lifeStyleService)
    {
        CategoryReportDetailsService = categoryReportDetailsService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        LifeStyleService = lifeStyleService;
        DisplayStatus = true;
        ShowBack = true;
    }

    /// <summary>
    /// Loads the report items for a category and styles every item for the overview. It then
    /// rebuilds the list pager buttons and renders list page 1. Steps, in order: refresh
    /// categories, check connectivity, fetch, style each item, count pages, render the first list
    /// page.
    /// </summary>
    private async Task GetCategoryReportDetailsAsync_(int Category_Id)
    {
        try
        {
            // IsBusy is the only guard against overlapping loads. A second call while busy shows a
            // toast and leaves all state alone.
            if (!IsBusy)
            {
                IsBusy = true;
                IsLoading = true;

                // The language preference defaults to "en-US". A change since the last load means
                // the cached category titles are in the old language.
                var user_language = Preferences.Get("user_language", "en-US");

                // CurrentLang is null on the first load, so the categories are always fetched
                // once. After that they are fetched again only when the stored language differs.
                // The result is written to the global cache and copied into Categories.
                if (CurrentLang == null || CurrentLang != user_language)
                {
                    GlobalClass.TopMenuCategories = (await LifeStyleService.GetTopMenuCategory()).SummaryList.ToObservableCollection();
                    Categories.Clear();
                    foreach (var item in GlobalClass.TopMenuCategories)
                    {
                        Categories.Add(item);
                    }
                }

                // If the language did not change but Categories is still empty, the list is
                // refilled from the global cache without calling the service.
                if(Categories.Count() == 0)
                {
                    foreach (var item in GlobalClass.TopMenuCategories)
                    {
                        Categories.Add(item);
                    }
                }

                // CurrentLang is recorded before the connectivity check, so a call that stops for
                // lack of network still counts the categories as current.
                CurrentLang = user_language;

                // When offline, both flags are cleared before the alert so the page does not stay
                // locked. CategoryReportDetails_Raw and the row collections keep whatever an
                // earlier load put there.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsBusy = false;
                    IsLoading = false;
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                    return;
                }

                // The service result replaces CategoryReportDetails_Raw wholesale. Earlier items
                // are not merged in.
                var list = await CategoryReportDetailsService.GetCategoryReportDetails(Category_Id);

                CategoryReportDetails_Raw = list;

                // MainDisplayInfo.Width is in physical pixels, and dividing by Density gives
                // device-independent units. For example, 1080 px at density 2.75 gives 392.7,
                // which (int) truncates to 392, and subtracting 30 leaves 362.
                var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
                var density = mainDisplayInfo.Density;
                var width = mainDisplayInfo.Width / density;

                var chart_width = (int)width - 30; // PageWidth




                // Ceiling division by 15, the overview page size. For example, 31 items gives
                // 31/15 = 2 with remainder 1, so 3 pages.
                int PageCount = CategoryReportDetails_Raw.Count() / 15;
                if (CategoryReportDetails_Raw.Count() % 15 > 0)
                    PageCount++;

                // The overview collection is emptied before refilling, so a reload never appends
                // onto the previous category's rows.
                if (CategoryReportDetailsList.Count != 0)
                    CategoryReportDetailsList.Clear();

                // The same model objects are later sliced by both pagers, so the properties set
                // here stay on them. ListPageGenearte sets the same properties again when it
                // renders a page.
                foreach (var item in list)
                {
                    // A failure on one item, for example fewer than two GaugeLabels making index 1
                    // throw, is logged, and that item is left out of the overview. The loop then
                    // continues with the next item.
                    try
                    {
                        // Only gauges with up to three divisions are styled and added, because the
                        // code below handles at most three labels. Larger gauges still count
                        // toward the page totals.
                        if (item.GaugeNumOfDivisions <= 3)
                        {
                            bool ItIsSet = false;
                            var outcomecolor = string.Empty;
                            var outcomelabel = string.Empty;

                            #region SelectLabelColor
                            // The label's colour name maps to a fixed colour: green #58a758,
                            // yellow #FFc400, red #f04a4f. Any other name becomes Purple if that
                            // label is the item's outcome and Gray if it is not.
                            if (item.GaugeLabels[0].label_color == "green")
                                item.FirstColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[0].label_color == "yellow")
                                item.FirstColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[0].label_color == "red")
                                item.FirstColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                // An unrecognised colour name still marks the segment that holds
                                // the outcome, in Purple, while other unrecognised segments fall
                                // back to Gray.
                                if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                    item.FirstColor = Colors.Gray;
                                else
                                    item.FirstColor = Colors.Purple;
                            }

                            // Highlight pass 1 matches on outcome id. The matching segment gets
                            // opacity 1 and its own colour on its label, and the others get 0.2
                            // and Gray. ItIsSet keeps a later match from overriding an earlier
                            // one.
                            if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                            {

                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[0].label_color;
                                outcomelabel = item.GaugeLabels[0].label_text;
                                ItIsSet = true;
                            }

                            // The second segment's colour is chosen by the same rules as the
                            // first.
                            if (item.GaugeLabels[1].label_color == "green")
                                item.SecoundColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[1].label_color == "yellow")
                                item.SecoundColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[1].label_color == "red")
                                item.SecoundColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                    item.SecoundColor = Colors.Gray;
                                else
                                    item.SecoundColor = Colors.Purple;
                            }

                            // Runs only if label 0 did not match. For example, with outcome_ids 7,
                            // 8, 9 and OutcomeId 8, this branch highlights the second segment and
                            // the third check is skipped.
                            if (!ItIsSet)
                                if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                                {

                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                    ItIsSet = true;
                                }


                            // A third label is optional. With only two labels, ThirdColor keeps
                            // whatever value the item already had, and only indices 0 and 1 are
                            // read.
                            if (item.GaugeLabels.Count() > 2)
                            {
                                if (item.GaugeLabels[2].label_color == "green")
                                {
                                    item.ThirdColor = Color.FromArgb("#58a758");
                                }
                                else if (item.GaugeLabels[2].label_color == "yellow")
                                    item.ThirdColor = Color.FromArgb("#FFc400");
                                else if (item.GaugeLabels[2].label_color == "red")
                                    item.ThirdColor = Color.FromArgb("#f04a4f");
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                        item.ThirdColor = Colors.Gray;
                                    else
                                        item.ThirdColor = Colors.Purple;
                                }

                                if (!ItIsSet)
                                    if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                    {

                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 0.2;
                                        item.ThirdOpacity = 1;

                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = Colors.Gray;
                                        item.ThirdLabelColor = item.ThirdColor;
                                        outcomecolor = item.GaugeLabels[2].label_color;
                                        outcomelabel = item.GaugeLabels[2].label_text;
                                        ItIsSet = true;
                                    }
                            }

                            // Pass 2 runs when no outcome id matched and compares OutcomeColor
                            // with the label colour names instead; the first match wins. For
                            // example, OutcomeId 5 against ids 1, 2, 3 with OutcomeColor "red" and
                            // labels green, yellow, red highlights the third segment. If nothing
                            // matches, outcomecolor stays empty and the opacities keep their
                            // earlier values.
                            if (!ItIsSet)
                            {
                                if(item.OutcomeColor == item.GaugeLabels[0].label_color)
                                {
                                    item.FirstOpacity = 1;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[0].label_color;
                                    outcomelabel = item.GaugeLabels[0].label_text;
                                }
                                else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                }
                                else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcomecolor = item.GaugeLabels[2].label_color;
                                    outcomelabel = item.GaugeLabels[2].label_text;
                                }

                            }

                            #endregion


                            // An item with exactly one icon gets an empty second entry, so such
                            // items end up with two entries.
                            if (item.CategoryIcons.Count() == 1)
                                item.CategoryIcons.Add("");

                            // Exactly one risk indicator gets full opacity, picked by the
                            // highlighted label's colour name. For example, "yellow" gives
                            // TypicalRiskOpacity 1 and 0.2 for Low and High. An empty or other
                            // name dims all three.
                            if (outcomecolor == "green")
                                item.LowRiskOpacity = 1;
                            else
                                item.LowRiskOpacity = 0.2;
                            if (outcomecolor == "red")
                                item.HighRiskOpacity = 1;
                            else
                                item.HighRiskOpacity = 0.2;
                            if (outcomecolor == "yellow")
                                item.TypicalRiskOpacity = 1;
                            else
                                item.TypicalRiskOpacity = 0.2;

                            // The purple caption shows only when the highlighted label's colour
                            // name is literally "purple", and it takes that label's text.
                            if (outcomecolor == "purple")
                            {
                                item.PurpleVisible = true;
                                item.PurpleText = outcomelabel;
                            }
                            else
                                item.PurpleVisible = false;

                            // Reached only when every step above succeeded for this item.
                            CategoryReportDetailsList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the failure with the current profile's id and carries on with the
                        // next item.
                        await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
                    }

                }


                // Ceiling division by the list page size of 5. For example, 23 items gives 4
                // remainder 3, so 5 pages. The count uses the raw list, so a page may show fewer
                // than five rows if some items failed the gauge filter.
                ListPaginationCount = CategoryReportDetails_Raw.Count() / 5;
                if (CategoryReportDetails_Raw.Count() % 5 > 0)
                    ListPaginationCount++;


                // Builds one button per page with page 1 selected (blue background, white text).
                // The finished list is assigned in one step through the generated property.
                await Task.Run(() =>
                {
                    var paginations = new List<Pagination>();

                    for (int I = 1; I <= ListPaginationCount; I++)
                    {
                        var pagination = new Pagination() { Page = I };
                        if (I == 1)
                        {
                            pagination.BackgroundColor = Color.FromArgb("#1072B8");
                            pagination.TextColor = Colors.White;
                        }
                        else
                        {
                            pagination.TextColor = Color.FromArgb("#1072B8");
                            pagination.BackgroundColor = Colors.White;
                        }
                        paginations.Add(pagination);
                    }

                    List_Paginations = paginations;
                });

                // Renders list page 1 into the list-view collection and rebuilds the buttons with
                // page 1 selected.
                await ListPageGenearte(1);
                // ListPageGenearte has just set this flag true, so this later false is the value
                // left in place once loading ends.
                PaginationHolder_List_IsVisible = false;
                IsLoading = false;
                IsBusy = false;
            }
            else
            {
                // Busy is reported with a short toast, and nothing else happens.
                await Toast.Make("Is Busy!", ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            // On an unexpected failure, IsBusy is reset before logging so a later load can still
            // start. IsLoading is cleared after the log call returns.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Runs the same sequence as the method above and is the loader that ApplyQueryAttributes
    /// calls. It sets the categories, raw list, overview rows, list page count and list page 1, and
    /// leaves the list pager hidden.
    /// </summary>
    private async Task GetCategoryReportDetailsAsync(int Category_Id)
    {
        try
        {
            // A busy view model makes this call a no-op apart from a toast, so a navigation that
            // arrives during a load does not reload.
            if (!IsBusy)
            {
                IsBusy = true;
                IsLoading = true;

                var user_language = Preferences.Get("user_language", "en-US");

                // The categories are re-fetched on the first call and after any change to the
                // user_language preference.
                if (CurrentLang == null || CurrentLang != user_language)
                {
                    GlobalClass.TopMenuCategories = (await LifeStyleService.GetTopMenuCategory()).SummaryList.ToObservableCollection();
                    Categories.Clear();
                    foreach (var item in GlobalClass.TopMenuCategories)
                    {
                        Categories.Add(item);
                    }
                }

                // This covers a view model whose Categories list was never filled even though the
                // language matches.
                if (Categories.Count() == 0)
                {
                    foreach (var item in GlobalClass.TopMenuCategories)
                    {
                        Categories.Add(item);
                    }
                }

                CurrentLang = user_language;


                // The network check comes before the report fetch. Without internet the call
                // clears both flags, alerts the user, and returns with the previous data
                // untouched.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsBusy = false;
                    IsLoading = false;
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                    return;
                }

                // This fetch is for the category passed as the parameter, which
                // ApplyQueryAttributes supplies from the field.
                var list = await CategoryReportDetailsService.GetCategoryReportDetails(Category_Id);

                CategoryReportDetails_Raw = list;

                var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
                var density = mainDisplayInfo.Density;
                var width = mainDisplayInfo.Width / density;

                var chart_width = (int)width - 30; // PageWidth




                // 15 per page, rounded up. For example, 15 items gives exactly 1 page and 16 gives
                // 2.
                int PageCount = CategoryReportDetails_Raw.Count() / 15;
                if (CategoryReportDetails_Raw.Count() % 15 > 0)
                    PageCount++;

                // Clearing here also drops any 15-item overview slice left from an earlier
                // OverViewPaginationGenerate call.
                if (CategoryReportDetailsList.Count != 0)
                    CategoryReportDetailsList.Clear();



                // Every raw item passes through here. The overview collection ends up holding all
                // items that can be styled, not just one page of them.
                foreach (var item in list)
                {
                    try
                    {
                        
                        // Gauges with more than three divisions are left out without being logged.
                        if (item.GaugeNumOfDivisions <= 3)
                        {
                            bool ItIsSet = false;
                            var outcomecolor = string.Empty;
                            var outcomelabel = string.Empty;

                            #region SelectLabelColor
                            // The first segment is always read, so an item with an empty
                            // GaugeLabels throws here and only that item is lost.
                            if (item.GaugeLabels[0].label_color == "green")
                                item.FirstColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[0].label_color == "yellow")
                                item.FirstColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[0].label_color == "red")
                                item.FirstColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                    item.FirstColor = Colors.Gray;
                                else
                                    item.FirstColor = Colors.Purple;
                            }

                            // Outcome id matching takes priority over colour matching. The first
                            // segment whose outcome_id equals OutcomeId is highlighted.
                            if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                            {

                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[0].label_color;
                                outcomelabel = item.GaugeLabels[0].label_text;
                                ItIsSet = true;
                            }

                            // The second segment is always read; only the third is optional.
                            if (item.GaugeLabels[1].label_color == "green")
                                item.SecoundColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[1].label_color == "yellow")
                                item.SecoundColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[1].label_color == "red")
                                item.SecoundColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                    item.SecoundColor = Colors.Gray;
                                else
                                    item.SecoundColor = Colors.Purple;
                            }

                            // Nested ifs: the id check for segment 2 happens only while no earlier
                            // segment has claimed the highlight.
                            if (!ItIsSet)
                                if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                                {

                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                    ItIsSet = true;
                                }


                            // Both the third colour and the third id match depend on a third label
                            // being present.
                            if (item.GaugeLabels.Count() > 2)
                            {
                                if (item.GaugeLabels[2].label_color == "green")
                                {
                                    item.ThirdColor = Color.FromArgb("#58a758");
                                }
                                else if (item.GaugeLabels[2].label_color == "yellow")
                                    item.ThirdColor = Color.FromArgb("#FFc400");
                                else if (item.GaugeLabels[2].label_color == "red")
                                    item.ThirdColor = Color.FromArgb("#f04a4f");
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                        item.ThirdColor = Colors.Gray;
                                    else
                                        item.ThirdColor = Colors.Purple;
                                }

                                if (!ItIsSet)
                                    if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                    {

                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 0.2;
                                        item.ThirdOpacity = 1;

                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = Colors.Gray;
                                        item.ThirdLabelColor = item.ThirdColor;
                                        outcomecolor = item.GaugeLabels[2].label_color;
                                        outcomelabel = item.GaugeLabels[2].label_text;
                                        ItIsSet = true;
                                    }
                            }

                            // Colour-name fallback, tried in label order and guarded again for the
                            // optional third label.
                            if (!ItIsSet)
                            {
                                if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                                {
                                    item.FirstOpacity = 1;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[0].label_color;
                                    outcomelabel = item.GaugeLabels[0].label_text;
                                }
                                else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                }
                                else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcomecolor = item.GaugeLabels[2].label_color;
                                    outcomelabel = item.GaugeLabels[2].label_text;
                                }

                            }

                            #endregion


                            // Pads a single icon with an empty string.
                            if (item.CategoryIcons.Count() == 1)
                                item.CategoryIcons.Add("");

                            // The three risk opacities are mutually exclusive. When outcomecolor
                            // is empty, all three get 0.2.
                            if (outcomecolor == "green")
                                item.LowRiskOpacity = 1;
                            else
                                item.LowRiskOpacity = 0.2;
                            if (outcomecolor == "red")
                                item.HighRiskOpacity = 1;
                            else
                                item.HighRiskOpacity = 0.2;
                            if (outcomecolor == "yellow")
                                item.TypicalRiskOpacity = 1;
                            else
                                item.TypicalRiskOpacity = 0.2;

                            // "purple" here compares label text, not the Color assigned above. An
                            // unrecognised colour name other than "purple" turns the segment
                            // purple but does not show this caption.
                            if (outcomecolor == "purple")
                            {
                                item.PurpleVisible = true;
                                item.PurpleText = outcomelabel;
                            }
                            else
                                item.PurpleVisible = false;

                            // Only fully styled items reach the overview collection.
                            CategoryReportDetailsList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
                    }

                }


                // List page count, rounded up. ListPageGenearte relies on this value being
                // current.
                ListPaginationCount = CategoryReportDetails_Raw.Count() / 5;
                if (CategoryReportDetails_Raw.Count() % 5 > 0)
                    ListPaginationCount++;


                // Page 1 is marked selected because the next step renders page 1.
                await Task.Run(() =>
                {
                    var paginations = new List<Pagination>();

                    for (int I = 1; I <= ListPaginationCount; I++)
                    {
                        var pagination = new Pagination() { Page = I };
                        if (I == 1)
                        {
                            pagination.BackgroundColor = Color.FromArgb("#1072B8");
                            pagination.TextColor = Colors.White;
                        }
                        else
                        {
                            pagination.TextColor = Color.FromArgb("#1072B8");
                            pagination.BackgroundColor = Colors.White;
                        }
                        paginations.Add(pagination);
                    }

                    List_Paginations = paginations;
                });

                // After this, CategoryReportDetailsList_ForListView holds the first five raw items
                // that could be styled.
                await ListPageGenearte(1);
                // Loading ends with the list pager hidden, even though list page 1 was just
                // rendered.
                PaginationHolder_List_IsVisible = false;
                IsLoading = false;
                IsBusy = false;
            }
            else
            {
                await Toast.Make("Is Busy!", ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Renders one list page of up to 5 raw items: it sizes each gauge segment in pixels, styles
    /// colours and highlight, and places the score thumb and percentage label. The toolkit exposes
    /// it to the view as ListPageGenearteCommand with the page number as its parameter, and it
    /// expects a load to have set CategoryReportDetails_Raw and ListPaginationCount.
    /// </summary>
    [RelayCommand]
    private async Task ListPageGenearte(int pageNumber)
    {
        try
        {
            // Only IsLoading is managed on the normal path. IsBusy is not checked or set here, so
            // page changes are allowed while a bookmark save is running.
            IsLoading = true;

            // The chart width is recomputed on each page render from the current display size, 30
            // units narrower than the screen. Each item stores it in ChartWidth.
            var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
            var density = mainDisplayInfo.Density;
            var width = mainDisplayInfo.Width / density;

            var chart_width = (int)width - 30; // PageWidth





            // The list collection is cleared so it holds only the requested page.
            if (CategoryReportDetailsList_ForListView.Count != 0)
                CategoryReportDetailsList_ForListView.Clear();


            // Page n covers raw indices 5(n−1) to 5n−1. For example, page 3 takes items 10–14. A
            // page past the end yields nothing, and LINQ Skip treats a negative count as 0, so
            // page 0 shows the first five items.
            foreach (var item in CategoryReportDetails_Raw.Skip(5 * (pageNumber - 1)).Take(5))
            {
                try
                {
                    // Filtered-out gauges still take a slot in the 5-item slice, so that page
                    // shows fewer rows.
                    if (item.GaugeNumOfDivisions <= 3)
                    {
                        item.ChartWidth = chart_width;
                        // Each segment's width is its score span scaled to the chart and
                        // truncated. For example, score_from 0 and score_to 0.4 on a 362-wide
                        // chart gives 144.8, which becomes 144.
                        var firstWidth = (int)((item.GaugeLabels[0].score_to - item.GaugeLabels[0].score_from) * chart_width);
                        var secoundWidth = (int)((item.GaugeLabels[1].score_to - item.GaugeLabels[1].score_from) * chart_width);
                        var thirdWidth = 0;

                        // Without a third label, thirdWidth stays 0.
                        if (item.GaugeLabels.Count > 2)
                            thirdWidth = (int)((item.GaugeLabels[2].score_to - +item.GaugeLabels[2].score_from) * chart_width);


                        // The highlight and colour logic from the load methods is repeated here,
                        // so a page render leaves these items with the same values as the
                        // overview.
                        bool ItIsSet = false;
                        var outcomecolor = string.Empty;
                        var outcomelabel = string.Empty;

                        #region SelectLabelColor
                        // Colour mapping for segment 1 using the same three fixed values; unknown
                        // names become Gray or Purple depending on whether this label is the
                        // outcome.
                        if (item.GaugeLabels[0].label_color == "green")
                            item.FirstColor = Color.FromArgb("#58a758");
                        else if (item.GaugeLabels[0].label_color == "yellow")
                            item.FirstColor = Color.FromArgb("#FFc400");
                        else if (item.GaugeLabels[0].label_color == "red")
                            item.FirstColor = Color.FromArgb("#f04a4f");
                        else
                        {
                            if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                item.FirstColor = Colors.Gray;
                            else
                                item.FirstColor = Colors.Purple;
                        }

                        // The segment that owns the outcome id becomes the only fully opaque one.
                        if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                        {

                            item.FirstOpacity = 1;
                            item.SecoundOpacity = 0.2;
                            item.ThirdOpacity = 0.2;

                            item.FirstLabelColor = item.FirstColor;
                            item.SecoundLabelColor = Colors.Gray;
                            item.ThirdLabelColor = Colors.Gray;
                            outcomecolor = item.GaugeLabels[0].label_color;
                            outcomelabel = item.GaugeLabels[0].label_text;
                            ItIsSet = true;
                        }

                        // Segment 2 colour follows the same mapping.
                        if (item.GaugeLabels[1].label_color == "green")
                            item.SecoundColor = Color.FromArgb("#58a758");
                        else if (item.GaugeLabels[1].label_color == "yellow")
                            item.SecoundColor = Color.FromArgb("#FFc400");
                        else if (item.GaugeLabels[1].label_color == "red")
                            item.SecoundColor = Color.FromArgb("#f04a4f");
                        else
                        {
                            if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                item.SecoundColor = Colors.Gray;
                            else
                                item.SecoundColor = Colors.Purple;
                        }

                        // Segment 2 can take the highlight only if segment 1 did not.
                        if (!ItIsSet)
                            if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                            {

                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 1;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = Colors.Gray;
                                item.SecoundLabelColor = item.SecoundColor;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[1].label_color;
                                outcomelabel = item.GaugeLabels[1].label_text;
                                ItIsSet = true;
                            }


                        // The optional third segment gets its colour, and possibly the highlight,
                        // only when present.
                        if (item.GaugeLabels.Count() > 2)
                        {
                            if (item.GaugeLabels[2].label_color == "green")
                            {
                                item.ThirdColor = Color.FromArgb("#58a758");
                            }
                            else if (item.GaugeLabels[2].label_color == "yellow")
                                item.ThirdColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[2].label_color == "red")
                                item.ThirdColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                    item.ThirdColor = Colors.Gray;
                                else
                                    item.ThirdColor = Colors.Purple;
                            }

                            if (!ItIsSet)
                                if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                {

                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcomecolor = item.GaugeLabels[2].label_color;
                                    outcomelabel = item.GaugeLabels[2].label_text;
                                    ItIsSet = true;
                                }
                        }

                        // If no id matched, the first label whose colour name equals OutcomeColor
                        // is highlighted. If none matches, the earlier opacity values stay.
                        if (!ItIsSet)
                        {
                            if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                            {
                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[0].label_color;
                                outcomelabel = item.GaugeLabels[0].label_text;
                            }
                            else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                            {
                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 1;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = Colors.Gray;
                                item.SecoundLabelColor = item.SecoundColor;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[1].label_color;
                                outcomelabel = item.GaugeLabels[1].label_text;
                            }
                            else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                            {
                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 1;

                                item.FirstLabelColor = Colors.Gray;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = item.ThirdColor;
                                outcomecolor = item.GaugeLabels[2].label_color;
                                outcomelabel = item.GaugeLabels[2].label_text;
                            }

                        }

                        #endregion

                        // The segments are laid out side by side using left margins: the second
                        // starts at firstWidth and the third at firstWidth + secoundWidth. For
                        // example, widths 144 and 108 put the third at 252. The second and third
                        // also get a right margin of 10.
                        item.FirstMargin = new Thickness(0,0,0,0); 
                        item.SecoundMargin = new Thickness(firstWidth, 0,10,0);
                        item.ThirdMargin = new Thickness(firstWidth + secoundWidth, 0, 10, 0);

                        item.FirstWidth = firstWidth;
                        item.SecoundWidth = secoundWidth;
                        item.ThirdWidth = thirdWidth;

                        // A null Score leaves IsVisibleScore and the score margins unchanged on
                        // the item.
                        if (item.Score != null)
                        {
                            // The score is hidden whenever any segment was coloured Colors.Purple,
                            // so an outcome shown with an unrecognised colour gets no thumb.
                            if (item.FirstColor == Colors.Purple || item.SecoundColor == Colors.Purple || item.ThirdColor == Colors.Purple)
                                item.IsVisibleScore = false;
                            else
                            {
                                item.IsVisibleScore = true;
                                item.ScorePercent = $"{item.Score}%";
                                // The cast applies to Score.Value before the arithmetic, so the
                                // fraction is dropped and the rest is integer maths. For example,
                                // score 45.7 on a 362 chart gives 45 * 362 / 100 = 162.
                                item.MarginThumb = new Thickness((int)item.Score.Value * chart_width / 100, 0, 0, 0);
                                int mgmargin = (int)item.Score.Value * chart_width / 100;

                                // The percentage label is offset so it stays within the chart.
                                // Near the left edge (under 20) it is not shifted. Within 30 of
                                // the right edge it moves 32 left. Otherwise it moves 7 left, so
                                // 162 becomes 155.
                                if (mgmargin < 20)
                                    item.MarginPercentScore = new Thickness(mgmargin, 0, 0, 0);
                                else if (mgmargin > (chart_width - 30))
                                    item.MarginPercentScore = new Thickness(mgmargin - 32, 0, 0, 0);
                                else
                                    item.MarginPercentScore = new Thickness(mgmargin - 7, 0, 0, 0);

                            }
                        }

                        // Segment captions come straight from the label texts. ThirdLabel is set
                        // only when a third label exists.
                        item.FirstLabel = item.GaugeLabels[0].label_text;
                        item.SecoundLabel = item.GaugeLabels[1].label_text;

                        if (item.GaugeLabels.Count() > 2)
                        {
                            item.ThirdLabel = item.GaugeLabels[2].label_text;
                        }

                        // Added only after every step succeeds; an item that throws is logged and
                        // left off this page.
                        CategoryReportDetailsList_ForListView.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    // Per-item failures are logged with the Category_Id field.
                    await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
                }

            }



            // Switches the view to the list pager. The buttons are rebuilt with the requested page
            // selected, and the whole list is assigned at once.
            await Task.Run(() =>
            {
                PaginationHolder_List_IsVisible = true;
                PaginationHolder_OverView_IsVisible = false;

                var paginations = new List<Pagination>();

                // Buttons run from 1 to ListPaginationCount. If that count is 0, as before any
                // load, no buttons are made.
                for (int I = 1; I <= ListPaginationCount; I++)
                {
                    var pagination = new Pagination() { Page = I };
                    // Only the button for pageNumber gets the blue background and white text; the
                    // rest are white with blue text.
                    if (I == pageNumber)
                    {
                        pagination.BackgroundColor = Color.FromArgb("#1072B8");
                        pagination.TextColor = Colors.White;
                    }
                    else
                    {
                        pagination.TextColor = Color.FromArgb("#1072B8");
                        pagination.BackgroundColor = Colors.White;
                    }
                    paginations.Add(pagination);
                }

                List_Paginations = paginations;
            });

            // IsLoading is cleared only after the buttons are replaced.
            IsLoading = false;
        }
        catch (Exception ex)
        {
            // The catch resets IsBusy even though the normal path never sets it.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Renders one overview page of up to 15 raw items into CategoryReportDetailsList, using the
    /// same colour and highlight rules without widths or score placement. It is exposed as
    /// OverViewPaginationGenerateCommand, recomputes the overview page count on each call, and
    /// needs CategoryReportDetails_Raw from a prior load.
    /// </summary>
    [RelayCommand]
    private async Task OverViewPaginationGenerate(int pageNumber)
    {
        try
        {
            IsLoading = true;
            // The page is built on the calling (UI) thread, since it clears and fills the bound
            // overview collection.
            {
                // The chart width is measured here but no overview property uses it.
                var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
                var density = mainDisplayInfo.Density;
                var width = mainDisplayInfo.Width / density;

                var chart_width = (int)width - 30; // PageWidth

                // Overview page count, rounded up: 15 per page. For example, 44 items gives 2
                // remainder 14, so 3 pages.
                OverViewPaginationCount = CategoryReportDetails_Raw.Count / 15;
                if (CategoryReportDetails_Raw.Count % 15 > 0)
                    OverViewPaginationCount++;

                // The overview collection is reduced to the requested page, replacing the full
                // list a load put there.
                if (CategoryReportDetailsList.Count != 0)
                    CategoryReportDetailsList.Clear();

                // Page n covers raw indices 15(n−1) to 15n−1. For example, page 2 takes items
                // 15–29.
                foreach (var item in CategoryReportDetails_Raw.Skip(15 * (pageNumber - 1)).Take(15))
                {
                    try
                    {
                        // Items with more than three divisions are skipped, so a page can hold
                        // fewer than 15 rows.
                        if (item.GaugeNumOfDivisions <= 3)
                        {
                            bool ItIsSet = false;
                            var outcomecolor = string.Empty;
                            var outcomelabel = string.Empty;

                            #region SelectLabelColor
                            // Segment 1 colour: fixed values for green, yellow and red; otherwise
                            // Purple for the outcome's own label and Gray for the rest.
                            if (item.GaugeLabels[0].label_color == "green")
                                item.FirstColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[0].label_color == "yellow")
                                item.FirstColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[0].label_color == "red")
                                item.FirstColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                    item.FirstColor = Colors.Gray;
                                else
                                    item.FirstColor = Colors.Purple;
                            }

                            // An outcome id match on the first label claims the highlight first.
                            if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                            {

                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = Colors.Gray;
                                outcomecolor = item.GaugeLabels[0].label_color;
                                outcomelabel = item.GaugeLabels[0].label_text;
                                ItIsSet = true;
                            }

                            // Segment 2 colour uses the same mapping.
                            if (item.GaugeLabels[1].label_color == "green")
                                item.SecoundColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[1].label_color == "yellow")
                                item.SecoundColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[1].label_color == "red")
                                item.SecoundColor = Color.FromArgb("#f04a4f");
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                    item.SecoundColor = Colors.Gray;
                                else
                                    item.SecoundColor = Colors.Purple;
                            }

                            // Segment 2 is considered for the highlight only when segment 1 did
                            // not match.
                            if (!ItIsSet)
                                if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                                {

                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                    ItIsSet = true;
                                }


                            // The third segment is handled only when a third label exists.
                            if (item.GaugeLabels.Count() > 2)
                            {
                                if (item.GaugeLabels[2].label_color == "green")
                                {
                                    item.ThirdColor = Color.FromArgb("#58a758");

                                }

                                else if (item.GaugeLabels[2].label_color == "yellow")
                                    item.ThirdColor = Color.FromArgb("#FFc400");

                                else if (item.GaugeLabels[2].label_color == "red")
                                    item.ThirdColor = Color.FromArgb("#f04a4f");
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                        item.ThirdColor = Colors.Gray;
                                    else
                                        item.ThirdColor = Colors.Purple;
                                }

                                if (!ItIsSet)
                                    if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                    {

                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 0.2;
                                        item.ThirdOpacity = 1;

                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = Colors.Gray;
                                        item.ThirdLabelColor = item.ThirdColor;
                                        outcomecolor = item.GaugeLabels[2].label_color;
                                        outcomelabel = item.GaugeLabels[2].label_text;
                                        ItIsSet = true;
                                    }
                            }

                            // Colour-name fallback when no outcome id matched, with the first
                            // matching label winning.
                            if (!ItIsSet)
                            {
                                if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                                {
                                    item.FirstOpacity = 1;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[0].label_color;
                                    outcomelabel = item.GaugeLabels[0].label_text;
                                }
                                else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcomecolor = item.GaugeLabels[1].label_color;
                                    outcomelabel = item.GaugeLabels[1].label_text;
                                }
                                else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcomecolor = item.GaugeLabels[2].label_color;
                                    outcomelabel = item.GaugeLabels[2].label_text;
                                }

                            }

                            #endregion


                            // A one-icon item is padded with an empty second entry.
                            if (item.CategoryIcons.Count() == 1)
                                item.CategoryIcons.Add("");

                            // The risk indicator matching the highlighted colour name gets full
                            // opacity, and the other two are dimmed to 0.2.
                            if (outcomecolor == "green")
                                item.LowRiskOpacity = 1;
                            else
                                item.LowRiskOpacity = 0.2;
                            if (outcomecolor == "red")
                                item.HighRiskOpacity = 1;
                            else
                                item.HighRiskOpacity = 0.2;
                            if (outcomecolor == "yellow")
                                item.TypicalRiskOpacity = 1;
                            else
                                item.TypicalRiskOpacity = 0.2;

                            // The purple caption shows the highlighted label's text only when its
                            // colour name is "purple".
                            if (outcomecolor == "purple")
                            {
                                item.PurpleVisible = true;
                                item.PurpleText = outcomelabel;
                            }
                            else
                                item.PurpleVisible = false;

                            // Only items that styled without error are shown on this overview
                            // page.
                            CategoryReportDetailsList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
                    }
                }

                // IsLoading is cleared before the overview buttons are rebuilt, unlike the list
                // pager, which clears it afterwards.
                IsLoading = false;

                // Switches the visible pager to the overview one and rebuilds its buttons with
                // pageNumber selected.
                await Task.Run(() =>
                {
                    PaginationHolder_List_IsVisible = false;
                    PaginationHolder_OverView_IsVisible = true;

                    var paginations = new List<Pagination>();

                    // One button per overview page. An empty raw list gives a count of 0 and no
                    // buttons.
                    for (int I = 1; I <= OverViewPaginationCount; I++)
                    {
                        var pagination = new Pagination() { Page = I };
                        if (I == pageNumber)
                        {
                            pagination.BackgroundColor = Color.FromArgb("#1072B8");
                            pagination.TextColor = Colors.White;
                        }
                        else
                        {
                            pagination.TextColor = Color.FromArgb("#1072B8");
                            pagination.BackgroundColor = Colors.White;
                        }
                        paginations.Add(pagination);
                    }

                    OverView_Paginations = paginations;
                });
            }
        }
        catch (Exception ex)
        {
            // Failures, such as CategoryReportDetails_Raw being null, end here; IsBusy and
            // IsLoading are reset after logging.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "GetCategoryReportDetailsAsync", Client = GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Opens the report page for a tapped row; the toolkit exposes it as SelectReportCommand. The
    /// report id, this view model's Category_Id, and the name of this page as CallFromPage go as
    /// navigation parameters, and a null row leaves the view model as it is.
    /// </summary>
    [RelayCommand]
    private async Task SelectReport(CategoryReportDetails CategoryReportDetails)
    {

        try
        {
            IsLoading = true;
            if (CategoryReportDetails != null)
            {
                // Navigation runs without animation (false). The parameter dictionary goes to the
                // target route as query parameters rather than as URL text.
                await Shell.Current.GoToAsync($"DNAHealthReportPage", false, new Dictionary<string, object>()
                {
                    { "Report_Id",CategoryReportDetails.Report_Id },
                    { "Category_Id",Category_Id },
                    { "CallFromPage", "CategoryReportDetailsPage" }
                });
            }

            // IsLoading is cleared once navigation returns, or right away when no row was given.
            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "SelectReport", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    /// <summary>
    /// Shell calls this with the navigation parameters. It requires the keys "Category_Id",
    /// "FromSummary" and "Back", and a missing key throws KeyNotFoundException, which is logged. It
    /// is async void, so callers cannot await the load, and every exception has to be caught here.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {

        try
        {
            // The id is stored in the field first, so the subtitle, the load, and later
            // SelectReport calls all use the new category.
            Category_Id = Convert.ToInt32(query["Category_Id"]);

            // The subtitle combines the current profile's name, family and id number with a
            // localised label.
            PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {Resources.Langueges.AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";



            // A FromSummary of true opens the page in "List" mode; anything else opens it in
            // "Overview" mode. The mode is stored globally and sent to the nav bar, which must
            // already be assigned.
            if (Convert.ToBoolean(query["FromSummary"]))
            {
                GlobalClass.CategoryReportDetailsPage.ShowType = "List";
                Navbar.ChangeMenu("List");
            }
            else
            {
                GlobalClass.CategoryReportDetailsPage.ShowType = "Overview";
                Navbar.ChangeMenu("Overview");
            }
            PageTitle = Resources.Langueges.AppResources.ReportTitle;

            // When "Back" is true, the reload is skipped and the page keeps the rows it already
            // holds. Otherwise the category is loaded, the global life-style flag is cleared, and
            // the page is told which category is selected.
            if (!Convert.ToBoolean(query["Back"]))
            {
                // The load is awaited first, so CurrentPage.SetCategorySelected runs only after
                // the rows and pagers are ready. If the load returns early because it is busy or
                // offline, the later lines still run.
                await GetCategoryReportDetailsAsync(Category_Id);
                GlobalClass.CallCategoryFromLifeStylePage = false;
                CurrentPage.SetCategorySelected = Category_Id;
            }
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Parameters = $"Category_Id:{Category_Id}", Method = "ApplyQueryAttributes", Client = GlobalClass.CurrentProfile.UniqId });
        }

    }

    /// <summary>
    /// Returns to the summary page with Category_Id -1 as the query value. The toolkit exposes it
    /// as BackCommand.
    /// </summary>
    [RelayCommand]
    private async Task Back()
    {
        try
        {

            await Shell.Current.GoToAsync($"SummaryPage", false, new Dictionary<string, object>()
            {
                { "Category_Id", -1 }
            });
        }
        catch (Exception ex)
        {
            // Navigation failures are only logged, and the user stays on this page.
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "Back", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    /// <summary>
    /// Saves a bookmark change for the current profile and confirms it with a toast. It is exposed
    /// as BookmarkCommand and shares the IsBusy guard with the loaders, so it cannot overlap a
    /// load.
    /// </summary>
    [RelayCommand]
    private async Task Bookmark(Bookmark bookmark)
    {
        try
        {
            if (!IsBusy)
            {
                // The connectivity check comes before IsBusy is set, so the offline return leaves
                // nothing to reset.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                    return;
                }

                IsBusy = true;

                // The bookmark is tagged with the current profile's id before saving, overwriting
                // any value the caller set.
                bookmark.ProfileUniqId = GlobalClass.CurrentProfile.UniqId;
                await CategoryReportDetailsService.SaveBookmark(bookmark);


                string BookmarkMessage = string.Empty;
                // The toast text depends only on bookmark.Status after the save call: true shows
                // "Bookmark Removed" and false shows "Bookmark Added".
                if (bookmark.Status)
                    BookmarkMessage = "Bookmark Removed";
                else
                    BookmarkMessage = "Bookmark Added";

                await Toast.Make(BookmarkMessage, ToastDuration.Short, 14).Show();


                // IsBusy is cleared only on success; the catch below clears it after a failed
                // save.
                IsBusy = false;
            }
            else
            {
                // A tap during a load or another save only gets a short "Is Busy!" toast.
                await Toast.Make("Is Busy!", ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            // IsBusy is reset before the log call, so one failed save does not block later loads
            // or bookmarks.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "Bookmark", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }
}
