/*
 * Holds the app's fixed list of model types and a data model version number. TypeList starts from
 * the built-in types, appends any types the caller supplies, and removes duplicates, so a passed
 * type that is already listed appears only once in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Model;
using Veldatix.Base.Shared;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Model
{
  public static class GeneratedAppModel
  {
    /// <summary>
    /// A constant that AppModel.AppDataModelVersion returns unchanged; it is not derived from the
    /// type list.
    /// </summary>
    public static int DataModelVersion => 78;

    public static List<Type> TypeList(List<Type> additionalTypes)
    {
      var collection = new List<Type>
      {
        typeof(Project),
        typeof(Element),
        typeof(Plot),
        typeof(PlotComment),
        typeof(Delivery),
        typeof(ChecklistOptionValue),
        typeof(Checklist),
        typeof(ChecklistLink),
        typeof(ChecklistCopy),
        typeof(ChecklistCopyLine),
        typeof(ChecklistCopyLineDependency),
        typeof(ChecklistCopyLineComment),
        typeof(ChecklistCopyLink),
        typeof(DeletedChecklistCopyLink),
        typeof(AppPageDocumentType),
        typeof(AppPageDocumentPortalSubsite),
        typeof(Issue),
        typeof(IssueComment),
        typeof(IssueLink),
        typeof(IssueType),
        typeof(ResponsiblePerson),
        typeof(UserSettings),
        typeof(ChecklistTemplateVersion),
        typeof(ChecklistTemplateVersionLine),
        typeof(ChecklistTemplateVersionLineDependency),
        typeof(ChecklistTemplateVersionLineComment),
        typeof(SettlementQuantity),
        typeof(Extension),
        typeof(ExtensionMainGroup),
        typeof(ExtensionGroup),
        typeof(ExtensionSubGroup),
        typeof(HouseModel),
        typeof(Room),
        typeof(SettlementLine),
        typeof(SettlementLineComment),
        typeof(ExtensionLine),
        typeof(ExtensionLineComment),
        typeof(Setup),
        typeof(ProcessingError),
        typeof(CostObject),
        typeof(Vendor),
        typeof(UnitOfMeasure),
        typeof(Application),
        typeof(ApplicationLine),
        typeof(PurchaseOrder),
        typeof(PurchaseLine),
        typeof(GetOrder),
        typeof(GetOrderLine),
      };
      // additionalTypes must not be null, because List.AddRange throws ArgumentNullException on
      // null.
      collection.AddRange(additionalTypes);
      // The HashSet drops duplicates, so DocumentUsage passed twice, or a built-in type passed
      // again, yields a single entry. HashSet does not promise any order, so callers should not
      // rely on the position of types in the returned list.
      return new HashSet<Type>(collection).ToList();
    }
  }
}
