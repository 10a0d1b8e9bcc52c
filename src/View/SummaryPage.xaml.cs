/*
 * Code-behind for a summary page. It binds the page to its view model, and its tap handlers turn
 * each gesture's parameter into an integer category id before handing work to view model commands
 * or Shell navigation.
 */
using CommunityToolkit.Maui.Core;
using ZenveRia.Model;
using ZenveRia.ViewModel;

namespace ZenveRia.View;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SummaryPage : ContentPage
{
    /// <summary>
    /// Write-only; the value is forwarded to reportCategoryControl.
    /// </summary>
    public int SetCategorySelected
    {
        set
        {
            reportCategoryControl.SetCategorySelected = value;
        }
    }

    public SummaryPage(SummaryPageViewModel summaryPageViewModel)
    {
        try
        {
            InitializeComponent();
            // IsLoading is set true before binding, and CurrentPage gives the view model a
            // reference back to this page.
            summaryPageViewModel.IsLoading = true;
            summaryPageViewModel.CurrentPage = this;
            BindingContext = summaryPageViewModel;
        }
        catch (Exception ex)
        {
            // The alert is not awaited, so the constructor returns before it closes.
            Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }

    }
    private void bookmark_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var viewModel = BindingContext as SummaryPageViewModel;
            // If no category matches the id, category is null and the exception is swallowed by
            // the empty catch.
            var category = viewModel.Categories_JsustSummary.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            Image image = sender as Image;
            Bookmark bookmark = new Bookmark()
            {
                CustomCategory_Id = category.Id
            };
            if (!category.IsBookmerked)
            {
                // Status records the state before the tap. For example, an unbookmarked category 5
                // sends Status false, becomes bookmarked and shows isbookmarked.png.
                bookmark.Status = false;
                viewModel.Categories_JsustSummary.Where(G => G.Id == category.Id).First().IsBookmerked = true;
                image.Source = ImageSource.FromFile("isbookmarked.png");
            }
            else
            {
                bookmark.Status = true;
                image.Source = ImageSource.FromFile("isnotbookmarked.png");
                viewModel.Categories_JsustSummary.Where(G => G.Id == category.Id).First().IsBookmerked = false;
            }


            viewModel.BookmarkCommand.Execute(bookmark);
        }
        catch { }
    }
    private void SelectCategory_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var viewModel = BindingContext as SummaryPageViewModel;
            var category = viewModel.Categories.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            viewModel.SelectCategoryCommand.Execute(category);
        }
        catch { }
    }
    private async void Summary_Tapped(object sender, TappedEventArgs e)
    {
        // An existing details page is switched to List mode before navigating, so it opens in list
        // view.
        if (GlobalClass.CategoryReportDetailsPage != null)
        {
            GlobalClass.CategoryReportDetailsPage.ShowType = "List";
            ((CategoryReportDetailsPageViewModel)GlobalClass.CategoryReportDetailsPage.BindingContext).Navbar.ChangeMenu("List");
        }

        // Navigation is not animated. The parameters carry the tapped id and mark the call as
        // coming from the summary.
        await Shell.Current.GoToAsync($"CategoryReportDetailsPage", false, new Dictionary<string, object>()
{
    { "Category_Id", Convert.ToInt32(e.Parameter) },
    { "Back", false },
    { "FromMenuTop", false },
    { "FromSummary", true }
});
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back button, so it does not leave this page.
        return true;
    }
}
