namespace ZenveRia.Model
{
    /// <summary>
    /// A lifestyle plan change sent to the server: Status false adds the recommendation, true
    /// removes it; Recommendation_Id -1 adds all of the report's.
    /// </summary>
    public class LifeStyle
    {
        public string ProfileUniqId { get; set; }
        public int Report_Id { get; set; }
        public int Recommendation_Id { get; set; }
        public bool Status { get; set; }
    }
}
