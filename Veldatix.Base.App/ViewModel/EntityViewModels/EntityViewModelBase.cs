/*
 * Base for view models of one model entity, holding the entity, its repository, the shared
 * services and the editable and expanded flags. NavigateToDetails goes to the page name given at
 * construction with a fresh parameter set. It copies NavigateToDetailsParameters, then adds
 * SystemId, Idx and IsEditable only for keys the caller has not set. DeleteEntity checks
 * CanExecuteDelete, then either passes the entity's Idx to the delete callback or deletes through
 * the repository.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.EntityViewModels
{
    public abstract class EntityViewModelBase<T> : BindableBase, INavigateToDetailsAware
        where T : ModelBase
    {
        private readonly string _detailPageUiExperience;
        private bool _isEditable;
        private bool _isExpanded;

        /// <summary>
        /// Leaves the services, repository and command null, so Save needs the other constructor.
        /// NavigateToDetails does nothing here because no page name is set.
        /// </summary>
        protected EntityViewModelBase(T entity)
        {
            Entity = entity;
        }

        protected EntityViewModelBase(T entity, IViewModelEssentials essentials, INavigationService navigationService,
            IRepository<T> entityRepository, string detailPageUiExperience, Action<int?> onAfterDeleteAction = null,
            bool isEditable = false) : this(entity)
        {
            Essentials = essentials;
            NavigationService = navigationService;
            EntityRepository = entityRepository;
            OnAfterDeleteAction = onAfterDeleteAction;
            _detailPageUiExperience = detailPageUiExperience;
            _isEditable = isEditable;
            NavigateToDetailsCommand = essentials.CommandFactory.CreateAwaitedCommand(NavigateToDetails);
        }

        public T Entity { get; }

        public IViewModelEssentials Essentials { get; }

        public INavigationService NavigationService { get; }

        public IRepository<T> EntityRepository { get; }

        public Action<int?> OnAfterDeleteAction { get; }

        /// <summary>
        /// Copied on each navigation, so the keys added there never end up in this shared set.
        /// </summary>
        public INavigationParameters NavigateToDetailsParameters { get; } = new NavigationParameters();

        public DelegateCommand NavigateToDetailsCommand { get; }

        public bool NavigateAsEditable { get; set; }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public void Save(bool updateIsDirtyFlag)
        {
            EntityRepository.Modify(Entity, updateIsDirtyFlag);
        }

        protected virtual async Task NavigateToDetails()
        {
            // Without a page name, navigation is skipped silently.
            if (string.IsNullOrEmpty(_detailPageUiExperience))
            {
                return;
            }

            var parameters = new NavigationParameters();
            foreach (var parameter in NavigateToDetailsParameters)
            {
                parameters.Add(parameter.Key, parameter.Value);
            }

            // Caller values win: each default key is added only if absent. For example, a
            // caller-set Idx of 5 is kept even when Entity.Idx is 7.
            if (Entity is ISystemId entityWithSystemId && !parameters.ContainsKey(NavigationParameterNameBase.SystemId.ToString()))
            {
                parameters.Add(NavigationParameterNameBase.SystemId.ToString(), entityWithSystemId.SystemId);
            }

            if (!parameters.ContainsKey(NavigationParameterNameBase.Idx.ToString()))
            {
                parameters.Add(NavigationParameterNameBase.Idx.ToString(), Entity.Idx);
            }

            if (!parameters.ContainsKey(NavigationParameterNameBase.IsEditable.ToString()))
            {
                // True when either flag is set; IsEditable false with NavigateAsEditable true
                // passes true.
                parameters.Add(NavigationParameterNameBase.IsEditable.ToString(), IsEditable || NavigateAsEditable);
            }

            await NavigationService.NavigateAsync(_detailPageUiExperience, parameters);
        }

        protected virtual bool CanExecuteDelete()
        {
            // Subclasses can override this to narrow or widen when deletion is allowed.
            return IsEditable;
        }

        protected virtual void DeleteEntity()
        {
            if (!CanExecuteDelete())
            {
                return;
            }

            // A page that lists the entity deletes it with what hangs on it (a document with its links).
            if (OnAfterDeleteAction != null)
            {
                // With a callback set, this method leaves the repository alone.
                OnAfterDeleteAction(Entity.Idx);
                return;
            }

            EntityRepository.Delete(Entity);
        }
    }
}
