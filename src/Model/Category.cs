/*
 * A plain data holder for one report category as the server sends it. Parent_Id may be null.
 */
namespace ZenveRia.Model
{
    /// <summary>
    /// A report category.
    /// </summary>
    public class Category
    {
        public int Id { get; set; }
        public int? Parent_Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string IconName { get; set; }
    }
}
