/*
 * Base view model for a page that shows comments split into groups keyed by an enum value and lets
 * the user add new ones. Subclasses supply the comments, each comment's group key, the group for a
 * new comment and a display name for each key. ReloadViewModels rebuilds the bound groups from
 * scratch, while the add command stores a single comment and places it into the matching group in
 * place.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public abstract class GroupedCommentsPageViewModelBase<T> : BindableBase where T : ModelBase, IComment, new()
	{
		private readonly ILogin _login;
		protected readonly IRepository<T> CommentRepository;

		protected abstract IEnumerable<T> GetComments();
		protected abstract Task<Enum> GetCommentGroup();
		protected abstract Enum GetCommentGroup(T comment);
		protected abstract void SetCommentGroup(T comment, Enum group);
		protected abstract string GetCommentGroupName(Enum group);
		/// <summary>
		/// The derived page sets this before comments are added, and every new comment is stamped
		/// with it as its ParentId; it may be null.
		/// </summary>
		protected Guid? ParentId;

		public RangeObservableCollection<CommentGroup> CommentGroupViewModels { get; } = new RangeObservableCollection<CommentGroup>();

		protected GroupedCommentsPageViewModelBase(IViewModelEssentials viewModelEssentials, IRepository<T> commentRepository, ILogin login)
		{
			Essentials = viewModelEssentials;
			CommentRepository = commentRepository;
			_login = login;

			AddCommentCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(addComment);
		}

		public DelegateCommand AddCommentCommand { get; }

		private bool _isEditable;
		public bool IsEditable { get => _isEditable; set => SetProperty(ref _isEditable, value); }

		private string _newCommentText;
		public string NewCommentText { get => _newCommentText; set => SetProperty(ref _newCommentText, value); }

		protected IViewModelEssentials Essentials { get; }

		protected void ReloadViewModels()
		{
			var comments = GetComments();

			var commentGroups = new List<CommentGroup>();
			foreach (var comment in comments)
			{
				var commentGroupKey = GetCommentGroup(comment);
				var commentGroupName = GetCommentGroupName(commentGroupKey);

				// Keys are compared with Equals, so boxed enum values match on both type and
				// value, and two comments with the same enum member end up in one group.
				var commentGroup = commentGroups.FirstOrDefault(x => Equals(x.Key, commentGroupKey)) ?? new CommentGroup(commentGroupKey, commentGroupName);
				// A group that was just created is empty and is added to the list once; a group
				// found in the list already holds a comment, so it is not added a second time.
				if (commentGroup.IsNullOrEmpty())
				{
					commentGroups.Add(commentGroup);
				}
				commentGroup.Add(comment);
			}
			
			// The groups are built in a separate list and handed over in a single call, which
			// replaces whatever groups were shown before.
			CommentGroupViewModels.ResetCollection(commentGroups);
		}

		private async Task addComment()
		{
			if (string.IsNullOrEmpty(NewCommentText) || string.IsNullOrWhiteSpace(NewCommentText))
				return;
			
			var model = new T()
			{
				ParentId = ParentId,
				Comment = NewCommentText,
				CreationDate = DateTime.Now,
				CreatedBy = _login.ResourceNo,
				CreatedByName = _login.FullName
			};

			var group = await GetCommentGroup();
			SetCommentGroup(model, group);

			CommentRepository.Insert(model, Veldatix.Base.App.Model.Enums.InsertOptions.InsertWithReplication);

			var commentGroupName = GetCommentGroupName(group);
			// Instead of reloading everything, the new comment goes into its existing group, or a
			// new group is appended to the end.
			var commentGroup = CommentGroupViewModels.FirstOrDefault(x => Equals(x.Key, group)) ?? new CommentGroup(group, commentGroupName);
			if (commentGroup.IsNullOrEmpty())
			{
				CommentGroupViewModels.Add(commentGroup);
			}
			commentGroup.Add(model);

			NewCommentText = string.Empty;
		}

		public class CommentGroup : ObservableCollection<T>
		{
			public CommentGroup(Enum key, string name)
			{
				Key = key;
				Name = name;
			}

			public Enum Key { get; }
			public string Name { get; }
		}
	}
}
