namespace ZenveRia.Model
{
    /// <summary>
    /// The bookmarked reports and summary categories of a profile.
    /// </summary>
    public class BookmarkDetails
    {
        public List<CategoryReportDetails> Reports { get; set; } = new();
        public List<SummaryCategory> Categories { get; set; } = new();
    }
}
