/*
 * Drives a lifestyle recommendations screen reached through Shell navigation. ApplyQueryAttributes
 * reads the category and report parameters, stores Report_Id, and then calls GetLifeStyleAsync.
 * That call loads the first page of all recommendations, together with the category filter list
 * and the page buttons. The category and page commands reuse the stored Report_Id and the current
 * RecommType to fetch again, recoloring the selected filter or page button before the call. Every
 * network action is guarded by the shared IsBusy flag and a connectivity check, and every failure
 * is sent to ToolsService.SaveError instead of being rethrown.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Services;

namespace ZenveRia.ViewModel;

public partial class LifeStyleViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Each [ObservableProperty] field yields a generated notifying property named without the
    /// leading underscore, such as CategoryIcon, and the code below assigns those properties so
    /// bound views refresh.
    /// </summary>
    [ObservableProperty]
    public string? _CategoryIcon;

    [ObservableProperty]
    public string? _Category;

    [ObservableProperty]
    public string? _Report;

    /// <summary>
    /// Holds the page number set by PageSelectAsync; GetLifeStyleAsync and RecommCategoryAsync
    /// always request page 1 without changing it.
    /// </summary>
    [ObservableProperty]
    public int _Page;

    /// <summary>
    /// Holds the active filter type; GetLifeStyleAsync resets it to "All", and PageSelectAsync
    /// sends it so page changes stay within the chosen filter.
    /// </summary>
    [ObservableProperty]
    public string? _RecommType;

    /// <summary>
    /// RecommLoader and RecommHolderVisibility are toggled as a pair during category and page
    /// loads: loader on and holder hidden while fetching, reversed when done.
    /// </summary>
    [ObservableProperty]
    public bool _RecommLoader;

    [ObservableProperty]
    public string? _BookmarkImage;

    [ObservableProperty]
    public bool _RecommHolderVisibility;

    [ObservableProperty]
    public LifeStyleDetails? _LifeStyleDetails;

    /// <summary>
    /// These start as empty lists so bindings have a value before the first load, and each load
    /// replaces the whole list rather than editing it.
    /// </summary>
    [ObservableProperty]
    public List<Pagination>? _Paginations = new List<Pagination>();

    [ObservableProperty]
    public List<Recommendation>? _Recommendations = new List<Recommendation>();

    [ObservableProperty]
    public List<Recommendation>? _RecommendationCategories = new List<Recommendation>();

    /// <summary>
    /// Stays -1 until ApplyQueryAttributes converts the Report_Id navigation parameter; every later
    /// fetch, and Refresh, uses this stored value.
    /// </summary>
    private int Report_Id = -1;

    /// <summary>
    /// Kept only to send back to the plan reports page in Back.
    /// </summary>
    private int Category_Id = -1;

    private readonly LifeStyleService LifeStyleService;

    /// <summary>
    /// Starts with the back button shown, the menu hidden, the recommendation holder visible and
    /// its loader off.
    /// </summary>
    public LifeStyleViewModel(LifeStyleService LifeStyleService, IConnectivity connectivity, ToolsService toolsService)
    {
        this.LifeStyleService= LifeStyleService;
        this.connectivity= connectivity;
        this.ToolsService = toolsService;
        this.ShowBack = true;
        this.ShowMenu = false;
        this.RecommHolderVisibility = true;
        this.RecommLoader = false;
    }

    /// <summary>
    /// Performs a full load for a report: one request for page 1 of type "All" fills the details,
    /// recommendations, filter categories and page buttons. The parameter shadows the Report_Id
    /// field, so callers pass the report explicitly.
    /// </summary>
    public async Task GetLifeStyleAsync(int Report_Id)
    {
        try
        {
            if (!IsBusy)
            {
                IsBusy = true;
                IsLoading = true;

                // When offline, both flags are cleared before the alert so the user can retry, and
                // the existing data is left untouched.
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsLoading = false;
                    IsBusy = false;
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                }
                else
                {
                    LifeStyleDetails lifeStyleDetails = await LifeStyleService.GetLifeStyle(page: 1, type: "All", Report_Id: Report_Id);
                    LifeStyleDetails = lifeStyleDetails;
                    Recommendations = lifeStyleDetails.Recommendations;

                    List<Pagination> paginations = new List<Pagination>();
                    // Builds one button per page from PaginationCount with page 1 highlighted; a
                    // count of 3 gives pages 1, 2 and 3 with only page 1 filled in #1072B8, and a
                    // count of 0 gives an empty list.
                    for (int x = 1; x <= lifeStyleDetails.PaginationCount; x++)
                    {
                        Pagination pagination = new Pagination
                        {
                            Page = x
                        };
                        if (x == 1)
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
                    Paginations = paginations;
                    RecommType = "All";
                    RecommendationCategories = lifeStyleDetails.RecommCategories;
                    IsLoading = false;
                    IsBusy = false;
                }
            }
            else
            {
                // A call made while busy is rejected with a toast instead of being queued.
                await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            // IsBusy is released before the error is logged with the method name and profile id,
            // and IsLoading after it.
            IsBusy = false;
            await ToolsService.SaveError(
            new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "GetLifeStyleAsync",
                Client = GlobalClass.CurrentProfile.UniqId
            });
            IsLoading = false;
        }
    }

    [RelayCommand]
    private async Task RecommCategoryAsync(string type)
    {
        try
        {
            if (!IsBusy)
            {
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                }
                else
                {
                    IsBusy = true;
                    RecommLoader = true;
                    RecommHolderVisibility = false;
                    RecommType = type;
                    // The tapped type gets the white icon variant on the accent background and
                    // every other category gets the black variant on white; these objects are
                    // edited in place, not replaced.
                    foreach (Recommendation recommendation in RecommendationCategories)
                    {
                        if (recommendation.RecommendationType == type)
                        {
                            recommendation.RecommendationIcon = recommendation.RecommendationIcon_W;
                            recommendation.BackgroundColor = Color.FromArgb("#1072B8");
                        }
                        else
                        {
                            recommendation.RecommendationIcon = recommendation.RecommendationIcon_B;
                            recommendation.BackgroundColor = Colors.White;
                        }
                    }
                    var result = new LifeStyleDetails();
                    // The fetch blocks a worker thread on .Result, so an exception from the
                    // service arrives wrapped in an AggregateException before it reaches the catch
                    // below.
                    await Task.Run(() => { result = LifeStyleService.GetLifeStyle(page: 1, type: type, Report_Id: Report_Id).Result; });
                    Recommendations = result.Recommendations;
                    List<Pagination> paginations = new List<Pagination>();
                    // Page buttons are rebuilt because the new filter can have a different page
                    // count, and page 1 is highlighted again.
                    for (int x = 1; x <= result.PaginationCount; x++)
                    {
                        Pagination pagination = new Pagination
                        {
                            Page = x
                        };
                        if (x == 1)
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
                    Paginations = paginations;

                    RecommLoader = false;
                    RecommHolderVisibility = true;
                    IsBusy = false;
                }
            }
            else
            {
                await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            IsBusy = false;
            await ToolsService.SaveError(
            new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "RecommCategoryAsync",
                Client = GlobalClass.CurrentProfile.UniqId
            });
            // On failure the loader stops but the holder stays hidden until a later successful
            // load.
            RecommLoader = false;
            RecommHolderVisibility = false;
        }
    }

    [RelayCommand]
    private async Task PageSelectAsync(int page)
    {
        try
        {
            if (!IsBusy)
            {
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                }
                else
                {
                    IsBusy = true;
                    RecommLoader = true;
                    RecommHolderVisibility = false;
                    Page = page;
                    foreach (Pagination pagination in Paginations)
                    {
                        if (page == pagination.Page)
                        {
                            pagination.BackgroundColor = Color.FromArgb("#1072B8");
                            pagination.TextColor = Colors.White;
                        }
                        else
                        {
                            pagination.TextColor = Color.FromArgb("#1072B8");
                            pagination.BackgroundColor = Colors.White;
                        }
                    }
                    // RecommType is sent with the request, so choosing page 2 after filtering by a
                    // type requests page 2 of that type; after GetLifeStyleAsync it is "All".
                    var result = await LifeStyleService.GetLifeStyle(page: page, type: RecommType, Report_Id: Report_Id);
                    Recommendations = result.Recommendations;

                    RecommLoader = false;
                    RecommHolderVisibility = true;
                    IsBusy = false;
                }
            }
            else
            {
                await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            IsBusy = false;
            await ToolsService.SaveError(
            new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "PageSelectAsync",
                Client = GlobalClass.CurrentProfile.UniqId
            });
            RecommLoader = false;
            RecommHolderVisibility = false;
        }
    }

    [RelayCommand]
    private async Task LifeStyle(LifeStyle lifeStyle)
    {
        try
        {
            if (!IsBusy)
            {
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                }
                else
                {
                    IsBusy = true;
                    await LifeStyleService.SaveLifeStyle(lifeStyle);
                    string message = string.Empty;
                    // Status is read after SaveLifeStyle returns: true shows the removed message
                    // and false shows the added one.
                    if (lifeStyle.Status)
                    {
                        message = "Removed from lifestyle";
                    }
                    else
                    {
                        message = "Added to lifestyle";
                    }
                    await Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                    IsBusy = false;
                }
            }
            else
            {
                await Toast.Make("Is Busy!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            IsBusy = false;
            await ToolsService.SaveError(
            new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "LifeStyle",
                Client = GlobalClass.CurrentProfile.UniqId
            });
        }
    }

    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            await GetLifeStyleAsync(Report_Id: Report_Id);
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(
          new ErrorLog
          {
              ErrorMessage = ex.Message,
              page = this.ToString(),
              Method = "Refresh",
              Client = GlobalClass.CurrentProfile.UniqId
          });
        }
    }

    /// <summary>
    /// Shell calls this with the navigation parameters. All five keys are read through the indexer,
    /// so a missing key throws, the error is logged and the load is skipped. Because the method is
    /// async void, its own try/catch is the only place its errors are handled.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            Category = $"{query["Category"]}";
            CategoryIcon = $"{query["CategoryIcon"]}";
            Category_Id = Convert.ToInt32(query["Category_Id"]);
            Report = $"{query["Report"]}";
            // The title comes from localized resources, and the subtitle joins the current
            // profile's name, family and id number.
            PageTitle = Resources.Langueges.AppResources.LifestyleTitle;
            PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {Resources.Langueges.AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
            // Report_Id is assigned last, just before the load that needs it; if an earlier
            // parameter fails, the field keeps its previous value.
            Report_Id = Convert.ToInt32(query["Report_Id"]);
            await GetLifeStyleAsync(Report_Id: Report_Id);
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(
            new ErrorLog
            {
                ErrorMessage = ex.Message,
                page = this.ToString(),
                Method = "ApplyQueryAttributes",
                Client = GlobalClass.CurrentProfile.UniqId
            });
        }
    }

    [RelayCommand]
    private async Task Back()
    {
        try
        {
            // Navigates without animation, passing the stored Category_Id and Back set to true.
            await Shell.Current.GoToAsync("LifeStylePlanReportsPage", false, new Dictionary<string, object>
           {
               ["Category_Id"] = Category_Id,
               ["Back"] = true,
           });
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(
           new ErrorLog
           {
               ErrorMessage = ex.Message,
               page = this.ToString(),
               Method = "Back",
               Client = GlobalClass.CurrentProfile.UniqId
           });
        }
    }

}
