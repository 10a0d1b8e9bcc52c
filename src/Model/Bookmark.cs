namespace ZenveRia.Model
{
    /// <summary>
    /// A bookmark toggle sent to the server: a report (Report_Id) or a summary category
    /// (CustomCategory_Id). Status is the state before the toggle.
    /// </summary>
    public class Bookmark
    {
        public string ProfileUniqId { get; set; }
        public int? Report_Id { get; set; }
        public int? CustomCategory_Id { get; set; }
        public bool Status { get; set; }
    }
}
