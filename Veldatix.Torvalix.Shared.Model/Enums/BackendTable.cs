namespace Veldatix.Torvalix.Shared.Model.Enums
{
    /// <summary>
    /// These numbers identify tables to the backend, as in ResponseData.Table, so changing one
    /// breaks matching answers to their records.
    /// </summary>
    public enum BackendTable
    {
        Plot = 11012500,
        PlotComment = 11012518,

        Delivery = 11012507,

        ChecklistCopy = 11125902,
        ChecklistCopyLine = 11125903,
        ChecklistCopyLink = 11125904,

        Issue = 11125907,
        IssueLink = 11125908,

        GeneralText = 11020260,

        SettlementLine = 11072254,
        SettlementLineComment = 11072257,

        ExtensionLine = 11012502,
        ExtensionLineComment = 11012511,

        TenantMedia = 2000000184,

        // Tables the backend also answers for; their numbers are not in the list above, so they are set here.
        Signature = 11012501,
        ResponsibilityCode = 5714,
        Application = 11072250,
        /// <summary>
        /// ApplicationHead shares Application's number, so once stored or compared the two cannot
        /// be told apart.
        /// </summary>
        ApplicationHead = Application,
        ApplicationLine = 11072251,
        Project = 167,
        Element = 11012505,
        GetOrder = 11072260
    }
}
