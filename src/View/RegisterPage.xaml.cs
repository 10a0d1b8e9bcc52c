/*
 * Code-behind that sets the injected view model as the binding context and copies control events
 * into it: the terms checkbox state, whether the chosen ethnicity has Id 1, and the text of the
 * checked sex option. Hardware back presses are swallowed.
 */
using ZenveRia.ViewModel;

namespace ZenveRia.View;

/// <summary>
/// RegisterPageの実装クラス
/// </summary>
public partial class RegisterPage : ContentPage
{
    /// <summary>
    /// RegisterPageのコンストラクタ
    /// </summary>
    /// <param name="viewModel">RegisterViewModelクラスのインスタンス</param>
    public RegisterPage(RegisterViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
    }

    private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var vm = (RegisterViewModel)BindingContext;
        vm.TermsConditionChecked = e.Value;
    }
  
    /// <summary>
    /// 主民族と副民族
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Ethnicity_SelectedIndexChanged(object sender, EventArgs e)
    {
        var vm = (RegisterViewModel)BindingContext;
        Picker picker = (Picker)sender;
        var selected = (Model.Ethnicity)picker.SelectedItem;
        // With no selection, selected is null, so the comparison is false and the flag is cleared.
        vm.Ethnicity_S_P = selected?.Id == 1;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so the page is not popped.
        return true;
    }

    /// <summary>
    /// Sexラジオボタンのバインディング
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSexOptionChanged(object sender, CheckedChangedEventArgs e)
    {
        var radioButton = sender as RadioButton;
        // Unchecking also raises this event, so skipping e.Value false keeps the option being
        // deselected from overwriting Sex.
        if (radioButton != null && e.Value)
        {
            var vm = (ProfileViewModel)BindingContext;
            vm.Sex = radioButton.Content.ToString();
        }
    }
}
