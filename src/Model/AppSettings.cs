using CommunityToolkit.Mvvm.ComponentModel;
using ZenveRia.Resources.Langueges;

namespace ZenveRia.Model
{
    /// <summary>
    /// App-wide settings the pages bind: the flow direction of the app's language, right to left
    /// for languages written so, following every language change.
    /// </summary>
    public partial class AppSettings : ObservableObject
    {
        public static AppSettings Instance { get; } = new();

        [ObservableProperty]
        FlowDirection _FlowDirection = FlowDirection.LeftToRight;

        AppSettings()
        {
            LocalizationResourceManager.Instance.PropertyChanged += (_, _) =>
                FlowDirection = AppResources.Culture?.TextInfo.IsRightToLeft == true ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }
    }
}
