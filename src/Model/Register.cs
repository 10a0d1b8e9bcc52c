/*
 * Carries the state of a registration form: the profile being built, the lists offered for
 * ethnicity, measures and birth-date parts, and the entered credentials.
 */
namespace ZenveRia.Model
{
    public class Register
    {
        public Profile Profile { get; set; }
        public List<Ethnicity> EthnicityList { get; set; }
        public List<Measure> MeasureList { get; set; }        
        public List<BirthDatePicker> DayList { get; set; }
        public List<BirthDatePicker> MonthList { get; set; }
        public List<BirthDatePicker> YearList { get; set; }
        /// <summary>
        /// Nullable ids, so no weight or height measure is held until one is set.
        /// </summary>
        public int? WeightMeasure_Id { get; set; }
        public int? HeightMeasure_Id { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public string? IdNumber { get; set; }

    }
}
