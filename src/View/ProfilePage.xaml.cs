/*
 * Code-behind for a profile page: it gets its view model through the constructor, keeps the back
 * button from leaving, and copies picker and radio selections into the view model.
 */
using ZenveRia.ViewModel;
using ZenveRia.Model;
namespace ZenveRia.View;

public partial class ProfilePage : ContentPage
{
    public ProfilePage(ProfileViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }


    private void Ethnicity_SelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        // A cleared picker gives null here, so Ethnicity_S_P is false unless the chosen Id is 1.
        var selectedItem = (Ethnicity)picker.SelectedItem;
        ((ProfileViewModel)this.BindingContext).Ethnicity_S_P = selectedItem?.Id == 1;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so the page stays open.
        return true;
    }

    private void OnSexOptionChanged(object sender, CheckedChangedEventArgs e)
    {
        // Unchecking also raises this event, so only the newly checked button sets Sex.
        if (sender is RadioButton radioButton && e.Value)
        {
            // Get the selected value and set it to the ViewModel property
            ((ProfileViewModel)this.BindingContext).Sex = radioButton.Content.ToString();
        }
    }
}
