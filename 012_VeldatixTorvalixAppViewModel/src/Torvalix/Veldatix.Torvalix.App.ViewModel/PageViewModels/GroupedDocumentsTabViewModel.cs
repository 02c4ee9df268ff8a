using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class GroupedDocumentsTabViewModel<TParent, TParentRepository> :
        GroupedDocumentsPageViewModelBase<TParent, TParentRepository>,
        IPageAppearanceAware
        where TParent : ModelBase, ISystemId
        where TParentRepository : ITorvalixRepository<TParent>
    {
        public virtual void OnPageAppearing()
        {
            ReloadDocumentViewModels();
            SubscribeToEvents();
        }

        public virtual void OnPageDisappearing()
        {
            UnsubscribeFromEvents();
        }
    }
}
