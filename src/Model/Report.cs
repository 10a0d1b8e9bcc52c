/*
 * Holds one report's display data: text, image, score, gauge text, HTML content and
 * recommendations, plus an outcome color kept both as a hex string and as a parsed Color.
 */
namespace ZenveRia.Model
{
    public class Report
    {
        public int Id { get; set; }
        public string Title { get; set; } = null!;
        public string Image { get; set; } = null!;
        public string Description { get; set; } = null!;
        public string Emojy { get; set; } = null!;
        public int? Score { get; set; }
        public string? OutComeColor { 
            get
            {
                return m_OutComeColor;
            }
            set
            {
                // The string is stored first, then parsed into BindingColor, so both describe the
                // same color; assigning BindingColor directly leaves this string unchanged.
                m_OutComeColor = value;
                BindingColor = Color.FromHex(value);
            }
        }
        public Color BindingColor { get; set; }
        public string GaugeText { get; set; } = null!;
        public string GaugeDetails { get; set; } = null!;
        public bool ScoreVisible { get; set; }
        public bool HasRecommendation { get; set; }
        public string Parent { get; set; }
        public HtmlWebViewSource HtmlWebViewSource { get; set; } = null!;
        public List<Recommendation>? Recommendations {get; set;}

        /// <summary>
        /// Starts empty, so the getter returns an empty string rather than null until a value is
        /// set.
        /// </summary>
        private string m_OutComeColor = string.Empty;
    }
}
