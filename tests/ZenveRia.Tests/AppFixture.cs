using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using ZenveRia.Server;

namespace ZenveRia.Tests;

/// <summary>
/// One started app for all the jobs' tests (its statics are shared): the server stand-in on
/// loopback and the app on the phone stand-in, as the README starts them.
/// </summary>
public class AppFixture : IDisposable
{
    public Phone.Phone Phone { get; }
    public string FirstScreen { get; }
    public bool SignInOpenedByItself { get; }
    public string PreferencesPath { get; } = Path.Combine(Path.GetTempPath(), $"zenveria-tests-{Guid.NewGuid():N}.json");
    readonly WebApplication server;

    public AppFixture()
    {
        server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
        server.StartAsync().GetAwaiter().GetResult();
        Phone = ZenveRia.Phone.Phone.Start(server.Urls.First(), PreferencesPath);
        FirstScreen = Phone.Screen();
        SignInOpenedByItself = Phone.WaitFor("button: Sign In");
    }

    public void GoTo(string route)
    {
        Phone.Loop.Invoke(() => { Shell.Current.FlyoutIsPresented = false; return Shell.Current.GoToAsync(route, false); });
        Phone.Settle();
    }

    public void SignIn(string user = "demo", string password = "demo1234")
    {
        GoTo("//LoginPage");
        Phone.Type("userName", user);
        Phone.Type("password", password);
        Phone.Tap("Sign In");
    }

    /// <summary>
    /// Taps the last thing on the screen that shows exactly this text.
    /// </summary>
    public void TapLast(string text) => Phone.Tap(Phone.Items().Last(i => i.Text == text).Number.ToString());

    /// <summary>
    /// Taps a page button of the screen's pager (shown with its colour where it has one).
    /// </summary>
    public void TapPage(int page) => Phone.Tap(Phone.Items().Last(i => i.Text == $"{page}" || i.Text.StartsWith($"{page} (")).Number.ToString());

    /// <summary>
    /// Runs the steps with the phone's network off, and switches it on again after them.
    /// </summary>
    public void Offline(Action steps)
    {
        Phone.Network(false);
        try { steps(); }
        finally { Phone.Network(true); }
    }

    public T Run<T>(Func<T> func) => Phone.Loop.Invoke(func);

    public T Service<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public int Mark() => Phone.Log.Count;

    /// <summary>
    /// What the phone printed (alerts, toasts, the server's error log) since the mark.
    /// </summary>
    public List<string> Since(int mark) { lock (Phone.Log) return Phone.Log.Skip(mark).ToList(); }

    public void Dispose()
    {
        server.StopAsync().GetAwaiter().GetResult();
        File.Delete(PreferencesPath);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture> { }
