/*
 * Base type for picker context kinds, built on ExtendableEnumBase by name.
 */
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Service.Other

{
    public class PickerContextTypeBase : ExtendableEnumBase
    {
        protected PickerContextTypeBase(string name) : base(name)
        {

        }
    }
}
