/*
 * Runs the home page. Each time the page appears, this view model sets the title and a subtitle
 * built from the current profile. It then loads the top-menu categories from LifeStyleService into
 * both GlobalClass.TopMenuCategories and the bound Categories. The page must be handed over
 * through Page, because that setter attaches the Appearing handler that starts the loading. The
 * commands navigate to category reports, the lifestyle plan or search, passing route values as
 * dictionaries. Errors are sent to the server's error log with the current profile's id.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using ZenveRia.View;

namespace ZenveRia.ViewModel;

public partial class MainPageViewModel : BaseViewModel
{
    MainPage _Page;

    /// <summary>
    /// The home page; the tiles load each time it appears, so they follow the signed-in profile and
    /// the language.
    /// </summary>
    public MainPage Page
    {
        get => _Page;
        set
        {
            _Page = value;
            // The handler runs on every appearance of this page, not only the first, so the tiles
            // are fetched again each time.
            _Page.Appearing += async (_, _) => await AppearingAsync();
        }
    }

    [ObservableProperty]
    public ObservableCollection<SummaryCategory> _Categories = new();

    LifeStyleService LifeStyleService;

    public MainPageViewModel(LifeStyleService lifeStyleService, IConnectivity connectivity, ToolsService toolsService)
    {
        LifeStyleService = lifeStyleService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        ShowBack = false;
        ShowMenu = true;
    }

    /// <summary>
    /// The home tiles are the top-menu categories; they are kept for the category strips too.
    /// </summary>
    async Task GetTopMenuCategoryAsync()
    {
        try
        {
            IsLoading = true;
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                IsLoading = false;
                await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                return;
            }

            // The same collection instance goes to both places. The global reference is replaced
            // on every load, so code holding the previous instance keeps the old list.
            GlobalClass.TopMenuCategories = (await LifeStyleService.GetTopMenuCategory()).SummaryList.ToObservableCollection();
            Categories = GlobalClass.TopMenuCategories;
            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // This reads CurrentProfile without ?., so it assumes a profile was set at sign-in.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetTopMenuCategoryAsync", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    async Task AppearingAsync()
    {
        PageTitle = AppResources.MainPageTitle;
        // CurrentProfile is read without a null check, so the page must only appear after sign-in
        // has set it. For example, Name "Ana", Family "Ruiz" and IdNumber "42" give "Ana Ruiz - "
        // followed by AccountId and "42".
        PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
        await GetTopMenuCategoryAsync();
    }

    [RelayCommand]
    async Task SelectCategory(int Category_Id)
    {
        try
        {
            // Shell delivers these entries to the target as query attributes under these exact
            // keys, so renaming a key means changing it where it is read. All three flags are
            // false for a visit from the home tiles.
            await Shell.Current.GoToAsync(nameof(CategoryReportDetailsPage), false, new Dictionary<string, object>
            {
                { "Category_Id", Category_Id }, { "Back", false }, { "FromMenuTop", false }, { "FromSummary", false }
            });
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "SelectCategory", Parameters = $"Category_Id:{Category_Id}", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    /// <summary>
    /// Opens the lifestyle plan as the Recom tab does.
    /// </summary>
    [RelayCommand]
    async Task SelectLifeStyle()
    {
        try
        {
            await Shell.Current.GoToAsync(nameof(LifeStylePlanReportsPage), false, new Dictionary<string, object>
            {
                { "Category_Id", 1 }, { "Back", false }
            });
        }
        catch (Exception ex)
        {
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "SelectLifeStyle", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    [RelayCommand]
    async Task Search()
    {
        // The route is the page's type name, which matches the transient SearchPage registration.
        await Shell.Current.GoToAsync(nameof(SearchPage), false);
    }
}
