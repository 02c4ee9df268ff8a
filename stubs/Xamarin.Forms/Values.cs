// Stand-in for Xamarin.Forms (not the library): value types and enums the app's code uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Xamarin.Forms
{
    public struct Color
    {
        private readonly bool _isDefault;

        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
            _isDefault = false;
        }

        private Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static Color Default => new Color(true);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color White => FromHex("#FFFFFF");
        public static Color Black => FromHex("#000000");
        public static Color Gray => FromHex("#808080");
        public static Color LightGray => FromHex("#D3D3D3");
        public static Color Red => FromHex("#FF0000");
        public static Color Green => FromHex("#008000");
        public static Color LightGreen => FromHex("#90EE90");
        public static Color Blue => FromHex("#0000FF");
        public static Color Yellow => FromHex("#FFFF00");
        public static Color Orange => FromHex("#FFA500");
        public static Color LightCoral => FromHex("#F08080");

        /// <summary>Reads #RGB, #ARGB, #RRGGBB and #AARRGGBB.</summary>
        public static implicit operator System.Drawing.Color(Color color)
            => System.Drawing.Color.FromArgb((int)(color.A * 255), (int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255));

        public static Color FromHex(string hex)
        {
            // Other digit counts go straight to uint.Parse here, so an empty string throws and
            // five digits give a colour with alpha 0; Xamarin.Forms returns Default for such
            // lengths.
            hex = hex.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            }

            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }

            var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color(((argb >> 16) & 0xFF) / 255.0, ((argb >> 8) & 0xFF) / 255.0, (argb & 0xFF) / 255.0, (argb >> 24) / 255.0);
        }

        public static bool operator ==(Color color1, Color color2) => color1.Equals(color2);

        public static bool operator !=(Color color1, Color color2) => !color1.Equals(color2);

        public override bool Equals(object obj)
        {
            return obj is Color other && other._isDefault == _isDefault && other.R == R && other.G == G && other.B == B && other.A == A;
        }

        public override int GetHashCode() => HashCode.Combine(_isDefault, R, G, B, A);
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public void Deconstruct(out double x, out double y)
        {
            x = X;
            y = Y;
        }
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill
    }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static LayoutOptions Fill => new LayoutOptions(LayoutAlignment.Fill, false);
        public static LayoutOptions Center => new LayoutOptions(LayoutAlignment.Center, false);
        public static LayoutOptions FillAndExpand => new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
    }

    public struct FlexBasis
    {
        public FlexBasis(float length, bool isRelative = false)
        {
            Length = length;
            IsRelative = isRelative;
        }

        public float Length { get; }
        public bool IsRelative { get; }

        public static FlexBasis Auto => new FlexBasis(-1);
    }

    public class RowDefinition : BindableObject
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class ColumnDefinition : BindableObject
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class DefinitionCollection<T> : Collection<T> where T : BindableObject
    {
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
    }

    public class Keyboard
    {
        private readonly string _name;

        private Keyboard(string name)
        {
            _name = name;
        }

        public static Keyboard Default { get; } = new Keyboard(nameof(Default));
        public static Keyboard Numeric { get; } = new Keyboard(nameof(Numeric));

        public override string ToString() => _name;
    }

    public class Easing
    {
        private readonly Func<double, double> _easingFunc;

        public Easing(Func<double, double> easingFunc)
        {
            _easingFunc = easingFunc;
        }

        public double Ease(double v) => _easingFunc(v);

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1, 3) + 1);
    }

    public enum ScrollToPosition
    {
        MakeVisible,
        Start,
        Center,
        End
    }

    public enum FlyoutLayoutBehavior
    {
        Default,
        SplitOnLandscape,
        Split,
        Popover,
        SplitOnPortrait
    }

    public enum TargetIdiom
    {
        Unsupported,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill
    }

    public enum ListViewCachingStrategy
    {
        RetainElement,
        RecycleElement,
        RecycleElementAndDataTemplate
    }

    public enum WebNavigationResult
    {
        Success,
        Cancel,
        Timeout,
        Failure
    }

    public class Effect
    {
    }

    /// <summary>An effect that a platform would resolve by its id; here it only carries its settings.</summary>
    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            EffectId = effectId;
        }

        public string EffectId { get; }
    }

    public abstract class TypeConverter
    {
        public abstract object ConvertFromInvariantString(string value);
    }

    public class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            // Enum.TryParse also accepts digits, so "2" is read as NamedSize.Small and gives 12
            // rather than 2, and "20" matches no named size and gives 14; Xamarin.Forms tries the
            // string as a number first.
            return Enum.TryParse(value, out NamedSize namedSize)
                ? Device.GetNamedSize(namedSize, typeof(Label))
                : double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
