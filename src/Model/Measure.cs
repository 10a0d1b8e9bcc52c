/*
 * One unit option. ToString returns Title, which pickers display.
 */
namespace ZenveRia.Model
{
    public class Measure
    {
        public int Id { get; set; }
        public string Title { get; set; }

        public override string ToString() => Title;
    }
}
