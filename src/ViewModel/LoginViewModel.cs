/*
 * Signs a user in from the login form, or sends them to registration or to the shell's login
 * command. Login first checks connectivity, then asks AuthService for the profile matching the
 * user name and password. On success it stores that profile globally, refreshes the shell's header
 * and menu, and records the signed-in state before going home. Exceptions are sent to the server's
 * error log rather than shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Services;
using ZenveRia.View;

namespace ZenveRia.ViewModel;

public partial class LoginViewModel : BaseViewModel
{
    const string AuthStateKey = "AuthState";

    [ObservableProperty]
    public string _UserName;

    [ObservableProperty]
    public string _Password;

    AuthService AuthService;

    public LoginViewModel(AuthService authService, IConnectivity connectivity, ToolsService toolsService)
    {
        AuthService = authService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        ShowBack = false;
    }

    /// <summary>
    /// A profile with a UniqId signs in: it becomes the current profile, fills the flyout header and
    /// opens home. Anything else is a wrong pair.
    /// </summary>
    [RelayCommand]
    async Task Login()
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

            var profile = await AuthService.Check(UserName, Password);
            IsLoading = false;
            // A null profile, or one with no UniqId, is treated as a wrong user name and password.
            // Nothing global is changed in that case.
            if (string.IsNullOrEmpty(profile?.UniqId))
            {
                await Shell.Current.DisplayAlert("Sign in failed!", "The user name or password is wrong.", "OK");
                return;
            }

            GlobalClass.CurrentProfile = profile;
            GlobalClass.AppShellViewModel.SetData(profile);
            GlobalClass.AppShellViewModel.SetMenuItemByChangeLang();
            // Stores true under AuthStateKey in device preferences, so the flag outlives the app
            // process.
            Preferences.Default.Set(AuthStateKey, true);
            // The // prefix makes this an absolute Shell route, so MainPage replaces the
            // navigation stack instead of being pushed on top of login.
            await Shell.Current.GoToAsync("//MainPage", false);
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // CurrentProfile is read with ?. because no profile may be set yet when sign-in fails.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Login", Client = GlobalClass.CurrentProfile?.UniqId });
        }
    }

    [RelayCommand]
    async Task Register()
    {
        await Shell.Current.GoToAsync(nameof(RegisterPage), false);
    }

    [RelayCommand]
    async Task LogOut()
    {
        await GlobalClass.AppShellViewModel.LoginCommand.ExecuteAsync(null);
    }
}
