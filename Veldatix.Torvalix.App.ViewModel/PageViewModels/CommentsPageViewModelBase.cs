/*
 * Base for pages that list and add comments of one model type under a parent record. Subclasses
 * supply the comments through GetComments and set ParentId; ReloadViewModels refreshes the list
 * from that source. AddCommentCommand builds a new comment from NewCommentText and the logged-in
 * user, inserts it with replication and appends it to the shown list. It then clears the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Commands;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class CommentsPageViewModelBase<T>: NavigatedAwarePageViewModel where T: ModelBase, IComment, new()
    {
        /// <summary>
        /// Holds the comment models themselves rather than wrapping view models.
        /// </summary>
        public RangeObservableCollection<T> CommentViewModels { get; } = new RangeObservableCollection<T>();
        public DelegateCommand AddCommentCommand { get; }

        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }

        public string NewCommentText
        {
            get { return _newCommentText; }
            set { SetProperty(ref _newCommentText, value); }
        }

        protected readonly IRepository<T> CommentRepository;
        /// <summary>
        /// Set by subclasses; every new comment is attached to this parent.
        /// </summary>
        protected Guid? ParentId;

        protected IViewModelEssentials Essentials { get; }
        private readonly ILogin _login;

        private bool _isEditable;
        private string _newCommentText;

        protected CommentsPageViewModelBase(IViewModelEssentials viewModelEssentials, IRepository<T> commentRepository, ILogin login)
        {
            Essentials = viewModelEssentials;
            CommentRepository = commentRepository;
            _login = login;
            AddCommentCommand = viewModelEssentials.CommandFactory.CreateCommand(addComment);
        }

        /// <summary>
        /// Replaces the whole list with the current result of GetComments.
        /// </summary>
        protected void ReloadViewModels()
        {
            CommentViewModels.ResetCollection(GetComments().ToList());
        }

        private void addComment()
        {
            // Empty or whitespace-only text adds nothing; IsNullOrWhiteSpace alone already covers
            // both cases.
            if (string.IsNullOrEmpty(NewCommentText) || string.IsNullOrWhiteSpace(NewCommentText))
                return;

            // CreationDate uses local device time, and the author fields come from the current
            // login.
            var comment = new T
            {
                ParentId = ParentId,
                Comment = NewCommentText,
                CreationDate = DateTime.Now,
                CreatedBy = _login.ResourceNo,
                CreatedByName = _login.FullName,
            };
            CommentRepository.Insert(comment, Veldatix.Base.App.Model.Enums.InsertOptions.InsertWithReplication);
            // The new comment is appended at the end without reloading, so its position does not
            // depend on the order used by GetComments.
            CommentViewModels.Add(comment);
            NewCommentText = string.Empty;
        }

        /// <summary>
        /// Defines which comments belong on the page, usually those whose ParentId matches.
        /// </summary>
        protected abstract IEnumerable<T> GetComments();
    }
}
