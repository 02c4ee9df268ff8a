/*
 * Extensible set of named picker kinds; only subclasses can create instances.
 */
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class PickerType : ExtendableEnumBase
    {
        protected PickerType( string name )
            : base(name)
        {
        }
    }
}
