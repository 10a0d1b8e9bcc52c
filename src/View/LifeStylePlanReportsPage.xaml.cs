/*
 * Code-behind for a report page: it registers itself with its view model, binds to it, passes
 * category selections to a child control and blocks the back button.
 */
using CommunityToolkit.Maui.Core;
using ZenveRia.Model;
using ZenveRia.ViewModel;
using CommunityToolkit.Maui.Alerts;
namespace ZenveRia.View;

public partial class LifeStylePlanReportsPage : ContentPage
{
    public int SetCategorySelected { set => reportCategoryControl.SetCategorySelected = value;
    }
    public LifeStylePlanReportsPage(LifeStylePlanReportsViewModel lifeStylePlanReportsViewModel)
	{
		InitializeComponent();
        lifeStylePlanReportsViewModel.CurrentPage = this;
        BindingContext = lifeStylePlanReportsViewModel;
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so the hardware back button does not
        // close this page.
        return true;
    }
}
