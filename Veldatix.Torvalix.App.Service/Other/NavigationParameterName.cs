/*
 * Declares the navigation parameter keys used by the app as shared instances of a typed key class
 * instead of loose strings. Each static field hands its own name to the base constructor through
 * nameof, so the key text equals the field name. Renaming a field therefore changes the key text
 * it carries.
 */
using Veldatix.Base.App.Service.Other;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class NavigationParameterName : NavigationParameterNameBase
    {
        /// <summary>
        /// Example: Project is created with the text "Project". Each instance is built once when
        /// the class is first initialized and is then shared.
        /// </summary>
        public static NavigationParameterName Project = new NavigationParameterName(nameof(Project));
        public static NavigationParameterName Document = new NavigationParameterName(nameof(Document));
        public static NavigationParameterName Plots = new NavigationParameterName(nameof(Plots));
        public static NavigationParameterName LinkedToType = new NavigationParameterName(nameof(LinkedToType));
        public static NavigationParameterName ChecklistCopy = new NavigationParameterName(nameof(ChecklistCopy));
        public static NavigationParameterName Elements = new NavigationParameterName(nameof(Elements));
        public static NavigationParameterName Projects = new NavigationParameterName(nameof(Projects));
        public static NavigationParameterName Issue = new NavigationParameterName(nameof(Issue));
        public static NavigationParameterName DetailedDescription = new NavigationParameterName(nameof(DetailedDescription));
        public static NavigationParameterName Solution = new NavigationParameterName(nameof(Solution));
        public static NavigationParameterName NavigateBackCount = new NavigationParameterName(nameof(NavigateBackCount));
        public static NavigationParameterName Plot = new NavigationParameterName(nameof(Plot));
        public static NavigationParameterName SettlementQuantities = new NavigationParameterName(nameof(SettlementQuantities));
        public static NavigationParameterName HouseModel = new NavigationParameterName(nameof(HouseModel));
        public static NavigationParameterName Room = new NavigationParameterName(nameof(Room));
        public static NavigationParameterName Signer = new NavigationParameterName(nameof(Signer));
        public static NavigationParameterName EmailSigner = new NavigationParameterName(nameof(EmailSigner));
        public static NavigationParameterName Vendor = new NavigationParameterName(nameof(Vendor));
        public static NavigationParameterName CostType = new NavigationParameterName(nameof(CostType));
        public static NavigationParameterName ChecklistDependencyMgt = new NavigationParameterName(nameof(ChecklistDependencyMgt));
        public static NavigationParameterName Ok = new NavigationParameterName(nameof(Ok));
        public static NavigationParameterName Value = new NavigationParameterName(nameof(Value));
        public static NavigationParameterName EntryDialogConfig = new NavigationParameterName(nameof(EntryDialogConfig));
        /// <summary>
        /// A new key is added as another static field whose initializer passes nameof of that same
        /// field, keeping the name and the text in step.
        /// </summary>
        public static NavigationParameterName NavigatedFrom = new NavigationParameterName(nameof(NavigatedFrom));

        /// <summary>
        /// The protected constructor keeps code outside this class and its subclasses from creating
        /// keys, so the set is limited to these fields and those of subclasses.
        /// </summary>
        protected NavigationParameterName(string name) : base(name) {}
    }
}
