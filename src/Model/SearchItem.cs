/*
 * Groups search results into three lists: category reports, summary categories and
 * recommendations, each null until assigned.
 */
namespace ZenveRia.Model
{
    public class SearchItem
    {
        public List<CategoryReportDetails> Reports { get; set; }
        public List<SummaryCategory> Categories {get; set;}
        public List<Recommendation> Recommendations { get; set; }
    }
}
