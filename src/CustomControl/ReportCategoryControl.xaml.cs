/*
 * Provides a scrollable strip of category cells plus bindable list items, a loading flag and an
 * empty-plan flag for the host page. Tapping a cell navigates through Shell with the tapped
 * category id. A GlobalClass flag chooses between the lifestyle plan reports page and the category
 * report details page. The summary view model's IsLoading is raised around that navigation.
 * Setting SetCategorySelected highlights the cell whose AutomationId matches the number and
 * scrolls the strip to it.
 */
using ZenveRia.Model;
using ZenveRia.View;

namespace ZenveRia.CustomControl;


public partial class ReportCategoryControl : ContentView
{
    /// <summary>
    /// The items shown under the strip (with ItemTemplate); selecting one runs SelectReportCommand.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(ReportCategoryControl));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ReportCategoryControl));
    public static readonly BindableProperty SelectReportCommandProperty = BindableProperty.Create(nameof(SelectReportCommand), typeof(System.Windows.Input.ICommand), typeof(ReportCategoryControl));
    public static readonly BindableProperty NoLifestyleProperty = BindableProperty.Create(nameof(NoLifestyle), typeof(bool), typeof(ReportCategoryControl), false);
    public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(ReportCategoryControl), false);

    public System.Collections.IEnumerable ItemsSource { get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public System.Windows.Input.ICommand SelectReportCommand { get => (System.Windows.Input.ICommand)GetValue(SelectReportCommandProperty); set => SetValue(SelectReportCommandProperty, value); }
    /// <summary>
    /// Shows the empty-plan message.
    /// </summary>
    public bool NoLifestyle { get => (bool)GetValue(NoLifestyleProperty); set => SetValue(NoLifestyleProperty, value); }
    public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); set => SetValue(IsLoadingProperty, value); }

    /// <summary>
    /// This property is write-only and ignores negative values, which leave the current highlight
    /// unchanged; for example, 3 highlights the Grid whose AutomationId is "3".
    /// </summary>
    public int SetCategorySelected
    {
        set
        {
            if (value >= 0)
            {
                this.SelectCategory(value.ToString());
            }
        }
    }
    public ReportCategoryControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Tapped Event Method - Redirects to the report page of the tapped category
    /// </summary>
    async void Category_Tapped(System.Object sender, TappedEventArgs e)
    {
        try
        {
            if (ZenveRia.Model.GlobalClass.SummaryPageViewModel != null)
            {
                ZenveRia.Model.GlobalClass.SummaryPageViewModel.IsLoading = true;
            }
            // A parameter of 0 skips navigation, but IsLoading is still reset below.
            if (Convert.ToInt32(e.Parameter) != 0)
            {
                // This flag picks the destination. Both routes pass Category_Id, Back=false and
                // FromMenuTop=true, and only the details route adds FromSummary=false.
                if(ZenveRia.Model.GlobalClass.CallCategoryFromLifeStylePage)
                {
                    await Shell.Current.GoToAsync(nameof(LifeStylePlanReportsPage), false,
                    new Dictionary<string, Object>
                    {
                            { "Category_Id", Convert.ToInt32(e.Parameter) }, { "Back", false }, { "FromMenuTop", true }
                    });
                }
                else
                {
                    await Shell.Current.GoToAsync(nameof(CategoryReportDetailsPage), false,
                    new Dictionary<string, Object>
                    {
                            { "Category_Id", Convert.ToInt32(e.Parameter) }, { "Back", false }, { "FromMenuTop", true }, { "FromSummary", false }
                    });
                }                
            }
            // This runs only after the awaited navigation finishes, so the loading state covers
            // the whole route change.
            if (ZenveRia.Model.GlobalClass.SummaryPageViewModel != null)
            {
                ZenveRia.Model.GlobalClass.SummaryPageViewModel.IsLoading = false;
            }
        }
        catch (Exception)
        {

            throw;
        }
    }

    private void SelectCategory(string value)
    {
        // The foreach casts each child to Grid, so every child of holder must be a Grid or the
        // loop throws InvalidCastException.
        foreach (Grid item in holder.Children)
        {
            if (item.AutomationId == value)
            {
                item.BackgroundColor = Color.FromArgb("#8EBCDD");
                // The scroll task is not awaited, so the loop goes on recolouring the other cells
                // while the scroll animates.
                scrollView.ScrollToAsync(item.X, 0, true);
            }
            else
            {
                item.BackgroundColor = Colors.Transparent;
            }
        }
    }
    
}
