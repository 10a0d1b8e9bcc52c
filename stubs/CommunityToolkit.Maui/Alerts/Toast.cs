// Stand-in for CommunityToolkit.Maui's Toast (not served here): a toast is written to standard output,
// which is where the phone stand-in shows it.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    public string Text { get; private init; }
    public ToastDuration Duration { get; private init; }
    public double TextSize { get; private init; }

    public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        => new Toast { Text = message, Duration = duration, TextSize = textSize };

    public Task Show(CancellationToken token = default)
    {
        Console.WriteLine($"[toast] {Text}");
        return Task.CompletedTask;
    }
}
