// Stand-in for LiveChartsCore.SkiaSharpView.Maui (not served here): chart views that hold the series,
// visual elements and axes the pages bind, and draw nothing. The series and axes themselves are the
// real LiveChartsCore.SkiaSharpView ones.
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;

namespace LiveChartsCore.SkiaSharpView.Maui;

/// <summary>
/// This stub only stores what is bound and draws nothing. LiveCharts' PieChart renders the series
/// and has many more bindable properties, such as legend and tooltip settings.
/// </summary>
public class PieChart : ContentView
{
    public static readonly BindableProperty SeriesProperty =
        BindableProperty.Create(nameof(Series), typeof(IEnumerable<ISeries>), typeof(PieChart));

    public static readonly BindableProperty VisualElementsProperty =
        BindableProperty.Create(nameof(VisualElements), typeof(IEnumerable<IChartElement>), typeof(PieChart));

    public IEnumerable<ISeries> Series
    {
        get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
        set => SetValue(SeriesProperty, value);
    }

    public IEnumerable<IChartElement> VisualElements
    {
        get => (IEnumerable<IChartElement>)GetValue(VisualElementsProperty);
        set => SetValue(VisualElementsProperty, value);
    }
}

/// <summary>
/// Like PieChart here, this PolarChart only holds its bindings, unlike LiveCharts' own PolarChart,
/// which draws them.
/// </summary>
public class PolarChart : ContentView
{
    public static readonly BindableProperty SeriesProperty =
        BindableProperty.Create(nameof(Series), typeof(IEnumerable<ISeries>), typeof(PolarChart));

    public static readonly BindableProperty AngleAxesProperty =
        BindableProperty.Create(nameof(AngleAxes), typeof(IEnumerable<IPolarAxis>), typeof(PolarChart));

    public static readonly BindableProperty RadiusAxesProperty =
        BindableProperty.Create(nameof(RadiusAxes), typeof(IEnumerable<IPolarAxis>), typeof(PolarChart));

    public IEnumerable<ISeries> Series
    {
        get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
        set => SetValue(SeriesProperty, value);
    }

    public IEnumerable<IPolarAxis> AngleAxes
    {
        get => (IEnumerable<IPolarAxis>)GetValue(AngleAxesProperty);
        set => SetValue(AngleAxesProperty, value);
    }

    public IEnumerable<IPolarAxis> RadiusAxes
    {
        get => (IEnumerable<IPolarAxis>)GetValue(RadiusAxesProperty);
        set => SetValue(RadiusAxesProperty, value);
    }
}
