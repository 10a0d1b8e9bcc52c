/*
 * Builds the account page from its XAML and binds it to the given view model.
 */
using CommunityToolkit.Maui.Views;
using ZenveRia.View;
using ZenveRia.ViewModel;

namespace ZenveRia.View;

public partial class MyAccountPage : ContentPage
{
	public MyAccountPage(MyAccountPageViewMode viewModel)
	{
		InitializeComponent();
        // Bindings declared in the XAML resolve against this object.
        BindingContext = viewModel;
    }

}
