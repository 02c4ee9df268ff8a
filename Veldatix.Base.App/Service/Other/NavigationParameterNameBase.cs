/*
 * Defines navigation parameter keys as static instances whose names come from the fields they are
 * assigned to. Subclasses can add their own keys the same way.
 */
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Service.Other
{
    public class NavigationParameterNameBase : ExtendableEnumBase
    {
        protected NavigationParameterNameBase(string name) : base(
            name)
        {
            
        }

        /// <summary>
        /// When called from a static field initializer, CallerMemberName supplies the field name,
        /// so Idx is created with the name "Idx"; passing a name explicitly overrides this.
        /// </summary>
        protected static NavigationParameterNameBase Create([CallerMemberName] string caller = null)
        {
            return new NavigationParameterNameBase(caller);
        }

        /// <summary>
        /// Renaming any of these fields changes the parameter name it carries.
        /// </summary>
        public static readonly NavigationParameterNameBase Idx = Create();
        public static readonly NavigationParameterNameBase IsEditable = Create();
        public static readonly NavigationParameterNameBase QueueItemStatus = Create();
        public static readonly NavigationParameterNameBase IncludeNone = Create();
        public static readonly NavigationParameterNameBase InitialNavigation = Create();
        public static readonly NavigationParameterNameBase SystemId = Create();
        public static readonly NavigationParameterNameBase EnumType = Create();
        public static readonly NavigationParameterNameBase SelectedEnums = Create();
        public static readonly NavigationParameterNameBase ItemType = Create();
        public static readonly NavigationParameterNameBase ItemDictionary = Create();
        public static readonly NavigationParameterNameBase SelectedItems = Create();
        public static readonly NavigationParameterNameBase Title = Create();
    }
}
