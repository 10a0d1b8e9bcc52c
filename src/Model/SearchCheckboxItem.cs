/*
 * A checkable option with a label and a title, plus its checked state.
 */
namespace ZenveRia.Model
{
    public class SearchCheckboxItem
    {
        public bool IsChecked { get; set; }

        public string Label { get; set; }

        public string Title { get; set; }
    }
}
