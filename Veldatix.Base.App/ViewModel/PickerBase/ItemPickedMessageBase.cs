using Veldatix.Base.App.Model.Enums;

// ReSharper disable once CheckNamespace

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    /// <summary>
    /// Keys under which picker popups pass results back to the calling page. The constructor is
    /// protected so that derived classes can add further keys.
    /// </summary>
    public class ItemPickedMessageBase : ExtendableEnumBase
    {
        public static readonly ItemPickedMessageBase EnumType = new ItemPickedMessageBase("EnumType");
        public static readonly ItemPickedMessageBase SelectedEnums = new ItemPickedMessageBase("SelectedEnums");
        public static readonly ItemPickedMessageBase ItemType = new ItemPickedMessageBase("ItemType");
        public static readonly ItemPickedMessageBase SelectedItems = new ItemPickedMessageBase("SelectedItems");

        protected ItemPickedMessageBase(string name) : base(name)
        {
        }
    }
}
