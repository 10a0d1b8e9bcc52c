/*
 * Tab bar handlers that each navigate the app Shell to a route without animation; the summary and
 * lifestyle-report tabs also set a shared static flag and pass query parameters.
 */
using System;
using ZenveRia.Model;

namespace ZenveRia.CustomControl;

public partial class Tabs : ContentView
{
    public Tabs()
    {
        InitializeComponent();
    }
    private async void Home_Clicked(object sender, TappedEventArgs e)
    {
        // The leading // makes this an absolute route, so it replaces the navigation stack with
        // MainPage instead of pushing onto it.
        await Shell.Current.GoToAsync($"//MainPage", false);
    }

    private async void Summary_Clicked(object sender, TappedEventArgs e)
    {
        // Summary and Recom set this shared flag to opposite values, so whichever of the two was
        // tapped last decides what later readers see.
        GlobalClass.CallCategoryFromLifeStylePage = false;
        await Shell.Current.GoToAsync($"SummaryPage", false, new Dictionary<string, object>()
        {
            { "Category_Id", -1}
        });
    }

    private async void Risk_Clicked(object sender, TappedEventArgs e)
    {
        await Shell.Current.GoToAsync($"RiskPage", false);
    }

    private async void Bookmark_Clicked(object sender, TappedEventArgs e)
    {
        await Shell.Current.GoToAsync($"BookmarkPage", false);
    }

    private async void Recom_Clicked(object sender, TappedEventArgs e)
    {
        // Only this handler catches navigation errors and shows them in an alert; errors in the
        // other async void handlers are not caught here.
        try { 
        GlobalClass.CallCategoryFromLifeStylePage = true;
            await Shell.Current.GoToAsync($"LifeStylePlanReportsPage", false, new Dictionary<string, object>()
        {
            { "Category_Id",1},
            { "Back" ,false}
        });
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("Error!", ex.Message, "OK");
        }
    }
}
