// Stand-in for CommunityToolkit.Maui's Expander (not served here): the header always shows, the
// content only while expanded, and a tap on the header toggles it.
namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Expander : VerticalStackLayout
{
    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (bindable, _, value) => { if (((Expander)bindable).Content is View content) content.IsVisible = (bool)value; });

    readonly TapGestureRecognizer headerTap = new();
    View header;
    View content;

    public Expander()
    {
        headerTap.Tapped += (_, _) => IsExpanded = !IsExpanded;
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public View Header
    {
        get => header;
        set
        {
            if (header != null) { header.GestureRecognizers.Remove(headerTap); Children.Remove(header); }
            header = value;
            header.GestureRecognizers.Add(headerTap);
            Children.Insert(0, header);
        }
    }

    public View Content
    {
        get => content;
        set
        {
            if (content != null) Children.Remove(content);
            content = value;
            content.IsVisible = IsExpanded;
            Children.Add(content);
        }
    }
}
