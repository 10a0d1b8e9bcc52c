/*
 * Pairs a title with an icon string; both start null despite non-nullable types.
 */
namespace ZenveRia.Model
{
    public class ShellData
    {
        public string Title { get; set; } = null!;
        public string Icon { get; set; } = null!;
    }
}
