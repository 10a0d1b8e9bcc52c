/*
 * Code-behind for a page listing bookmarked reports and summary categories held by a
 * BookmarkViewModel. Each tap handler casts BindingContext back to the view model, finds an entry
 * by the integer Id passed as the tap parameter, and hands it to a view-model command. Bookmark
 * taps flip the entry's flag locally before sending a Bookmark through BookmarkCommand. Tab taps
 * only swap the visible panel and restyle the tab headers.
 */
using ZenveRia.Model;
using ZenveRia.ViewModel;

namespace ZenveRia.View;

public partial class BookmarkPage : ContentPage
{
    public BookmarkPage(BookmarkViewModel viewModel)
    {
        InitializeComponent();

        // Every handler below casts this back, so the binding context must remain a
        // BookmarkViewModel.
        BindingContext = viewModel;
    }

    private void ListItem_Tapped(object? sender, TappedEventArgs e)
    {
        try
        {
            var VM = BindingContext as BookmarkViewModel;
            // FirstOrDefault yields null when no entry carries the tapped Id.
            var Item = VM.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            VM.SelectReportCommand.Execute(Item);
        }
        catch
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {

        // Returning true consumes the hardware back press, so it does not pop the page.
        return true;
    }

    private void bookmarkReport_Tapped(object? sender, TappedEventArgs e)
    {
        try
        {
            var VM = BindingContext as BookmarkViewModel;
            var Item = VM.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            var Bookmark = new Bookmark { Report_Id = Item.Report_Id, };
            // Status records the old flag: false means a bookmark is being added, true means one
            // is being removed.
            if (Item.IsBookmarked == false)
            {
                Bookmark.Status = false;
                // The flag is flipped on the list item itself; the bound icon follows it.
                VM.CategoryReportDetailsList.Where(G => G.Id == Item.Id).First().IsBookmarked = true;
            }
            else if (Item.IsBookmarked == true)
            {
                Bookmark.Status = true;
                VM.CategoryReportDetailsList.Where(G => G.Id == Item.Id).First().IsBookmarked = false;
            }
            // The command runs after the local flag change, so the list already shows the new
            // state.
            VM.BookmarkCommand.Execute(Bookmark);
        }
        catch
        {

        }
    }

    private void Tab_Tapped(object? sender, TappedEventArgs e)
    {
        //Event handler for tab taps
        try
        {
            // Parameter 1 shows the reports panel and 2 the summary panel; any other value changes
            // nothing.
            var Index = Convert.ToInt32(e.Parameter);
            if (Index == 1)
            {

                REPORTSHolder.IsVisible = true;
                SUMMARYHolder.IsVisible = false;

                // The selected tab gets the filled background with white text, and the other tab
                // is inverted.
                REPORTSTab.BackgroundColor = Color.FromArgb("#1072B8");
                REPORTS_text.TextColor = Colors.White;

                SUMMARYTab.BackgroundColor = Colors.White;
                SUMMARY_text.TextColor = Color.FromArgb("#1072B8");
            }
            else if (Index == 2)
            {
                REPORTSHolder.IsVisible = false;
                SUMMARYHolder.IsVisible = true;

                SUMMARYTab.BackgroundColor = Color.FromArgb("#1072B8");
                SUMMARY_text.TextColor = Colors.White;

                REPORTSTab.BackgroundColor = Colors.White;
                REPORTS_text.TextColor = Color.FromArgb("#1072B8");
            }
        }
        catch
        {

        }
    }

    private void bookmarkSummary_Tapped(object? sender, TappedEventArgs e)
    {
        //Event handler for bookmark tap event
        try
        {
            try
            {
                var VM = BindingContext as BookmarkViewModel;
                var Category = VM.Categories_JsustSummary.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault(); //find category
                var image = sender as Image;
                // Status carries the state before the toggle, as for report bookmarks: false when
                // adding a bookmark, true when removing one.
                var Bookmark = new Bookmark { CustomCategory_Id = Category.Id, Status = Category.IsBookmerked };
                if (Category.IsBookmerked == false)
                {
                    VM.Categories_JsustSummary.Where(G => G.Id == Category.Id).First().IsBookmerked = true;
                    // The icon is set directly on the tapped Image here.
                    image.Source = ImageSource.FromFile("isbookmarked.png");

                }
                else if (Category.IsBookmerked == true)
                {

                    image.Source = ImageSource.FromFile("isnotbookmarked.png");
                    VM.Categories_JsustSummary.Where(G => G.Id == Category.Id).First().IsBookmerked = false;
                }
                VM.BookmarkCommand.Execute(Bookmark);
            }
            catch
            {

            }
        }
        catch
        {

        }
    }

    private void Refresh_Tapped(object? sender, TappedEventArgs e)
    {
        var vm = BindingContext as BookmarkViewModel;
        // Passes null as the parameter; the refresh itself is left to the view model.
        vm.RefreshCommand.Execute(null);
    }
}
