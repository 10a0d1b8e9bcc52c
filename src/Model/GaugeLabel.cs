namespace ZenveRia.Model
{
    /// <summary>
    /// One band of a report's gauge, named as the server sends it.
    /// </summary>
    public class GaugeLabel
    {
        public double? score_from { get; set; }
        public double? score_to { get; set; }
        public string label_color { get; set; }
        public string label_text { get; set; }
        public int outcome_id { get; set; }
    }
}
