/*
 * Runs a text search over reports and recommendations, then prepares the returned reports for
 * display as risk gauges split into five-report pages. GetSearchResultAsync checks the text and
 * the network and sends the query with the checkbox options. It then decorates each report with
 * segment colors, opacities and risk flags in CategoryReportDetailsList, counts the pages and
 * hands page 1 to ListPageGenearte. ListPageGenearte sizes each gauge segment, score thumb and
 * percent label from the screen width, and it works on the same report objects, because
 * CategoryReportDetails_Raw holds the response's own list. ApplyQueryAttributes has to run first,
 * since it builds the search options and the header, while SelectReport, Bookmark and Back handle
 * navigation and bookmarking.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using ZenveRia.View;
using ZenveRia.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static ZenveRia.View.CategoryReportDetailsPage;

namespace ZenveRia.ViewModel;

public partial class SearchViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Bound to the search box; GetSearchResultAsync treats null or empty text as no query, shows a
    /// toast and leaves the current results in place.
    /// </summary>
    [ObservableProperty]
    public string _SearchText;
    /// <summary>
    /// The options sent with every query. This starts null and is built, with both options checked,
    /// by ApplyQueryAttributes, so a search before that throws inside ToList and ends in the error
    /// alert.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<SearchCheckboxItem> _SearchCheckboxItems;
    SearchService SearchService;
    CategoryReportDetailsService CategoryReportDetailsService;
    /// <summary>
    /// Holds the very list object from the last non-empty response. ListPageGenearte therefore
    /// pages over every returned report, including ones the first pass skipped for having more than
    /// three divisions, and edits the same objects that sit in CategoryReportDetailsList.
    /// </summary>
    public List<CategoryReportDetails> CategoryReportDetails_Raw
    {
        get; set;
    }




    /// <summary>
    /// Shows the page-button row for the list; it is set false at the start of each search and true
    /// once page one is built.
    /// </summary>
    [ObservableProperty]
    public bool _paginationHolder_List_IsVisible;
    /// <summary>
    /// ListPageGenearte turns this off each time it shows a list page.
    /// </summary>
    [ObservableProperty]
    public bool _paginationHolder_OverView_IsVisible;
    /// <summary>
    /// Number of five-report pages over CategoryReportDetails_Raw, rounded up. Both page-button
    /// loops run from 1 to this value, so it must be set before ListPageGenearte runs.
    /// </summary>
    public int ListPaginationCount
    {
        get; set;
    }
    public int OverViewPaginationCount
    {
        get; set;
    }


    /// <summary>
    /// Replaced with a new list rather than edited in place, because only assigning the property
    /// raises the change notice; adding to a plain List would not refresh the page buttons.
    /// </summary>
    [ObservableProperty]
    public List<Pagination> _List_Paginations = new();
    [ObservableProperty]
    public List<Pagination> _OverView_Paginations = new();
    [ObservableProperty]
    public int _Page;


    /// <summary>
    /// Every report that passed the division check, decorated with colors, opacities, risk flags
    /// and outcome text, in response order; cleared at the start of each search that returns
    /// reports.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList = new();
    /// <summary>
    /// Only the reports of the page now shown, at most five, with gauge sizes added; cleared and
    /// refilled on each page change.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList_ForListView = new();



    /// <summary>
    /// Set as a pair with NotFoundIsVisible after a search, so at most one of the result view and
    /// the empty-result message shows.
    /// </summary>
    [ObservableProperty]
    public bool _ResultIsVisible;
    [ObservableProperty]
    public bool _NotFoundIsVisible;

    public CategoryReportDetailsPage CurrentPage
    {
        get; set;
    }

    /// <summary>
    /// The injected services are kept for the commands: SearchService runs queries,
    /// CategoryReportDetailsService stores bookmarks, connectivity gates network calls and
    /// ToolsService records errors.
    /// </summary>
    public SearchViewModel(SearchService SearchService, IConnectivity connectivity, CategoryReportDetailsService CategoryReportDetailsService, ToolsService toolsService)
	{
        this.SearchService = SearchService;
        this.connectivity = connectivity;
        this.CategoryReportDetailsService = CategoryReportDetailsService;
        ToolsService = toolsService;
    }
    [RelayCommand]
    private async Task GetSearchResultAsync()
    {
        try
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                // Hides every state view and raises the loading flag before any network work, so
                // an old result set isn't shown while a new query runs.
                ResultIsVisible = false;
                NotFoundIsVisible = false;
                PaginationHolder_List_IsVisible = false;
                IsLoading = true;

                // Anything other than full internet access stops here with an alert. Loading is
                // cleared first because the early return skips the lines that would clear it.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsLoading = false;
                    await Shell.Current.DisplayAlert("No connectivity!",
                          $"Please check internet and try again.", "OK");
                    return;
                }

                var response = await SearchService.GetSearchResult(SearchText, SearchCheckboxItems.ToList());
                // A null response shows the not-found state, as an empty result does.
                if (response != null)
                {
                    // An empty Reports list takes the else branch below and shows the not-found
                    // state, as a null response does.
                    if (response.Reports.Count > 0)
                    {
                        // Stores the reference itself, so later page builds read and change these
                        // same report objects.
                        CategoryReportDetails_Raw = response.Reports;



                        if (CategoryReportDetailsList.Count != 0)
                        {
                            CategoryReportDetailsList.Clear();
                        }
                        foreach (var item in response.Reports)
                        {
                            // Each report is decorated in its own try block. A report with fewer
                            // than two gauge labels throws at indexing, is logged and left out,
                            // while the rest still show.
                            try
                            {
                                // Gauges with more than three divisions are left out here; each
                                // item has only three color, opacity and label slots.
                                if (item.GaugeNumOfDivisions > 3)
                                {
                                    continue;
                                }
                                // active records that a segment has been matched as the outcome.
                                // Outcome_Color and Outcome_Text keep that segment's label color
                                // name and text for the risk flags further down.
                                var active = false;
                                var Outcome_Color = string.Empty;
                                var Outcome_Text = string.Empty;
                                // Named colors map to fixed hex values. Any other label color
                                // turns purple when this segment is the report's outcome and gray
                                // otherwise; for example, a "blue" label whose outcome_id equals
                                // OutcomeId is drawn purple.
                                if (item.GaugeLabels[0].label_color == "green")
                                {
                                    item.FirstColor = Color.FromArgb("#58a758");
                                }
                                else if (item.GaugeLabels[0].label_color == "yellow")
                                {
                                    item.FirstColor = Color.FromArgb("#FFc400");
                                }
                                else if (item.GaugeLabels[0].label_color == "red")
                                {
                                    item.FirstColor = Color.FromArgb("#f04a4f");
                                }
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                    {
                                        item.FirstColor = Colors.Gray;
                                    }
                                    else
                                    {
                                        item.FirstColor = Colors.Purple;
                                    }


                                }




                                // The first segment whose outcome_id equals the report's OutcomeId
                                // becomes the highlighted one: it gets full opacity and its own
                                // label color, while the others drop to 0.2 and gray.
                                if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                                {
                                    item.FirstOpacity = 1.0;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = Colors.Gray;


                                    Outcome_Color = item.GaugeLabels[0].label_color;
                                    Outcome_Text = item.GaugeLabels[0].label_text;
                                    active = true;
                                }
                                // Same color mapping for the second label; the item needs at least
                                // two labels or this index throws into the per-item catch.
                                if (item.GaugeLabels[1].label_color == "green")
                                {
                                    item.SecoundColor = Color.FromArgb("#58a758");
                                }
                                else if (item.GaugeLabels[1].label_color == "yellow")
                                {
                                    item.SecoundColor = Color.FromArgb("#FFc400");
                                }
                                else if (item.GaugeLabels[1].label_color == "red")
                                {
                                    item.SecoundColor = Color.FromArgb("#f04a4f");
                                }
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                    {
                                        item.SecoundColor = Colors.Gray;
                                    }
                                    else
                                    {
                                        item.SecoundColor = Colors.Purple;
                                    }


                                }




                                // Checked only when the first segment didn't match, so if two
                                // labels share the outcome id the earlier one wins.
                                if (!active)
                                {
                                    if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                                    {
                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 1.0;
                                        item.ThirdOpacity = 0.2;


                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = item.SecoundColor;
                                        item.ThirdLabelColor = Colors.Gray;



                                        Outcome_Color = item.GaugeLabels[1].label_color;
                                        Outcome_Text = item.GaugeLabels[1].label_text;
                                        active = true;
                                    }

                                }




                                // The third segment is optional. With exactly two labels, this
                                // loop does not set ThirdColor.
                                if (item.GaugeLabels.Count() > 2)
                                {
                                    if (item.GaugeLabels[2].label_color == "green")
                                    {
                                        item.ThirdColor = Color.FromArgb("#58a758");
                                    }
                                    else if (item.GaugeLabels[2].label_color == "yellow")
                                    {
                                        item.ThirdColor = Color.FromArgb("#FFc400");
                                    }
                                    else if (item.GaugeLabels[2].label_color == "red")
                                    {
                                        item.ThirdColor = Color.FromArgb("#f04a4f");
                                    }
                                    else
                                    {
                                        if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                        {
                                            item.ThirdColor = Colors.Gray;
                                        }
                                        else
                                        {
                                            item.ThirdColor = Colors.Purple;
                                        }


                                    }


                                    // The third match is tried only when neither earlier segment
                                    // matched by outcome id.
                                    if (!active)
                                    {
                                        if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                        {
                                            item.FirstOpacity = 0.2;
                                            item.SecoundOpacity = 0.2;
                                            item.ThirdOpacity = 1.0;



                                            item.FirstLabelColor = Colors.Gray;
                                            item.SecoundLabelColor = Colors.Gray;
                                            item.ThirdLabelColor = item.ThirdColor;

                                            Outcome_Color = item.GaugeLabels[2].label_color;
                                            Outcome_Text = item.GaugeLabels[2].label_text;
                                            active = true;
                                        }

                                    }


                                }



                                // Fallback when no outcome id matched: the segment whose label
                                // color name equals the report's OutcomeColor is highlighted,
                                // trying first, second, then third, with a count check before the
                                // third index. If nothing matches here either, the opacities stay
                                // as they were and Outcome_Color stays empty, so all three risk
                                // flags below drop to 0.2.
                                if (!active)
                                {

                                    if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                                    {

                                        item.FirstOpacity = 1.0;
                                        item.SecoundOpacity = 0.2;
                                        item.ThirdOpacity = 0.2;

                                        item.FirstLabelColor = item.FirstColor;
                                        item.SecoundLabelColor = Colors.Gray;
                                        item.ThirdLabelColor = Colors.Gray;

                                        Outcome_Color = item.GaugeLabels[0].label_color;
                                        Outcome_Text = item.GaugeLabels[0].label_text;

                                    }
                                    else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                    {
                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 1.0;
                                        item.ThirdOpacity = 0.2;

                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = item.SecoundColor;
                                        item.ThirdLabelColor = Colors.Gray;
                                        Outcome_Color = item.GaugeLabels[1].label_color;
                                        Outcome_Text = item.GaugeLabels[1].label_text;

                                    }
                                    else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                    {
                                        item.FirstOpacity = 0.2;
                                        item.SecoundOpacity = 0.2;
                                        item.ThirdOpacity = 1.0;


                                        item.FirstLabelColor = Colors.Gray;
                                        item.SecoundLabelColor = Colors.Gray;
                                        item.ThirdLabelColor = item.ThirdColor;
                                        Outcome_Color = item.GaugeLabels[2].label_color;
                                        Outcome_Text = item.GaugeLabels[2].label_text;

                                    }
                                }



                                // A single icon is padded to two entries with an empty string;
                                // zero icons, or two or more, are left as they are.
                                if (item.CategoryIcons.Count() == 1)
                                {
                                    item.CategoryIcons.Add("");

                                }

                                // The three risk opacities follow the chosen segment's color name:
                                // only the one matching green, red or yellow gets 1.0, and any
                                // other name, or no match, leaves all three at 0.2.
                                if (Outcome_Color == "green")
                                {
                                    item.LowRiskOpacity = 1.0;
                                }
                                else
                                {
                                    item.LowRiskOpacity = 0.2;
                                }
                                if (Outcome_Color == "red")
                                {
                                    item.HighRiskOpacity = 1.0;
                                }
                                else
                                {
                                    item.HighRiskOpacity = 0.2;
                                }
                                if (Outcome_Color == "yellow")
                                {
                                    item.TypicalRiskOpacity = 1.0;
                                }
                                else
                                {
                                    item.TypicalRiskOpacity = 0.2;
                                }
                                // This compares the label's own color name with "purple". A
                                // segment drawn purple because its name was unknown does not set
                                // this, because Outcome_Color keeps the raw name.
                                if (Outcome_Color == "purple")
                                {
                                    item.PurpleVisible = true;
                                    item.PurpleText = Outcome_Text;
                                }
                                else
                                {
                                    item.PurpleVisible = false;
                                }
                                // Reached only when nothing above threw for this report.
                                CategoryReportDetailsList.Add(item);
                            }
                            catch (Exception ex)
                            {
                                // The error is logged with the current profile's id, and the loop
                                // goes on with the next report.
                                await ToolsService.SaveError(new ErrorLog
                                {
                                    ErrorMessage = ex.Message,
                                    page = this.ToString(),
                                    Parameters = "",
                                    Method = "GetCategoryReportDetailsAsync",
                                    Client = GlobalClass.CurrentProfile.UniqId,
                                });
                            }
                        }
                        // Integer division plus one for any remainder rounds up: 12 reports give
                        // 12/5 = 2 with remainder 2, so 3 pages, and 10 reports give exactly 2.
                        // The count is taken from the raw list, so skipped reports still count
                        // toward pages.
                        ListPaginationCount = CategoryReportDetails_Raw.Count() / 5;
                        if (CategoryReportDetails_Raw.Count() % 5 > 0)
                            ListPaginationCount++;


                        // Builds the page buttons on a worker thread, with page 1 filled blue with
                        // white text and the rest inverted, then assigns the whole list.
                        await Task.Run(() =>
                        {
                            var paginations = new List<Pagination>();
                            for (int i = 1; i <= ListPaginationCount; i++)
                            {
                                var pagination = new Pagination() { Page = i };
                                if (i == 1)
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






                        // Fills CategoryReportDetailsList_ForListView with page 1 and rebuilds the
                        // buttons with page 1 highlighted. The call is not awaited, so the flags
                        // below are set once it first yields or ends.
                        ListPageGenearte(1);
                        IsLoading = false;
                        IsBusy = false;
                        ResultIsVisible = true;
                        PaginationHolder_List_IsVisible = true;
                        NotFoundIsVisible = false;
                    }
                    else
                    {
                        // A response with no reports shows only the not-found message.
                        NotFoundIsVisible = true;
                        PaginationHolder_List_IsVisible = false;
                        ResultIsVisible = false;
                        IsLoading = false;
                    }
                }
                else
                {
                    NotFoundIsVisible = true;
                    IsLoading = false;
                }


            }
            else
            {
                // Empty text gets only a short toast; no state view changes.
                await Toast.Make("Enter your text!", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
            }
        }
        catch (Exception ex)
        {
            // Any failure in the search, including the service call, ends here. The message is
            // shown in an alert and loading is cleared, while the state views stay hidden as set
            // at the start.
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
            IsLoading = false;
        }
    }
    /// <summary>
    /// Opens the report page for a tapped report without animation, passing its Report_Id, a
    /// Category_Id of -1 and "SearchPage" as the caller. A null argument only toggles the loading
    /// flag.
    /// </summary>
    [RelayCommand]
    private async Task SelectReport(CategoryReportDetails CategoryReportDetails)
    {
        try
        {
            IsLoading = true;
            if (CategoryReportDetails != null)
            {
                await Shell.Current.GoToAsync($"DNAHealthReportPage", false, new Dictionary<string, object>
                    {
                        {"Report_Id", CategoryReportDetails.Report_Id },
                        {"Category_Id",-1 },
                        {"CallFromPage","SearchPage" }

                    });
            }
            IsLoading = false;



        }
        catch (Exception ex)
        {
            // On failure, loading is cleared and the error is logged; the user sees no message.
            IsLoading = false;

            await ToolsService.SaveError(new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Parameters = "",
                Method = "SelectReport",
                Client = GlobalClass.CurrentProfile.UniqId,
            });
        }

    }
    /// <summary>
    /// Builds one five-report page of CategoryReportDetails_Raw into
    /// CategoryReportDetailsList_ForListView and rebuilds the page buttons with pageNumber
    /// highlighted. It needs GetSearchResultAsync to have set CategoryReportDetails_Raw and
    /// ListPaginationCount first; if the raw list is still null, Skip throws and the outer catch
    /// logs it.
    /// </summary>
    [RelayCommand]
    private async Task ListPageGenearte(int pageNumber)
    {

        try
        {
            IsLoading = true;

            // Get Metrics

            var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
            // Device-independent width is pixel width over density, and 38 units are taken off for
            // the chart. A 1080-pixel screen at density 2.625 gives 411.4, cast to 411, so
            // chart_width is 373.
            var density = mainDisplayInfo.Density;
            var width = mainDisplayInfo.Width / density;
            var chart_width = (int)width - 38;


            if (CategoryReportDetailsList_ForListView.Count != 0)
            {
                CategoryReportDetailsList_ForListView.Clear();
            }
            // Page n starts after report 5*(n-1): page 3 skips 10 and takes reports 11 to 15.
            // Reports with more than three divisions are skipped below, so a page can hold fewer
            // than five.
            foreach (var item in CategoryReportDetails_Raw.Skip(5 * (pageNumber - 1)).Take(5))
            {
                try
                {
                    if (item.GaugeNumOfDivisions > 3)
                    {
                        continue;
                    }
                    item.ChartWidth = chart_width;
                    // Each segment's width is its score span times chart_width, truncated to int;
                    // a span of 0.4 on a 373-wide chart gives 149. The third width stays 0 for
                    // two-label gauges.
                    var Item1_Width = (int)((item.GaugeLabels[0].score_to - item.GaugeLabels[0].score_from) * chart_width);
                    var Item2_Width = (int)((item.GaugeLabels[1].score_to - item.GaugeLabels[1].score_from) * chart_width);
                    var Item3_Width = 0;


                    if (item.GaugeLabels.Count() > 2)
                    {
                        Item3_Width = (int)((item.GaugeLabels[2].score_to - item.GaugeLabels[2].score_from) * chart_width);

                    }


                    // Same color and highlight rules as the search pass, run again on the page's
                    // items, but without recording outcome color or text.
                    var active = false;
                    if (item.GaugeLabels[0].label_color == "green")
                    {
                        item.FirstColor = Color.FromArgb("#58a758");
                    }
                    else if (item.GaugeLabels[0].label_color == "yellow")
                    {
                        item.FirstColor = Color.FromArgb("#FFc400");
                    }
                    else if (item.GaugeLabels[0].label_color == "red")
                    {
                        item.FirstColor = Color.FromArgb("#f04a4f");
                    }
                    else
                    {
                        if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                        {
                            item.FirstColor = Colors.Gray;
                        }
                        else
                        {
                            item.FirstColor = Colors.Purple;
                        }


                    }




                    if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                    {
                        item.FirstOpacity = 1.0;
                        item.SecoundOpacity = 0.2;
                        item.ThirdOpacity = 0.2;

                        item.FirstLabelColor = item.FirstColor;
                        item.SecoundLabelColor = Colors.Gray;
                        item.ThirdLabelColor = Colors.Gray;


                        active = true;
                    }
                    if (item.GaugeLabels[1].label_color == "green")
                    {
                        item.SecoundColor = Color.FromArgb("#58a758");
                    }
                    else if (item.GaugeLabels[1].label_color == "yellow")
                    {
                        item.SecoundColor = Color.FromArgb("#FFc400");
                    }
                    else if (item.GaugeLabels[1].label_color == "red")
                    {
                        item.SecoundColor = Color.FromArgb("#f04a4f");
                    }
                    else
                    {
                        if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                        {
                            item.SecoundColor = Colors.Gray;
                        }
                        else
                        {
                            item.SecoundColor = Colors.Purple;
                        }


                    }




                    if (!active)
                    {
                        if (item.OutcomeId == item.GaugeLabels[1].outcome_id)
                        {
                            item.FirstOpacity = 0.2;
                            item.SecoundOpacity = 1.0;
                            item.ThirdOpacity = 0.2;


                            item.FirstLabelColor = Colors.Gray;
                            item.SecoundLabelColor = item.SecoundColor;
                            item.ThirdLabelColor = Colors.Gray;



                            active = true;
                        }

                    }




                    if (item.GaugeLabels.Count() > 2)
                    {
                        if (item.GaugeLabels[2].label_color == "green")
                        {
                            item.ThirdColor = Color.FromArgb("#58a758");
                        }
                        else if (item.GaugeLabels[2].label_color == "yellow")
                        {
                            item.ThirdColor = Color.FromArgb("#FFc400");
                        }
                        else if (item.GaugeLabels[2].label_color == "red")
                        {
                            item.ThirdColor = Color.FromArgb("#f04a4f");
                        }
                        else
                        {
                            if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                            {
                                item.ThirdColor = Colors.Gray;
                            }
                            else
                            {
                                item.ThirdColor = Colors.Purple;
                            }


                        }


                        if (!active)
                        {
                            if (item.OutcomeId == item.GaugeLabels[2].outcome_id)
                            {
                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 1.0;



                                item.FirstLabelColor = Colors.Gray;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = item.ThirdColor;

                                active = true;
                            }

                        }


                    }



                    // Same fallback by OutcomeColor as in the search pass, used when no outcome id
                    // matched.
                    if (!active)
                    {

                        if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                        {

                            item.FirstOpacity = 1.0;
                            item.SecoundOpacity = 0.2;
                            item.ThirdOpacity = 0.2;

                            item.FirstLabelColor = item.FirstColor;
                            item.SecoundLabelColor = Colors.Gray;
                            item.ThirdLabelColor = Colors.Gray;

                        }
                        else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                        {
                            item.FirstOpacity = 0.2;
                            item.SecoundOpacity = 1.0;
                            item.ThirdOpacity = 0.2;

                            item.FirstLabelColor = Colors.Gray;
                            item.SecoundLabelColor = item.SecoundColor;
                            item.ThirdLabelColor = Colors.Gray;

                        }
                        else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                        {
                            item.FirstOpacity = 0.2;
                            item.SecoundOpacity = 0.2;
                            item.ThirdOpacity = 1.0;


                            item.FirstLabelColor = Colors.Gray;
                            item.SecoundLabelColor = Colors.Gray;
                            item.ThirdLabelColor = item.ThirdColor;

                        }
                    }



                    // Segments are placed by left margin: the second starts after the first's
                    // width and the third after both, so widths 149 and 112 put the third at 261.
                    item.FirstMargin = new Thickness(0, 0, 0, 0);
                    item.SecoundMargin = new Thickness(Item1_Width, 0, 10, 0);
                    item.ThirdMargin = new Thickness(Item1_Width + Item2_Width, 0, 10, 0);


                    item.FirstWidth = Item1_Width;
                    item.SecoundWidth = Item2_Width;
                    item.ThirdWidth = Item3_Width;




                    // A null Score leaves the score fields as they were, and a purple segment
                    // anywhere on the gauge hides the score.
                    if (item.Score != null)
                    {

                        if (item.FirstColor == Colors.Purple || item.SecoundColor == Colors.Purple || item.ThirdColor == Colors.Purple)
                        {
                            item.IsVisibleScore = false;
                        }
                        else
                        {
                            item.IsVisibleScore = true;
                            item.ScorePercent = $"{item.Score}%";
                            // The thumb's left margin is Score percent of chart_width in integer
                            // math; Score 50 on 373 gives 18650/100 = 186. The cast to int drops
                            // any fraction of the score first.
                            item.MarginThumb = new Thickness(((int)item.Score * chart_width) / 100, 0, 0, 0);

                            // The percent label is shifted to stay inside the chart: below 20 it
                            // sits at calc, past chart_width - 30 it moves 32 left, otherwise 7
                            // left. On a 373-wide chart, score 3 gives 11 and stays at 11, score
                            // 50 gives 186 and moves to 179, and score 95 gives 354, past 343, so
                            // it moves to 322.
                            int calc = ((int)item.Score * chart_width) / 100;
                            if (calc < 20)
                            {
                                item.MarginPercentScore = new Thickness(calc, 0, 0, 0);
                            }
                            else if (calc > chart_width - 30)
                            {
                                item.MarginPercentScore = new Thickness(calc - 32, 0, 0, 0);

                            }
                            else
                            {
                                item.MarginPercentScore = new Thickness(calc - 7, 0, 0, 0);
                            }
                        }
                    }


                    // Label texts for the segments; ThirdLabel is set only for three-label gauges.
                    item.FirstLabel = item.GaugeLabels[0].label_text;
                    item.SecoundLabel = item.GaugeLabels[1].label_text;
                    if (item.GaugeLabels.Count() > 2)
                    {
                        item.ThirdLabel = item.GaugeLabels[2].label_text;
                    }

                    CategoryReportDetailsList_ForListView.Add(item);
                }
                catch (Exception ex)
                {
                    await ToolsService.SaveError(new ErrorLog
                    {
                        ErrorMessage = ex.Message,
                        page = this.ToString(),
                        Parameters = "",
                        Method = "GetCategoryReportDetailsAsync",
                        Client = GlobalClass.CurrentProfile.UniqId,
                    });
                }


            }
            // Shows the list button row, hides the overview row and rebuilds the buttons from
            // ListPaginationCount with pageNumber in blue. A pageNumber outside 1 to that count
            // leaves no button highlighted.
            await Task.Run(() =>
            {
                PaginationHolder_List_IsVisible = true;
                PaginationHolder_OverView_IsVisible = false;
                var paginations = new List<Pagination>();
                for (int i = 1; i <= ListPaginationCount; i++)
                {
                    var pagination = new Pagination() { Page = i };
                    if (i == pageNumber)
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
            IsLoading = false;
        }
        catch (Exception ex)
        {
            // On failure, busy and loading are cleared and the error is logged; items already
            // added to the page stay.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Parameters = "",
                Method = "GetCategoryReportDetailsAsync",
                Client = GlobalClass.CurrentProfile.UniqId,
            });
            IsLoading = false;
        }
    }
    /// <summary>
    /// Saves a bookmark for the current profile, with IsBusy as the guard: a tap while a save runs
    /// only shows "Is Busy!". The connectivity check comes before IsBusy is set, so its early
    /// return leaves nothing to reset.
    /// </summary>
    [RelayCommand]
    private async Task Bookmark(Bookmark bookmark)
    {
        try
        {
            if (!IsBusy)
            {
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!",
                          $"Please check internet and try again.", "OK");
                    return;
                }
                IsBusy = true;
                // Stamps the bookmark with the current profile's id before saving.
                bookmark.ProfileUniqId = GlobalClass.CurrentProfile.UniqId;
                await CategoryReportDetailsService.SaveBookmark(bookmark);

                var text = string.Empty;
                // The toast text comes from Status as it reads after SaveBookmark returns: true
                // gives "Bookmark Removed", false gives "Bookmark Added".
                if (bookmark.Status)
                {
                    text = "Bookmark Removed";
                }
                else
                {
                    text = "Bookmark Added";
                }

                await Toast.Make(text, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();


                IsBusy = false;
            }
            else
            {
                await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();

            }


        }
        catch (Exception ex)
        {
            // Resetting IsBusy here lets later taps through after a failed save.
            IsBusy = false;
            await ToolsService.SaveError(new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "Bookmark",
                Client = GlobalClass.CurrentProfile.UniqId,
            });
        }

    }
    /// <summary>
    /// Goes back to MainPage by absolute route without animation; failures are only logged.
    /// </summary>
    [RelayCommand]
    private async Task Back()
    {
        try
        {
            await Shell.Current.GoToAsync($"//MainPage", false);
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "Back",
                Client = GlobalClass.CurrentProfile.UniqId,
            });
        }


    }
    /// <summary>
    /// Called by Shell on navigation to this page; the query values are not read. Page state is
    /// rebuilt only when CurrentLang is null or differs from the stored language, which defaults to
    /// "en-US", so coming back in the same language keeps the last options and results.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        string CurrentLanguage = Preferences.Get("user_language", "en-US");
        if (CurrentLang == null || CurrentLang != CurrentLanguage)
        {
            CurrentLang = CurrentLanguage;
            // Both options start checked, with localized labels and the fixed titles "Reports" and
            // "Recommendations"; replacing the collection drops any choice made earlier.
            SearchCheckboxItems = new()
            {
                new SearchCheckboxItem
                {
                    Label = AppResources.ReportOption,
                    Title = "Reports",
                    IsChecked = true,
                },
                 new SearchCheckboxItem
                {
                    Label = AppResources.RecomOption,
                    Title = "Recommendations",
                    IsChecked = true,

                }
            };
            PageTitle = AppResources.Searchbtn;
            DisplayStatus = false;
            ShowBack = true;
            // The subtitle joins the current profile's name and family, the localized account
            // label and the id number.
            PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";

            // Hides the result, empty and pagination views, so a language switch starts from a
            // blank result area.
            ResultIsVisible = false;
            NotFoundIsVisible = false;
            PaginationHolder_List_IsVisible = false;

        }




    }
}
