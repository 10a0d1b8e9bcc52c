/*
 * Log-out page whose XAML binds directly to the injected LoginViewModel.
 */
using ZenveRia.ViewModel;

namespace ZenveRia.View;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LogOutPage : ContentPage
{
    public LogOutPage(LoginViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
