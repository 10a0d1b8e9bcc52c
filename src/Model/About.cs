namespace ZenveRia.Model
{
    /// <summary>
    /// About text in the chosen language.
    /// </summary>
    public class About
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
