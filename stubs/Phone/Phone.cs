// Stand-in for the phone: starts the real app headless on the platform stand-in (Platform.cs), builds
// what a renderer would (Shell content pages, CollectionView items, the flyout header), answers
// alerts, shows the screen as text and takes typed touches.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using ZenveRia.Model;

namespace ZenveRia.Phone;

using View = Microsoft.Maui.Controls.View;

/// <summary>
/// One thing on the screen: its number, what it is, its text, and what a touch on it does.
/// </summary>
public record ScreenItem(int Number, string Kind, string Text, int Depth, Element Element, object Item = null)
{
    public override string ToString() => $"{new string(' ', Depth * 2)}[{Number}] {Kind}: {Text}";
}

public class Phone
{
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "SendTapped")]
    static extern void SendTapped(TapGestureRecognizer recognizer, View sender, Func<IElement, Point?> getPosition);

    public UiLoop Loop { get; }
    public MauiApp MauiApp { get; private set; }
    public Window Window { get; private set; }

    /// <summary>
    /// Everything the phone printed: alerts, toasts and what the app wrote.
    /// </summary>
    public List<string> Log { get; } = new();

    IMauiContext context;
    View flyoutHeader;
    readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new();

    Phone(UiLoop loop) => Loop = loop;

    /// <summary>
    /// Starts the app against the server at serverAddress (GlobalClass.IPServer when null), with
    /// preferences kept in preferencesPath.
    /// </summary>
    public static Phone Start(string serverAddress, string preferencesPath)
    {
        var phone = new Phone(Platform.Install(preferencesPath));
        Console.SetOut(new LogWriter(Console.Out, phone.Log));
        HttpWatch.Install();
        if (serverAddress != null)
            GlobalClass.IPServer = serverAddress;
        phone.Loop.Invoke(phone.Boot);
        phone.Settle();
        return phone;
    }

    void Boot()
    {
        MauiApp = MauiProgram.CreateMauiApp();
        var app = (IApplication)MauiApp.Services.GetRequiredService<IApplication>();
        context = new MauiContext(new PhoneServices(MauiApp.Services, Alert));
        Window = (Window)app.CreateWindow(null);
        Window.Handler = new HeadlessHandler(context);
        Window.DescendantAdded += (_, e) => { if (e.Element is Page page && page.Handler == null) page.Handler = new HeadlessHandler(context); };
        var shell = (Shell)Window.Page;
        if (shell.Handler == null)
            shell.Handler = new HeadlessHandler(context);
        shell.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Shell.CurrentState)) BuildCurrentContent(); };
        BuildCurrentContent();
    }

    /// <summary>
    /// What a renderer does for Shell: builds the page of the current ShellContent.
    /// </summary>
    static void BuildCurrentContent()
    {
        if (Shell.Current?.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            content.GetOrCreateContent();
    }

    Task<bool> Alert(Page page, AlertArguments arguments)
    {
        Console.WriteLine($"[alert] {arguments.Title} {arguments.Message} [{arguments.Accept ?? arguments.Cancel}]");
        return Task.FromResult(arguments.Accept != null);
    }

    /// <summary>
    /// Waits until the app has nothing queued on its UI thread and no request on its way.
    /// </summary>
    public void Settle(int quietMs = 250, int maxMs = 20000)
    {
        var clock = Stopwatch.StartNew();
        var quietSince = 0L;
        while (clock.ElapsedMilliseconds < maxMs)
        {
            if (!Loop.IsIdle || HttpWatch.InFlight > 0)
                quietSince = clock.ElapsedMilliseconds;
            else if (clock.ElapsedMilliseconds - quietSince >= quietMs)
                return;
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Waits until the screen shows the text; false when it did not within the time.
    /// </summary>
    public bool WaitFor(string text, int timeoutMs = 10000)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < timeoutMs)
        {
            if (Screen().Contains(text)) return true;
            Thread.Sleep(50);
        }
        return false;
    }

    public string Route => Loop.Invoke(() => Shell.Current.CurrentState.Location.ToString());

    /// <summary>
    /// The screen as text: the route, then what is visible on the page, or on the open flyout.
    /// </summary>
    public string Screen() => Loop.Invoke(() =>
    {
        var page = Shell.Current.CurrentPage;
        var direction = Shell.Current.FlowDirection == FlowDirection.RightToLeft ? ", right to left" : "";
        var lines = new List<string> { $"== {Shell.Current.CurrentState.Location} ({page?.GetType().Name}{direction})" };
        lines.AddRange(Items().Select(item => item.ToString()));
        return string.Join(Environment.NewLine, lines);
    });

    /// <summary>
    /// The visible things on the screen, numbered in order.
    /// </summary>
    public List<ScreenItem> Items() => Loop.Invoke(() =>
    {
        var items = new List<ScreenItem>();
        var shell = Shell.Current;
        if (shell.FlyoutIsPresented)
        {
            flyoutHeader ??= (View)shell.FlyoutHeaderTemplate?.CreateContent();
            if (flyoutHeader != null)
            {
                flyoutHeader.BindingContext = shell.BindingContext;
                Walk(flyoutHeader, 0, items);
            }
            if (shell.FlyoutContent is View flyoutContent)
                Walk(flyoutContent, 0, items);
        }
        else if (shell.CurrentPage != null)
            Walk(shell.CurrentPage, 0, items);
        return items;
    });

    /// <summary>
    /// Lists what is visible under the element; a label in a tappable view shows as "tap label",
    /// and a label in a list item is left to the item's own line.
    /// </summary>
    void Walk(Element element, int depth, List<ScreenItem> items, object item = null, bool inTappable = false)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        void Add(string kind, string text) => items.Add(new ScreenItem(items.Count + 1, kind, text + RedBorder(element), depth, element, item));
        inTappable |= element is View tappable && IsTappable(tappable);
        switch (element)
        {
            case Label label when !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()) && (inTappable || item == null):
                var text = label.Text ?? label.FormattedText.ToString();
                Add(inTappable ? "tap label" : "label", inTappable && label.BackgroundColor != null ? $"{text} ({label.BackgroundColor.ToArgbHex()})" : text);
                break;
            case Button button:
                Add("button", button.BackgroundColor == null ? button.Text : $"{button.Text} ({button.BackgroundColor.ToArgbHex()})");
                break;
            case Entry entry:
                Add($"entry {entry.StyleId}", $"\"{entry.Text}\" ({entry.Placeholder})");
                break;
            case Picker picker:
                Add($"picker {picker.StyleId}", $"{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "(none)")} [{string.Join(" | ", picker.Items.Take(12))}{(picker.Items.Count > 12 ? $" | … {picker.Items.Count - 12} more" : "")}]");
                break;
            case CheckBox checkBox:
                Add("checkbox", checkBox.IsChecked ? "[x]" : "[ ]");
                break;
            case RadioButton radio:
                Add("radio", $"{(radio.IsChecked ? "(o)" : "( )")} {radio.Content}");
                return;
            case ActivityIndicator indicator when indicator.IsRunning:
                Add("busy", "loading");
                break;
            case Image image when IsTappable(image):
                Add("tap image", $"{(image.Source as FileImageSource)?.File}");
                break;
            case LiveChartsCore.SkiaSharpView.Maui.PieChart pie:
                Add("chart", $"{pie.Series?.Count() ?? 0} series");
                break;
            case LiveChartsCore.SkiaSharpView.Maui.PolarChart polar:
                Add("chart", $"{polar.Series?.Count(s => s != null) ?? 0} series");
                break;
            case View view when IsTappable(view) && !Texts(view).Any():
                Add("tap", string.Join(" ", Images(view)));
                break;
        }
        if (element is ItemsView itemsView)
        {
            foreach (var (dataItem, view) in ItemViews(itemsView))
            {
                items.Add(new ScreenItem(items.Count + 1, "item", string.Join(" ", Texts(view)), depth, itemsView, dataItem));
                Walk(view, depth + 1, items, dataItem);
            }
            return;
        }
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>())
                Walk(child, depth, items, item, inTappable);
    }

    /// <summary>
    /// A field whose border (its parent's or grandparent's) is red is marked so.
    /// </summary>
    static string RedBorder(Element element) =>
        new[] { element.Parent, element.Parent?.Parent }.OfType<Border>().FirstOrDefault()?.Stroke is SolidColorBrush { Color: var color } && color == Colors.Red ? " [red border]" : "";

    static bool IsTappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static IEnumerable<string> Texts(Element element)
    {
        if (element is VisualElement visual && !visual.IsVisible) yield break;
        if (element is Label label && !string.IsNullOrEmpty(label.Text)) yield return label.Text;
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>())
                foreach (var text in Texts(child))
                    yield return text;
    }

    static IEnumerable<string> Images(Element element) =>
        (element is Image { Source: FileImageSource file } ? new[] { file.File } : Enumerable.Empty<string>())
            .Concat(element is IVisualTreeElement tree ? tree.GetVisualChildren().OfType<Element>().SelectMany(Images) : Enumerable.Empty<string>());

    /// <summary>
    /// What a renderer does for a CollectionView: one view from the template per item, kept while
    /// the item is in the list.
    /// </summary>
    IEnumerable<(object, View)> ItemViews(ItemsView itemsView)
    {
        var views = itemViews.GetOrCreateValue(itemsView);
        var current = itemsView.ItemsSource?.Cast<object>().ToList() ?? new();
        foreach (var gone in views.Keys.Except(current).ToList())
            views.Remove(gone);
        foreach (var dataItem in current)
        {
            if (!views.TryGetValue(dataItem, out var view))
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(dataItem, itemsView) : itemsView.ItemTemplate;
                view = template?.CreateContent() as View ?? new Label { Text = $"{dataItem}" };
                view.BindingContext = dataItem;
                views[dataItem] = view;
            }
            yield return (dataItem, view);
        }
    }

    /// <summary>
    /// Finds a screen item by its number, its name, or its text (the exact text first, then a part of it).
    /// </summary>
    public ScreenItem Find(string target, Func<ScreenItem, bool> accepts = null)
    {
        var items = Items().Where(accepts ?? (_ => true)).ToList();
        if (int.TryParse(target, out var number))
            return items.FirstOrDefault(i => i.Number == number) ?? throw new ArgumentException($"nothing numbered {target}");
        return items.FirstOrDefault(i => i.Kind == target || i.Kind.EndsWith(" " + target))
            ?? items.FirstOrDefault(i => i.Text == target)
            ?? items.FirstOrDefault(i => i.Text.Contains(target, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"nothing shows \"{target}\"");
    }

    /// <summary>
    /// A finger's tap: a button clicks, a check box or radio button checks, an item of a selectable
    /// list is selected, anything else runs its tap gestures (or its nearest tappable parent's).
    /// </summary>
    public void Tap(string target)
    {
        var found = Find(target);
        Loop.Invoke(() =>
        {
            switch (found.Element)
            {
                case Button button: button.SendClicked(); break;
                case CheckBox checkBox: checkBox.IsChecked = !checkBox.IsChecked; break;
                case RadioButton radio: radio.IsChecked = true; break;
                case SelectableItemsView list when found.Kind == "item" && list.SelectionMode != SelectionMode.None: list.SelectedItem = found.Item; break;
                default:
                    var view = found.Kind == "item" ? itemViews.GetOrCreateValue((ItemsView)found.Element)[found.Item] : found.Element as View;
                    while (view != null && !IsTappable(view)) view = view.Parent as View;
                    if (view == null) throw new ArgumentException($"\"{found.Text}\" takes no tap");
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        SendTapped(tap, view, null);
                    break;
            }
        });
        Settle();
    }

    public void Type(string target, string text)
    {
        var found = Find(target, i => i.Element is InputView);
        Loop.Invoke(() => ((InputView)found.Element).Text = text);
        Settle();
    }

    public void Pick(string target, string value)
    {
        var found = Find(target, i => i.Element is Picker);
        Loop.Invoke(() =>
        {
            var picker = (Picker)found.Element;
            var index = picker.Items.IndexOf(value);
            picker.SelectedIndex = index >= 0 ? index : int.Parse(value);
        });
        Settle();
    }

    /// <summary>
    /// Switches the phone's network on or off.
    /// </summary>
    public void Network(bool on) => ((OnlineConnectivity)Connectivity.Current).NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;

    /// <summary>
    /// The navigation bar's back arrow.
    /// </summary>
    public void Back()
    {
        Loop.Invoke(() => Shell.Current.CurrentPage.Navigation.PopAsync());
        Settle();
    }

    class LogWriter : TextWriter
    {
        readonly TextWriter inner;
        readonly List<string> log;
        public LogWriter(TextWriter inner, List<string> log) { this.inner = inner; this.log = log; }
        public override System.Text.Encoding Encoding => inner.Encoding;
        public override void Write(char value) => inner.Write(value);
        public override void WriteLine(string value)
        {
            lock (log) log.Add(value);
            inner.WriteLine(value);
        }
    }

    class PhoneServices : IServiceProvider, IKeyedServiceProvider
    {
        const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
        readonly IServiceProvider services;
        readonly Func<Page, AlertArguments, Task<bool>> alert;

        public PhoneServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> alert)
        {
            this.services = services;
            this.alert = alert;
        }

        public object GetService(Type serviceType) => services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey) =>
            AlertKey.Equals(serviceKey) && serviceType.IsInstanceOfType(alert) ? alert : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"no {serviceType} for {serviceKey}");
    }

    class HeadlessHandler : IViewHandler
    {
        public HeadlessHandler(IMauiContext context) => MauiContext = context;
        public IMauiContext MauiContext { get; private set; }
        public IElement VirtualView { get; private set; }
        IView IViewHandler.VirtualView => VirtualView as IView;
        public object PlatformView => null;
        public bool HasContainer { get; set; }
        public object ContainerView => null;
        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() => VirtualView = null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
    }
}

/// <summary>
/// Counts the HTTP requests on their way, so the phone knows when the app is waiting for none.
/// </summary>
static class HttpWatch
{
    static int inFlight;
    static bool installed;
    public static int InFlight => Volatile.Read(ref inFlight);

    public static void Install()
    {
        if (installed) return;
        installed = true;
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
                }));
        }));
    }

    class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnCompleted() { }
        public void OnError(Exception error) { }
        public void OnNext(T value) => next(value);
    }
}
