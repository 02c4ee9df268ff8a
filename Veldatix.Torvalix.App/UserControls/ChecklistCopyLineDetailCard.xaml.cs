/*
 * Builds the input control for one checklist copy line the first time its binding context becomes
 * a line view model. The field type picks the control: factory-built views for text, date,
 * date-time and numeric fields, buttons or a picker for option fields, and a bare entry otherwise.
 * The chosen view goes into the _entryViewParent container. Option buttons live in that container
 * too, so the click handler can find them, clear the old selection, recolor them and write the
 * picked code back to the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Converters;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApplicationCurrent = Xamarin.Forms.Application;
using Application = Xamarin.Forms.Application;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistCopyLineDetailCard : StackLayout
    {
        private const string _buttonColor = "#ED7520";
        private string _secondaryBackGroundColor => "#EAE8E8";

        private readonly ChecklistCopyLineViewFactory _checklistCopyLineViewFactory;
        /// <summary>
        /// Set after the first successful build, so later binding context changes never rebuild or
        /// add a second view.
        /// </summary>
        private bool _isInitialized;
        private ChecklistCopyLineViewModel _checklistCopyLineViewModel;

        /// <summary>
        /// An option field gets buttons only when it has at most this many options and every
        /// description fits the title length limit below.
        /// </summary>
        private readonly int _maxButtonsPossible = 3;
        private readonly int _maxButtonTitleLengthPossible = 20;

        public ChecklistCopyLineDetailCard()
        {
            InitializeComponent();
            // The factory is resolved from the running application, so Application.Current must
            // already be set up when the card is constructed.
            _checklistCopyLineViewFactory = ApplicationCurrent.Current.Resolve<ChecklistCopyLineViewFactory>();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The exact type comparison means a subclass of the view model is rejected, as is a
            // null context, and nothing is built.
            if (BindingContext == null || _isInitialized || BindingContext.GetType() != typeof(ChecklistCopyLineViewModel))
            {
                return;
            }

            _checklistCopyLineViewModel = (ChecklistCopyLineViewModel)BindingContext;
            // The view goes into row 0, column 0 of the container.
            _entryViewParent.Children.Add(createView(), 0, 0);
            _isInitialized = true;
        }

        private View createView()
        {
            View view;

            switch (_checklistCopyLineViewModel.Entity.FieldType)
            {
                case Torvalix.Shared.Model.Enums.ChecklistFieldType.Text:
                    view = _checklistCopyLineViewFactory.CreateTextView(
                        _checklistCopyLineViewModel, Application.Current.Resources, "ChecklistCopyLineValue");
                    break;
                case Torvalix.Shared.Model.Enums.ChecklistFieldType.Date:
                    view = _checklistCopyLineViewFactory.CreateDateView(_checklistCopyLineViewModel);
                    break;
                case Torvalix.Shared.Model.Enums.ChecklistFieldType.DateTime:
                    view = _checklistCopyLineViewFactory.CreateDateTimeView(_checklistCopyLineViewModel);
                    break;
                case Torvalix.Shared.Model.Enums.ChecklistFieldType.Numeric:
                    view = _checklistCopyLineViewFactory.CreateNumericView(_checklistCopyLineViewModel, Application.Current.Resources);
                    break;
                case Torvalix.Shared.Model.Enums.ChecklistFieldType.Option:
                    view = createOptionsView();
                    break;
                // Field types with no case get an unbound entry, so anything typed there does not
                // reach the view model.
                default:
                    view = new Entry()
                    {
                        BackgroundColor = Color.FromHex(_secondaryBackGroundColor),
                        HeightRequest = 50
                    };
                    break;
            }

            return view;
        }

        private View createOptionsView()
        {
            // With three options of up to 20 characters each, this returns buttons. With four
            // options, or any description of 21 characters, it returns a picker. An empty option
            // list passes both tests and yields a group with no buttons.
            if (_checklistCopyLineViewModel.ChecklistOptionValues.Count <= _maxButtonsPossible &&
                    _checklistCopyLineViewModel.ChecklistOptionValues.All(x => x.Description.Length <= _maxButtonTitleLengthPossible))
            {
                return createButtonGroupView();
            }

            return createPickerView();
        }

        private View createPickerView()
        {
            var isEnabledToColorConverter = new IsEnabledToColorConverter();

            var picker = new Picker()
            {
                Title = EmbeddedResources.Instance.SelectOption,
                ItemsSource = _checklistCopyLineViewModel.ChecklistOptionValues,
                ItemDisplayBinding = new Binding("Description"),
                BackgroundColor = Color.FromHex(_secondaryBackGroundColor),
                TextColor = (Color)isEnabledToColorConverter.Convert(
                   _checklistCopyLineViewModel.IsEditable,
                   _checklistCopyLineViewModel.TextValue.GetType(),
                    "Text",
                null)
            };

            // The two-way binding resolves against the inherited view model, so a pick updates
            // SelectedOptionValue and a model change moves the selection.
            picker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedOptionValue", BindingMode.TwoWay));

            return picker;
        }

        private View createButtonGroupView()
        {
            // The container is replaced before the loop, because buttonClicked later reads the
            // buttons back from _entryViewParent.
            _entryViewParent = new Grid();

            foreach (var checklistOptionValue in _checklistCopyLineViewModel.ChecklistOptionValues)
            {
                var button = new CustomButton()
                {
                    Text = checklistOptionValue.Description,
                    Code = checklistOptionValue.Code,
                    IsSelected = checklistOptionValue.Code == _checklistCopyLineViewModel.OptionValueCode,
                    HeightRequest = 50
                };
                // Each button is enabled only while the line's IsEditable is true, read through
                // the inherited binding context.
                button.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEditable", BindingMode.OneWay));
                button.Clicked += buttonClicked;

                _entryViewParent.Children.AddHorizontal(button);
            }

            // The cast expects the container to hold only CustomButton children at this point.
            var buttons = _entryViewParent.Children.Cast<CustomButton>().ToList();
            setButtonColors(buttons);

            return _entryViewParent;
        }

        private void buttonClicked(object sender, EventArgs e)
        {
            var buttons = _entryViewParent.Children.Cast<CustomButton>().ToList();
            // Clearing every button before marking the sender keeps exactly one option selected.
            buttons.ForEach(x => x.IsSelected = false);

            var button = (CustomButton)sender;
            button.IsSelected = true;

            setButtonColors(buttons);

            _checklistCopyLineViewModel.OptionValueCode = button.Code;
        }

        private void setButtonColors(IEnumerable<CustomButton> buttons)
        {
            foreach (var button in buttons)
            {
                // Selected buttons take the accent color with white text, and the rest take the
                // light grey with black text.
                button.BackgroundColor = button.IsSelected ? Color.FromHex(_buttonColor) : Color.FromHex(_secondaryBackGroundColor);
                button.TextColor = button.IsSelected ? Color.White : Color.Black;
            }
        }

        private void navigateToCommentsTapped(object sender, EventArgs e)
        {
            // On any platform other than Android this handler returns without changing anything.
            if (Device.RuntimePlatform != Device.Android)
            {
                return;
            }

            var element = _entryViewParent.Children.FirstOrDefault();
            if (element is null)
            {
                return;
            }

            // Only a numeric-keyboard entry in the first slot causes the container to be emptied.
            // Any other first child is left alone.
            if (element is Entry entry && entry.Keyboard == Keyboard.Numeric)
            {
                _entryViewParent.Children.Clear();
            }
        }
    }
}
