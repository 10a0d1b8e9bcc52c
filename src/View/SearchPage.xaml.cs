/*
 * Connects the search page's controls to the SearchViewModel it receives, which becomes the
 * binding context. Each handler reads the view model back from BindingContext and runs one of its
 * commands. For the tap handlers, the parameter is converted to an int before it is used. Any
 * exception in the tap handlers is caught and dropped.
 */
using CommunityToolkit.Maui.Core.Platform;
using ZenveRia.Model;
using ZenveRia.ViewModel;
using Microsoft.Maui;
namespace ZenveRia.View;

public partial class SearchPage : ContentPage
{
	public SearchPage(SearchViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	private async void Seacrh_Clicked(object sender, EventArgs e)
	{

		// The search command runs only after both awaits finish, so the keyboard is hidden first.
		if (searchText.IsSoftKeyboardShowing())
		{
			await Task.Delay(200);
			await searchText.HideKeyboardAsync();
		}
	   ((BindingContext as SearchViewModel).GetSearchResultCommand).Execute(null);
	}

	private void PageList_Tapped(object sender, TappedEventArgs e)
	{
		// A parameter that cannot convert to an int throws here, is ignored, and the command does
		// not run.
		try
		{
			((BindingContext as SearchViewModel).ListPageGenearteCommand).Execute(Convert.ToInt32(e.Parameter));

		}
		catch (Exception)
		{

		}
	}

	private void bookmark_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			var model = BindingContext as SearchViewModel;
			// FirstOrDefault returns null when no Id matches. Reading report.Report_Id on the next
			// line then throws into the catch, so no bookmark is sent.
			var report = model.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
			var bookMark = new Bookmark() { Report_Id = report.Report_Id };
			// IsBookmarked, and with it the bound icon, flips before the command runs. Status carries
			// the state before the tap: false when adding, true when removing.
			if (!report.IsBookmarked)
			{
				bookMark.Status = false;
				model.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = true;
			}
			else
			{
				bookMark.Status = true;
				model.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = false;
			}
			model.BookmarkCommand.Execute(bookMark);
		}
		catch (Exception)
		{
			return;
		}

	}
	private void ListItem_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			var model = BindingContext as SearchViewModel;
			// With no matching Id, report is null and SelectReportCommand receives null.
			var report = model.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
			model.SelectReportCommand.Execute(report);
		}
		catch (Exception)
		{
			return;
		}
	}
}
