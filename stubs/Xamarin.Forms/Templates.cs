// Stand-in for Xamarin.Forms (not the library): templates, styles and platform values. XAML markup
// is not interpreted here; these exist so the XAML build step can name them.
using System;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        private readonly Func<object> _loadTemplate;

        protected ElementTemplate()
        {
        }

        protected ElementTemplate(Func<object> loadTemplate)
        {
            _loadTemplate = loadTemplate;
        }

        /// <summary>
        /// A template made without a loader gives null here; Xamarin.Forms throws
        /// InvalidOperationException instead.
        /// </summary>
        public object CreateContent() => _loadTemplate?.Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Type type) : base(() => Activator.CreateInstance(type))
        {
        }

        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public class ControlTemplate : ElementTemplate
    {
    }

    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
    }

    public sealed class Setter
    {
    }

    public abstract class TriggerBase : BindableObject
    {
    }

    public sealed class DataTrigger : TriggerBase
    {
        /// <summary>
        /// The target type is dropped; Xamarin.Forms' DataTrigger keeps it as TargetType.
        /// </summary>
        public DataTrigger(Type targetType)
        {
        }
    }

    public sealed class VisualState
    {
    }

    public sealed class VisualStateGroup
    {
    }

    public class VisualStateGroupList
    {
    }

    public class OnPlatform<T>
    {
    }

    public class On
    {
    }

    public sealed class OnIdiom<T>
    {
    }
}
