/*
 * Loads one page of risk report categories from RiskService, works out how each category's gauge
 * is drawn to fit the device's screen width, and exposes the results as a bound collection along
 * with numbered page buttons. GetRiskAsync is the shared loader. Refresh and ApplyQueryAttributes
 * call it with page 1, and PageSelectAsync calls it with the chosen page. Only a page-1 load
 * rebuilds the page buttons. IsBusy is the shared guard: GetRiskAsync and Bookmark set it and
 * clear it again on success and in their catch blocks, and a call made while it is set only shows
 * a toast. SelectReport navigates to the report page for a tapped category.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Alerts;
using ZenveRia.Model;

namespace ZenveRia.ViewModel
{
    public partial class RiskViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Service used both to fetch report pages and to save bookmarks.
        /// </summary>
        RiskService RiskService;
        private int Category_Id = -1;
        /// <summary>
        /// Stores the services the commands use and sets the header flags: no back button, with
        /// menu and refresh shown.
        /// </summary>
        public RiskViewModel(RiskService RiskService, IConnectivity connectivity , ToolsService toolsService)
        {
            this.RiskService = RiskService;
            this.connectivity = connectivity;
            ToolsService = toolsService;
            ShowBack = false;
            ShowMenu = true;
            ShowRefresh = true;
        }

        /// <summary>
        /// GetRiskAsync clears this collection and refills it in place rather than replacing it, so
        /// bound views see one Clear followed by one Add per prepared item.
        /// </summary>
        [ObservableProperty]
        public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList = new ObservableCollection<CategoryReportDetails>();
        /// <summary>
        /// Replaced as a whole list only on page-1 loads; PageSelectAsync then recolours the
        /// existing Pagination objects instead of rebuilding them.
        /// </summary>
        [ObservableProperty]
        public List<Pagination> _Paginations = new List<Pagination>();
        /// <summary>
        /// True when the page was loaded; false when the load was refused as busy, offline or
        /// failed.
        /// </summary>
        private async Task<bool> GetRiskAsync(int page) {
            try
            {
                // A call made while another load or a bookmark save is running does not wait; it
                // falls to the toast below and returns false.
                if (!IsBusy)
                {
                    IsBusy = true;
                    IsLoading = true;
                    // The gauge width is in device-independent units: pixel width divided by
                    // density, truncated, minus 38. For example, 1080 px at density 2.75 gives
                    // 392.7, then 392, then 354.
                    var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
                    double scale = mainDisplayInfo.Density;
                    double width = mainDisplayInfo.Width / scale;
                    int chart_width = (int)width - 38;
                    // When offline, the flags are cleared and the method returns before any
                    // service call, so the list from the previous load stays on screen.
                    if (connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        await Shell.Current.DisplayAlert(
                            "No connectivity!",
                            $"Please check internet and try again.", "OK");
                        IsLoading = false;
                        IsBusy = false;
                        return false;
                    }
                    // The old items are removed only after this fetch returns; if the fetch
                    // throws, the outer catch leaves the current list in place.
                    RiskDetails res = await RiskService.GetRisk(page);
                    if (CategoryReportDetailsList.Count != 0)
                        CategoryReportDetailsList.Clear();
                    // Only page 1 rebuilds the buttons, one per PaginationCount with the first
                    // highlighted. The list is built inside Task.Run and Paginations is assigned
                    // from that thread; a count of 0 yields an empty list.
                    if (page == 1)
                    {
                        await Task.Run(() =>
                        {
                            List<Pagination> paginations = new List<Pagination>();
                            for (int i = 1; i <= res.PaginationCount; i++)
                            {
                                Pagination p = new Pagination()
                                {
                                    Page = i,
                                };
                                if (i == 1)
                                {
                                    p.BackgroundColor = Color.FromArgb("#1072B8");
                                    p.TextColor = Colors.White;
                                }
                                else {
                                    p.TextColor = Color.FromArgb("#1072B8");
                                    p.BackgroundColor = Colors.White;
                                }
                                paginations.Add(p);
                            }
                            Paginations = paginations;
                        });
                    }

                    // Each item has its own try, so an item that throws is logged and skipped
                    // while the rest are still added.
                    foreach (CategoryReportDetails item in res.CategoryReportDetailsList)
                    {
                        try
                        {
                            // A band's width is the difference between its bounds times
                            // chart_width, truncated. For example, 0.25 to 0.6 at 354 gives
                            // (int)123.9 = 123. Indexes 0 and 1 must exist, so an item with fewer
                            // than two labels throws and is skipped.
                            int width1 = (int)((item.GaugeLabels[0].score_to - item.GaugeLabels[0].score_from) * chart_width);
                            int width2 = (int)((item.GaugeLabels[1].score_to - item.GaugeLabels[1].score_from) * chart_width);
                            // Stays 0 for a two-band gauge, so no third band is drawn.
                            int width3 = 0;
                            if (item.GaugeLabels.Count > 2)
                                width3 = (int)((item.GaugeLabels[2].score_to - item.GaugeLabels[2].score_from) * chart_width);
                            // Set by the first band whose outcome_id equals OutcomeId; later
                            // outcome_id checks test it, so the earliest matching band wins.
                            bool IsCheck = false;
                            // Colour mapping for each band: green, yellow and red become fixed
                            // colours, while any other label colour becomes Purple if that band is
                            // the outcome and Gray otherwise. outcome_color and outcome_text keep
                            // the chosen band's raw label values and stay empty when no band is
                            // chosen.
                            string outcome_color = string.Empty;
                            string outcome_text = string.Empty;
                            ///First Color
                            if (item.GaugeLabels[0].label_color == "green") item.FirstColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[0].label_color == "yellow") item.FirstColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[0].label_color == "red") item.FirstColor = Color.FromArgb("#f04a4f");
                            else if (item.OutcomeId != item.GaugeLabels[0].outcome_id) item.FirstColor = Colors.Gray;
                            else item.FirstColor = Colors.Purple;

                            // The chosen band is shown fully opaque with its own colour on its
                            // label; the other bands drop to 0.2 with gray labels.
                            if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                            {
                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;
                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Colors.Gray;
                                item.ThirdLabelColor = Colors.Gray;
                                outcome_color = item.GaugeLabels[0].label_color;
                                outcome_text = item.GaugeLabels[0].label_text;
                                IsCheck = true;
                            }
                            /// Secound Color
                            if (item.GaugeLabels[1].label_color == "green") item.SecoundColor = Color.FromArgb("#58a758");
                            else if (item.GaugeLabels[1].label_color == "yellow") item.SecoundColor = Color.FromArgb("#FFc400");
                            else if (item.GaugeLabels[1].label_color == "red") item.SecoundColor = Color.FromArgb("#f04a4f");
                            else if (item.OutcomeId != item.GaugeLabels[1].outcome_id) item.SecoundColor = Colors.Gray;
                            else item.SecoundColor = Colors.Purple;

                            // Checked only if band 0 did not match, so two bands sharing an
                            // outcome_id cannot both be highlighted.
                            if (IsCheck == false &&  item.OutcomeId == item.GaugeLabels[1].outcome_id)
                            {
                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 1;
                                item.ThirdOpacity = 0.2;
                                item.FirstLabelColor = Colors.Gray;
                                item.SecoundLabelColor = item.SecoundColor;
                                item.ThirdLabelColor = Colors.Gray;
                                outcome_color = item.GaugeLabels[1].label_color;
                                outcome_text = item.GaugeLabels[1].label_text;
                                IsCheck = true;
                            }

                            /// Third Color
                            if (item.GaugeLabels.Count() > 2)
                            {

                                // Reached only for three-band gauges; for a two-band item
                                // ThirdColor is not assigned here and keeps whatever the loaded
                                // item carries.
                                if (item.GaugeLabels[2].label_color == "green") item.ThirdColor = Color.FromArgb("#58a758");
                                else if (item.GaugeLabels[2].label_color == "yellow") item.ThirdColor = Color.FromArgb("#FFc400");
                                else if (item.GaugeLabels[2].label_color == "red") item.ThirdColor = Color.FromArgb("#f04a4f");
                                else if (item.OutcomeId != item.GaugeLabels[2].outcome_id) item.ThirdColor = Colors.Gray;
                                else item.ThirdColor = Colors.Purple;


                                // Same highlighting as the other bands, applied only if neither
                                // earlier band matched.
                                if (IsCheck == false && item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;
                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcome_color = item.GaugeLabels[2].label_color;
                                    outcome_text = item.GaugeLabels[2].label_text;
                                    IsCheck = true;
                                }


                            }

                            // Fallback when no outcome_id matched: the band is chosen by comparing
                            // OutcomeColor with the label colours instead. Unlike the branches
                            // above, this does not set IsCheck. A two-band item has no third
                            // colour to compare.
                            if (IsCheck == false)
                            {
                                // The else-if order means that when two bands share a label
                                // colour, the earlier band is the one highlighted.
                                if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                                {
                                    item.FirstOpacity = 1;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;
                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcome_color = item.GaugeLabels[0].label_color;
                                    outcome_text = item.GaugeLabels[0].label_text;

                                }
                                else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;
                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Colors.Gray;
                                    outcome_color = item.GaugeLabels[1].label_color;
                                    outcome_text = item.GaugeLabels[1].label_text;
                                }
                                else if (item.GaugeLabels.Count() > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;
                                    item.FirstLabelColor = Colors.Gray;
                                    item.SecoundLabelColor = Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;
                                    outcome_color = item.GaugeLabels[2].label_color;
                                    outcome_text = item.GaugeLabels[2].label_text;
                                }
                            }
                            // Bands sit side by side: the second starts at width1 and the third at
                            // width1 + width2. For example, widths 141 and 123 put the third band
                            // at 264.
                            item.FirstMargin = new Thickness(0);
                            item.SecoundMargin = new Thickness(width1, 0, 10, 0);
                            item.ThirdMargin = new Thickness(width1 + width2, 0, 10, 0);
                            ////Width
                            item.FirstWidth = width1;
                            item.SecoundWidth = width2;
                            item.ThirdWidth = width3;

                            ////Thumb and percent
                            if (item.Score.HasValue)
                            {
                                // The score is hidden whenever any band is Purple, not only the
                                // chosen one. Without a Score value, the visibility and thumb
                                // fields are left as loaded.
                                if (item.FirstColor == Colors.Purple || item.SecoundColor == Colors.Purple || item.ThirdColor == Colors.Purple)
                                {
                                    item.IsVisibleScore = false;
                                }
                                else
                                {
                                    item.IsVisibleScore = true;
                                    item.ScorePercent = $"{item.Score}%";
                                    // The score is truncated to int before the integer multiply
                                    // and divide. For example, Score 45 at 354 gives 15930 / 100 =
                                    // 159.
                                    item.MarginThumb = new Thickness((int)item.Score.Value * chart_width/100, 0, 0, 0);
                                    // The percent label is aligned with the thumb near the left
                                    // edge (under 20), shifted 32 left near the right edge (beyond
                                    // chart_width - 30) so it stays inside, and otherwise shifted
                                    // 7 left. At 354, Score 95 gives 336, so the label sits at
                                    // 304.
                                    int sumscore = (int)item.Score.Value * chart_width / 100;
                                    if (sumscore < 20) item.MarginPercentScore = new Thickness(sumscore, 0, 0, 0);
                                    else if (sumscore > chart_width - 30) item.MarginPercentScore = new Thickness(sumscore - 32, 0, 0, 0);
                                    else item.MarginPercentScore = new Thickness(sumscore - 7, 0, 0, 0);
                                }
                            }

                            /////Text label
                            item.FirstLabel = item.GaugeLabels[0].label_text;
                            // ThirdLabel is set only for three-band items; a two-band item keeps
                            // its loaded value.
                            item.SecoundLabel = item.GaugeLabels[1].label_text;
                            if (item.GaugeLabels.Count() > 2) item.ThirdLabel = item.GaugeLabels[2].label_text;
                            // Pads a single-icon list to two entries by adding an empty string;
                            // this changes the loaded item's own list.
                            if (item.CategoryIcons.Count() == 1) item.CategoryIcons.Add("");

                            /////Outcome
                            if (outcome_color == "green")
                            {
                                // The three legend opacities follow outcome_color. At most one of
                                // low (green), high (red) or typical (yellow) is fully opaque, and
                                // all three are 0.2 when no band was chosen or the outcome is
                                // purple.
                                item.LowRiskOpacity = 1;
                            }
                            else {
                                item.LowRiskOpacity = 0.2;
                            }
                            if (outcome_color == "red")
                            {
                                item.HighRiskOpacity = 1;
                            }
                            else {
                                item.HighRiskOpacity = 0.2;
                            }
                            if (outcome_color == "yellow")
                            {
                                item.TypicalRiskOpacity = 1;
                            }
                            else {
                                item.TypicalRiskOpacity = 0.2;
                            }

                            // PurpleText is written only when the outcome is purple; otherwise it
                            // keeps its loaded value but is hidden.
                            if (outcome_color == "purple")
                            {
                                item.PurpleVisible = true;
                                item.PurpleText = outcome_text;
                            }
                            else
                            {
                                item.PurpleVisible = false;
                            }

                            // Added only after every display field is set, so a throw above keeps
                            // a half-prepared item out of the list.
                            CategoryReportDetailsList.Add(item);
                        }
                        catch (Exception ex)
                        {
                            // Logs the failing item under this page and method name, tagged with
                            // the current profile's id.
                            await ToolsService.SaveError(new ErrorLog
                            {
                                ErrorMessage = ex.Message,
                                page = ToString(),
                                Method = "GetRiskAsync",
                                Client = GlobalClass.CurrentProfile.UniqId
                            });
                        }
                    }
                    // Returns true even if some items were skipped by the per-item catch.
                    IsLoading = false;
                    IsBusy = false;
                    return true;
                }
                else {
                    // The busy path leaves IsBusy and IsLoading untouched, because they belong to
                    // the call already running.
                    await Toast.Make("Is Busy!").Show();
                }
            }
            catch (Exception ex)
            {
                // Logs, clears both flags so later loads are not blocked, and returns false. If
                // the failure came after Clear, the list may be empty or partly filled.
                await ToolsService.SaveError(new ErrorLog
                {
                    ErrorMessage = ex.Message,
                    page = ToString(),
                    Method = "GetRiskAsync",
                    Client = GlobalClass.CurrentProfile.UniqId
                });
                IsLoading = false;
                IsBusy = false;
            }
            return false;
        }


        [RelayCommand]
        private async Task SelectReport(CategoryReportDetails CategoryReportDetails)
        {
            try
            {
                // A null command parameter is ignored and nothing is navigated.
                if (CategoryReportDetails != null)
                {
                    // Passes the tapped category's report and category ids and the source page
                    // name as navigation parameters; navigation is not animated.
                    var queryOptions = new Dictionary<string, object>()
                    {
                        { "Report_Id" , CategoryReportDetails.Report_Id},
                        { "Category_Id" , CategoryReportDetails.Category_Id},
                        { "CallFromPage" , "RiskPage" }
                    };
                    await Shell.Current.GoToAsync($"DNAHealthReportPage",
                               animate: false,
                               parameters: queryOptions);
                }
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog
                {
                    ErrorMessage = ex.Message,
                    page = ToString(),
                    Method = "SelectReport",
                    Client = GlobalClass.CurrentProfile.UniqId
                });
            }

        }

        [RelayCommand]
        async Task Bookmark(Bookmark bookmark)
        {
            try
            {
                // Shares IsBusy with GetRiskAsync, so a bookmark tapped during a load only shows
                // the toast.
                if (!IsBusy)
                {
                    IsBusy = true;
                    // Stamps the bookmark with the current profile before it is saved.
                    bookmark.ProfileUniqId = GlobalClass.CurrentProfile.UniqId;
                    await RiskService.SaveBookmark(bookmark);
                    string result = string.Empty;
                    // The message depends on bookmark.Status as it stands after SaveBookmark
                    // returns: true shows "Bookmark Removed", false shows "Bookmark Added".
                    if (bookmark.Status) result = "Bookmark Removed";
                    else result = "Bookmark Added";
                    await Toast.Make(result).Show();
                    IsBusy = false;
                }
                else
                    await Toast.Make("Is Busy!").Show();

            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog
                {
                    ErrorMessage = ex.Message,
                    page = ToString(),
                    Method = "Bookmark",
                    Client = GlobalClass.CurrentProfile.UniqId
                });
                // Clearing the flag here keeps a failed save from blocking later loads and
                // bookmarks.
                IsBusy = false;
            }

        }

        [RelayCommand]
        async Task PageSelectAsync(int page)
        {
            try
            {
                // Highlighting follows the load, so the selected button does not change when
                // GetRiskAsync shows the busy toast or the offline alert.
                if (!await GetRiskAsync(page))
                    return;
                // Runs only after a successful load: the matching button gets the filled style and
                // all others the outlined style.
                foreach (Pagination item in Paginations)
                {
                    if (page == item.Page)
                    {
                        item.BackgroundColor = Color.FromArgb("#1072B8");
                        item.TextColor = Colors.White;
                    }
                    else
                    {
                        item.TextColor = Color.FromArgb("#1072B8");
                        item.BackgroundColor= Colors.White;
                    }
                }
            }
            catch (Exception ex)
            {
                // IsBusy is cleared before logging, so the guard is released even if logging is
                // slow.
                IsBusy = false;
                await ToolsService.SaveError(new ErrorLog
                {
                    ErrorMessage = ex.Message,
                    page = ToString(),
                    Method = "PageSelectAsync",
                    Client = GlobalClass.CurrentProfile.UniqId
                });
            }
        }

        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                // Always reloads page 1, which also rebuilds the page buttons with page 1
                // highlighted.
                await GetRiskAsync(1);
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog
                {
                    ErrorMessage = ex.Message,
                    page = ToString(),
                    Method = "Refresh",
                    Client = GlobalClass.CurrentProfile.UniqId
                });
            }

        }
        /// <summary>
        /// The query values are not read; this only decides whether to load. As an async void
        /// method, its awaited work completes after Shell has already returned from the call.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Falls back to "en-US" when no language has been stored.
            string user_language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
            // Data is reloaded only on the first visit or after the stored language changes, so
            // returning to the page keeps the loaded results. CurrentLang is set only when the load
            // succeeded, so a failed load is made again on the next visit.
            if (CurrentLang == null || CurrentLang != user_language)
            {
                // Titles are reread from AppResources whenever a load is attempted, so they follow
                // the current language. The subtitle combines the profile's name, family and id
                // number.
                PageTitle = AppResources.RiskTitle;
                PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
                if (await GetRiskAsync(1))
                    CurrentLang = user_language;
            }
        }
    }
}
