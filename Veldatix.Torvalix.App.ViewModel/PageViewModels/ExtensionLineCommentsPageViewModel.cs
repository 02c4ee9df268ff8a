/*
 * Shows the comments of one extension line grouped by ExtensionCommentType. Loading, grouping and
 * editing are handled by GroupedCommentsPageViewModelBase through the overrides here. Initialize
 * takes the line id, editability and title from the navigation parameters before loading. When a
 * comment is added, the user picks its type from an action sheet, and the chosen localized label
 * is mapped back to an enum value. GetCommentGroupName performs the reverse mapping for display.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ExtensionComment = Veldatix.Torvalix.App.Model.Models.ExtensionLineComment;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ExtensionLineCommentsPageViewModel : GroupedCommentsPageViewModelBase<ExtensionComment>, IInitialize
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ExtensionLineCommentsPageViewModel(IViewModelEssentials viewModelEssentials, IExtensionLineCommentRepository extensionLineCommentRepository, ILogin login) : base(viewModelEssentials, extensionLineCommentRepository, login)
        { }

        public string Title { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a system id the parent stays unset and nothing is loaded.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                ParentId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();

                // Title is assigned before ReloadViewModels, so it is in place when the list is
                // built.
                Title = parameters.GetValue<string>(NavigationParameterNameBase.Title);
                ReloadViewModels();
            });
        }

        protected override IEnumerable<ExtensionComment> GetComments()
        {
            // Comments belong to the line whose OptionId equals the id received as SystemId.
            return CommentRepository.FindSet(x => x.OptionId == ParentId);
        }

        protected override async Task<Enum> GetCommentGroup()
        {
            // The order of this array is the order of the buttons in the action sheet.
            string[] groups = { _res.Sales, _res.Technical, _res.Internal, _res.Instruction, _res.Configuration };
            // No cancel or destruction button is passed. The returned string is the chosen label
            // and is compared by value below.
            var selectedGroup = await Essentials.PageDialogService.DisplayActionSheetAsync(_res.Type, null, null, groups);

            if (selectedGroup == _res.Sales)
            {
                return ExtensionCommentType.Sales;
            }

            if (selectedGroup == _res.Technical)
            {
                return ExtensionCommentType.Technical;
            }

            if (selectedGroup == _res.Internal)
            {
                return ExtensionCommentType.Internal;
            }

            if (selectedGroup == _res.Instruction)
            {
                return ExtensionCommentType.Instruction;
            }

            if (selectedGroup == _res.Configuration)
            {
                return ExtensionCommentType.Configuration;
            }

            // Any result that matches no label, such as a null, falls back to Sales.
            return ExtensionCommentType.Sales;
        }

        protected override Enum GetCommentGroup(ExtensionComment comment)
        {
            return comment.Type;
        }

        protected override void SetCommentGroup(ExtensionComment comment, Enum group)
        {
            // The group must be an ExtensionCommentType value, as produced by GetCommentGroup
            // above.
            comment.Type = (ExtensionCommentType)group;
        }

        protected override string GetCommentGroupName(Enum group)
        {
            switch ((ExtensionCommentType)group)
            {
                case ExtensionCommentType.Sales:
                    return _res.Sales;
                case ExtensionCommentType.Technical:
                    return _res.Technical;
                case ExtensionCommentType.Internal:
                    return _res.Internal;
                case ExtensionCommentType.Instruction:
                    return _res.Instruction;
                case ExtensionCommentType.Configuration:
                    return _res.Configuration;
                default:
                    // Values outside the five known types have no display name and throw.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
