/*
 * Wraps a list of summary categories; the list stays null until assigned.
 */
namespace ZenveRia.Model
{
    public class Summary
    {
        public List<SummaryCategory> SummaryList { get; set; }
    }
}
