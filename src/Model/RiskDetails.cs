/*
 * Pairs a pagination count with a list of category report details.
 */
namespace ZenveRia.Model
{
    public class RiskDetails
    {
        public int PaginationCount { get; set; }
        public List<CategoryReportDetails> CategoryReportDetailsList { get; set; }

    }
}
