/*
 * Code-behind for a page that shows a category's reports either as an overview or as a paged list.
 * It hands itself to its view model and to a global reference, so the view model can reach this
 * page and its navbar; OnAppearing repeats that wiring. Tap handlers turn the tap parameter into
 * an item id or page number and pass the work to view-model commands, with empty catches ending
 * any exception.
 */
using ZenveRia.CustomControl;
using ZenveRia.Model;
using ZenveRia.ViewModel;

namespace ZenveRia.View;

public partial class CategoryReportDetailsPage : ContentPage
{
    /// <summary>
    /// Write-only; the value is only forwarded to the report category control.
    /// </summary>
    public int SetCategorySelected
    {
        set
        {
            reportCategoryControl.SetCategorySelected = value;
        }
    }

    public string ShowType
    {
        set
        {
            // Only "Overview" and "List" change anything; any other value leaves the current
            // visibility as it is. The list pager is shown only with the list.
            if (value == "Overview")
            {
                overviewholder.IsVisible = true;
                listholder.IsVisible = false;
                paginationHolder_List.IsVisible = false;
            }
            else if (value == "List")
            {
                overviewholder.IsVisible = false;
                listholder.IsVisible = true;
                paginationHolder_List.IsVisible = true;
            }
        }
    }

    public CategoryReportDetailsPage(CategoryReportDetailsPageViewModel categoryReportDetailsPageViewModel)
	{
		InitializeComponent();
        categoryReportDetailsPageViewModel.CurrentPage = this;
        GlobalClass.CategoryReportDetailsPage = this;
        // The page always opens in overview mode.
        GlobalClass.CategoryReportDetailsPage.ShowType = "Overview";
        BindingContext = categoryReportDetailsPageViewModel;
        categoryReportDetailsPageViewModel.Navbar = navbar;
    }

    /// <summary>
    /// A details page pushed over this one pointed them at itself; back here, they point at this
    /// page again.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        var vm = (CategoryReportDetailsPageViewModel)BindingContext;
        vm.CurrentPage = this;
        GlobalClass.CategoryReportDetailsPage = this;
        vm.Navbar = navbar;
    }

    /// <summary>
    /// Returning true marks the back press as handled, so the hardware back button does not pop
    /// this page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }

    private void bookmark_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as CategoryReportDetailsPageViewModel;
            // If no item has this id, report is null and the next line throws, which the empty
            // catch absorbs.
            var report = vm.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();

            Bookmark bookmark = new Bookmark();
            bookmark.Report_Id = report.Report_Id;
            // Status holds the state before the tap: false when the report was not bookmarked,
            // true when it was. The list item's flag is flipped before the command runs.
            if (!report.IsBookmarked)
            {
                bookmark.Status = false;
                vm.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = true;
            }
            else
            {
                bookmark.Status = true;
                vm.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = false;
            }
            vm.BookmarkCommand.Execute(bookmark);
        }
        catch
        {
        }
    }

    private void ListItem_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as CategoryReportDetailsPageViewModel;
            // An unmatched id passes null to the command.
            var report = vm.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            vm.SelectReportCommand.Execute(report);
        }
        catch
        {
        }
    }

    private void PageOverView_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as CategoryReportDetailsPageViewModel;
            // The tap parameter carries the target page number.
            vm.OverViewPaginationGenerateCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch
        {
        }
    }

    private void PageList_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as CategoryReportDetailsPageViewModel;
            vm.ListPageGenearteCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch
        {
        }
    }
}
