using System.Collections.ObjectModel;
using System.Globalization;
using ZenveRia.View;
using ZenveRia.ViewModel;

namespace ZenveRia.Model
{
    /// <summary>
    /// State the pages and view models share: the server address, the signed-in profile and the
    /// pages and lists other screens reach.
    /// </summary>
    public static class GlobalClass
    {
        /// <summary>
        /// The REST server's base address; by default the server on this machine.
        /// </summary>
        public static string IPServer { get; set; } = "http://localhost:5080";

        public static Profile CurrentProfile { get; set; }

        public static AppShellViewModel AppShellViewModel { get; set; }

        public static CategoryReportDetailsPage CategoryReportDetailsPage { get; set; }

        public static SummaryPageViewModel SummaryPageViewModel { get; set; }

        public static ObservableCollection<SummaryCategory> TopMenuCategories { get; set; }

        /// <summary>
        /// True while the category strip opens lifestyle plan reports rather than category reports.
        /// </summary>
        public static bool CallCategoryFromLifeStylePage { get; set; }

        public static bool ShowSummaryForTheFirstTime { get; set; }

        /// <summary>
        /// The date in the Persian calendar, as yyyy/MM/dd.
        /// </summary>
        public static string ConvertToPersianDate(DateTime date)
        {
            var calendar = new PersianCalendar();
            return $"{calendar.GetYear(date):0000}/{calendar.GetMonth(date):00}/{calendar.GetDayOfMonth(date):00}";
        }
    }
}
