/*
 * Builds the About page and binds its XAML to the AboutViewModel passed in.
 */
using ZenveRia.Model;
using ZenveRia.ViewModel;
using Microsoft.Maui.Controls;

namespace ZenveRia.View;

public partial class AboutPage : ContentPage
{
	public AboutPage(AboutViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
