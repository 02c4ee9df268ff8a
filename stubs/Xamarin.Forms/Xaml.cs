// Stand-in for Xamarin.Forms (not the library): the Xamarin.Forms.Xaml members that code-behind and
// the generated InitializeComponent use. XAML markup is not interpreted.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "")
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            // Returns the view as it is; Xamarin.Forms reads the type's XAML here and builds its
            // elements onto the view.
            return view;
        }

        /// <summary>Puts an element written inside another where the XAML loader puts it: in the other's content property.</summary>
        public static void AddContent(object parent, object child)
        {
            var name = parent.GetType().GetCustomAttribute<ContentPropertyAttribute>(true).Name;
            var property = parent.GetType().GetProperties().First(x => x.Name == name);
            if (property.GetValue(parent) is IList list)
            {
                list.Add(child);
            }
            else
            {
                property.SetValue(parent, child);
            }
        }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }
}
