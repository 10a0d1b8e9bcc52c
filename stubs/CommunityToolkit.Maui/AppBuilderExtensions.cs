// Stand-in for CommunityToolkit.Maui (not served here): the builder extension the app's start calls.
namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    /// <summary>
    /// The toolkit's parts here need no handlers or services, so there is nothing to register.
    /// </summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
