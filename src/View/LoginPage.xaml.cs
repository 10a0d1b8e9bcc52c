/*
 * Login page bound to LoginViewModel, whose button handler closes the soft keyboard before running
 * the login command.
 */
using CommunityToolkit.Maui.Core.Platform;

namespace ZenveRia.View;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoginPage : ContentPage
{
    public LoginPage(ViewModel.LoginViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// If the password keyboard is open, it waits 200 ms and hides it, and only then runs the
    /// command.
    /// </summary>
    private async void Login_Clicked(object sender, EventArgs e)
    {
        if (password.IsSoftKeyboardShowing())
        {
            await Task.Delay(200);
            await password.HideKeyboardAsync();
        }

        (BindingContext as ViewModel.LoginViewModel).LoginCommand.Execute(null);
    }
}
