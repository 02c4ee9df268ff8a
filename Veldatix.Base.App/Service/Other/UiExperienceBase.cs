/*
 * Defines a set of named instances on top of ExtendableEnumBase, each named after the static field
 * it initializes. The protected constructor lets subclasses add further names.
 */
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>The names under which pages are registered for navigation.</summary>
    public class UiExperienceBase : ExtendableEnumBase
    {
        protected UiExperienceBase(string name) : base(name)
        {
        }

        /// <summary>
        /// CallerMemberName fills caller with the name of the field being initialized, so MainPage
        /// = create() yields an instance named "MainPage". Passing an argument explicitly would
        /// override that name.
        /// </summary>
        private static UiExperienceBase create([CallerMemberName] string caller = null)
        {
            return new UiExperienceBase(caller);
        }

        public static readonly UiExperienceBase MainPage = create();
        public static readonly UiExperienceBase DetailsNavigation = create();
        public static readonly UiExperienceBase Login = create();
        public static readonly UiExperienceBase AppSettings = create();
        public static readonly UiExperienceBase CommonDataItemsPopupPage = create();
        public static readonly UiExperienceBase MessageQueueDetailsPage = create();
        public static readonly UiExperienceBase PhotoEditPage = create();
        public static readonly UiExperienceBase EnumsPickerPopup = create();
        public static readonly UiExperienceBase ItemsPickerPopup = create();
        public static readonly UiExperienceBase ProgressBarPopup = create();
    }
}
