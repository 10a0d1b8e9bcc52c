/*
 * Runs the registration page on top of the shared profile form. Arriving on the page sets the
 * title and loads the form lists only when EthnicityList is still empty. Register checks the form
 * and the terms box, then the network, before it posts the profile and opens the success page. The
 * other two commands only navigate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using ZenveRia.View;

namespace ZenveRia.ViewModel;

/// <summary>
/// The register page: the profile form, with the terms that must be accepted.
/// </summary>
public partial class RegisterViewModel : ProfileViewModel
{
    [ObservableProperty] public bool _TermsConditionChecked;
    [ObservableProperty] public Color _TermBorder = DefaultBorder;

    public RegisterViewModel(RegisterService registerService, IConnectivity connectivity, ToolsService toolsService)
        : base(registerService, connectivity, toolsService)
    {
        ShowMenu = false;
    }

    /// <summary>
    /// The lists load once a page; coming back from the terms keeps what was typed.
    /// </summary>
    public override async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        PageTitle = AppResources.RegisterTitle;
        if (EthnicityList.Count == 0)
            await GetFormAsync(RegisterService.GetRegister, "GetRegisterAsync");
    }

    [RelayCommand]
    async Task Register()
    {
        try
        {
            // CheckForm runs before the terms test and TermBorder is updated either way, so one
            // attempt marks the field errors and the terms box together.
            var formIsValid = CheckForm();
            TermBorder = TermsConditionChecked ? DefaultBorder : ErrorBorder;
            if (!formIsValid || !TermsConditionChecked)
                return;
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                return;
            }
            // IsLoading is cleared on both the normal path and the catch path, so a failed post
            // does not leave the page busy.
            IsLoading = true;
            var result = await RegisterService.PostRegister(FormProfile());
            IsLoading = false;
            // A null result and a result with an empty UniqId both count as a failed registration.
            if (string.IsNullOrEmpty(result?.UniqId))
            {
                await Shell.Current.DisplayAlert("Error!", "The registration failed.", "OK");
                return;
            }
            await Shell.Current.GoToAsync(nameof(RegisterSuccessfullyPage), false);
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // Exceptions are only logged through ToolsService, so the user sees no alert for them.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Register" });
        }
    }

    [RelayCommand]
    async Task TermsRead()
    {
        await Shell.Current.GoToAsync(nameof(TermsPage), false);
    }

    [RelayCommand]
    async Task Login()
    {
        // The leading "//" makes this an absolute Shell route, which replaces the navigation stack
        // instead of pushing onto it.
        await Shell.Current.GoToAsync("//LoginPage", false);
    }
}
