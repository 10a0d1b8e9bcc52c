/*
 * XAML markup extension that turns a key into a one-way binding on the shared localization
 * manager's indexer; ContentProperty lets the key be written without naming Name.
 */
namespace ZenveRia.Model
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    [ContentProperty(nameof(Name))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Name { get; set; }
        
        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding();
            binding.Mode = BindingMode.OneWay;  
            // Indexer path: Name "Save" gives path "[Save]", so the binding reads
            // Instance["Save"].
            binding.Path = $"[{Name}]";
            binding.Source = LocalizationResourceManager.Instance;           
            return binding;
        } 
        /// <summary>
        /// The non-generic interface member forwards to the typed method, so both return the same
        /// binding.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

}
