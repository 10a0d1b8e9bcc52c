/*
 * Loads the account page whenever Shell applies query attributes to it. It sets the title and a
 * subtitle from the current profile, fetches the account through RegisterService, and turns the
 * account's three risk totals into pie slices. Profile and Series are observable, so the bound
 * fields and chart redraw when either is replaced. ProfileDetails pushes the profile page, and
 * Login hands off to the shell view model's login command.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using ZenveRia.View;

namespace ZenveRia.ViewModel;

public partial class MyAccountPageViewMode : BaseViewModel, IQueryAttributable
{
    [ObservableProperty]
    public Profile _Profile;

    /// <summary>
    /// It starts as an empty array, so the chart has a non-null series to bind before the first
    /// load finishes.
    /// </summary>
    [ObservableProperty]
    public ISeries[] _Series = Array.Empty<ISeries>();

    RegisterService RegisterService;

    public MyAccountPageViewMode(RegisterService registerService, IConnectivity connectivity, ToolsService toolsService)
    {
        RegisterService = registerService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        ShowBack = false;
        ShowMenu = true;
    }

    async Task GetAccountAsync()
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
            // Each call fetches the account again, so the page shows fresh totals on every visit.
            var account = await RegisterService.GetAccount();
            // Each slice below holds a single value, so the pie splits in proportion to the
            // totals. For example, HighRisk 3, TypicalRisk 5 and LowRisk 2 give slices of 30%, 50%
            // and 20%.
            Profile = account.Profile;
            // One slice per risk level, in the colours of the summary's layers.
            Series = new ISeries[]
            {
                new PieSeries<int> { Name = AppResources.HighRisk, Values = new[] { account.HighRisk }, Fill = new SolidColorPaint(new SkiaSharp.SKColor(233, 85, 101)) },
                new PieSeries<int> { Name = AppResources.TypicalRisk, Values = new[] { account.TypicalRisk }, Fill = new SolidColorPaint(new SkiaSharp.SKColor(255, 196, 0)) },
                new PieSeries<int> { Name = AppResources.LowRisk, Values = new[] { account.LowRisk }, Fill = new SolidColorPaint(new SkiaSharp.SKColor(59, 168, 122)) },
            };
            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // This reads CurrentProfile without ?., so it assumes a profile is signed in.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetAccountAsync", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }

    /// <summary>
    /// The interface method returns void, so the load runs without being awaited by Shell.
    /// GetAccountAsync catches and logs its own exceptions.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        PageTitle = AppResources.MyAccountTitle;
        // CurrentProfile is read without a null check, so this page needs a signed-in profile.
        PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
        await GetAccountAsync();
    }

    [RelayCommand]
    async Task ProfileDetails()
    {
        await Shell.Current.GoToAsync(nameof(ProfilePage), false);
    }

    [RelayCommand]
    async Task Login()
    {
        await GlobalClass.AppShellViewModel.LoginCommand.ExecuteAsync(null);
    }
}
