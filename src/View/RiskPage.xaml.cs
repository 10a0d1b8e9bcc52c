/*
 * Code-behind for a page bound to the injected RiskViewModel. Each tap handler converts the tap
 * parameter to an int and passes it, or the CategoryReportDetailsList item with that Id, to a
 * view-model command. Any exception in a handler is swallowed, so a failed tap does nothing.
 */
using ZenveRia.Model;
using ZenveRia.ViewModel;
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace ZenveRia.View;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RiskPage : ContentPage
{
	public RiskPage(RiskViewModel riskViewModel)
	{
		InitializeComponent();
        BindingContext = riskViewModel;

    }

    /// <summary>
    /// Returning true marks the back press as handled, so the device back button does not leave
    /// this page.
    /// </summary>
    protected override bool OnBackButtonPressed() => true;

    private void bookmark_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as RiskViewModel;
            // If no item has this Id, report is null and the next line throws into the empty
            // catch, so nothing is bookmarked.
            var report = vm.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();
            Bookmark Book = new Bookmark
            {
                Report_Id = report.Report_Id
            };

            // Status carries the state before the toggle: an unbookmarked item sends false and
            // becomes bookmarked.
            if (report.IsBookmarked == false)
            {
                Book.Status = false;
                vm.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = true;
            }
            else
            {
                Book.Status = true;
                vm.CategoryReportDetailsList.Where(G => G.Id == report.Id).First().IsBookmarked = false;
            }

            // The list item, and with it the bound icon, is updated before the command runs, so the
            // UI changes even if saving fails.
            vm.BookmarkCommand.Execute(Book);
        }
        catch { }
    }

    private void ListItem_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as RiskViewModel;
            // With no matching Id, a null report still reaches the command.
            var report = vm.CategoryReportDetailsList.Where(G => G.Id == Convert.ToInt32(e.Parameter)).FirstOrDefault();

            vm.SelectReportCommand.Execute(report);
        }
        catch { }
    }

    private void Page_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as RiskViewModel;
            vm.PageSelectCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch { }
    }
}
