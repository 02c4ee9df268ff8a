/*
 * Android-side setup for the app. A resource class holds fixed XML resource ids. A platform effect
 * makes bottom navigation tabs always show their labels. A notification service is configured with
 * a channel id and icon id. A platform initializer registers the current activity and Android
 * service implementations with the Prism container, so the notification service can receive the
 * activity through its constructor. Two renderers adjust controls: one switches a cell's
 * background on selection, and one sets checkbox tint colours.
 */
namespace Veldatix.Torvalix.App.Droid {
    public partial class Resource {
        public partial class Styleable {
            private Styleable() {
            }
        }
        public class Xml {
            public const int file_paths = 2131755008;
            public const int image_share_filepaths = 2131755009;
            public const int standalone_badge = 2131755010;
            public const int standalone_badge_gravity_bottom_end = 2131755011;
            public const int standalone_badge_gravity_bottom_start = 2131755012;
            public const int standalone_badge_gravity_top_start = 2131755013;
            public const int standalone_badge_offset = 2131755014;
            public const int xamarin_essentials_fileprovider_file_paths = 2131755015;
            /// <summary>
            /// The static constructor runs once, on first use of the class, and asks the
            /// Xamarin.Android runtime to update resource id values.
            /// </summary>
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml() {
            }
        }
    }
}
namespace Veldatix.Torvalix.App.Droid.Effects {
    using Android.Views;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using Google.Android.Material.BottomNavigation;
    
    
    /// <summary>
    /// Applied to a tabbed page, this effect makes every bottom navigation item show its label.
    /// Without it, Material may hide labels on items that are not selected.
    /// </summary>
    public class NoShiftEffect : PlatformEffect {
        protected override void OnAttached() {
            // The lookup assumes a specific native layout: the container's first child is a view
            // group, and that group's second child is the bottom bar. If the layout differs, the
            // effect returns without changing anything.
            ViewGroup container = Container.GetChildAt(0) as ViewGroup;
            if ((container == null)) {
                return;
            }
            BottomNavigationView bottomBar = container.GetChildAt(1) as BottomNavigationView;
            if ((bottomBar == null)) {
                return;
            }
            bottomBar.LabelVisibilityMode = LabelVisibilityMode.LabelVisibilityLabeled;
        }
        
        /// <summary>
        /// Nothing is undone on detach, so the label mode stays as set.
        /// </summary>
        protected override void OnDetached() {
        }
    }
}
namespace Veldatix.Torvalix.App.Droid.Services {
    using Veldatix.Base.App.Interface.Services;
    using Xamarin.Forms;
    
    
    public partial class KeyboardHeightService : IKeyboardHeightService {
    }
}
namespace Veldatix.Torvalix.App.Droid.Services {
    using Android.App;
    using Android.Content;
    using Veldatix.Base.App.Droid.Services;
    
    
    public class NotificationService : NotificationServiceBase {
        public NotificationService(Activity context) : 
                base(context) {
        }
        
        protected override string NotificationChannelId => "com.veldatix.Example";
        
        public override int AndroidResourceId => 2131165599;
    }
}
namespace Veldatix.Torvalix.App.Droid.Services {
    using Android.App;
    using Veldatix.Base.App.Interface.Services;
    using Veldatix.Base.App.Service.Other;
    using Prism.Ioc;
    
    
    public class PlatformInitializer : Veldatix.Base.App.Service.Other.PlatformInitializer {
        
        private readonly Activity _activity;
        
        public PlatformInitializer(Activity activity) {
            _activity = activity;
        }
        
        /// <summary>
        /// Prism calls this hook to add the registrations that only this Android app provides.
        /// </summary>
        protected override void RegisterAppSpecificTypes(IContainerRegistry container) {
            // The activity is registered as an instance so that any registered type whose
            // constructor takes an Activity can be built, as NotificationService's does.
            container.RegisterInstance(_activity);
            // Each singleton registration yields one shared instance per container.
            container.RegisterSingleton<ILocalize, Localize>();
            container.RegisterSingleton<IKeyboardHeightService, KeyboardHeightService>();
            container.RegisterSingleton<INotificationService, NotificationService>();
        }
    }
}
namespace Veldatix.Torvalix.App.Droid.Controls {
    using System.ComponentModel;
    using Android.Graphics;
    using Android.Views;
    using Veldatix.Base.App.Droid.Controls;
    using Veldatix.Torvalix.App.UserControls;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using Color = Xamarin.Forms.Color;
    using View = Android.Views.View;
    
    
    public class SelectedViewCellRenderer : ViewCellRenderer {
        
        /// <summary>
        /// The most recently created native cell view.
        /// </summary>
        private View _cell;
        
        /// <summary>
        /// The background colour the cell's content had when the cell was built. It is restored
        /// when the cell is deselected.
        /// </summary>
        private Color _normalBackground;
        
        protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, global::Android.Content.Context context) {
            _cell = base.GetCellCore(item, convertView, parent, context);
            // Both casts throw InvalidCastException if the item is not a SelectedViewCell, so this
            // renderer only works for that cell type.
            _normalBackground = ((ViewCell)(SelectedViewCell)item).View.BackgroundColor;
            return _cell;
        }
        
        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.OnCellPropertyChanged(sender, e);
            // Only changes to IsSelected are handled here; every other property change goes to the
            // base class alone.
            if ((e.PropertyName == SelectedViewCell.IsSelectedProperty.PropertyName)) {
                var cell = ((SelectedViewCell)(sender));
                // A selected cell's background is cleared to Color.Default. Deselecting puts back
                // the colour captured in GetCellCore.
                if (cell.IsSelected) {
                    ((ViewCell)(Cell)cell).View.BackgroundColor = Color.Default;
                }
                else {
                    ((ViewCell)(Cell)cell).View.BackgroundColor = _normalBackground;
                }
            }
        }
    }
}
namespace Veldatix.Torvalix.App.Droid.Controls {
    using Android.Content;
    using Android.Graphics;
    using Veldatix.Base.App.Droid.Controls;
    
    
    public class CheckBoxRenderer : Veldatix.Base.App.Droid.Controls.CheckBoxRenderer {
        
        public CheckBoxRenderer(Context context) : 
                base(context) {
        }
        
        /// <summary>
        /// Checked and indeterminate states use the same mid-grey, RGB(151, 151, 151), so the two
        /// states look alike in colour.
        /// </summary>
        protected override Color CheckedColor => Color.Rgb(151, 151, 151);
        
        protected override Color IndeterminateColor => Color.Rgb(151, 151, 151);
    }
}
