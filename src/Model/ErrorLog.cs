namespace ZenveRia.Model
{
    /// <summary>
    /// An error the app met, posted to the server's error log; the server answers Result.
    /// </summary>
    public class ErrorLog
    {
        public string ErrorMessage { get; set; }
        public string page { get; set; }
        public string Method { get; set; }
        public string Parameters { get; set; }
        public string Client { get; set; }
        public bool Result { get; set; }
    }
}
