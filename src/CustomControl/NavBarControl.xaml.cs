/*
 * Acts as a collapsible two-item menu. A tap while collapsed expands the border to height 70. A
 * tap while expanded puts the chosen saved view first, passes the choice to the category report
 * page through GlobalClass, and collapses the border back to 37. ChangeMenu does the same
 * reordering from code but leaves the height and the page alone.
 */
using ZenveRia.Model;

namespace ZenveRia.CustomControl;


public partial class NavBarControl : ContentView
{
    /// <summary>
    /// Keeps the two original children so they can be re-added after Children.Clear() empties the
    /// holder.
    /// </summary>
    IView[] views = new IView[2];
    public NavBarControl()
    {
        InitializeComponent();

        mainHolder.Children.CopyTo(views, 0);

        mainBorderHolder.HeightRequest = 37;
    }

    void menu_Clicked(System.Object sender, TappedEventArgs e) {
        if(mainBorderHolder.HeightRequest == 70)
        {
            mainHolder.Children.Clear();
            // A parameter other than "Overview" or "List" leaves mainHolder empty, while ShowType
            // still receives that value.
            var value = e.Parameter.ToString();
            if (value == "Overview")
            {
                mainHolder.Children.Add(views[0]);
                mainHolder.Children.Add(views[1]);
            }
            else if (value == "List")
            {
                mainHolder.Children.Add(views[1]);
                mainHolder.Children.Add(views[0]);
            }
            
            if (GlobalClass.CategoryReportDetailsPage != null)
            {
                GlobalClass.CategoryReportDetailsPage.ShowType = value;
            }
            mainBorderHolder.HeightRequest = 37;

        }
        else
        {
            mainBorderHolder.HeightRequest = 70;
        }
    }

    public void ChangeMenu(string item)
    {
        mainHolder.Children.Clear();
        if (item == "Overview")
        {
            mainHolder.Children.Add(views[0]);
            mainHolder.Children.Add(views[1]);
        }
        else if (item == "List")
        {
            mainHolder.Children.Add(views[1]);
            mainHolder.Children.Add(views[0]);
        }
    }
}
