/*
 * Shows a delivery's HTML summary and whether each of its two buyers has signed, and opens a
 * signature page for either buyer. The delivery and its plot are loaded once in the constructor.
 * reloadSummary refreshes the two signature flags and the HTML from the status and summary
 * services. Each signature command checks that the delivery can be signed and asks for
 * confirmation while that buyer is unsigned. It then gives the delivery a signature id if it lacks
 * one and hands off to navigateToSignature. navigateToSignature first subscribes to
 * SignatureSaved, so the summary reloads after the signature is stored, and then navigates.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class DeliverySummaryTabViewModel : BindableBase, IPageAppearanceAware
	{
		#region Fields

		private readonly EmbeddedResources _res = EmbeddedResources.Instance;
		private readonly IViewModelEssentials _essentials;
		private readonly INavigationService _navigationService;
		private readonly IDeliveryRepository _deliveryRepository;
		private readonly IDeliveryStatusMgt _deliveryStatusMgt;
		private readonly IDeliverySummaryService _deliverySummaryService;
		private readonly IEventSubscriber _eventSubscriber;
		/// <summary>
		/// Plot of the loaded delivery, read only for the buyer and second buyer names and emails
		/// passed to the signature page.
		/// </summary>
		private readonly Model.Models.Plot _plot;

		/// <summary>
		/// In-memory delivery that the signature commands change (new signature ids) and save back
		/// through the repository.
		/// </summary>
		private Model.Models.Delivery _delivery;
		private bool _hasBuyerSignature;
		private bool _hasSecondBuyerSignature;
		private HtmlWebViewSource _htmlSummary;

		#endregion

		#region Constructors

		public DeliverySummaryTabViewModel(
			IViewModelEssentials viewModelEssentials, INavigationService navigationService,
			IDeliveryRepository deliveryRepository, IPlotRepository plotRepository,
			IDeliveryStatusMgt deliveryStatusMgt, IDeliverySummaryService deliverySummaryService,
			IEventSubscriber eventSubscriber, System.Guid? deliveryId)
		{
			_essentials = viewModelEssentials;
			_navigationService = navigationService;
			_deliveryRepository = deliveryRepository;
			_deliveryStatusMgt = deliveryStatusMgt;
			_deliverySummaryService = deliverySummaryService;
			_eventSubscriber = eventSubscriber;

			_delivery = deliveryRepository.GetById(deliveryId);
			// Uses the delivery loaded on the line above, so the two lookups must stay in this
			// order.
			_plot = plotRepository.GetById(_delivery.PlotId);

			NavigateToBuyerSignatureCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(NavigateToBuyerSignature);
			NavigateToSecondBuyerSignatureCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(NavigateToSecondBuyerSignature);

			// On tablets the summary is filled at construction, while on other devices it is first
			// filled when the page appears.
			if (AppDevice.IsTablet())
			{
				reloadSummary();
			}
		}

		#endregion

		#region Properties

		public DelegateCommand NavigateToBuyerSignatureCommand { get; }

		public DelegateCommand NavigateToSecondBuyerSignatureCommand { get; }

		public bool HasBuyerSignature
		{
			get { return _hasBuyerSignature; }
			set { SetProperty(ref _hasBuyerSignature, value); }
		}

		public bool HasSecondBuyerSignature
		{
			get { return _hasSecondBuyerSignature; }
			set { SetProperty(ref _hasSecondBuyerSignature, value); }
		}

		public HtmlWebViewSource HtmlSummary
		{
			get { return _htmlSummary; }
			set { SetProperty(ref _htmlSummary, value); }
		}

		#endregion

		#region Methods

		public void OnPageAppearing()
		{
			// Runs on every appearance, so returning to the page refreshes the flags and HTML even
			// when no SignatureSaved event arrived.
			_essentials.LoggedMethodRunner.TryCatchMethod(reloadSummary);
		}

		public void OnPageDisappearing()
		{
			// do nothing
		}

		/// <summary>
		/// Sets all three bound properties from the in-memory delivery. It is called from the
		/// constructor on tablets, from OnPageAppearing and from the SignatureSaved handler.
		/// </summary>
		private void reloadSummary()
		{
			HasBuyerSignature = _deliveryStatusMgt.HasBuyerSignature(_delivery);
			HasSecondBuyerSignature = _deliveryStatusMgt.HasSecondBuyerSignature(_delivery);
			HtmlSummary = _deliverySummaryService.Get(_delivery.SystemId);
		}

		private async Task NavigateToBuyerSignature()
		{
			await _essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
			{
				// When the status check refuses signing, the command ends without any prompt or
				// navigation.
				if (!await _deliveryStatusMgt.CanDeliveryBeSigned(_delivery))
				{
					return;
				}

				// The confirmation is shown only while the buyer has not signed. Answering No
				// cancels. Once signed, the page opens with no prompt and with IsEditable false,
				// so the signature can only be viewed.
				if (!HasBuyerSignature && !await _essentials.PageDialogService.DisplayAlertAsync(_res.Delivery,
											   _res.msgOnceSignedTheDeliveryCannotBeChanged, _res.Yes, _res.No))
				{
					return;
				}

				// The signature id is created once and saved before navigating, so every later tap
				// passes the same id to the signature page.
				if (_delivery.BuyerSignatureId.IsNullOrEmpty())
				{
					_delivery.BuyerSignatureId = System.Guid.NewGuid();
					_deliveryRepository.Modify(_delivery, true);
				}

				// SystemId here is the signature id, not the delivery id. IsEditable is the
				// inverse of HasBuyerSignature.
				var parameters = new NavigationParameters().
												  Add(NavigationParameterNameBase.SystemId, _delivery.BuyerSignatureId).
												  Add(NavigationParameterName.Signer, _plot.BuyerName).
												  Add(NavigationParameterName.EmailSigner, _plot.BuyerEmail).
												  Add(NavigationParameterNameBase.IsEditable, !HasBuyerSignature);

				await navigateToSignature(parameters);
			});
		}

		/// <summary>
		/// Same flow as NavigateToBuyerSignature, but it uses SecondBuyerSignatureId,
		/// HasSecondBuyerSignature and the plot's second buyer name and email.
		/// </summary>
		private async Task NavigateToSecondBuyerSignature()
		{
			await _essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
			{
				if (!await _deliveryStatusMgt.CanDeliveryBeSigned(_delivery))
				{
					return;
				}

				if (!HasSecondBuyerSignature && !await _essentials.PageDialogService.DisplayAlertAsync(_res.Delivery,
												_res.msgOnceSignedTheDeliveryCannotBeChanged, _res.Yes, _res.No))
				{
					return;
				}

				if (_delivery.SecondBuyerSignatureId.IsNullOrEmpty())
				{
					_delivery.SecondBuyerSignatureId = System.Guid.NewGuid();
					_deliveryRepository.Modify(_delivery, true);
				}

				var parameters = new NavigationParameters().
												  Add(NavigationParameterNameBase.SystemId, _delivery.SecondBuyerSignatureId).
												  Add(NavigationParameterName.Signer, _plot.SecondBuyerName).
												  Add(NavigationParameterName.EmailSigner, _plot.SecondBuyerEmail).
												  Add(NavigationParameterNameBase.IsEditable, !HasSecondBuyerSignature);

				await navigateToSignature(parameters);
			});
		}

		private async Task navigateToSignature(INavigationParameters navigationParameters)
		{
			// Subscribing before navigating makes sure a save on the signature page reaches
			// reloadSummary.
			subscribeToEvents();

			if (AppDevice.IsTablet())
			{
				var navigationInfo = new NavigationInfo
				{
					UiExperience = UiExperience.DeliverySignaturePage.ToString(),
					Parameters = navigationParameters
				};
				// On tablets the page is not pushed here. A TabletGoForwardRequested event carries
				// the target page name and parameters to whichever code handles it.
				_essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
			}
			else
			{
				await _navigationService.NavigateAsync(UiExperience.DeliverySignaturePage.ToString(), navigationParameters);
			}
		}

		private void subscribeToEvents()
		{
			// Every SignatureSaved event reloads the summary. The subscription is dropped only
			// when the event's bool payload is true and otherwise stays active for later saves.
			_eventSubscriber.SubscribeToEvent<SignatureSaved, bool>(unsubscribe =>
			{
				reloadSummary();
				if (unsubscribe)
				{
					unsubscribeFromEvents();
				}
			});
		}

		private void unsubscribeFromEvents()
		{
			_eventSubscriber.UnsubscribeFromEvent<SignatureSaved, bool>();
		}

		#endregion
	}
}
