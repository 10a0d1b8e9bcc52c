namespace ZenveRia.Model
{
    /// <summary>
    /// The account page's data: the profile and the report totals its chart shows.
    /// </summary>
    public class Account
    {
        public Profile Profile { get; set; }
        public int HighRisk { get; set; }
        public int TypicalRisk { get; set; }
        public int LowRisk { get; set; }
    }
}
