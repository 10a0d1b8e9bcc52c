/*
 * Main menu page bound to MainPageViewModel: category and lifestyle taps go to its commands, while
 * the three other tiles only show a short toast, in the fa-IR text when that language is stored
 * and in English for every other value.
 */
using CommunityToolkit.Maui.Alerts;
using ZenveRia.Model;
using ZenveRia.ViewModel;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Layouts;

namespace ZenveRia.View;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MainPage : ContentPage
{
    public MainPage(MainPageViewModel viewModel)
    {
        InitializeComponent();

        // The view model gets a reference to this page before it becomes the binding context.
        viewModel.Page = this;
        BindingContext = viewModel;
    }

    void Category_Tapped(object sender, TappedEventArgs e)
    {
        // The tap parameter is converted to an int, so "3" selects category 3 and a null parameter
        // gives 0; any exception, such as one from a non-numeric value, is swallowed and the tap
        // does nothing.
        try
        {
            (BindingContext as MainPageViewModel).SelectCategoryCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch { }
    }

    void LifeStyle_Tapped(object sender, TappedEventArgs e)
    {
        // The shared flag is set before the command runs, so anything that reads it during that
        // command sees true.
        GlobalClass.CallCategoryFromLifeStylePage = true;
        (BindingContext as MainPageViewModel).SelectLifeStyleCommand.Execute(null);
    }

    async void OrderdnaKit_Tapped(object sender, TappedEventArgs e)
    {
        if (Preferences.Get("user_language", "en-US") == "fa-IR")
            await Toast.Make("به‌زودی اضافه خواهد شد!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        else
            await Toast.Make("Coming soon!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
    }

    async void AddClient_Tapped(object sender, TappedEventArgs e)
    {
        if (Preferences.Get("user_language", "en-US") == "fa-IR")
            await Toast.Make("به‌زودی اضافه خواهد شد!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        else
            await Toast.Make("Coming soon!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
    }

    async void ViewOrders_Tapped(object sender, TappedEventArgs e)
    {
        if (Preferences.Get("user_language", "en-US") == "fa-IR")
            await Toast.Make("به‌زودی اضافه خواهد شد!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        else
            await Toast.Make("Coming soon!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
    }

    void Grid_SizeChanged(object sender, EventArgs e)
    {

    }
}
