// Stand-in for CommunityToolkit.Maui.Core's ToastDuration (not served here).
namespace CommunityToolkit.Maui.Core;

public enum ToastDuration
{
    Short,
    Long
}
