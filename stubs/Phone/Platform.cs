// Stand-in for the phone's platform: the parts of MAUI that a device provides and that throw on plain
// net10.0 (main thread, dispatcher, preferences, network, screen), installed before the app starts.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.Dispatching;

namespace ZenveRia.Phone;

/// <summary>
/// The one UI thread: runs posted work in order; it is also the SynchronizationContext and the
/// dispatcher, so awaits and bound values come back to it.
/// </summary>
public class UiLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int running;

    public UiLoop()
    {
        thread = new Thread(Run) { IsBackground = true, Name = "phone-ui" };
        thread.Start();
    }

    /// <summary>
    /// True while nothing is queued or running on the loop.
    /// </summary>
    public bool IsIdle => queue.Count == 0 && Volatile.Read(ref running) == 0;

    void Run()
    {
        SetSynchronizationContext(this);
        foreach (var action in queue.GetConsumingEnumerable())
        {
            Interlocked.Exchange(ref running, 1);
            try { action(); }
            catch (Exception ex) { Console.WriteLine($"[crash] {ex}"); }
            finally { Interlocked.Exchange(ref running, 0); }
        }
    }

    public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (!IsDispatchRequired) { d(state); return; }
        Invoke(() => d(state));
    }

    /// <summary>
    /// Runs the function on the loop and waits for its result, and for the task it returns.
    /// </summary>
    public T Invoke<T>(Func<T> func)
    {
        if (!IsDispatchRequired) return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        queue.Add(() => { try { done.SetResult(func()); } catch (Exception ex) { done.SetException(ex); } });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return true; });

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public bool Dispatch(Action action) { queue.Add(action); return true; }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => queue.Add(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new LoopTimer(this);

    public IDispatcher GetForCurrentThread() => this;

    class LoopTimer : IDispatcherTimer
    {
        readonly UiLoop loop;
        Timer timer;

        public LoopTimer(UiLoop loop) => this.loop = loop;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => loop.Dispatch(() =>
            {
                if (timer == null) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/// <summary>
/// Preferences kept in a JSON file, so they are there at the next start, as on a phone.
/// </summary>
public class FilePreferences : IPreferences
{
    readonly string path;
    readonly Dictionary<string, JsonElement> values;

    public FilePreferences(string path)
    {
        this.path = path;
        values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new();
    }

    static string Key(string key, string sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

    public bool ContainsKey(string key, string sharedName = null) { lock (values) return values.ContainsKey(Key(key, sharedName)); }

    public void Remove(string key, string sharedName = null) { lock (values) { values.Remove(Key(key, sharedName)); Save(); } }

    public void Clear(string sharedName = null)
    {
        lock (values)
        {
            foreach (var key in values.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                values.Remove(key);
            Save();
        }
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (values) { values[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value); Save(); }
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        lock (values) return values.TryGetValue(Key(key, sharedName), out var value) ? value.Deserialize<T>() : defaultValue;
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, JsonSerializer.Serialize(values));
    }
}

/// <summary>
/// The phone is online over Wi-Fi, until its network is switched off (the phone's "network off").
/// </summary>
public class OnlineConnectivity : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    public NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

/// <summary>
/// A 1080 x 2340 portrait screen at density 2.75.
/// </summary>
public class PhoneDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

public static class Platform
{
    /// <summary>
    /// Installs the platform parts once, with preferences kept in the given file.
    /// </summary>
    public static UiLoop Install(string preferencesPath)
    {
        var loop = new UiLoop();
        Call(typeof(Preferences), "SetDefault", new FilePreferences(preferencesPath));
        Call(typeof(Connectivity), "SetCurrent", new OnlineConnectivity());
        Call(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay());
        Call(typeof(MainThread), "SetCustomImplementation", new Func<bool>(() => !loop.IsDispatchRequired), new Action<Action>(a => loop.Dispatch(a)));
        DispatcherProvider.SetCurrent(loop);
        return loop;
    }

    static void Call(Type type, string method, params object[] args) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
}
