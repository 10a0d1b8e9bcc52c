/*
 * A plain data holder with public setters matching the server's profile fields. The birth-date
 * parts, ethnicity ids and measure ids are nullable ints matching picker Ids, so ProfileViewModel
 * sends null for any picker left unchosen.
 */
namespace ZenveRia.Model
{
    /// <summary>
    /// A client's profile, as the server sends it on sign-in and takes it on register and update.
    /// </summary>
    public class Profile
    {
        public int Id { get; set; }
        public string UniqId { get; set; }
        public string IdNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Family { get; set; }
        public string FullName { get; set; }
        public string ValidEmail { get; set; }
        public string Sex { get; set; }
        public int? BirthDay { get; set; }
        public int? BirthMonth { get; set; }
        public int? BirthYear { get; set; }
        public int? Ethnicity_Id { get; set; }
        /// <summary>
        /// ProfileViewModel sets these two ids only when its Ethnicity_S_P switch is on; otherwise
        /// both are null.
        /// </summary>
        public int? PrimaryEthnicity_Id { get; set; }
        public int? SecoundaryEthnicity_Id { get; set; }
        /// <summary>
        /// ProfileViewModel parses these from entry text and sends null when the text is not a
        /// number.
        /// </summary>
        public double? Height { get; set; }
        public double? Weight { get; set; }
        public int? HeightMeasure_Id { get; set; }
        public int? WeightMeasure_Id { get; set; }
    }
}
