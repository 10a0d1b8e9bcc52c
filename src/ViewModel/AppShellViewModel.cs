/*
 * Backs the shell flyout, holding the app version, the profile summary and the localized menu
 * captions as observable properties. SetData fills the profile fields from a Profile.
 * SetMenuItemByChangeLang copies the captions from AppResources, so it must be called again after
 * a language change to refresh them. One command opens the profile page and the other clears the
 * saved auth flag and goes to the login route, and both disable and close the flyout.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.View;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace ZenveRia.ViewModel;
public partial class AppShellViewModel : BaseViewModel
{
    /// <summary>
    /// Preferences key for the stored sign-in flag; Login writes false under it.
    /// </summary>
    const string AuthStateKey = "AuthState";

    [ObservableProperty]
    string _Version = String.Empty;

    [ObservableProperty]
    string _ClientFullName = String.Empty;

    [ObservableProperty]
    string _IdNumber = String.Empty;

    [ObservableProperty]
    string _Email = String.Empty;

    [ObservableProperty]
    string _EditProfile = String.Empty;

    [ObservableProperty]
    string _Logout = String.Empty;

    [ObservableProperty]
    string _MyAccount = String.Empty;

    [ObservableProperty]
    string _SwitchAccount = String.Empty;

    [ObservableProperty]
    string _Language = String.Empty;

    [ObservableProperty]
    string _MyOrders = String.Empty;

    [ObservableProperty]
    string _Favorite = String.Empty;

    [ObservableProperty]
    string _Settings = String.Empty;

    [ObservableProperty]
    string _InviteFriends = String.Empty;

    [ObservableProperty]
    string _About = String.Empty;

    public AppShellViewModel()
    {
        // get the assembly version
        var v = Assembly.GetExecutingAssembly().GetName().Version;
        Version = v?.ToString() + " - beta";
    }

    [RelayCommand]
    async Task ProfileDetails()
    {
        try
        {
            // Navigation runs first, and the flyout is disabled only after it succeeds; any
            // exception skips both flyout steps.
            await Shell.Current.GoToAsync(nameof(ProfilePage), false);
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
            Shell.Current.FlyoutIsPresented = false;
        }
        catch
        {
            // If the URI doesn't exists
        }
    }

    public void SetData(Profile profile)
    {
        ClientFullName = profile.Name + " " + profile.Family;
        IdNumber = $"Account ID: " + profile.IdNumber;
        Email = profile.ValidEmail;
    }

    [RelayCommand]
    async Task Login()
    {
        Preferences.Default.Set(AuthStateKey, false);
        await Shell.Current.GoToAsync($"//LoginPage", false);
        Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
        Shell.Current.FlyoutIsPresented = false;
    }

    public void SetMenuItemByChangeLang()
    {
        EditProfile = AppResources.EditProfile;
        Logout = AppResources.Logout;
        Favorite = AppResources.Favorite;
        InviteFriends = AppResources.InviteFriends;
        Language = AppResources.Language;
        MyAccount = AppResources.MyAccount;
        MyOrders = AppResources.MyOrders;
        Settings = AppResources.Settings;
        SwitchAccount = AppResources.SwitchAccount;
        About = AppResources.About;
    }

}
