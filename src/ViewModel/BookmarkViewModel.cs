/*
 * Backs the bookmarks page. It fetches bookmarked reports from BookmarkService and turns each
 * report's gauge bands into screen-sized widths, margins, colours and opacities. The results are
 * exposed as CategoryReportDetailsList, along with the server's category summary. Loading runs
 * through GetBookmarkAsync, which is reached from the Refresh command or from ApplyQueryAttributes
 * when the stored UI language differs from the one recorded at the last successful load. Loading
 * and the Bookmark command share IsBusy: while one holds it, the other only shows an "Is Busy!"
 * toast. SelectReport opens a report page, and failures in the commands and the load are logged
 * through ToolsService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System.Linq;
using Microsoft.Maui.Controls;

namespace ZenveRia.ViewModel
{
    public partial class BookmarkViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Service used both to fetch the bookmarked reports and to save a bookmark change.
        /// </summary>
        private BookmarkService BookmarkService;
        /// <summary>
        /// The ObservableProperty attribute generates a CategoryReportDetailsList property from
        /// this field. The load clears and refills this same collection instead of replacing it.
        /// </summary>
        [ObservableProperty]
        public ObservableCollection<CategoryReportDetails> _CategoryReportDetailsList = new ObservableCollection<CategoryReportDetails>();
        /// <summary>
        /// The generated Categories_JsustSummary property is replaced with a new collection on each
        /// successful load, which raises its change notification.
        /// </summary>
        [ObservableProperty]
        public ObservableCollection<SummaryCategory> _Categories_JsustSummary = new ObservableCollection<SummaryCategory>();
        /// <summary>
        /// Stores the injected services and sets this page's display flags once. Nothing is loaded
        /// here; the first load comes from ApplyQueryAttributes.
        /// </summary>
        public BookmarkViewModel(BookmarkService BookmarkService, IConnectivity connectivity, ToolsService toolsService)
        {
            this.BookmarkService = BookmarkService;
            this.connectivity = connectivity;
            ToolsService = toolsService;

            DisplayStatus = false;
            ShowBack = false;
            ShowMenu = true;
            ShowRefresh = true;
        }
        /// <summary>
        /// Loads the bookmarked reports and prepares every layout value the gauge view needs. The
        /// view model mutates each report object in place and adds it to CategoryReportDetailsList.
        /// Nothing is returned; callers see only the refreshed collections and flags.
        /// </summary>
        private async Task GetBookmarkAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    IsLoading= true;

                    // Gauge width in device-independent units, less 20. For example, a 1080 px
                    // wide display at density 3 gives 360, so chart_width is 340.
                    var mainDisplayInfo = DeviceDisplay.Current.MainDisplayInfo;
                    var width = mainDisplayInfo.Width;
                    var _density = mainDisplayInfo.Density;
                    var myscreenwidth = (width / _density);
                    int chart_width = (int)myscreenwidth - 20;

                    // IsBusy is already set at this point, so both flags must be cleared before
                    // returning. Otherwise every later load would stop at the busy check.
                    if (connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        IsLoading = false;
                        IsBusy = false;
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                        return;
                    }
                    var fromServer = await BookmarkService.BookmarksAsync();
                    // The list is cleared only after the fetch returned. If the fetch throws, the
                    // outer catch runs and the previous list stays on screen.
                    if (CategoryReportDetailsList.Count != 0)
                    {
                        CategoryReportDetailsList.Clear();
                    }

                    foreach (var item in fromServer.Reports)
                    {
                        // A report that throws here is logged and left out of the list, and the
                        // loop goes on with the next one. Examples are a gauge with fewer than two
                        // labels, or a null score bound making .Value throw
                        // InvalidOperationException.
                        try
                        {

                            // A band's pixel width is its score span times chart_width. For
                            // example, score_from 0 and score_to 0.4 with chart_width 340 give
                            // 136.
                            int firstWidth = (int)((item.GaugeLabels[0].score_to - item.GaugeLabels[0].score_from) * chart_width).Value;

                            int secondWidth = (int)((item.GaugeLabels[1].score_to - item.GaugeLabels[1].score_from) * chart_width).Value;

                            // A third band is optional. Without it thirdWidth stays 0 and the third
                            // band's colour, label and opacity are left as they came from the
                            // server.
                            int thirdWidth = 0;
                            if (item.GaugeLabels.Count > 2)
                            {
                                thirdWidth = (int)((item.GaugeLabels[2].score_to - item.GaugeLabels[2].score_from) * chart_width).Value;
                            }


                            // These three locals carry the chosen band between the steps below.
                            // outcomeColor and outcomeText end up holding the highlighted band's
                            // colour name and label text, or stay empty.
                            bool outcomeFound = false;
                            string outcomeColor = string.Empty;
                            string outcomeText = string.Empty;

                            // Known colour names map to fixed fills. Any other name gives gray, or
                            // purple when this band is the report's outcome band.
                            if (item.GaugeLabels[0].label_color == "green")
                            {
                                item.FirstColor = Microsoft.Maui.Graphics.Color.FromArgb("#58a758");

                            }
                            else if (item.GaugeLabels[0].label_color == "yellow")
                            {
                                item.FirstColor = Microsoft.Maui.Graphics.Color.FromArgb("#FFc400");
                            }
                            else if (item.GaugeLabels[0].label_color == "red")
                            {
                                item.FirstColor = Microsoft.Maui.Graphics.Color.FromArgb("#f04a4f");

                            }
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[0].outcome_id)
                                {
                                    item.FirstColor = Microsoft.Maui.Graphics.Colors.Gray;

                                }
                                else
                                {
                                    item.FirstColor = Colors.Purple;
                                }
                            }



                            // When a band's outcome_id matches the report's OutcomeId, that band
                            // is highlighted at full opacity and the others are dimmed to 0.2.
                            // outcomeFound makes the first matching band win, so later bands must
                            // test it before overriding.
                            if (item.OutcomeId == item.GaugeLabels[0].outcome_id)
                            {
                                item.FirstOpacity = 1;
                                item.SecoundOpacity = 0.2;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = item.FirstColor;
                                item.SecoundLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                item.ThirdLabelColor = Microsoft.Maui.Graphics.Colors.Gray;

                                outcomeColor = item.GaugeLabels[0].label_color;
                                outcomeText = item.GaugeLabels[0].label_text;

                                outcomeFound = true;
                            }



                            // Same colour mapping as the first band, applied to the second.
                            if (item.GaugeLabels[1].label_color == "green")
                            {
                                item.SecoundColor = Microsoft.Maui.Graphics.Color.FromArgb("#58a758");

                            }
                            else if (item.GaugeLabels[1].label_color == "yellow")
                            {
                                item.SecoundColor = Microsoft.Maui.Graphics.Color.FromArgb("#FFc400");
                            }
                            else if (item.GaugeLabels[1].label_color == "red")
                            {
                                item.SecoundColor = Microsoft.Maui.Graphics.Color.FromArgb("#f04a4f");

                            }
                            else
                            {
                                if (item.OutcomeId != item.GaugeLabels[1].outcome_id)
                                {
                                    item.SecoundColor = Microsoft.Maui.Graphics.Colors.Gray;

                                }
                                else
                                {
                                    item.SecoundColor = Colors.Purple;
                                }
                            }



                            // Because of the !outcomeFound guard, this only applies when the first
                            // band did not already claim the outcome.
                            if (!outcomeFound && item.OutcomeId == item.GaugeLabels[1].outcome_id)
                            {
                                item.FirstOpacity = 0.2;
                                item.SecoundOpacity = 1;
                                item.ThirdOpacity = 0.2;

                                item.FirstLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                item.SecoundLabelColor = item.SecoundColor;
                                item.ThirdLabelColor = Microsoft.Maui.Graphics.Colors.Gray;

                                outcomeColor = item.GaugeLabels[1].label_color;
                                outcomeText = item.GaugeLabels[1].label_text;

                                outcomeFound = true;
                            }



                            // The third band's fill and outcome test run only when the gauge has a
                            // third label, so a two-band gauge keeps ThirdColor as it came in.
                            if ((item.GaugeLabels.Count()) > 2)
                            {
                                if (item.GaugeLabels[2].label_color == "green")
                                {
                                    item.ThirdColor = Microsoft.Maui.Graphics.Color.FromArgb("#58a758");

                                }
                                else if (item.GaugeLabels[2].label_color == "yellow")
                                {
                                    item.ThirdColor = Microsoft.Maui.Graphics.Color.FromArgb("#FFc400");
                                }
                                else if (item.GaugeLabels[2].label_color == "red")
                                {
                                    item.ThirdColor = Microsoft.Maui.Graphics.Color.FromArgb("#f04a4f");

                                }
                                else
                                {
                                    if (item.OutcomeId != item.GaugeLabels[2].outcome_id)
                                    {
                                        item.ThirdColor = Microsoft.Maui.Graphics.Colors.Gray;

                                    }
                                    else
                                    {
                                        item.ThirdColor = Colors.Purple;
                                    }
                                }

                                // The third band claims the outcome only when neither earlier band
                                // matched OutcomeId.
                                if (!outcomeFound && item.OutcomeId == item.GaugeLabels[2].outcome_id)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.SecoundLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;

                                    outcomeColor = item.GaugeLabels[2].label_color;
                                    outcomeText = item.GaugeLabels[2].label_text;

                                    outcomeFound = true;
                                }
                            }
                            // This is the fallback used only when no band's outcome_id matched.
                            // The highlighted band is then picked by comparing OutcomeColor with
                            // each label colour in band order. If nothing matches, the opacities
                            // and label colours keep their incoming values and outcomeColor
                            // stays empty.
                            if (!outcomeFound)
                            {
                                if (item.OutcomeColor == item.GaugeLabels[0].label_color)
                                {
                                    item.FirstOpacity = 1;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = item.FirstColor;
                                    item.SecoundLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.ThirdLabelColor = Microsoft.Maui.Graphics.Colors.Gray;

                                    outcomeColor = item.GaugeLabels[0].label_color;
                                    outcomeText = item.GaugeLabels[0].label_text;
                                }
                                else if (item.OutcomeColor == item.GaugeLabels[1].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 1;
                                    item.ThirdOpacity = 0.2;

                                    item.FirstLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.SecoundLabelColor = item.SecoundColor;
                                    item.ThirdLabelColor = Microsoft.Maui.Graphics.Colors.Gray;

                                    outcomeColor = item.GaugeLabels[1].label_color;
                                    outcomeText = item.GaugeLabels[1].label_text;
                                }
                                else if (item.GaugeLabels.Count > 2 && item.OutcomeColor == item.GaugeLabels[2].label_color)
                                {
                                    item.FirstOpacity = 0.2;
                                    item.SecoundOpacity = 0.2;
                                    item.ThirdOpacity = 1;

                                    item.FirstLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.SecoundLabelColor = Microsoft.Maui.Graphics.Colors.Gray;
                                    item.ThirdLabelColor = item.ThirdColor;

                                    outcomeColor = item.GaugeLabels[2].label_color;
                                    outcomeText = item.GaugeLabels[2].label_text;
                                }
                            }


                            // Bands are laid out left to right by their left margins. For example,
                            // firstWidth 136 and secondWidth 102 start the second band at 136 and
                            // the third at 238.
                            item.FirstMargin = new Thickness(0, 0, 0, 0);
                            item.SecoundMargin = new Thickness(firstWidth, 0, 10, 0);
                            item.ThirdMargin = new Thickness((firstWidth + secondWidth), 0, 10, 0);

                            item.FirstWidth = firstWidth;
                            item.SecoundWidth = secondWidth;
                            item.ThirdWidth = thirdWidth;

                            // With a null Score, IsVisibleScore, ScorePercent and both thumb
                            // margins keep their incoming values.
                            if (item.Score != null)
                            {
                                // A purple fill only comes from an unrecognised colour name on the
                                // outcome band. In that case the score thumb is hidden instead of
                                // placed.
                                if (item.FirstColor == Colors.Purple || item.SecoundColor == Colors.Purple || item.ThirdColor == Colors.Purple)
                                {
                                    item.IsVisibleScore = false;
                                }
                                else
                                {
                                    item.IsVisibleScore = true;
                                    item.ScorePercent = item.Score + "%";
                                    // The thumb's left offset is Score percent of chart_width in
                                    // integer arithmetic. For example, Score 50 with chart_width
                                    // 340 gives 170.
                                    item.MarginThumb = new Thickness((item.Score.Value * chart_width / 100), 0, 0, 0);
                                    int thumbmarg = (item.Score.Value * chart_width / 100);
                                    // The percent label is shifted left by 7 to sit over the
                                    // thumb. Near the left edge (under 20) it is not shifted. Near
                                    // the right edge (past chart_width minus 30) it is shifted by
                                    // 32. For example, Score 95 with chart_width 340 gives 323,
                                    // which is above 310, so the label goes at 291.
                                    if (thumbmarg < 20)
                                    {
                                        item.MarginPercentScore = new Thickness(thumbmarg, 0, 0, 0);
                                    }
                                    else if (thumbmarg > (chart_width - 30))
                                    {
                                        item.MarginPercentScore = new Thickness(thumbmarg - 32, 0, 0, 0);
                                    }
                                    else
                                    {
                                        item.MarginPercentScore = new Thickness(thumbmarg - 7, 0, 0, 0);
                                    }

                                }
                            }
                            // Label texts are copied for the first two bands always and for the
                            // third only when it exists.
                            item.FirstLabel = item.GaugeLabels[0].label_text;
                            item.SecoundLabel = item.GaugeLabels[1].label_text;
                            if ((item.GaugeLabels.Count()) > 2)
                            {
                                item.ThirdLabel = item.GaugeLabels[2].label_text;
                            }

                            // A report with exactly one category icon gets an empty second entry,
                            // so such lists hold two items.
                            if (item.CategoryIcons.Count() == 1)
                            {
                                item.CategoryIcons.Add("");
                            }






                            // The low, typical and high risk highlights follow the colour name of
                            // the highlighted band. An empty outcomeColor dims all three.
                            if (outcomeColor == "green")
                            {
                                item.LowRiskOpacity = 1;
                            }
                            else
                            {
                                item.LowRiskOpacity = 0.2;
                            }

                            if (outcomeColor == "red")
                            {
                                item.HighRiskOpacity = 1;
                            }
                            else
                            {
                                item.HighRiskOpacity = 0.2;
                            }

                            if (outcomeColor == "yellow")
                            {
                                item.TypicalRiskOpacity = 1;
                            }
                            else
                            {
                                item.TypicalRiskOpacity = 0.2;
                            }

                            // This test compares the server's colour name, not the fill chosen
                            // above. A band with any other unrecognised name gets a purple fill
                            // but leaves PurpleVisible false.
                            if (outcomeColor == "purple")
                            {
                                item.PurpleVisible = true;
                                item.PurpleText = outcomeText;
                            }
                            else
                            {
                                item.PurpleVisible = false;
                            }

                            // The bookmark icon reflects IsBookmarked as it came from the server
                            // at load time.
                            if (item.IsBookmarked)
                            {
                                item.BookmarkImage = "isbookmarked.svg";
                            }
                            else
                            {
                                item.BookmarkImage = "isnotbookmarked.svg";
                            }
                            // A report is added only after every step above succeeded for it.
                            CategoryReportDetailsList.Add(item);
                        }
                        catch (Exception ex)
                        {
                            // Per-report failures are logged under this method's name and do not
                            // stop the rest of the load.
                            await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetBookmarkAsync", Client = GlobalClass.CurrentProfile.UniqId });
                        }

                    }





                    // The category summary is replaced only after the report loop. A failure
                    // before this point leaves the previous summary in place.
                    Categories_JsustSummary = fromServer.Categories.ToObservableCollection();
                    // CurrentLang is recorded only on this success path. ApplyQueryAttributes
                    // compares against it to decide whether to reload.
                    CurrentLang = Preferences.Get("user_language", "en-US");
                    IsLoading = false;
                    IsBusy = false;
                }
                else
                {
                    // A second load requested while one is running does nothing but show this
                    // toast.
                    await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                }

            }
            catch (Exception ex)
            {
                // Both flags are cleared so that a failed load does not block later loads.
                IsBusy = false;
                await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetBookmarkAsync", Client = GlobalClass.CurrentProfile.UniqId });
                IsLoading = false;
            }

        }
        /// <summary>
        /// Opens the report page for the tapped report. A null selection does nothing.
        /// </summary>
        [RelayCommand]
        async Task SelectReport(CategoryReportDetails CategoryReportDetails)
        {
            try
            {
                if (CategoryReportDetails != null)
                {
                    // Report_Id, a Category_Id of -1 and the name of this page are passed as Shell
                    // query parameters to DNAHealthReportPage.
                    Dictionary<string, object> page = new Dictionary<string, object>
                        {
                            {"Report_Id",CategoryReportDetails.Report_Id },
                            { "Category_Id", -1},
                            {"CallFromPage","BookmarkPage" }

                        };
                    // The navigation is not animated, because the second argument is false.
                    await Shell.Current.GoToAsync("DNAHealthReportPage", false, page);
                }
            }
            catch (Exception ex)
            {
                // Navigation failures are logged under the SelectReport name.
                await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "SelectReport", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }
        /// <summary>
        /// Saves a bookmark change for the current profile and reports it in a toast. The loaded
        /// list is not reloaded here, so its icons keep their loaded values until the next
        /// GetBookmarkAsync.
        /// </summary>
        [RelayCommand]
        private async Task Bookmark(Bookmark bookmark)
        {
            try
            {
                if (!IsBusy)
                {

                    // The connectivity check runs before IsBusy is set, so this early return needs
                    // no flag reset.
                    if (connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                        return;
                    }
                    IsBusy = true;

                    // The bookmark is stamped with the current profile's id before it is saved.
                    bookmark.ProfileUniqId = GlobalClass.CurrentProfile.UniqId;
                    await BookmarkService.SaveBookmark(bookmark);
                    string ToastMessage = String.Empty;
                    // The toast reads "Bookmark Removed" when Status is true and "Bookmark Added"
                    // otherwise.
                    if (bookmark.Status)
                    {
                        ToastMessage = "Bookmark Removed";
                    }
                    else
                    {
                        ToastMessage = "Bookmark Added";
                    }

                    await Toast.Make(ToastMessage, CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                    IsBusy = false;
                }
                else
                {
                    await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                }

            }
            catch (Exception ex)
            {
                // IsBusy is cleared on failure so that a failed save does not block later loads or
                // saves.
                IsBusy = false;
                await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "Bookmark", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }

        /// <summary>
        /// Reloads the page on demand, whatever the current language.
        /// </summary>
        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                // GetBookmarkAsync catches its own exceptions. Only one thrown by its catch block,
                // such as one raised while logging, reaches the catch below.
                await GetBookmarkAsync();
            }
            catch (Exception ex)
            {
                await ToolsService.SaveError(new ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "Refresh", Client = GlobalClass.CurrentProfile.UniqId });
            }
        }

        /// <summary>
        /// Shell calls this on navigation to the page. The query contents are not read, and because
        /// the method is async void, its caller cannot await the load.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            var user_language = Preferences.Get("user_language", "en-US");

            // The load runs on the first visit, while CurrentLang is still null, and again
            // whenever the stored language has changed. Other visits keep the loaded list.
            if (CurrentLang == null || CurrentLang != user_language)
            {
                // The title and subtitle are rebuilt from AppResources and the current profile, so
                // that they follow the new language.
                this.PageTitle = AppResources.BookmarkTitle;
                PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
                // GetBookmarkAsync records CurrentLang only when the list loaded, so a load that was
                // skipped offline or because another one was already running is attempted again on
                // the next visit.
                await GetBookmarkAsync();
            }
        }

       
    }
}
