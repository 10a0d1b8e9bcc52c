// Stand-in for CommunityToolkit.Maui.Core.Platform's keyboard extensions (not served here):
// this machine has no soft keyboard, so it is never showing and there is nothing to hide.
namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    public static bool IsSoftKeyboardShowing(this ITextInput targetView) => false;

    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default) => Task.FromResult(false);
}
