/*
 * Confirmation page shown after registration that sends the user to the login page and blocks the
 * hardware back button.
 */
namespace ZenveRia.View;

public partial class RegisterSuccessfullyPage : ContentPage
{
    //Auth info
    private const string AuthStateKey = "AuthState";


    public RegisterSuccessfullyPage()
    {
        InitializeComponent();
    }

    private async void Login_Clicked(object sender, EventArgs e)
    {
        // Stores the saved auth state as false, so the user is treated as logged out until they
        // log in.
        Preferences.Default.Set(AuthStateKey, false);
        // The absolute "//" route resets the Shell navigation stack instead of pushing onto it.
        await Shell.Current.GoToAsync("//LoginPage", false);

    }

    /// <summary>
    /// Returning true consumes the back press, so the user cannot navigate back from this page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {

        //Disabled backbutton
        return true;
    }
}
