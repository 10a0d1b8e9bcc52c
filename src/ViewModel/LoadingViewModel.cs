/*
 * View model for the loading screen, adding nothing to BaseViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenveRia.ViewModel;

public partial class LoadingViewModel : BaseViewModel
{
    public LoadingViewModel()
    {
    }
}
