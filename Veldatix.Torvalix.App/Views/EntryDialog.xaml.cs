using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Services;
using Veldatix.Base.App.ViewModel.Other;
using Prism;
using Prism.Commands;
using Prism.Ioc;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Services.Dialogs;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Views
{
   	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EntryDialog : Frame, IDialogAware
    {
		//deviceService needs to be declared so we can get it in the constructor and also in the handle keyboard method
		private readonly IViewModelEssentials _viewModelEssentials;
		private readonly IDeviceService _deviceService;
		private readonly IMaxInputLength _maxInputLength;

		//We will need to have a reference to that an field type. That way we can do thingslike hide or show etc instanciate the corresponding entries
		//and the one visible will be focused to get the keyboard etc.
		private ChecklistFieldType _fieldType;


		public EntryDialog()
        {
			// The parameterless constructor gets no injection, so the services are resolved from
			// the application container.
			var container = PrismApplicationBase.Current.Container.Resolve<IContainerProvider>();
			_viewModelEssentials = container.Resolve<IViewModelEssentials>();
			_deviceService = container.Resolve<IDeviceService>();
			_maxInputLength = container.Resolve<IMaxInputLength>();

			//now we're setting up our commands
			this.OkCommand = _viewModelEssentials.CommandFactory.CreateCommand(okAndClose);
			this.CancelCommand = _viewModelEssentials.CommandFactory.CreateCommand(cancelAndClose);
			// The commands are created before InitializeComponent, so they already exist when the
			// XAML loads. These get-only properties raise no change notice.
			InitializeComponent();
        }

		//now we declare our commands because prism is complaining the way we want to call them.
		//In order to fix it we define our commands programmatically by doing this :
		public DelegateCommand OkCommand { get; }
		public DelegateCommand CancelCommand { get; }

		//To close the popup
		public event Action<IDialogParameters> RequestClose;


		//Here we can define wether we can close the popup.
		public bool CanCloseDialog()
		{
			return true;
		}

		public void OnDialogClosed()
		{
			// Unfocusing the visible entry on close lets the keyboard go away.
			handleKeyboard(false);
		}


		//In here we can fetch information or handle things when we actually open the dialog.
		//The value is passed as soon as OpenDialog is done
		//So we can do things like hide or show an entry depending on whether we're looking at a check, an number entry or an entry a list of values etc
		public void OnDialogOpened(IDialogParameters parameters)
		{
			//In order to work when using the parameters of OpenDialog, we first need to set these up in our view
			//In this "try" we're initializing our controls. For exemple show the entry or the numeric one depending on the type.
			_viewModelEssentials.LoggedMethodRunner.TryCatchMethod(() => {
				EntryDialogConfig entryDialogConfig;
				if (parameters.TryGetValue("EntryDialogConfig", out entryDialogConfig))
				{
					_title.Text = entryDialogConfig.ViewModel.Entity.Description;
					_entry.IsVisible = entryDialogConfig.ViewModel.Entity.FieldType == ChecklistFieldType.AlphaNumeric;
					_decimalEntry.IsVisible = entryDialogConfig.ViewModel.Entity.FieldType == ChecklistFieldType.Decimal;
					// The type is stored here because handleKeyboard and okAndClose read it later.
					// If "EntryDialogConfig" is missing, it keeps its previous or default value,
					// and handleKeyboard still runs.
					_fieldType = entryDialogConfig.ViewModel.Entity.FieldType;

					switch (this._fieldType)
					{

						// MaxLength is only set when a property is given. Otherwise the entry
						// keeps its current MaxLength.
						case ChecklistFieldType.AlphaNumeric:

							//set the Value
							_entry.Text = entryDialogConfig.ViewModel.TextValue;

							
							//We apply the MaxLegnth if there is one
							if (entryDialogConfig.MaxLengthProperty != null)
									_entry.MaxLength = _maxInputLength.Get(entryDialogConfig.MaxLengthProperty);

							break;

						case ChecklistFieldType.Decimal:
							

							//set the Value
							_decimalEntry.Text = entryDialogConfig.ViewModel.NumericValue;

							break;
						default:
							// Any other field type leaves both entries hidden before this throw.
							throw new InvalidEnumArgumentException("Unknown FieldType");
					}
				}

			});

			//Then we're trying to call the handleKeyBoard method so we can force focus on our elements
			//But we need this method to be "beginInvokedOnMainThread" otherwise it does not work properlly
			//And focus in this case doesn't work if one of the entry is not visible etc.
			handleKeyboard(true);
		}

		//Depending on the field type we're gonna use the right entry
		private void handleKeyboard(bool request)
		{
			//But we need this method to be "beginInvokedOnMainThread" otherwise it does not work properlly
			//And focus in this case doesn't work if one of the entry is not visible etc.
			this._deviceService.BeginInvokeOnMainThread(() =>
			{
				switch (this._fieldType)
				{
					case ChecklistFieldType.AlphaNumeric:
						if(request)
							_entry.Focus();
						else
							_entry.Unfocus();
						break;

					case ChecklistFieldType.Decimal:
						if (request)
							_decimalEntry.Focus();
						else
							_decimalEntry.Unfocus();
						
						break;
					default:
						// This runs in the main-thread callback, outside TryCatchMethod, so the
						// runner does not catch this throw.
						throw new InvalidEnumArgumentException("Unknown FieldType");
				}
			});
		}


		//In here we add all the values that needs to come out of the entryDialog as result of the popup.
		private void okAndClose()
		{

			//Here we need to fetch the value of the entry that we want, depending on which type of entry we're expecting.
			string value = this._fieldType == ChecklistFieldType.AlphaNumeric ? _entry.Text : _decimalEntry.Text;


			// The caller tells OK from cancel by the "Ok" key, because cancel sends no keys. For
			// Decimal the value is the raw text and is not parsed.
			var parameters = new DialogParameters()
			{
				{ "Ok", true },
				{ "Value", value }
				
			};

			// Prism's dialog service subscribes to RequestClose when it shows the dialog.
			RequestClose(parameters);
		}

		//No Exception thrown but cancel. And also reinitialized the Dialog parameters to empty.
		private void cancelAndClose()
		{
			var parameters = new DialogParameters();
			RequestClose(parameters);
		}

	}
}
