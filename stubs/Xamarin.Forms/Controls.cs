// Stand-in for Xamarin.Forms (not the library): the controls, as plain property holders. Nothing renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor { get; set; }

        public double FontSize { get; set; }

        public TextAlignment VerticalTextAlignment { get; set; }
    }

    /// <summary>
    /// Nothing in this stub raises Clicked, whereas Xamarin.Forms raises it when the button is
    /// tapped.
    /// </summary>
    public class Button : View
    {
        public event EventHandler Clicked;

        public string Text { get; set; }

        public Color TextColor { get; set; }
    }

    public class ImageButton : View
    {
        public ICommand Command { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }

        public Aspect Aspect { get; set; }
    }

    public class BoxView : View
    {
    }

    public class ActivityIndicator : View
    {
    }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        /// <summary>
        /// Sets Progress and finishes at once, ignoring length and easing. Xamarin.Forms animates
        /// the change and also clamps Progress to 0..1, which this plain property does not.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }

    public class Switch : View
    {
    }

    public class WebView : View
    {
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        public WebViewSource Source { get; set; }

        /// <summary>Called by the host as the page loads an address, and when it has.</summary>
        public void SendNavigating(WebNavigatingEventArgs args) => Navigating?.Invoke(this, args);

        public void SendNavigated(WebNavigatedEventArgs args) => Navigated?.Invoke(this, args);
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView),
            propertyChanged: (bindable, oldValue, newValue) => ((InputView)bindable).TextChanged?.Invoke(bindable, new TextChangedEventArgs((string)oldValue, (string)newValue)));

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor { get; set; }

        public Keyboard Keyboard { get; set; } = Keyboard.Default;

        public int MaxLength { get; set; } = int.MaxValue;
    }

    public class Entry : InputView
    {
        public event EventHandler Completed;

        /// <summary>What the platform does when the user ends the entry with the return key.</summary>
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class SearchBar : InputView
    {
    }

    public class Editor : InputView
    {
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty MinimumDateProperty =
            BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1));

        /// <summary>
        /// Date is a plain property here, so it is not kept between MinimumDate and MaximumDate as
        /// Xamarin.Forms keeps it.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Today;

        public DateTime MinimumDate
        {
            get => (DateTime)GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
        }

        public DateTime MaximumDate { get; set; } = new DateTime(2100, 12, 31);
    }

    public class Picker : View
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(Picker), null, BindingMode.TwoWay);

        public string Title { get; set; }

        public IList ItemsSource { get; set; }

        public BindingBase ItemDisplayBinding { get; set; }

        public Color TextColor { get; set; }
    }

    public class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public IEnumerable ItemsSource { get; set; }
    }

    public class ListView : ItemsView<Cell>
    {
        private object _selectedItem;

        public ListView()
        {
        }

        public ListView(ListViewCachingStrategy cachingStrategy)
        {
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler Refreshing;

        public bool HasUnevenRows { get; set; }

        public bool IsPullToRefreshEnabled { get; set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public bool IsGroupingEnabled { get; set; }

        public object Header { get; set; }

        /// <summary>
        /// Does nothing in this stub, whereas Xamarin.Forms scrolls the list to the item.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated)
        {
        }
    }

    public class CollectionView : ItemsView<View>
    {
    }

    public abstract class Cell : Element
    {
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();

        public void ForceUpdateSize()
        {
        }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        private View _view;

        public View View
        {
            get => _view;
            set
            {
                RemoveLogicalChild(_view);
                _view = value;
                AddLogicalChild(value);
            }
        }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
        public static readonly BindableProperty IconImageSourceProperty =
            BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem));

        public event EventHandler Clicked;

        public bool IsDestructive { get; set; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        public ICommand Command { get; set; }

        /// <summary>What the platform does when the item is tapped.</summary>
        public void Activate()
        {
            Command?.Execute(null);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
    }

    public interface IGestureRecognizer
    {
    }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public event EventHandler Tapped;

        /// <summary>What the platform does when the view is tapped.</summary>
        public void SendTapped(View sender)
        {
            // Raises Tapped before running the command and passes empty event args. Xamarin.Forms
            // runs the command first and passes the command parameter in TappedEventArgs.
            Tapped?.Invoke(sender, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }
        }
    }

    public abstract class TableSectionBase : BindableObject
    {
    }

    public abstract class Behavior : BindableObject
    {
        internal abstract void AttachTo(BindableObject bindable);

        internal abstract void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        internal override void AttachTo(BindableObject bindable) => OnAttachedTo((T)bindable);

        internal override void DetachFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    /// <summary>The behaviors of an element: one added is attached to it, one removed is detached.</summary>
    internal class BehaviorList : System.Collections.ObjectModel.Collection<Behavior>
    {
        private readonly BindableObject _owner;

        public BehaviorList(BindableObject owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Only insert and remove attach and detach here, so Clear and replacing by index skip that
        /// step. Xamarin.Forms detaches and attaches behaviors for those operations too.
        /// </summary>
        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.AttachTo(_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].DetachFrom(_owner);
            base.RemoveItem(index);
        }
    }
}
