/*
 * Field kinds numbered from zero; Integer and Decimal both equal Numeric.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ChecklistFieldType
    {
        Empty,
        Text,
        Numeric,
        Date,
        Option,
        DateTime,
        AlphaNumeric = Text,
        Decimal = Numeric,
        Integer = Numeric
    }
}
