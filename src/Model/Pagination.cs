using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenveRia.Model
{
    /// <summary>
    /// One page button; its colours change when another page is chosen.
    /// </summary>
    public partial class Pagination : ObservableObject
    {
        [ObservableProperty]
        int _Page;

        [ObservableProperty]
        Color _BackgroundColor;

        [ObservableProperty]
        Color _TextColor;
    }
}
