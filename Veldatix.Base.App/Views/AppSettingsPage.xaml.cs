/*
 * Builds a tabbed settings page from its XAML tabs, inserts a message queue tab at a fixed
 * position, and adds one checkbox per caller-supplied title and view-model property name to the
 * developer-mode stack. Each checkbox binds its checked state to the named property and its
 * visibility to the developer-mode flag, both resolved against the binding context it inherits.
 */
using Veldatix.Base.App.Behaviors;
using Veldatix.Base.App.Controls;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CheckBox = Veldatix.Base.App.Controls.CheckBox;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsPage : ExtendedTabbedPage
    {
        private const int MessageQueueOrderIndex = 2;

        public AppSettingsPage(IEnumerable<(string Title, string ViewModelPropertyName)> developerModeCheckboxes)
        {
            InitializeComponent();

            // The XAML must define at least two tabs, because the inserted page becomes the third
            // tab.
            Children.Insert(MessageQueueOrderIndex, GetMessageQueuePage());
            addDeveloperModeCheckboxes(developerModeCheckboxes);
        }

        /// <summary>
        /// Derived pages can override this to supply a different queue tab.
        /// </summary>
        protected virtual ContentPage GetMessageQueuePage()
        {
            return new MessageQueuePage
            {
                IconImageSource = "message_queue.png",
                Title = Service.Localization.EmbeddedResources.Instance.MessageQueue
            };
        }

        private void addDeveloperModeCheckboxes(IEnumerable<(string Title, string ViewModelPropertyName)> list)
        {
            CheckBox getCheckbox(string title, string viewModelPropertyName)
            {
                var checkBox = new CheckBox()
                {
                    DefaultText = title,
                    DisableTextResizing = true,
                };
                checkBox.SetBinding(CheckBox.CheckedProperty, new Binding(viewModelPropertyName));
                // Keeps every such checkbox hidden while the view model's developer-mode flag is
                // false.
                checkBox.SetBinding(IsVisibleProperty, new Binding("IsDeveloperModeEnabled"));
                return checkBox;
            }

            foreach (var (title, viewModelPropertyName) in list)
                _developerModeStackLayout.Children.Add(getCheckbox(title, viewModelPropertyName));
        }
    }
}
