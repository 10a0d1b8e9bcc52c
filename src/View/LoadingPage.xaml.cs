/*
 * Splash page that shows the assembly version, applies the culture saved under the user_language
 * preference, then moves to the login route after two seconds.
 */
using ZenveRia.Services;
using System.Globalization;

namespace ZenveRia.View;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoadingPage : ContentPage
{
    private readonly AuthService _authService;
    public LoadingPage()
    {
        InitializeComponent();

        // GetName().Version can be null, and the label then shows the fallback text.
        var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        Version.Text = version?.ToString() ?? "Unknown version";

        // With nothing stored, en-US is used; a stored code that matches none of the six cases
        // leaves the current culture as it is.
        switch (Preferences.Get("user_language", "en-US"))
        {
            case "en-US":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("en-US"));
                break;
            case "fa-IR":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("fa-IR"));
                break;
            case "sv-SE":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("sv-SE"));
                break;
            case "tr-TR":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("tr-TR"));
                break;
            case "ar-SA":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("ar-SA"));
                break;
            case "fr-FR":
                Model.LocalizationResourceManager.Instance.SetCulture(new CultureInfo("fr-FR"));
                break;
        }

        // Returning false makes the timer fire only once, and the // prefix makes this an absolute
        // Shell route.
        Dispatcher.StartTimer(TimeSpan.FromSeconds(2), () =>
        {
            Shell.Current.GoToAsync("//LoginPage");
            return false;
        });
    }
}
