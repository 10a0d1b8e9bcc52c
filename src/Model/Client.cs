namespace ZenveRia.Model
{
    /// <summary>
    /// The signed-in client's details kept on the app.
    /// </summary>
    public class Client
    {
        public string UniqId { get; set; }
        public string Name { get; set; }
        public string Family { get; set; }
        public string IdNumber { get; set; }
        public string Email { get; set; }
    }
}
