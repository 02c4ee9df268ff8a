// Stand-in for Xamarin.Forms (not the library): bindable properties and objects, kept for real:
// values, defaults, change callbacks, binding context inheritance and simple one-way bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);

    public delegate object CoerceValueDelegate(BindableObject bindable, object value);

    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class BindableProperty
    {
        private BindableProperty()
        {
        }

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        internal ValidateValueDelegate ValidateValue { get; private set; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; private set; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; private set; }
        internal CoerceValueDelegate CoerceValue { get; private set; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; private set; }

        /// <summary>
        /// Xamarin.Forms throws ArgumentNullException for a null propertyName or returnType, and
        /// ArgumentException when a default value does not match the return type. This stub checks
        /// for none of them.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }

            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DeclaringType = declaringType,
                DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode,
                ValidateValue = validateValue,
                PropertyChanged = propertyChanged,
                PropertyChanging = propertyChanging,
                CoerceValue = coerceValue,
                DefaultValueCreator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
        }
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
        }

        /// <summary>
        /// Xamarin.Forms rejects a null or blank path here. This stub keeps it, and applyBinding
        /// then binds the target to the source object itself.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        private readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        private readonly Dictionary<BindableProperty, Binding> _bindings = new Dictionary<BindableProperty, Binding>();
        private readonly Dictionary<BindableProperty, INotifyPropertyChanged> _bindingSources = new Dictionary<BindableProperty, INotifyPropertyChanged>();
        private bool _bindingContextSetLocally;
        private object _inheritedBindingContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set
            {
                _bindingContextSetLocally = true;
                setBindingContext(value);
            }
        }

        internal void SetInheritedBindingContext(object value)
        {
            _inheritedBindingContext = value;
            if (_bindings.ContainsKey(BindingContextProperty))
            {
                applyBinding(BindingContextProperty);
            }
            else if (!_bindingContextSetLocally)
            {
                setBindingContext(value);
            }
        }

        private void setBindingContext(object value)
        {
            if (ReferenceEquals(GetValue(BindingContextProperty), value))
            {
                return;
            }

            SetValue(BindingContextProperty, value);
            foreach (var property in new List<BindableProperty>(_bindings.Keys))
            {
                if (property != BindingContextProperty)
                {
                    applyBinding(property);
                }
            }

            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        public object GetValue(BindableProperty property)
        {
            if (_values.TryGetValue(property, out var value))
            {
                return value;
            }

            if (property.DefaultValueCreator != null)
            {
                value = property.DefaultValueCreator(this);
                _values[property] = value;
                return value;
            }

            return property.DefaultValue;
        }

        /// <summary>
        /// Nothing is converted or type-checked here, so a value of the wrong type is stored as
        /// given. Xamarin.Forms instead tries to convert the value to the return type and leaves
        /// the property unchanged when it cannot.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            }

            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }

            var oldValue = GetValue(property);
            if (Equals(oldValue, value))
            {
                return;
            }

            property.PropertyChanging?.Invoke(this, oldValue, value);
            _values[property] = value;
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, oldValue, value);
        }

        public void SetBinding(BindableProperty targetProperty, string path) => SetBinding(targetProperty, new Binding(path));

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            // Any BindingBase that is not a Binding is stored as null and never applied, and a
            // null binding is accepted. Xamarin.Forms applies every binding kind and throws
            // ArgumentNullException for a null one.
            _bindings[targetProperty] = binding as Binding;
            applyBinding(targetProperty);
        }

        private void applyBinding(BindableProperty property)
        {
            var binding = _bindings[property];
            if (_bindingSources.TryGetValue(property, out var oldSource))
            {
                oldSource.PropertyChanged -= onSourcePropertyChanged;
                _bindingSources.Remove(property);
            }

            // A binding of the binding context itself reads the context the parent hands down, as in Xamarin.Forms.
            var source = binding?.Source ?? (property == BindingContextProperty ? _inheritedBindingContext : BindingContext);
            if (binding == null || source == null)
            {
                return;
            }

            var path = string.IsNullOrEmpty(binding.Path) ? "." : binding.Path;
            var value = source;
            foreach (var part in path.Split('.'))
            {
                if (part.Length == 0 || value == null)
                {
                    continue;
                }

                value = value.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance)?.GetValue(value);
            }

            if (binding.Converter != null)
            {
                value = binding.Converter.Convert(value, property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }

            if (binding.StringFormat != null)
            {
                value = string.Format(binding.StringFormat, value);
            }

            if (property == BindingContextProperty)
            {
                setBindingContext(value);
            }
            else
            {
                SetValue(property, value);
            }

            // Only the first object of the path is watched, so changes deeper in the path are not
            // seen. Mode matters only as OneTime, so TwoWay and OneWayToSource never write back to
            // the source. Xamarin.Forms watches each part of the path and writes back.
            if (source is INotifyPropertyChanged notifying && binding.Mode != BindingMode.OneTime)
            {
                notifying.PropertyChanged += onSourcePropertyChanged;
                _bindingSources[property] = notifying;
            }
        }

        private void onSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var pair in new List<KeyValuePair<BindableProperty, INotifyPropertyChanged>>(_bindingSources))
            {
                var root = _bindings[pair.Key].Path?.Split('.')[0];
                if (ReferenceEquals(pair.Value, sender) && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == root))
                {
                    applyBinding(pair.Key);
                }
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Enum)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type)
        {
            ConverterTypeName = type.AssemblyQualifiedName;
        }

        public string ConverterTypeName { get; }
    }
}
