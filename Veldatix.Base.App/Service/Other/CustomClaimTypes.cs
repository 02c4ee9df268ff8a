namespace Veldatix.Base.App.Service.Other
{
    /// <summary>The claims of the identity server's access token that the app reads.</summary>
    public static class CustomClaimTypes
    {
        /// <summary>
        /// The access token's expiry claim.
        /// </summary>
        public const string ExpiryDateTime = "exp";
        public const string Name = "name";
        public const string UserName = "UserName";
        public const string ResourceNo = "ResourceNo";
        public const string EmployeeNo = "EmployeeNo";
        public const string ResourceCompany = "ResourceCompany";
        /// <summary>
        /// The member is named SetupCompany, but the claim it reads is "EmployeeCompany".
        /// </summary>
        public const string SetupCompany = "EmployeeCompany";
        public const string DemoMode = "DemoMode";
    }

    /// <summary>The claims of a GAP login that the app reads.</summary>
    public static class CustomClaimTypesGap
    {
        /// <summary>
        /// A GAP login uses the same claim names, but without expiry or demo mode.
        /// </summary>
        public const string Name = CustomClaimTypes.Name;
        public const string UserName = CustomClaimTypes.UserName;
        public const string ResourceNo = CustomClaimTypes.ResourceNo;
        public const string EmployeeNo = CustomClaimTypes.EmployeeNo;
        public const string ResourceCompany = CustomClaimTypes.ResourceCompany;
        public const string SetupCompany = CustomClaimTypes.SetupCompany;
    }
}
