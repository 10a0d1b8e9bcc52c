/*
 * Handles the taps on a report page whose binding context is the view model passed to the
 * constructor. Tab taps switch between the results and recommendations panels by toggling
 * visibility and colours. Category, page, bookmark, lifestyle and expander taps are forwarded to
 * view model commands or items. Every handler reads the view model back from BindingContext, so
 * all of them depend on the constructor having run. Tab, category and page taps swallow failures
 * silently, while the lifestyle and expander handlers show an alert with the exception message.
 */
using System;
using LiveChartsCore;
using LiveChartsCore.VisualElements;
using ZenveRia.Model;
using ZenveRia.ViewModel;
using LiveChartsCore.SkiaSharpView;

namespace ZenveRia.View;

public partial class DNAHealthReportPage : ContentPage
{
	public DNAHealthReportPage(DNAHealthReportPageViewModel dNAHealthReportPageViewModel)
	{
		InitializeComponent();
		// The view model receives a reference to this page before it becomes the binding context.
		dNAHealthReportPageViewModel.CurrentPage = this;
		this.BindingContext = dNAHealthReportPageViewModel;
    }

    /// <summary>
    /// Returning true consumes the hardware back press, so the system back button does not leave
    /// this page.
    /// </summary>
    protected override bool OnBackButtonPressed() {
        return true;
    }


    private void Tab_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // A parameter of 1 shows the results, and 2 shows the recommendations with pagination.
            // Any other number changes nothing, and a non-numeric parameter throws into the empty
            // catch.
            var index = Convert.ToInt32(e.Parameter);
            if (index == 1)
            {
                resultHolder.IsVisible = true;
                recommHolder.IsVisible = false;
                paginationHolder.IsVisible = false;
                resultTab.BackgroundColor = Color.FromArgb("#1072B8");
                resultTab_text.TextColor = Colors.White;
                recomTab.BackgroundColor= Colors.White;
                recomTab_text.TextColor= Color.FromArgb("#1072B8");
            }
            else if (index == 2)
            {
                resultHolder.IsVisible = false;
                recommHolder.IsVisible=true;
                paginationHolder.IsVisible=true;
                recomTab.BackgroundColor = Color.FromArgb("#1072B8");
                recomTab_text.TextColor = Colors.White;
                resultTab.BackgroundColor = Colors.White;
                resultTab_text.TextColor = Color.FromArgb("#1072B8");
            }
        }
        catch
        {
        }
    }

    private async void RecommCategory_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Only the "All" chip's colours are set here. Every category, "All" included, is then
            // passed as a string to RecommCategoryCommand.
            if (e.Parameter.ToString() == "All")
            {
                allborder.BackgroundColor = Color.FromArgb("#1072B8");
                all.TextColor= Colors.White;
            }
            else
            {
                allborder.BackgroundColor = Colors.White;
                all.TextColor = Color.FromArgb("#1072B8");
            }
             (this.BindingContext as DNAHealthReportPageViewModel).RecommCategoryCommand.Execute(e.Parameter.ToString());
        }
        catch
        {
        }
    }

    private async void Page_Tapped(object sender, TappedEventArgs e)
    {
        // The tap parameter is converted to a page number for PageSelectCommand. A conversion
        // failure is swallowed, so the page stays as it was.
        try
        {
            (this.BindingContext as DNAHealthReportPageViewModel).PageSelectCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch
        {
        }
    }

    

    private void BookMark_Tapped(object sender, TappedEventArgs e)
    {
        var vm = this.BindingContext as DNAHealthReportPageViewModel;
        // Status carries the bookmark state before the tap. For example, if BookMark was true, the
        // image becomes the not-bookmarked icon, the flag becomes false, and the command receives
        // true.
        var status = false;
        if (vm.DNAHealthReport.BookMark)
        {
            status = true;
            vm.BookmarkImage = "isnotbookmarked.svg";
            vm.DNAHealthReport.BookMark = false;
        }
        else
        {
            status = false;
            vm.BookmarkImage = "isbookmarked.svg";
            vm.DNAHealthReport.BookMark = true;
        }
        vm.BookmarkCommand.Execute(status);
    }

    private async void LifeStyle_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = this.BindingContext as DNAHealthReportPageViewModel;
            // ToList()[0] throws when no recommendation has this id, and the catch turns that into
            // an alert.
            var selRec = vm.Recommendations.Where(r => r.Id == Convert.ToInt32(e.Parameter)).ToList()[0];
            var lfObj = new LifeStyle()
            {
                ProfileUniqId = GlobalClass.CurrentProfile.UniqId,
                Recommendation_Id = Convert.ToInt32(e.Parameter)
            };
            // Status carries the state before the tap: true when the recommendation was already in
            // the lifestyle plan and is being taken out. IsLifeStyle, and with it the bound icon, is
            // flipped here before the command runs.
            if(selRec.IsLifeStyle)
            {
                lfObj.Status= true;
                selRec.IsLifeStyle = false;
            }
            else
            {
                lfObj.Status = false;
                selRec.IsLifeStyle = true;
            }
            vm.LifeStyleCommand.Execute(lfObj);
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }
    private async void AllLifeStyle_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = this.BindingContext as DNAHealthReportPageViewModel;
            // Uses -1 as Recommendation_Id instead of a single recommendation's id. No IsLifeStyle
            // flags on the local items are changed here.
            vm.LifeStyleCommand.Execute(new LifeStyle()
            {
                ProfileUniqId = GlobalClass.CurrentProfile.UniqId,
                Recommendation_Id = -1
            });
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }
private void ShowDetails_Tapped(object sender, TappedEventArgs e)
    {
        Image image=sender as Image;
        // Rotation is set to a fixed 90 on every tap, so tapping again does not turn the image
        // back.
        image.Rotation = 90;
    }

    private async void Expander_Tapped(object sender, TappedEventArgs e)
    {
        // First() throws when no recommendation matches the id, and the message is shown in an
        // alert.
        try
        {
            (this.BindingContext as DNAHealthReportPageViewModel).Recommendations.Where(G=>G.Id==Convert.ToInt32(e.Parameter)).First().ToggleImageRotation();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }
}
