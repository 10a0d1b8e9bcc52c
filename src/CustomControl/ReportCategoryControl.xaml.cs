using ZenveRia.Model;

namespace ZenveRia.CustomControl;


public partial class ReportCategoryControl : ContentView
{
    /// <summary>
    /// Negative values are ignored; others are matched as text against each item's AutomationId.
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
            // Zero means no category, so no navigation happens, but the loading flag is still
            // raised and then cleared.
            if (Convert.ToInt32(e.Parameter) != 0)
            {
                // The same query keys go to either page; only the category page also gets
                // FromSummary.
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
            // Skipped when navigation throws, so IsLoading stays true in that case.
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
        // Every child must be a Grid, or the cast in the loop throws.
        foreach (Grid item in holder.Children)
        {
            if (item.AutomationId == value)
            {
                item.BackgroundColor = Color.FromArgb("#8EBCDD");
                var x = item.X;
                // Not awaited; scrolls horizontally to the item's X and leaves the selection
                // highlighted.
                scrollView.ScrollToAsync(x, 0, true);
            }
            else
            {
                item.BackgroundColor = Colors.Transparent;
            }
        }
    }
    
}
