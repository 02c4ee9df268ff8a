/*
 * Builds the input views for one checklist copy line in code instead of XAML. Text and numeric
 * values show as read-only labels bound to the view model. Tapping a label opens the entry dialog
 * through the dialog service, and on OK the typed value is written back to the view model. Date
 * and date-time values use pickers with two-way bindings, so they write back directly without a
 * dialog. Every factory method expects a ChecklistCopyLineViewModel as the binding context.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.Controls;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Views;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Services.Dialogs;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    public class ChecklistCopyLineViewFactory
    {
        private readonly ICommandFactory _commandFactory;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Tap commands are built by the command factory. The dialog service shows the entry
        /// dialog.
        /// </summary>
        public ChecklistCopyLineViewFactory(ICommandFactory commandFactory, IDialogService dialogService)
        {
            _commandFactory = commandFactory;
            _dialogService = dialogService;
        }

        /// <summary>
        /// The bindingContext must be a ChecklistCopyLineViewModel, because the tap parameter and
        /// text colour read it directly. The maxLengthProperty value is passed to the dialog inside
        /// its config.
        /// </summary>
        public View CreateTextView(object bindingContext, ResourceDictionary resources, string maxLengthProperty = null)
        {
            var checklistLineViewModel = bindingContext as ChecklistCopyLineViewModel;

            var label = new Label
            {
                AutomationId = "_TextValue",
                BackgroundColor = (Color)resources["SecondaryBackGroundColor"],
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            // The label only displays the value; edits arrive through the dialog, which sets
            // TextValue on the view model.
            label.SetBinding(Label.TextProperty, new Binding(nameof(ChecklistCopyLineViewModel.TextValue)));
            label.SetBinding(Label.IsEnabledProperty, new Binding(nameof(ChecklistCopyLineViewModel.IsEditable)));
            // The command parameter is built once here, so every tap on this label opens the
            // dialog for the same view model and max-length setting.
            label.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = _commandFactory.CreateAwaitedCommand<EntryDialogConfig>(openEntryDialog),
                CommandParameter = new EntryDialogConfig(checklistLineViewModel, maxLengthProperty)
            });

            // Binding context is set after the bindings are added, so they resolve against this
            // line's view model rather than an inherited context.
            label.BindingContext = bindingContext;
            label.Style = (Style)resources["LabelStyleMedium"];
            // The colour is read once from IsEditable when the view is built; it is not bound like
            // IsEnabled.
            label.TextColor = (Color)resources[checklistLineViewModel.IsEditable ? "PrimaryColor" : "DisabledTextColor"];

            return label;
        }

        /// <summary>
        /// Same as CreateTextView, but bound to NumericValue and with no max-length setting for the
        /// dialog.
        /// </summary>
        public View CreateNumericView(object bindingContext, ResourceDictionary resources)
        {
            var checklistLineViewModel = bindingContext as ChecklistCopyLineViewModel;

            var label = new Label
            {
                AutomationId = "_NumericValue",
                BackgroundColor = (Color)resources["SecondaryBackGroundColor"],
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            label.SetBinding(Label.TextProperty, new Binding(nameof(ChecklistCopyLineViewModel.NumericValue)));
            label.SetBinding(Label.IsEnabledProperty, new Binding(nameof(ChecklistCopyLineViewModel.IsEditable)));

            label.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = _commandFactory.CreateAwaitedCommand<EntryDialogConfig>(openEntryDialog),
                CommandParameter = new EntryDialogConfig(checklistLineViewModel, null)
            });

            label.BindingContext = bindingContext;
            label.Style = (Style)resources["LabelStyleMedium"];
            label.TextColor = (Color)resources[checklistLineViewModel.IsEditable ? "PrimaryColor" : "DisabledTextColor"];

            return label;
        }

        public View CreateDateView(object bindingContext)
        {
            var extendedPicker = new ExtendedDatePicker
            {
                AutomationId = "_DateValue",
                BackgroundColor = Color.Transparent,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Two-way binding lets the picker write the chosen date straight back to DateValue; no
            // dialog or command is involved.
            extendedPicker.SetBinding(ExtendedDatePicker.NullableDateProperty, new Binding("DateValue", BindingMode.TwoWay));
            extendedPicker.SetBinding(ExtendedDatePicker.IsEnabledProperty, new Binding(nameof(ChecklistCopyLineViewModel.IsEditable)));
            // MinimumDate from the view model sets the earliest date the picker offers.
            extendedPicker.SetBinding(ExtendedDatePicker.MinimumDateProperty, new Binding(nameof(ChecklistCopyLineViewModel.MinimumDate)));

            extendedPicker.BindingContext = bindingContext;
            return extendedPicker;
        }

        public View CreateDateTimeView(object bindingContext)
        {
            var extendedPicker = new ExtendedDateTimePicker
            {
                AutomationId = "_DateTimeValue",
                BackgroundColor = Color.Transparent,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Same pattern as the date picker, but bound to DateTimeValue for a combined date and
            // time.
            extendedPicker.SetBinding(ExtendedDateTimePicker.NullableDateTimeProperty, new Binding("DateTimeValue", BindingMode.TwoWay));
            extendedPicker.SetBinding(ExtendedDateTimePicker.IsEnabledProperty, new Binding(nameof(ChecklistCopyLineViewModel.IsEditable)));
            extendedPicker.SetBinding(ExtendedDateTimePicker.MinimumDateProperty, new Binding(nameof(ChecklistCopyLineViewModel.MinimumDate)));
            extendedPicker.BindingContext = bindingContext;
            return extendedPicker;
        }

        /// <summary>
        /// Opens the entry dialog and waits for it to close. The returned "Value" string is applied
        /// only if the result carries an "Ok" flag set to true. The field type decides the target:
        /// Text fills TextValue, and Numeric fills NumericValue, which is also a string. Any other
        /// field type throws, but only after OK, so cancelling never throws.
        /// </summary>
        private async Task openEntryDialog(EntryDialogConfig entryDialogConfig)
        {
            var parameters = new DialogParameters();

            // The dialog receives the whole config, including the view model and the max-length
            // setting.
            parameters.Add("EntryDialogConfig", entryDialogConfig);
            var dialogResult = await _dialogService.ShowDialogAsync(UiExperience.EntryDialog.ToString(), parameters);

            if (dialogResult.Parameters.TryGetValue("Ok", out bool okPressed) && okPressed)
                switch (entryDialogConfig.ViewModel.Entity.FieldType)
                {
                    case ChecklistFieldType.Text:
                        {
                            entryDialogConfig.ViewModel.TextValue = dialogResult.Parameters.GetValue<string>("Value");
                            break;
                        }
                    case ChecklistFieldType.Numeric:
                        {
                            entryDialogConfig.ViewModel.NumericValue = dialogResult.Parameters.GetValue<string>("Value");
                            break;
                        }
                    default:
                        throw new InvalidEnumArgumentException("Unknown FieldType");
                }
        }
    }
}
