/*
 * Loads a summary from SummaryService and turns it into a labelled, bookmark-marked category list
 * and a three-series polar chart of low, typical and high risk per category. ApplyQueryAttributes
 * runs on each navigation and reloads on the first show, or when the stored "user_language"
 * preference differs from CurrentLang, which is set only after a successful load. GetSummaryAsync
 * fills Categories, a Summary-only subset, the shared GlobalClass.TopMenuCategories and the polar
 * axes, and GenerateChart builds the series from Summary. The HighRisk, TypicalRisk and LowRisk
 * commands rebuild the chart with a different series order and fill alphas, and restyle the three
 * buttons to mark the selected one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Services;
using ZenveRia.View;
using Newtonsoft.Json;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using static System.Net.Mime.MediaTypeNames;
using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.Kernel.Sketches;
using CommunityToolkit.Maui.Views;

namespace ZenveRia.ViewModel;

public partial class SummaryPageViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Set once in the constructor; supplies the summary details and saves bookmarks.
    /// </summary>
    private SummaryService SummaryService;
    #region Page Parameters    

    [ObservableProperty]
    public SummaryPage _CurrentPage;

    [ObservableProperty]
    public Summary _Summary;

    /// <summary>
    /// Every category of the last loaded summary, in list order. The same instance is assigned to
    /// GlobalClass.TopMenuCategories, so clearing it on reload also clears what that global points
    /// to.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<SummaryCategory> _Categories = new ObservableCollection<SummaryCategory> { };

    /// <summary>
    /// Only the categories whose ReportType equals "Summary" exactly, case included.
    /// </summary>
    [ObservableProperty]
    public ObservableCollection<SummaryCategory> _Categories_JsustSummary = new ObservableCollection<SummaryCategory> { };

    /// <summary>
    /// Three polar line series whose order in the array GenerateChart chooses per mode.
    /// </summary>
    [ObservableProperty]
    public ISeries[] _Series = new ISeries[3];

    [ObservableProperty]
    public PolarAxis[] _AngleAxes = new PolarAxis[1];

    [ObservableProperty]
    public PolarAxis[] _RadiusAxes = new PolarAxis[1];

    /// <summary>
    /// Button backgrounds for the three risk filters: the selected filter gets an opaque color with
    /// white text, the other two a tint with alpha 100 and gray text.
    /// </summary>
    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _GreenButtonColor;

    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _YellowButtonColor;

    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _RedButtonColor;

    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _GreenButtonTextColor;

    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _YellowButtonTextColor;

    [ObservableProperty]
    public Microsoft.Maui.Graphics.Color _RedButtonTextColor;
    #endregion

    #region ViewModel Methods

    /// <summary>
    /// Besides storing the services, sets the header to show menu and refresh but no back button,
    /// and clears the global CallCategoryFromLifeStylePage flag.
    /// </summary>
    public SummaryPageViewModel(SummaryService summaryService, IConnectivity connectivity, ToolsService toolsService)
    {
        SummaryService = summaryService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        ShowBack = false;
        ShowMenu = true;
        ShowRefresh = true;
        Model.GlobalClass.CallCategoryFromLifeStylePage = false;

    }

    /// <summary>
    /// Button colors start transparent with gray text and are replaced by GenerateChart once data
    /// arrives, so an offline call leaves them transparent. It also registers this instance as
    /// GlobalClass.SummaryPageViewModel.
    /// </summary>
    private async Task GetSummaryAsync()
    {
        try
        {

            GreenButtonColor = Colors.Transparent;
            RedButtonColor = Colors.Transparent;
            YellowButtonColor = Colors.Transparent;
            GreenButtonTextColor = Colors.Gray;
            YellowButtonTextColor = Colors.Gray;
            RedButtonTextColor = Colors.Gray;
            ZenveRia.Model.GlobalClass.SummaryPageViewModel = this;
            IsLoading = true;
            // Without internet the method returns with the previous Summary and chart left in place.
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                IsLoading = false;
                await Shell.Current.DisplayAlert("No connectivity!", $"Please check internet and try again.", "OK");
                return;
            }

            // Summary must be assigned before GenerateChart, which reads Summary.SummaryList. Mode
            // 1 with high-risk alpha 170 and the others 100 is the opening view.
            Summary = await SummaryService.GetSummaryDetails();
            Series = GenerateChart(170, 100, 100, 1);
            // Cleared before repopulating so a refresh does not append duplicates.
            if (Categories.Count != 0)
            {
                Categories.Clear();
            }

            if (Categories_JsustSummary.Count != 0)
            {
                Categories_JsustSummary.Clear();
            }

            // Each category takes the next letter in order, so the first is A and the fifth E;
            // these match the 22 angle-axis labels by index. A 23rd category would index past the
            // array and end in the catch below.
            string[] ChartLabels = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V" };
            int cnt = 0;
            foreach (SummaryCategory item in Summary.SummaryList)
            {
                if (item.IsBookmerked)
                {
                    item.BookmarkImage = "isbookmarked.svg";
                }
                else
                {
                    item.BookmarkImage = "isnotbookmarked.svg";
                }
                item.Label = ChartLabels[cnt++];
                Categories.Add(item);

                // Every category goes into Categories; only those with ReportType "Summary" also
                // enter the subset.
                if (item.ReportType == "Summary")
                {
                    Categories_JsustSummary.Add(item);
                }
            }
            // Read now but stored in CurrentLang only at the end, after every step succeeded.
            var Lang = Preferences.Get("user_language", "en-US");
            ZenveRia.Model.GlobalClass.TopMenuCategories = Categories;


            //angle
            PolarAxis angleAxis = new PolarAxis
            {
                LabelsRotation = LiveCharts.TangentAngle,
                Labels = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V" },
                IsInverted = true,
                TextSize = 10,
                LabelsBackground = LvcColor.FromArgb(150, 25, 119, 181),
                CustomSeparators = new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21 },
                ShowSeparatorLines = true,
                SeparatorsPaint = new SolidColorPaint(SkiaSharp.SKColors.LightGray) { StrokeThickness = 1 },
                MinStep = 1,
                ForceStepToMin = true,
                LabelsPaint = new SolidColorPaint(SkiaSharp.SKColors.White) { StrokeThickness = 2 }
            };

            //radius
            PolarAxis radiusAxis = new PolarAxis
            {
                TextSize = 0,
                SeparatorsPaint = new SolidColorPaint(SkiaSharp.SKColors.LightGray) { StrokeThickness = 1 }
            };
            // The angle axis has the same 22 letters and separators at 0 to 21, and MinStep 1 with
            // ForceStepToMin gives one spoke per index, so a category's letter sits on its own
            // spoke. The radius axis hides its labels with TextSize 0.
            AngleAxes = new PolarAxis[] { angleAxis };
            RadiusAxes = new PolarAxis[] { radiusAxis };

            // Recorded only when the summary loaded, so a failed or offline load is made again on
            // the next visit.
            CurrentLang = Lang;
            IsLoading = false;
        }
        catch (Exception ex)
        {
            // IsLoading is cleared so the page does not stay in its loading state, and CurrentLang
            // stays unchanged so the next visit loads again.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetSummaryAsync", Client = Model.GlobalClass.CurrentProfile.UniqId });
            IsLoading = false;
        }
    }

    /// <summary>
    /// Navigates only for a non-zero Id, passing it as Category_Id with the Back, FromMenuTop and
    /// FromSummary flags all false.
    /// </summary>
    [RelayCommand]
    async Task SelectCategory(SummaryCategory Category)
    {
       
        try
        {
            if (Category.Id != 0)
            {
                await Shell.Current.GoToAsync($"CategoryReportDetailsPage", false, new Dictionary<string, object>
                {
                    ["Category_Id"] = Category.Id,
                    ["Back"] = false,
                    ["FromMenuTop"] = false,
                    ["FromSummary"] = false,


                });
            }


        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "SelectCategory", Client = Model.GlobalClass.CurrentProfile.UniqId });
        }
    }

    /// <summary>
    /// Shell calls this on each navigation to the page; the query values are not read. Being async
    /// void, any exception must be caught here. The first-time flag is set after GetSummaryAsync
    /// returns even if that load failed or was offline; CurrentLang is then still null, so the next
    /// visit reloads through the else branch.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            PageSubTitle = $"{ZenveRia.Model.GlobalClass.CurrentProfile.Name} {ZenveRia.Model.GlobalClass.CurrentProfile.Family} - {Resources.Langueges.AppResources.AccountId} {ZenveRia.Model.GlobalClass.CurrentProfile.IdNumber}";
            Model.GlobalClass.CallCategoryFromLifeStylePage = false;
            PageTitle = ZenveRia.Resources.Langueges.AppResources.SummaryTitle;
            if (!Model.GlobalClass.ShowSummaryForTheFirstTime)
            {
                await GetSummaryAsync();
                ZenveRia.Model.GlobalClass.ShowSummaryForTheFirstTime = true;
            }
            else
            {
                string LangFromCache = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // A null CurrentLang means no load has succeeded yet; a changed language needs
                // fresh localized data.
                if (CurrentLang == null || CurrentLang != LangFromCache)
                {
                    await GetSummaryAsync();
                }
                else
                {
                    // The page sets IsLoading when it is built; the kept chart needs no load.
                    IsLoading = false;
                }
                // Return visits reset the page's category selection to -1.
                CurrentPage.SetCategorySelected = -1;
            }
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "ApplyQueryAttributes", Client = Model.GlobalClass.CurrentProfile.UniqId });
        }

    }

    /// <summary>
    /// red, green and yellow are the fill alphas of the high, low and typical series; strokes stay
    /// opaque. mode picks series order and button styling. HighRisk passes (170, 10, 10, 1): high
    /// risk fills at alpha 170, the others at 10, and high risk is placed last.
    /// </summary>
    ISeries[] GenerateChart(byte red, byte green, byte yellow, int mode)
    {
        ISeries[] chartSeries = new ISeries[3];
        try
        {

       


        // Values follow SummaryList order, so point i belongs to the category labelled with letter
        // i.
        LiveChartsCore.SkiaSharpView.PolarLineSeries<int> lowrisk = new LiveChartsCore.SkiaSharpView.PolarLineSeries<int>
        {
            Values = Summary.SummaryList.Select(G => G.LowRisk).ToArray(),
            LineSmoothness = 0,
            GeometrySize = 0,
            Fill = new SolidColorPaint(new SkiaSharp.SKColor(59,168,122,green)),
            Stroke = new SolidColorPaint(new SkiaSharp.SKColor(59, 168, 122, 255))
        };




        LiveChartsCore.SkiaSharpView.PolarLineSeries<int> typicalrisk = new LiveChartsCore.SkiaSharpView.PolarLineSeries<int>
        {
            Values = Summary.SummaryList.Select(G => G.TypicalRisk).ToArray(),
            LineSmoothness = 0,
            GeometrySize = 0,
            Fill = new SolidColorPaint(new SkiaSharp.SKColor(255, 196, 0, yellow)),
            Stroke = new SolidColorPaint(new SkiaSharp.SKColor(255, 196, 0, 255))
        };

        LiveChartsCore.SkiaSharpView.PolarLineSeries<int> highrisk = new LiveChartsCore.SkiaSharpView.PolarLineSeries<int>
        {
            Values = Summary.SummaryList.Select(G => G.HighRisk).ToArray(),
            LineSmoothness = 0,
            GeometrySize = 0,
            Fill = new SolidColorPaint(new SkiaSharp.SKColor(233,85,101, red)),
                Stroke = new SolidColorPaint(new SkiaSharp.SKColor(233, 85, 101, 255))
            };

        // Backgrounds are nulled before the mode choice, so a mode other than 1 to 3 leaves them
        // null and returns three null series; text colors stay as they were.
        GreenButtonColor = null;
        RedButtonColor = null;
        YellowButtonColor = null;




            // In each mode the selected series comes last in the array and its button gets the
            // solid color with white text.
            if (mode == 1)
            {
                chartSeries[0] = lowrisk; ;
                chartSeries[1] = typicalrisk;
                chartSeries[2] = highrisk;
                GreenButtonColor = Color.FromRgba(59, 168, 122, 100);
                YellowButtonColor = Color.FromRgba(255, 196, 0, 100);
                RedButtonColor = Color.FromArgb("#e95565");
                    GreenButtonTextColor = Colors.Gray;
                    YellowButtonTextColor = Colors.Gray;
                    RedButtonTextColor = Colors.White;
                }
                else if (mode == 2)
            {
                chartSeries[0] = lowrisk; ;
                chartSeries[1] = highrisk;
                chartSeries[2] = typicalrisk;
                GreenButtonColor = Color.FromRgba(59, 169, 122, 100);
                RedButtonColor = Color.FromRgba(233, 85, 101, 100);
                    YellowButtonColor = Color.FromArgb("#FFc400");
                    GreenButtonTextColor = Colors.Gray;
                    YellowButtonTextColor = Colors.White;
                    RedButtonTextColor = Colors.Gray;
                }
            else if (mode == 3)
            {
                chartSeries[0] = typicalrisk;
                chartSeries[1] = highrisk;
                chartSeries[2] = lowrisk;
                YellowButtonColor = Color.FromRgba(255, 196, 0, 100);
                RedButtonColor = Color.FromRgba(233, 85, 101, 100);
                GreenButtonColor = Color.FromArgb("#3ba87a");
                    GreenButtonTextColor = Colors.White;
                    YellowButtonTextColor = Colors.Gray;
                    RedButtonTextColor = Colors.Gray;
                }

                return chartSeries;
            }
            catch (Exception ex)
            {
                // Not awaited, as GenerateChart is synchronous; the returned array holds only the
                // entries set before the exception.
                ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GenerateChart", Client = Model.GlobalClass.CurrentProfile.UniqId });
            }
            return chartSeries;
        }



    /// <summary>
    /// Same mode as the opening view but with the other fills at alpha 10 instead of 100.
    /// </summary>
    [RelayCommand]
    async Task HighRisk()
    {
        Series = GenerateChart(170, 10, 10, 1);
    }

    /// <summary>
    /// Typical risk fills at alpha 200 and is placed last; the others are at 10.
    /// </summary>
    [RelayCommand]
    async Task TypicalRisk()
    {
        Series = GenerateChart(10, 10, 200, 2);
    }

    /// <summary>
    /// Low risk fills at alpha 200 and is placed last; typical and high risk are at 10.
    /// </summary>
    [RelayCommand]
    async Task LowRisk()
    {
        Series = GenerateChart(10, 200, 10, 3);
    }

    /// <summary>
    /// IsBusy blocks a second save while one is running and shows an "Is Busy!" toast instead. The
    /// toast text comes from bookmark.Status: true shows "Bookmark Removed", false "Bookmark
    /// Added". BookmarkImage on the categories is not changed here; it is set again on the next
    /// GetSummaryAsync.
    /// </summary>
    [RelayCommand]
    async Task Bookmark(Bookmark bookmark)
    {
        try
        {
            if (!IsBusy)
            {
                IsBusy = true;
                bookmark.ProfileUniqId = ZenveRia.Model.GlobalClass.CurrentProfile.UniqId;
                await SummaryService.SaveBookmark(bookmark);

                string Message = string.Empty;
                if (bookmark.Status)
                {
                    Message = "Bookmark Removed";

                }
                else
                {
                    Message = "Bookmark Added";

                }

                await CommunityToolkit.Maui.Alerts.Toast.Make(Message, CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                IsBusy = false;

            }
            else
            {
                await CommunityToolkit.Maui.Alerts.Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                return;
            }
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Bookmark", Client = Model.GlobalClass.CurrentProfile.UniqId });
            IsBusy = false;
        }


    }

    /// <summary>
    /// Reloads whatever the language, and on success records the current language in CurrentLang.
    /// </summary>
    [RelayCommand]
    async Task Refresh()
    {
        try
        {
            await GetSummaryAsync();
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Refresh", Client = Model.GlobalClass.CurrentProfile.UniqId });
        }

    }

    #endregion
}
