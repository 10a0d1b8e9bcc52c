/*
 * Builds the page's XAML and binds it to the injected language view model.
 */
using ZenveRia.ViewModel;

namespace ZenveRia.View;

public partial class LanguagePage : ContentPage
{
	public LanguagePage(LanguageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
