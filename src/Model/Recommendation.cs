using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenveRia.Model
{
    /// <summary>
    /// A recommendation of a report, or (in the type lists) one recommendation type to filter by.
    /// LifeStyleImage follows IsLifeStyle; a type chip's icon and colour change when it is chosen.
    /// </summary>
    public partial class Recommendation : ObservableObject
    {
        public int Id { get; set; }
        public int Report_Id { get; set; }
        public int Number { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool HasDescription { get; set; }
        public string RecommendationType { get; set; }
        public string RecommendationIcon_B { get; set; }
        public string RecommendationIcon_W { get; set; }

        [ObservableProperty]
        string _RecommendationIcon;

        [ObservableProperty]
        Color _BackgroundColor;

        [ObservableProperty]
        bool _IsLifeStyle;

        [ObservableProperty]
        string _LifeStyleImage = "add.png";

        [ObservableProperty]
        double _ImageRotation;

        partial void OnIsLifeStyleChanged(bool value) => LifeStyleImage = value ? "added.png" : "add.png";

        /// <summary>
        /// Turns the details arrow down while the text is open and back when it closes.
        /// </summary>
        public void ToggleImageRotation() => ImageRotation = ImageRotation == 0 ? 90 : 0;
    }
}
