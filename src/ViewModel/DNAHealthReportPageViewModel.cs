/*
 * Backs a page that shows one DNA health report: a gauge of the outcome score, its label, and a
 * paged, filterable list of recommendations. Shell navigation hands in Report_Id, CallFromPage and
 * Category_Id through ApplyQueryAttributes, which sets the header and calls
 * GetDNHHealthReportAsync. That call fetches the report and derives the bookmark icon, localized
 * texts, page buttons, category highlighting and gauge sections. Relay commands then refetch
 * recommendations by category or page, save bookmarks and lifestyle choices, and navigate back to
 * the page named in CallFromPage. The IsBusy flag is shared by these paths: most commands refuse
 * to start while it is set, while RecommCategoryAsync sets and clears it without checking it.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using ZenveRia.View;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Extensions;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using SkiaSharp;
using CommunityToolkit.Maui.Alerts;
using Color = Microsoft.Maui.Graphics.Color;
using LiveChartsCore.VisualElements;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;

namespace ZenveRia.ViewModel
{
    public partial class DNAHealthReportPageViewModel : BaseViewModel, IQueryAttributable
    {

        #region Properties
        /// <summary>
        /// Report_Id to use in Query Atribute
        /// </summary>
        public int Report_Id { get; set; }

        /// <summary>
        /// CallFromPage to use in Query Atribute
        /// </summary>
        public string CallFromPage { get; set; }

        /// <summary>
        /// Page to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public int _Page;

        /// <summary>
        /// Category_Id to use in Query Atribute
        /// </summary>
        private int Category_Id = -1;

        /// <summary>
        /// RecommType to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public string? _RecommType;

        /// <summary>
        /// DNAHealthReport to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public DNAHealthReport? _DNAHealthReport;

        /// <summary>
        /// List of Pagination to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public List<Pagination>? _Paginations = new List<Pagination>();

        /// <summary>
        /// List of Recommendations to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public List<Recommendation>? _Recommendations = new List<Recommendation>();

        /// <summary>
        /// List of Recommendation Categories to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public List<Recommendation>? _RecommendationCategories = new List<Recommendation>();

        /// <summary>
        /// Recommendation Loader Animation to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public bool _RecommLoader;

        /// <summary>
        /// Bookmark Status to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public string? _BookmarkImage;

        /// <summary>
        /// Recommendation  Holder Visibility to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public bool _RecommHolderVisibility;

        /// <summary>
        /// Series to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public IEnumerable<ISeries>? _Series;

        /// <summary>
        /// Visual Elements to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public IEnumerable<LiveChartsCore.VisualElements.VisualElement>? _VisualElements;

        /// <summary>
        /// Needle to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public NeedleVisual? _Needle;

        /// <summary>
        /// GaugeLabelColor to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public Color? _GaugeLabelColor;

        /// <summary>
        /// GaugeDetails to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public string? _GaugeDetails;

        /// <summary>
        /// GaugeScore to use in Query Atribute
        /// </summary>
        [ObservableProperty]
        public string? _GaugeScore;
        #endregion

        #region Constructor
        /// <summary>
        /// DNAHealthReportService is interface of DNHealthReport Service to use in this class
        /// </summary>
        DNAHealthReportService DNAHealthReportService;

        /// <summary>
        /// FileSaver to use in pdf save 
        /// </summary>
        private readonly IFileSaver fileSaver;

        /// <summary>
        /// DNAHealthReportPage is interface of DNHealthReport page to use in this class 
        /// </summary>
        public DNAHealthReportPage CurrentPage { get; set; }
        /// <summary>
        /// Initialize DNHealthReport page
        /// </summary>
        /// <param name="dNAHealthReportService">DNAHealthReportService is interface of DNHealthReport Service to use in this class for HealthReportPage</param>
        /// <param name="connectivity">IConnectivity is interface of IConnectivity to check internet connectivity</param>
        public DNAHealthReportPageViewModel(DNAHealthReportService dNAHealthReportService, IConnectivity connectivity, IFileSaver fileSaver, ToolsService toolsService)
        {
            try
            {
                // Stores the injected report service, connectivity checker, tools service and file
                // saver; connectivity and ToolsService are used by every command below for the
                // internet check and for error logging.
                DNAHealthReportService = dNAHealthReportService;
                this.connectivity = connectivity;
                ToolsService = toolsService;
                this.fileSaver = fileSaver;
                // The recommendation list starts visible with its loader hidden; the commands
                // below flip these two flags together while a fetch runs and restore them when it
                // ends.
                RecommHolderVisibility = true;
                RecommLoader = false;
            }
            catch (Exception ex)
            {
                // A failure here is only shown in an alert, and the alert task is not awaited
                // because a constructor cannot await.
                Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Load DNHealthReport Detaile
        /// </summary>
        /// <param name="Report_Id"></param>
        /// <returns></returns>
        async Task GetDNHHealthReportAsync(int Report_Id)
        {
            // The steps run in a fixed order: guard, reset state, check the network, fetch, adapt
            // texts, then set the report, recommendations, page buttons, category highlighting and
            // finally the gauge. Each Task.Run block is awaited before the next one starts, so the
            // blocks run one after another and never in parallel.
            try
            {
                // A call made while another operation holds IsBusy does nothing but show a short
                // toast.
                if (!IsBusy)
                {
                    IsBusy = true;
                    // Stored before the fetch so that the page, category, bookmark and lifestyle
                    // commands all target this report afterwards.
                    this.Report_Id = Report_Id;
                    IsLoading = true;
                    // Clearing the old categories and report first means a failed load leaves the
                    // page empty rather than still showing the previous report.
                    if (RecommendationCategories != null)
                    {
                        RecommendationCategories.Clear();
                    }
                    DNAHealthReport = null;
                    // Without internet, the busy and loading flags are released before the alert
                    // so the page is usable again once it is dismissed.
                    if (connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        IsBusy = false;
                        IsLoading = false;
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");

                        return;
                    }
                    var result = await DNAHealthReportService.GetDNAHealthReport(Report_Id);
                    // Collapses each blank-line pair into one Windows line break, e.g. "Gene
                    // A\n\nGene B" becomes "Gene A\r\nGene B".
                    result.Title = result.Title.Replace("\n\n", "\r\n");
                    // The icon file name mirrors the bookmark state returned by the service; the
                    // Bookmark command does not change it afterwards.
                    if (result.BookMark)
                    {
                        BookmarkImage = "isbookmarked.svg";
                    }
                    else
                    {
                        BookmarkImage = "isnotbookmarked.svg";
                    }
                    // The saved language picks the texts. en-US, which is also the default, builds
                    // an English count sentence. fa-IR builds the same sentence in Persian,
                    // empties GaugeText and converts PublishedOn to a Persian date. Any other
                    // language keeps the strings as the service returned them.
                    var language = Preferences.Get("user_language", "en-US");
                    if (language == "en-US")
                    {
                        result.RecommCountString = $"You have {result.RecommCount} recommendations for {result.Title}";
                    }
                    else if (language == "fa-IR")
                    {
                        result.RecommCountString = $"شما {result.RecommCount} توصیه برای {result.Title} دارید";
                        result.GaugeText = string.Empty;
                        // DateTime.Parse throws on an unparsable PublishedOn, which ends the load
                        // in the catch block below.
                        result.PublishedOn = GlobalClass.ConvertToPersianDate(DateTime.Parse(result.PublishedOn));
                    }
                    await Task.Run(() => { DNAHealthReport = result; });
                    await Task.Run(() => { Recommendations = result.Recommendations; });
                    // Builds one button per page, from 1 to PaginationCount, with page 1
                    // highlighted (blue background, white text) and the rest inverted. A count of
                    // zero or less gives an empty list. PageSelectAsync later recolours these same
                    // objects.
                    await Task.Run(() =>
                    {
                        List<Pagination> paginations = new List<Pagination>();
                        for (int i = 1; i <= result.PaginationCount; i++)
                        {
                            var pag = new Pagination
                            {
                                Page = i,
                            };
                            if (i == 1)
                            {
                                pag.BackgroundColor = Color.FromArgb("#1072B8");
                                pag.TextColor = Colors.White;
                            }
                            else
                            {
                                pag.TextColor = Color.FromArgb("#1072B8");
                                pag.BackgroundColor = Colors.White;
                            }
                            paginations.Add(pag);
                        }
                        Paginations = paginations;
                    });
                    // Resets the filter to All and shows every other category in its unselected
                    // style (B icon, white background). The All item keeps whatever icon and
                    // background the service sent.
                    await Task.Run(() =>
                    {
                        RecommType = "All";
                        RecommendationCategories = result.RecommendationCategory;
                        // A null category list from the service throws here and ends the load in
                        // the catch block.
                        foreach (var item in RecommendationCategories)
                        {
                            if (item.RecommendationType != "All")
                            {
                                item.RecommendationIcon = item.RecommendationIcon_B;
                                item.BackgroundColor = Colors.White;
                            }
                        }
                    });
                    // A missing percent is treated as 0, so the label reads "0%" and the cast to
                    // double for the needle cannot fail on null.
                    if (result.OutComePercent == null) { result.OutComePercent = 0; }
                    GaugeScore = $"{result.OutComePercent}%";
                    await Task.Run(() =>
                    {
                        // Every section shares these two values, which are passed to SetStyle: 130
                        // is the outer radius offset and 10 the maximum column width.
                        var sectionsOuter = 130;
                        var sectionsWidth = 10;
                        // The needle value equals the outcome percent, but the needle itself is
                        // painted transparent.
                        Needle = new NeedleVisual
                        {
                            Value = (double)result.OutComePercent,
                            Fill = new SolidColorPaint(SKColors.Transparent) { }
                        };
                        var sectionCount = 0;
                        // A null division count gives zero sections, so both loops are skipped and
                        // the gauge is built from an empty array.
                        if (result.GaugeNumOfDivisions != null)
                        { sectionCount = Convert.ToInt32(result.GaugeNumOfDivisions); }
                        GaugeItem[] gaugeItems = new GaugeItem[sectionCount];
                        var firstSize = 0;
                        var secondSize = 0;

                        var greenColor = new SKColor(137, 200, 179);
                        var yellowColor = new SKColor(237, 194, 160);
                        var redColor = new SKColor(228, 158, 169);
                        var purpleColor = new SKColor(225, 0, 255);
                        // Set once a label matches; it decides whether the colour-name fallback
                        // pass below runs.
                        bool IsOutCome = false;
                        for (int i = 0; i < sectionCount; i++)
                        {
                            // Declared inside the loop so each section's style callback captures
                            // its own paint. If it were moved outside, every section would end up
                            // with the last colour assigned.
                            var color = new SolidColorPaint(SKColors.Transparent);
                            // The label whose outcome id equals the report's outcome gets a pastel
                            // fill for its section and a darker matching colour for the text
                            // label; unmatched sections stay transparent. A label colour outside
                            // the four known names leaves the section transparent but still sets
                            // the details and counts as a match.
                            if (result.OutcomeId == result.GaugeLabels[i].outcome_id)
                            {
                                if (result.GaugeLabels[i].label_color == "green")
                                {
                                    color = new SolidColorPaint(greenColor);
                                    GaugeLabelColor = Color.FromArgb("#0f8562");
                                }
                                else if (result.GaugeLabels[i].label_color == "yellow")
                                {
                                    color = new SolidColorPaint(yellowColor);
                                    GaugeLabelColor = Color.FromArgb("#e2863d");
                                }
                                else if (result.GaugeLabels[i].label_color == "red")
                                {
                                    color = new SolidColorPaint(redColor);
                                    GaugeLabelColor = Color.FromArgb("#fd0000");
                                }
                                else if (result.GaugeLabels[i].label_color == "purple")
                                {
                                    color = new SolidColorPaint(purpleColor);
                                    GaugeLabelColor = Colors.Purple;
                                    // A purple outcome hides the numeric score.
                                    result.ScoreVisible = false;
                                }
                                // If several labels match, the text and colour of the last one
                                // win.
                                GaugeDetails = result.GaugeLabels[i].label_text ?? "";
                                IsOutCome = true;
                            }

                            // Section sizes come from cumulative score_to bounds. The first
                            // section spans 0 to label 0, the second spans the gap up to label 1,
                            // and the third takes the rest up to 100. With bounds 30 and 70 the
                            // sizes are 30, 40 and 30. Only indices 0 to 2 are assigned.
                            if (i == 0)
                            {
                                // The (int) cast drops any fractional part of the bound before it
                                // is used as a size.
                                firstSize = (int)result.GaugeLabels[0].score_to;
                                gaugeItems[i] = new GaugeItem(firstSize,
                                    series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                            }
                            else if (i == 1)
                            {
                                secondSize = (int)(result.GaugeLabels[1].score_to - firstSize);
                                gaugeItems[i] = new GaugeItem(secondSize,
                                    series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                            }
                            else if (i == 2)
                            {
                                gaugeItems[i] = new GaugeItem(100 - (firstSize + secondSize),
                                    series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                            }
                        }


                        // Fallback pass, used only when no label matched by outcome id. It matches
                        // on the outcome colour name instead and rebuilds every section, so
                        // gaugeItems, firstSize and secondSize are overwritten rather than merged.
                        // If neither pass matches, every section stays transparent and
                        // GaugeLabelColor and GaugeDetails keep their earlier values.
                        if (!IsOutCome)
                        {
                            for (int i = 0; i < sectionCount; i++)
                            {
                                var color = new SolidColorPaint(SKColors.Transparent);
                                // Here a label matches when its colour name equals OutComeColor,
                                // so every label with that colour is highlighted, not just one.
                                if (result.OutComeColor == result.GaugeLabels[i].label_color)
                                {
                                    if (result.OutComeColor == "green")
                                    {
                                        color = new SolidColorPaint(greenColor);
                                        GaugeLabelColor = Color.FromArgb("#0f8562");
                                    }
                                    else if (result.OutComeColor == "yellow")
                                    {
                                        color = new SolidColorPaint(yellowColor);
                                        GaugeLabelColor = Color.FromArgb("#e2863d");
                                    }
                                    else if (result.OutComeColor == "red")
                                    {
                                        color = new SolidColorPaint(redColor);
                                        GaugeLabelColor = Color.FromArgb("#fd0000");
                                    }
                                    else if (result.OutComeColor == "purple")
                                    {
                                        color = new SolidColorPaint(purpleColor);
                                        GaugeLabelColor = Colors.Purple;
                                        result.ScoreVisible = false;
                                    }
                                    GaugeDetails = result.GaugeLabels[i].label_text ?? "";
                                    IsOutCome = true;
                                }

                                if (i == 0)
                                {
                                    firstSize = (int)result.GaugeLabels[0].score_to;
                                    gaugeItems[i] = new GaugeItem(firstSize,
                                        series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                                }
                                else if (i == 1)
                                {
                                    secondSize = (int)(result.GaugeLabels[1].score_to - firstSize);
                                    gaugeItems[i] = new GaugeItem(secondSize,
                                        series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                                }
                                else if (i == 2)
                                {
                                    gaugeItems[i] = new GaugeItem(100 - (firstSize + secondSize),
                                        series => { SetStyle(sectionsOuter, sectionsWidth, color, series); });
                                }
                            }
                        }

                        // GaugeGenerator turns the items into pie series, and each item's builder
                        // callback runs SetStyle on its series with that section's paint.
                        Series = GaugeGenerator.BuildAngularGaugeSections(gaugeItems);

                        // Ticks are drawn around the arc and the needle built above is added last.
                        // Needle must already be assigned, because the array stores whatever value
                        // it holds at this point.
                        VisualElements = new LiveChartsCore.VisualElements.VisualElement[]
                        {
                        new AngularTicksVisual
                        {
                            LabelsSize = 10,
                            LabelsOuterOffset = 20,
                            OuterOffset = 65,
                            TicksLength = 20
                        },
                        Needle
                        };
                    });
                    // The flags are released only after the gauge is built, so the loading state
                    // covers the whole sequence.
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
                // Any failure along the way is logged with the method name and the current
                // profile's id. Both flags are released so that later commands are not blocked by
                // IsBusy.
                IsBusy = false;
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetDNHHealthReportAsync", Client = GlobalClass.CurrentProfile.UniqId });
                IsLoading = false;
            }
        }

        /// <summary>
        /// Apply selected Profile Id and Category Id for DNHealthReport page
        /// </summary>
        /// <param name="query">Selected query</param>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Shell calls this with the navigation parameters. The method is async void because
            // the interface method returns void, so every failure must be caught here. Report_Id,
            // CallFromPage and Category_Id are all required: a missing key throws
            // KeyNotFoundException, which is logged and leaves the report unloaded.
            try
            {
                var _Report_Id = query["Report_Id"];
                CallFromPage = query["CallFromPage"].ToString();
                PageTitle = AppResources.DNAHealthReportTitle;
                PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
                ShowBack = true;
                // Kept only so that Back can return to the same category page.
                Category_Id = Convert.ToInt32(query["Category_Id"]);
                // Convert.ToInt32 accepts a boxed number or a numeric string, e.g. "42" gives 42.
                await GetDNHHealthReportAsync(Convert.ToInt32(_Report_Id));
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "ApplyQueryAttributes", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }
        #endregion

        #region relayCommand

        /// <summary>
        /// Send user to back page
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        async Task Back()
        {
            // Returns to the page named by CallFromPage. Only four names are recognised; any other
            // value, including null, does nothing.
            try
            {
                if (CallFromPage == "CategoryReportDetailsPage")
                {
                    // The category page is reopened with the stored Category_Id, with Back set to
                    // true and FromMenuTop set to false.
                    await Shell.Current.GoToAsync($"CategoryReportDetailsPage", animate: false, new Dictionary<string, object>
                {
                     { "Category_Id",Category_Id },
                    { "Back",true },
                    { "FromMenuTop",false }
                });
                }
                else if (CallFromPage == "BookmarkPage")
                {
                    await Shell.Current.GoToAsync($"BookmarkPage", animate: false);
                }
                else if (CallFromPage == "RiskPage")
                {
                    await Shell.Current.GoToAsync($"RiskPage", animate: false);
                }
                else if (CallFromPage == "SearchPage")
                {
                    await Shell.Current.GoToAsync($"SearchPage", animate: false);
                }
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Back", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }

        /// <summary>
        /// Recommendation Category Click event
        /// </summary>
        /// <param name="type">Selected Recommendation Category type</param>
        [RelayCommand]
        async Task RecommCategoryAsync(string type)
        {
            try
            {
                // Switches the recommendation filter to type and reloads its first page. Unlike
                // the other commands it does not check IsBusy, which lets LifeStyle call it while
                // holding that flag; it still sets and clears IsBusy itself. Without internet it
                // returns before touching any flag.
                if (connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                    return;
                }
                IsBusy = true;
                RecommLoader = true;
                RecommHolderVisibility = false;
                RecommType = type;
                // The chosen category gets its W icon on the blue background, and every other
                // category gets the B icon on white. A type that matches no item leaves all of
                // them unselected.
                foreach (var item in RecommendationCategories)
                {
                    if (item.RecommendationType == type)
                    {
                        item.RecommendationIcon = item.RecommendationIcon_W;
                        item.BackgroundColor = Color.FromArgb("#1072B8");
                    }
                    else
                    {
                        item.RecommendationIcon = item.RecommendationIcon_B;
                        item.BackgroundColor = Colors.White;
                    }
                }
                var result = new DNAHealthReport();

                await Task.Run(() =>
                {
                    // The request always asks for page 1, so switching category starts the list
                    // over from the first page.
                    result = DNAHealthReportService.GetRecommendations(Report_Id, 1, type).Result;
                });
                // The page buttons are rebuilt from the new result's PaginationCount, with page 1
                // highlighted as in the full load.
                Recommendations = result.Recommendations;
                List<Pagination> paginations = new List<Pagination>();
                for (int i = 1; i <= result.PaginationCount; i++)
                {
                    var pag = new Pagination
                    {
                        Page = i,
                    };
                    if (i == 1)
                    {
                        pag.BackgroundColor = Color.FromArgb("#1072B8");
                        pag.TextColor = Colors.White;
                    }
                    else
                    {
                        pag.TextColor = Color.FromArgb("#1072B8");
                        pag.BackgroundColor = Colors.White;
                    }
                    paginations.Add(pag);
                }
                Paginations = paginations;
                RecommLoader = false;
                RecommHolderVisibility = true;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "RecommCategoryAsync", Client = GlobalClass.CurrentProfile.UniqId });
                RecommLoader = false;
                // On failure the loader stops, but the list stays hidden until a later command
                // succeeds.
                RecommHolderVisibility = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Page Select Click event
        /// </summary>
        /// <param name="page">Selected page</param>
        [RelayCommand]
        async Task PageSelectAsync(int page)
        {
            try
            {
                // Loads one page of recommendations for the current RecommType, which is All after
                // a fresh load or else the last category chosen.
                if (!IsBusy)
                {
                    if (connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                        return;
                    }
                    IsBusy = true;
                    RecommLoader = true;
                    RecommHolderVisibility = false;
                    Page = page;
                    // Recolours the existing button objects in place. The button whose number
                    // equals page becomes blue with white text, and all others become white with
                    // blue text.
                    foreach (var item in Paginations)
                    {
                        if (page == item.Page)
                        {
                            item.BackgroundColor = Color.FromArgb("#1072B8");
                            item.TextColor = Colors.White;
                        }
                        else
                        {
                            item.TextColor = Color.FromArgb("#1072B8");
                            item.BackgroundColor = Colors.White;
                        }
                    }
                    // Uses the Report_Id stored by the full load. The pagination count returned
                    // here is not read, so the buttons stay as they are.
                    var result = await DNAHealthReportService.GetRecommendations(Report_Id, page, RecommType);
                    Recommendations = result.Recommendations;
                    RecommLoader = false;
                    RecommHolderVisibility = true;
                    IsBusy = false;
                }
                else
                {
                    await Toast.Make("Is Busy!", ToastDuration.Short, 14).Show();
                }
            }
            catch (Exception ex)
            {
                // On failure the list holder stays hidden and the loader stops.
                IsBusy = false;
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "PageSelectAsync", Client = GlobalClass.CurrentProfile.UniqId });
                RecommLoader = false;
                RecommHolderVisibility = false;
            }
        }

        /// <summary>
        /// Bookmark Click Event
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        [RelayCommand]
        async Task Bookmark(bool Status)
        {
            try
            {
                // The same request, carrying the report id and the profile id, is sent whether
                // Status is true or false. Status only picks the toast text: true gives the
                // removed message, false the added one.
                if (!IsBusy)
                {
                    if (connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                        return;
                    }
                    IsBusy = true;
                    var Bookmark = new Bookmark
                    {
                        Report_Id = Report_Id,
                        ProfileUniqId = GlobalClass.CurrentProfile.UniqId
                    };
                    await DNAHealthReportService.SaveBookmark(Bookmark);
                    var message = string.Empty;
                    if (Status)
                    { message = "Bookmark Removed"; }
                    else
                    { message = "Bookmark Added"; }
                    await Toast.Make(message, ToastDuration.Short, 14).Show();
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
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Bookmark", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }

        /// <summary>
        /// LifeStyle Click event
        /// </summary>
        /// <param name="lifeStyle"></param>
        /// <returns></returns>
        [RelayCommand]
        async Task LifeStyle(LifeStyle lifeStyle)
        {
            try
            {
                // Saves a lifestyle choice for the current report. A Recommendation_Id of -1 is
                // handled as all recommendations at once: the loader is shown, and after saving,
                // the All category is reloaded from page 1.
                if (!IsBusy)
                {
                    if (connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                        return;
                    }
                    IsBusy = true;
                    if (lifeStyle.Recommendation_Id == -1)
                    {
                        RecommLoader = true;
                        RecommHolderVisibility = false;
                    }
                    // The report id is written onto the passed object before saving, so the caller
                    // need not set it.
                    lifeStyle.Report_Id = Report_Id;
                    await DNAHealthReportService.SaveLifeStyle(lifeStyle);
                    if (lifeStyle.Recommendation_Id == -1)
                    {
                        // RecommCategoryAsync stops the loader and restores the holder set above.
                        // It also sets IsBusy to false before this method does.
                        await RecommCategoryAsync("All");
                    }
                    var message = string.Empty;
                    // Toast text: -1 gives the all-added message; otherwise Status true means the
                    // item was removed and false means it was added.
                    if (lifeStyle.Recommendation_Id == -1)
                    { message = "All recommendations added to lifestyle"; }
                    else if (lifeStyle.Status)
                    { message = "Removed from lifestyle"; }
                    else
                    { message = "Added to lifestyle"; }
                    await Toast.Make(message, ToastDuration.Short, 14).Show();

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
                await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "LifeStyle", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// Executes a command for the specified file path.
        /// </summary>
        /// <param name="filePath">The file path of the item.</param>
        /// <param name="fileName">The file name of the item.</param>
        private async void ExecuteCommandForItem(string filePath, string fileName)
        {
            // Downloads a file from the server's Upload folder and passes it to the file saver,
            // with IsLoading set while this runs. The URL is IPServer + "/Upload/" + filePath, so
            // filePath is relative to that folder; a null fileName becomes an empty local name.
            IsLoading = true;
            var pdfDownloader = new PdfDownloader
            {
                PdfUrl = GlobalClass.IPServer + "/Upload/" + filePath,
                LocalFilePath = fileName ?? "",
            };
            await pdfDownloader.DownloadPdf(fileSaver);
            IsLoading = false;
        }

        /// <summary>
        /// Set chart Style
        /// </summary>
        /// <param name="sectionsOuter"></param>
        /// <param name="sectionsWidth"></param>
        /// <param name="color"></param>
        /// <param name="series"></param>
        private static void SetStyle(double sectionsOuter, double sectionsWidth, SolidColorPaint color, PieSeries<ObservableValue> series)
        {
            // Shapes one gauge section. sectionsOuter sets the outer radius offset of the ring,
            // sectionsWidth caps its thickness, and the fill is the section's paint, which is
            // transparent for unmatched sections.
            series.OuterRadiusOffset = sectionsOuter;
            series.MaxRadialColumnWidth = sectionsWidth;
            series.InnerRadius = 10d;
            series.Fill = color;
            // Every section gets the same light gray outline, so transparent sections still show
            // their borders.
            series.Stroke = new SolidColorPaint(SKColors.LightGray);
        }
        #endregion
    }
}
