/*
 * Shows the terms page with an injected view model and blocks back navigation.
 */
using ZenveRia.ViewModel;
namespace ZenveRia.View;

public partial class TermsPage : ContentPage
{
	public TermsPage(TermsViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
	protected override bool OnBackButtonPressed()
	{
		return true;
	}
}
