/*
 * Loads the About content from AboutService when the page is navigated to, and reloads it only
 * when the saved user language differs from the one last loaded. ApplyQueryAttributes first sets
 * the localized title and the profile subtitle, then calls GetAboutAsync. GetAboutAsync checks
 * connectivity, fetches the content and stores CurrentLang after a successful load.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;
using System.Threading.Tasks;

namespace ZenveRia.ViewModel;
#region AboutViewModel
public partial class AboutViewModel : BaseViewModel, IQueryAttributable
{
    [ObservableProperty]
    public About _About;

    AboutService AboutService;

    /// <summary>
    /// Sets the header flags for this page: status display off, back button hidden, menu shown.
    /// </summary>
    public AboutViewModel(AboutService AboutService, IConnectivity connectivity)
    {
        this.AboutService = AboutService;
        this.connectivity = connectivity;

        DisplayStatus = false;
        ShowBack = false;
        ShowMenu = true;
    }

    async Task GetAboutAsync()
    {
        try
        {

            IsLoading = true;
            // Without internet the load stops before the service is called, so CurrentLang keeps
            // its old value.
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                IsLoading = false;
                await Shell.Current.DisplayAlert("No connectivity!",
                    $"Please check internet and try again.", "OK");
                return;
            }

            var about = await AboutService.GetAbout();
            IsLoading = false;
            About = about;
            CurrentLang = Preferences.Get("user_language", "en-US");
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
            IsLoading = false;
        }
    }

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        var user_language = Preferences.Get("user_language", "en-US");
        // CurrentLang is null on the first visit. Switching from en-US to another culture also
        // makes the values differ, so either case triggers a reload.
        if (CurrentLang == null || CurrentLang != user_language)
        {
            PageTitle = AppResources.About;
            PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
            // GetAboutAsync records the language only when the text loaded, so a failed or offline
            // attempt is made again on the next visit.
            await GetAboutAsync();
        }
    }
}
#endregion
