/*
 * Abstract base that pairs an app page type with a document type string, both set through
 * SetProperty. BecameDirty checks both against an earlier copy before deferring to
 * OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedAppPageDocumentType : ModelBase
  {
    private AppPageType  _appPage;
    public  AppPageType  AppPage
    {
      get { return _appPage; }
      set { SetProperty(ref _appPage, value); }
    }
    private System.String _documentType;
    public  System.String DocumentType
    {
      get { return _documentType; }
      set { SetProperty(ref _documentType, value); }
    }

    /// <summary>
    /// Stops at the first field that differs; an unchanged enum and an unchanged string lead on to
    /// OtherwiseBecameDirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedAppPageDocumentType>(original);
      return
      AppPage != cast.AppPage ||
      DocumentType != cast.DocumentType ||
      OtherwiseBecameDirty(cast);
    }
  }
}
