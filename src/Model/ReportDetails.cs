/*
 * Holds a list of reports as one object; the list starts null.
 */
namespace ZenveRia.Model
{
    public class ReportDetails
    {
        public List<Report> Reports { get; set; }
    }
}
