/*
 * Shows and changes the app's display language. The constructor builds the page titles from the
 * shared current profile and the resource culture in effect. ApplyQueryAttributes loads the saved
 * "user_language" preference, defaulting to "en-US", into Lang on every navigation here.
 * SellectLang applies the chosen culture through the shared LocalizationResourceManager, stores
 * it, refreshes the shell menu and the titles, and returns to the main page.
 */
using System.Collections;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;

namespace ZenveRia.ViewModel;

public partial class LanguageViewModel : BaseViewModel, IQueryAttributable
{
    #region Fields
    [ObservableProperty]
    public string _Lang;
    #endregion

    #region ctor
    public LanguageViewModel()
	{
        PageTitle = AppResources.LanguegeTitle;
        // GlobalClass.CurrentProfile must already be set when this view model is created.
        PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
        ShowMenu = true;
        ShowBack = false;
		
	}
    #endregion

    #region Methods

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        DisplayStatus = false;

        String user_language = Preferences.Get("user_language", "en-US");
        Lang = user_language;

    }


    #endregion

    #region Commands 
    [RelayCommand]
    async void SellectLang(string lang)
    {
        // Changes the culture before rebuilding the titles below, so they pick up the new
        // language. The culture is saved as user_language, which the services send and the
        // loading page restores.
        Lang = lang;
        LocalizationResourceManager.Instance.SetCulture(new CultureInfo(Lang));
        Preferences.Set("user_language", Lang);
        GlobalClass.AppShellViewModel.SetMenuItemByChangeLang();

        PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
        PageTitle = AppResources.LanguegeTitle;

        // The "//" prefix makes this an absolute Shell route, and passing false skips the
        // transition animation.
        await Shell.Current.GoToAsync("//MainPage", false);
    }
    #endregion

}
