namespace ZenveRia.Model
{
    /// <summary>
    /// One page of a report's recommendations in the lifestyle plan, with the types to filter by.
    /// </summary>
    public class LifeStyleDetails
    {
        public int PaginationCount { get; set; }
        public List<Recommendation> Recommendations { get; set; } = new();
        public List<Recommendation> RecommCategories { get; set; } = new();
    }
}
