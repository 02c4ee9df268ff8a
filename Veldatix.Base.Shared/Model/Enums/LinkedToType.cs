namespace Veldatix.Base.Shared.Model.Enums
{
    public enum LinkedToType
    {
        /// <summary>
        /// The value 8 is skipped. The aliases below share numbers, so VELDATIX_POSITION,
        /// PlotReport and Report all equal Plot.
        /// </summary>
        Project = 0,
        Plot = 1,
        Element = 2,
        Delivery = 3,
        Issue = 4,
        ChecklistCopyLine = 5,
        GetOrder = 6,
        GetOrderLines = 7,
        SettlementLine = 9,
        ExtensionLine = 10,
        ChecklistTemplateVersionLine = 11,
        // Names the app also uses.
        VELDATIX_PROJECT = Project,
        VELDATIX_PLOT = Plot,
        VELDATIX_POSITION = Plot,
        VELDATIX_ELEMENT = Element,
        TorvalixIssue = Issue,
        // The plot's own checklists and issues (its report) are linked to the plot.
        PlotReport = Plot,
        Report = Plot
    }
}
