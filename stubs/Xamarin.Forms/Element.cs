// Stand-in for Xamarin.Forms (not the library): the element tree. Elements know their parent and
// logical children and pass their binding context on to them. Nothing is measured or rendered.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        private readonly List<Element> _logicalChildren = new List<Element>();

        public Element Parent { get; set; }

        public string AutomationId { get; set; }

        public IList<Effect> Effects { get; } = new List<Effect>();

        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        protected internal void AddLogicalChild(Element child)
        {
            if (child == null)
            {
                return;
            }

            child.Parent = this;
            _logicalChildren.Add(child);
            child.SetInheritedBindingContext(BindingContext);
        }

        protected internal void RemoveLogicalChild(Element child)
        {
            if (child != null && _logicalChildren.Remove(child))
            {
                child.Parent = null;
            }
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in _logicalChildren)
            {
                child.SetInheritedBindingContext(BindingContext);
            }

            base.OnBindingContextChanged();
        }
    }

    /// <summary>A list whose items become logical children of its owner.</summary>
    public class ElementCollection<T> : Collection<T> where T : Element
    {
        private readonly Element _owner;

        public ElementCollection(Element owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _owner.AddLogicalChild(item);
        }

        protected override void SetItem(int index, T item)
        {
            _owner.RemoveLogicalChild(this[index]);
            base.SetItem(index, item);
            _owner.AddLogicalChild(item);
        }

        protected override void RemoveItem(int index)
        {
            _owner.RemoveLogicalChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                _owner.RemoveLogicalChild(item);
            }

            base.ClearItems();
        }
    }

    public class NavigableElement : Element
    {
        public Style Style { get; set; }

        /// <summary>
        /// An element that is not a page gets an empty navigation stack here. In Xamarin.Forms, a
        /// view inside a page uses its page's navigation.
        /// </summary>
        public virtual INavigation Navigation => new PageNavigation(this as Page);
    }

    public class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);

        public VisualElement()
        {
            Behaviors = new BehaviorList(this);
        }

        public event EventHandler SizeChanged;
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public IList<Behavior> Behaviors { get; }

        public Color BackgroundColor { get; set; } = Color.Default;

        public double HeightRequest { get; set; } = -1;

        public double WidthRequest { get; set; } = -1;

        public double Width { get; private set; } = -1;

        public double Height { get; private set; } = -1;

        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);

        /// <summary>Gives the element its size, as a layout pass would.</summary>
        public void Layout(Rectangle bounds)
        {
            if (Width == bounds.Width && Height == bounds.Height)
            {
                return;
            }

            Width = bounds.Width;
            Height = bounds.Height;
            OnSizeAllocated(Width, Height);
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool Focus()
        {
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;

        public Thickness Margin { get; set; }

        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public abstract class Layout : View
    {
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout()
        {
            Children = new ElementCollection<T>(this);
        }

        public IList<T> Children { get; }
    }

    public class StackLayout : Layout<View>
    {
    }

    public class AbsoluteLayout : Layout<View>
    {
    }

    public class RelativeLayout : Layout<View>
    {
    }

    public class FlexLayout : Layout<View>
    {
        public static readonly BindableProperty BasisProperty =
            BindableProperty.CreateAttached("Basis", typeof(FlexBasis), typeof(FlexLayout), FlexBasis.Auto);

        public static void SetBasis(BindableObject bindable, FlexBasis value)
        {
            bindable.SetValue(BasisProperty, value);
        }
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty =
            BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty =
            BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);

        private readonly GridList _children;

        public Grid()
        {
            _children = new GridList(this);
        }

        public new IGridList<View> Children => _children;

        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);

            void AddHorizontal(View view);
        }

        private class GridList : Collection<View>, IGridList<View>
        {
            private readonly Grid _grid;

            public GridList(Grid grid)
            {
                _grid = grid;
            }

            public void Add(View view, int left, int top)
            {
                view.SetValue(ColumnProperty, left);
                view.SetValue(RowProperty, top);
                Add(view);
            }

            public void AddHorizontal(View view)
            {
                var column = 0;
                foreach (var child in this)
                {
                    column = Math.Max(column, (int)child.GetValue(ColumnProperty) + 1);
                }

                Add(view, column, 0);
            }

            /// <summary>
            /// Only insert and remove reach the layout's logical children here. Clear and replacing
            /// by index change only this list, whereas in Xamarin.Forms they also remove the grid's
            /// children.
            /// </summary>
            protected override void InsertItem(int index, View item)
            {
                base.InsertItem(index, item);
                ((Layout<View>)_grid).Children.Add(item);
            }

            protected override void RemoveItem(int index)
            {
                ((Layout<View>)_grid).Children.Remove(this[index]);
                base.RemoveItem(index);
            }
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        private View _content;

        public View Content
        {
            get => _content;
            set
            {
                RemoveLogicalChild(_content);
                _content = value;
                AddLogicalChild(value);
            }
        }
    }

    public class Frame : ContentView
    {
    }

    public class ScrollView : Layout
    {
    }

    public class ContentPresenter : Layout
    {
    }
}
