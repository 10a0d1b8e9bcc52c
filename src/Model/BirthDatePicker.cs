namespace ZenveRia.Model
{
    /// <summary>
    /// One day, month or year of the birth date pickers.
    /// </summary>
    public class BirthDatePicker
    {
        public int Id { get; set; }
        public string Title { get; set; }

        public override string ToString() => Title;
    }
}
