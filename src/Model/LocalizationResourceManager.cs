using System.ComponentModel;
using System.Globalization;
using ZenveRia.Resources.Langueges;
namespace ZenveRia.Model;

// You exclude the 'Extension' suffix when using in Xaml markup
[ContentProperty(nameof(Text))]
public class TranslateResxExtension : IMarkupExtension
{
    /// <summary>
    /// Resource key looked up in the resx; a null key yields an empty string rather than a lookup.
    /// </summary>
    public string Text { get; set; }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        if (Text == null)
            return "";

        // Re-applies the saved language on every markup evaluation, so text resolves in the stored
        // culture even before any explicit switch; defaults to en-US when nothing is saved.
        LocalizationResourceManager.Instance.SetCulture(new System.Globalization.CultureInfo(Preferences.Get("user_language", "en-US")));
        string getlangText = AppResources.ResourceManager.GetString(Text, AppResources.Culture);

        // returns the string from resx with a language depending on LocalizationResourceManager's CurrentCulture
        return getlangText != null ? getlangText : Text;
    }
}

public class LocalizationResourceManager : INotifyPropertyChanged
{
    public static LocalizationResourceManager Instance { get; } = new();

    /// <summary>
    /// Falls back to an empty byte array, not the key, when the resource is missing.
    /// </summary>
    public object this[string resourceKey] => (object)AppResources.ResourceManager.GetString(resourceKey, AppResources.Culture) ?? Array.Empty<byte>();

    public void SetCulture(CultureInfo culture)
    {
        AppResources.Culture = culture;

        // fires the PropertyChanged event with an empty string to raise all bindings (default RESX translation & LanguageExtensions) again
        OnPropertyChanged(string.Empty);
    }

    public event PropertyChangedEventHandler PropertyChanged;
    void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
