using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenveRia.Model
{
    /// <summary>
    /// One report with the profile's outcome, its gauge bands (score_to as a percentage) and a page
    /// of its recommendations. ScoreVisible notifies, since a purple outcome hides the score after
    /// the report is shown.
    /// </summary>
    public partial class DNAHealthReport : ObservableObject
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FixDescription { get; set; }
        public string GaugeText { get; set; }
        public string PublishedOn { get; set; }
        public bool BookMark { get; set; }
        public bool HasRecommendation { get; set; }
        public int RecommCount { get; set; }
        public string RecommCountString { get; set; }
        public int? OutComePercent { get; set; }
        public int OutcomeId { get; set; }
        public string OutComeColor { get; set; }
        public int? GaugeNumOfDivisions { get; set; }
        public List<GaugeLabel> GaugeLabels { get; set; } = new();
        public List<string> CategoryIcons { get; set; } = new();
        public int PaginationCount { get; set; }
        public List<Recommendation> Recommendations { get; set; } = new();
        public List<Recommendation> RecommendationCategory { get; set; } = new();

        [ObservableProperty]
        bool _ScoreVisible = true;
    }
}
