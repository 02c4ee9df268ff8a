/*
 * Checklist copy line entity that adds a test for an empty answer, keyed on the line's field type,
 * and a visibility flag that is not stored.
 */
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopyLine : GeneratedChecklistCopyLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
    private bool _isVisible;

    /// <summary>
    /// True only when the value slot that matches FieldType is empty. For example, a Numeric line
    /// with Value null but NumericValue 5 is not empty, and any field type not listed here returns
    /// false.
    /// </summary>
    public bool ValueIsNullOrEmpty
    {
      get
      {
        if (FieldType == ChecklistFieldType.Text && string.IsNullOrEmpty(Value)) return true;
        if (FieldType == ChecklistFieldType.Numeric && NumericValue == null) return true;
        if (FieldType == ChecklistFieldType.Date && DateValue == null) return true;
        if (FieldType == ChecklistFieldType.DateTime && DateTimeValue == null) return true;
        if (FieldType == ChecklistFieldType.Option && string.IsNullOrEmpty(OptionValueCode)) return true;
        return false;
      }
    }

    /// <summary>
    /// The Ignore attribute keeps this flag out of the SQLite table; it is still set through
    /// SetProperty, like the stored fields.
    /// </summary>
    [SQLite.Ignore]
    public bool IsVisible
    {
      get => _isVisible;
      set => SetProperty(ref _isVisible, value);
    }
  }
}
