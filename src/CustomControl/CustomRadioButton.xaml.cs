/*
 * Hosts an inner radio button from the XAML page and exposes its state through bindable
 * properties. Whenever the inner button's checked state changes, the handler copies it into
 * IsChecked. IsChecked's default two-way binding mode then pushes the value back to a bound
 * source.
 */
namespace ZenveRia.CustomControl;

public partial class CustomRadioButton : ContentPage
{
    public static readonly BindableProperty ImageSourceProperty =
    BindableProperty.Create(nameof(ImageSource),
        typeof(string),
        typeof(CustomRadioButton),
        string.Empty, BindingMode.OneWay);

    public static readonly BindableProperty IsCheckedProperty =
   BindableProperty.Create(nameof(IsChecked),
       typeof(bool),
       typeof(CustomRadioButton),
       false, BindingMode.TwoWay);

    public string ImageSource
    {
        get => (string)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public bool IsChecked
    {
        get
        {
            return (bool)GetValue(IsCheckedProperty);
        }
        set
        {
            SetValue(IsCheckedProperty, value);
        }
    }

    public CustomRadioButton()
    {
        InitializeComponent();
        // Sync runs only from the inner button outward, so setting IsChecked from code or a
        // binding does not change radioButton.
        radioButton.CheckedChanged += (sn, e) =>
        {
            IsChecked = radioButton.IsChecked;
        };
    }

}
