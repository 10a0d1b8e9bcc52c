/*
 * Describes one summary category: identifying ids, texts, image and icon names, three risk counts,
 * a report type and bookmark state.
 */
namespace ZenveRia.Model
{
    public class SummaryCategory
    {
        public string ProfileUniqId { get; set; }
        public int Id { get; set; }
        public string Title { get; set; } = null!;
        public string Label { get; set; } = null!;
        public string Description { get; set; } = null!;
        /// <summary>
        /// The publish date is kept as a plain string, not a date type.
        /// </summary>
        public string PublishDate { get; set; } = null!;
        public string ImageName { get; set; } = null!;
        public string IconName { get; set; } = null!;
        public int HighRisk { get; set; }
        public int TypicalRisk { get; set; }
        public int LowRisk { get; set; }
        public string ReportType { get; set; } = null!;
        /// <summary>
        /// The bookmark flag and the bookmark image are separate properties; setting one does not
        /// update the other.
        /// </summary>
        public bool IsBookmerked { get; set; }
        public string BookmarkImage { get; set; } = null!;
    }
}
