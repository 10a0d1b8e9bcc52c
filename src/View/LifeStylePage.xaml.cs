/*
 * Code-behind for a page of lifestyle recommendations: it takes its view model through the
 * constructor, sets it as the binding context, and turns tap gestures into view model commands.
 * Each gesture's parameter is used as a recommendation id, a page number or a category name.
 * Recommendation taps build a LifeStyle record for the current profile and flip that item's flag.
 * Category and refresh taps also recolor the "All" filter chip.
 */
using ZenveRia.Model;
using ZenveRia.ViewModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ZenveRia.View;

public partial class LifeStylePage : ContentPage
{
	public LifeStylePage(LifeStyleViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;

    }

	protected override bool OnBackButtonPressed()
	{
		// Returning true consumes the hardware back press, so the page cannot be left that way.
		return true;
    }

    private async void LifeStyle_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as LifeStyleViewModel;
            // The id comes from the gesture parameter; if no recommendation matches, indexing [0]
            // throws and the catch shows the message as an alert.
            var recomm = vm.Recommendations.Where(G => G.Id == Convert.ToInt32(e.Parameter)).ToList()[0];
			var data = new LifeStyle() { ProfileUniqId = GlobalClass.CurrentProfile.UniqId, Recommendation_Id = recomm.Id, Report_Id = recomm.Report_Id };
			// Status carries the flag's value from before the tap, so a marked item sends Status
			// true and ends up unmarked.
			if (recomm.IsLifeStyle == true) { 

				data.Status = true;
				// The flag, and with it the bound icon, flips here before the command runs, so the tap
				// shows at once.
					recomm.IsLifeStyle = false;
			}
			else {                
				data.Status = false;
					recomm.IsLifeStyle = true;
			}
			vm.LifeStyleCommand.Execute(data);
        }
            catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }

    private void ShowDetails_Tapped(object sender, TappedEventArgs e)
    {
            (sender as Image).Rotation = 90;
    }

    private async void Expander_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var vm = BindingContext as LifeStyleViewModel;
            // First throws when no id matches, and that error is shown as an alert in the same
            // way.
            var recomm = vm.Recommendations.Where(G => G.Id == Convert.ToInt32(e.Parameter)).First();
            recomm.ToggleImageRotation();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }

    private async void Page_Tapped(object sender, TappedEventArgs e)
    {
        try
        {

            var vm = BindingContext as LifeStyleViewModel;
            // Errors here, such as a parameter that is not numeric, are silently dropped.
            vm.PageSelectCommand.Execute(Convert.ToInt32(e.Parameter));
        }
        catch
        {
        }
    }

    private async void RecommCategory_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Only "All" gives the chip its selected look of blue fill and white text; any other
            // category turns it back to white with blue text.
            if (e.Parameter.ToString() == "All")
            {
                allborder.BackgroundColor = Color.FromArgb("#1072B8");
                all.TextColor = Colors.White;
            }
            else
            {
                allborder.BackgroundColor = Colors.White;
                all.TextColor = Color.FromArgb("#1072B8");
            }
            (BindingContext as LifeStyleViewModel).RecommCategoryCommand.Execute(e.Parameter.ToString());
        }
        catch
        {
        }

    }

    private void Refresh_Tapped(object sender, TappedEventArgs e)
    {
            (BindingContext as LifeStyleViewModel).RefreshCommand.Execute(null);
        // After a refresh the chip takes the same selected colors as the "All" branch of
        // RecommCategory_Tapped.
        allborder.BackgroundColor = Color.FromArgb("#1072B8");
        all.TextColor = Colors.White;

    }
}
