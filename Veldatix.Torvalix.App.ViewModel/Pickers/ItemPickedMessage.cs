/*
 * Defines the named picked messages that the picker popups hand to their base classes. The
 * multiselect base also uses the message as the key under which the selected ids are returned.
 */
using Veldatix.Base.App.ViewModel.PickerBase;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ItemPickedMessage : ItemPickedMessageBase
	{
		/// <summary>
		/// Each instance is built from nameof its field, so its name matches the field name; for
		/// example, Checklist carries the name "Checklist". Two fields with the same name text
		/// would produce two messages with the same name.
		/// </summary>
		public ItemPickedMessage(string name) : base(name)
		{
		}

		public static ItemPickedMessage
			Plots = new ItemPickedMessage(nameof(Plots));

		public static ItemPickedMessage
			Elements = new ItemPickedMessage(nameof(Elements));

		public static ItemPickedMessage
			Projects = new ItemPickedMessage(nameof(Projects));

		public static ItemPickedMessage
			Element = new ItemPickedMessage(nameof(Element));

		public static ItemPickedMessage
			IssueType = new ItemPickedMessage(nameof(IssueType));

		public static ItemPickedMessage
			ResponsiblePerson = new ItemPickedMessage(nameof(ResponsiblePerson));

		public static ItemPickedMessage
			Statuses = new ItemPickedMessage(nameof(Statuses));

		public static ItemPickedMessage
			SettlementQuantities = new ItemPickedMessage(nameof(SettlementQuantities));

		public static ItemPickedMessage
			Extensions = new ItemPickedMessage(nameof(Extensions));

		public static ItemPickedMessage
			CostObject = new ItemPickedMessage(nameof(CostObject));

		public static ItemPickedMessage Vendor = new ItemPickedMessage(nameof(Vendor));

		public static ItemPickedMessage UnitOfMeasure =
			new ItemPickedMessage(nameof(UnitOfMeasure));

		public static ItemPickedMessage Checklist =
			new ItemPickedMessage(nameof(Checklist));
	}
}
