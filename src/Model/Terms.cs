/*
 * Title and description of terms, with an HTML source a web view can display.
 */
namespace ZenveRia.Model
{
    public class Terms
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public HtmlWebViewSource HtmlWebViewSource { get; set; }
    }
}
