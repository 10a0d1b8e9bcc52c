/*
 * Sets up the app's navigation shell. The constructor creates the shared shell view model and
 * stores it globally, so other code can reach the same instance. It then registers the routes for
 * the pages that can be pushed. The flyout tap handlers choose a destination from a string
 * parameter, then disable and close the flyout.
 */
using ZenveRia.View;
using ZenveRia.ViewModel;
using ZenveRia.Model;

namespace ZenveRia;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        // This must run before the binding below, so the shell binds to the same instance other
        // code reads through GlobalClass.
        GlobalClass.AppShellViewModel = new AppShellViewModel();
        this.BindingContext = GlobalClass.AppShellViewModel;
        Routing.RegisterRoute(nameof(AppShell), typeof(AppShell));
        // The "/{id}" template means navigation to MainPage carries an extra path segment after
        // the page name.
        Routing.RegisterRoute(nameof(MainPage) + "/{id}", typeof(MainPage));
        Routing.RegisterRoute(nameof(LoadingPage), typeof(LoadingPage));
        Routing.RegisterRoute(nameof(LogOutPage), typeof(LogOutPage));
        Routing.RegisterRoute(nameof(AboutPage), typeof(AboutPage));
        Routing.RegisterRoute(nameof(RegisterPage), typeof(RegisterPage));
        Routing.RegisterRoute(nameof(ProfilePage), typeof(ProfilePage));
        Routing.RegisterRoute(nameof(TermsPage), typeof(TermsPage));
        Routing.RegisterRoute(nameof(SummaryPage), typeof(SummaryPage));
        Routing.RegisterRoute(nameof(CategoryReportDetailsPage), typeof(CategoryReportDetailsPage));
        Routing.RegisterRoute(nameof(RegisterSuccessfullyPage), typeof(RegisterSuccessfullyPage));
        Routing.RegisterRoute(nameof(DNAHealthReportPage), typeof(DNAHealthReportPage));
        Routing.RegisterRoute(nameof(MyAccountPage), typeof(MyAccountPage));
        Routing.RegisterRoute(nameof(LifeStylePage), typeof(LifeStylePage));
        Routing.RegisterRoute(nameof(LifeStylePlanReportsPage), typeof(LifeStylePlanReportsPage));
        Routing.RegisterRoute(nameof(BookmarkPage), typeof(BookmarkPage));
        Routing.RegisterRoute(nameof(RiskPage), typeof(RiskPage));
        Routing.RegisterRoute(nameof(LanguagePage), typeof(LanguagePage));
        Routing.RegisterRoute(nameof(SearchPage), typeof(SearchPage));
    }
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        var parameter = e.Parameter;
        // A parameter other than the four strings checked here navigates nowhere but still closes
        // the flyout.
        if (parameter.ToString() == "MyAccount")
        {
            await Shell.Current.GoToAsync(nameof(MyAccountPage), false);
        }
        else if (parameter.ToString() == "LogOut")
        {
            // The leading "//" makes this an absolute route, which replaces the navigation stack
            // instead of pushing onto it.
            await Shell.Current.GoToAsync($"//{nameof(LoginPage)}", false);
        }
        else if (parameter.ToString() == "Language")
        {
            await Shell.Current.GoToAsync($"{nameof(LanguagePage)}", false);
        }
        else if (parameter.ToString() == "About")
        {
            await Shell.Current.GoToAsync(nameof(AboutPage), false);
        }
        // This runs only after the awaited navigation finishes. Disabling also stops the user from
        // reopening the flyout.
        Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
        Shell.Current.FlyoutIsPresented = false;
    }
    /// <summary>
    /// Closes the flyout without navigating.
    /// </summary>
    private void back_Tapped(object sender, TappedEventArgs e)
    {
        Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
        Shell.Current.FlyoutIsPresented = false;
    }
}
