/*
 * Shared base for view models, where the toolkit generator turns each underscore field into a
 * change-notifying property and the Menu method into a command. Menu toggles the Shell flyout from
 * its current open state.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZenveRia.ViewModel;

[ObservableObject]
public partial class BaseViewModel
{

    [ObservableProperty]
    public FlowDirection _FlowDirectionCustom;

    [ObservableProperty]
    public bool _IsBusy;

    [ObservableProperty]
    public bool _IsLoading;

    [ObservableProperty]
    public string _PageTitle;

    [ObservableProperty]
    public string _PageSubTitle;

    [ObservableProperty]
    public bool _ShowMenu;

    [ObservableProperty]
    public bool _ShowRefresh;

    /// <summary>
    /// The back button starts visible, unlike the other flags, which start false.
    /// </summary>
    [ObservableProperty]
    public bool _ShowBack = true;

    [ObservableProperty]
    public bool _ShowSearch;

    [ObservableProperty]
    public bool _DisplayStatus;

    public IConnectivity connectivity;
    public Services.ToolsService ToolsService;
    public string CurrentLang { get; set; }

    [RelayCommand]
    public async Task Menu()
    {
        try
        {
            if (Shell.Current.FlyoutIsPresented)
            {
                // Closing also disables the flyout, so the next open must re-enable it.
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;

                Shell.Current.FlyoutIsPresented = false;
            }
            else
            {
                // Switches away from the disabled state before the flyout can be presented.
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Locked;

                Shell.Current.FlyoutBehavior = FlyoutBehavior.Flyout;

                Shell.Current.FlyoutIsPresented = true;
            }
        }
        catch (Exception)
        {
            // Rethrows unchanged, keeping the original stack trace.
            throw;
        }
    }
}
