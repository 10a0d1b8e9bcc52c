using System.Globalization;

namespace ZenveRia.AndroidPlatform
{
    /// <summary>
    /// Converters the views use through x:Static.
    /// </summary>
    public static class ViewControlConverter
    {
        /// <summary>
        /// The language page's button colour: highlighted when the button's parameter is the
        /// current language.
        /// </summary>
        public static IValueConverter LaunguageToBackgroundColorConverter { get; } = new LanguageToBackgroundColorConverter();

        class LanguageToBackgroundColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
                => $"{value}" == $"{parameter}" ? Color.FromArgb("#1072B8") : Colors.Gray;

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => throw new NotSupportedException();
        }
    }
}
