/*
 * Abstract base holding a project id, an app page type, a subsite and a document type, each set
 * through SetProperty. BecameDirty compares these four against an earlier copy and, only when all
 * four match, asks OtherwiseBecameDirty about any fields a subclass adds.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedAppPageDocumentPortalSubsite : ModelBase
  {
    /// <summary>
    /// In BecameDirty, null compared with null counts as unchanged, while null compared with any
    /// Guid counts as a change.
    /// </summary>
    private System.Nullable<System.Guid> _projectId;
    public  System.Nullable<System.Guid> ProjectId
    {
      get { return _projectId; }
      set { SetProperty(ref _projectId, value); }
    }
    private AppPageType  _appPage;
    public  AppPageType  AppPage
    {
      get { return _appPage; }
      set { SetProperty(ref _appPage, value); }
    }
    private System.String _documentPortalSubsite;
    public  System.String DocumentPortalSubsite
    {
      get { return _documentPortalSubsite; }
      set { SetProperty(ref _documentPortalSubsite, value); }
    }
    private System.String _documentType;
    public  System.String DocumentType
    {
      get { return _documentType; }
      set { SetProperty(ref _documentType, value); }
    }

    /// <summary>
    /// Short-circuits left to right, so OtherwiseBecameDirty runs only when all four fields match.
    /// Strings compare by value and are case-sensitive, so "A" against "a" counts as dirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedAppPageDocumentPortalSubsite>(original);
      return
      ProjectId != cast.ProjectId ||
      AppPage != cast.AppPage ||
      DocumentPortalSubsite != cast.DocumentPortalSubsite ||
      DocumentType != cast.DocumentType ||
      OtherwiseBecameDirty(cast);
    }
  }
}
