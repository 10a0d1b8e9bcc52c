/*
 * Holds one report outcome for a profile, plus the layout values a page fills in to draw its
 * gauge. The server data (ids, score, outcome and GaugeLabels) and all the colour, opacity, width,
 * margin and label values are plain auto-properties. They raise no change notice, so they must be
 * set before the item is bound. Only IsBookmarked and BookmarkImage notify the view.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenveRia.Model
{
    /// <summary>
    /// One report of a category with the profile's outcome, and the gauge values the pages compute
    /// from its GaugeLabels. BookmarkImage follows IsBookmarked.
    /// </summary>
    public partial class CategoryReportDetails : ObservableObject
    {
        public int Id { get; set; }
        public int Report_Id { get; set; }
        public int Category_Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Score is nullable, so a report can arrive without a score.
        /// </summary>
        public int? Score { get; set; }
        public int OutcomeId { get; set; }
        public string OutcomeColor { get; set; }
        public int GaugeNumOfDivisions { get; set; }
        /// <summary>
        /// The list starts empty, so an instance built without labels gives zero items rather than
        /// null when iterated.
        /// </summary>
        public List<GaugeLabel> GaugeLabels { get; set; } = new();
        public List<string> CategoryIcons { get; set; } = new();

        [ObservableProperty]
        bool _IsBookmarked;

        [ObservableProperty]
        string _BookmarkImage = "isnotbookmarked.svg";

        /// <summary>
        /// The generated hook runs only when IsBookmarked takes a different value. The image
        /// therefore starts as isnotbookmarked.svg to match the default of false; setting false
        /// again leaves it unchanged.
        /// </summary>
        partial void OnIsBookmarkedChanged(bool value) => BookmarkImage = value ? "isbookmarked.svg" : "isnotbookmarked.svg";

        /// <summary>
        /// Changing these after the item is bound does not refresh the view, because they do not
        /// notify.
        /// </summary>
        public Color FirstColor { get; set; }
        public Color SecoundColor { get; set; }
        public Color ThirdColor { get; set; }
        public double FirstOpacity { get; set; }
        public double SecoundOpacity { get; set; }
        public double ThirdOpacity { get; set; }
        public Color FirstLabelColor { get; set; }
        public Color SecoundLabelColor { get; set; }
        public Color ThirdLabelColor { get; set; }
        public string FirstLabel { get; set; }
        public string SecoundLabel { get; set; }
        public string ThirdLabel { get; set; }
        public double LowRiskOpacity { get; set; }
        public double TypicalRiskOpacity { get; set; }
        public double HighRiskOpacity { get; set; }
        public bool PurpleVisible { get; set; }
        public string PurpleText { get; set; }
        public int ChartWidth { get; set; }
        public int FirstWidth { get; set; }
        public int SecoundWidth { get; set; }
        public int ThirdWidth { get; set; }
        public Thickness FirstMargin { get; set; }
        public Thickness SecoundMargin { get; set; }
        public Thickness ThirdMargin { get; set; }
        public bool IsVisibleScore { get; set; }
        public string ScorePercent { get; set; }
        public Thickness MarginThumb { get; set; }
        public Thickness MarginPercentScore { get; set; }
    }
}
