/*
 * Read-only view of a login: names, resource, company and employee data, identity token and
 * validity and expiry flags, plus an access-token expiry check and a refresh.
 */
using IdentityModel.OidcClient;

namespace Veldatix.Base.App.Interface.Other
{
    public interface ILogin
    {
        string FullName { get; }
        string ResourceNo { get; }
        string ResourceCompany { get; }
        string EmployeeNo { get; }
        string SetupCompany { get; }
        string UserName { get; }
        string IdentityToken { get; }

        bool IsValid { get; }
        bool IsNotLoggedIn { get; }
        bool IsLoginExpired { get; }

        bool IsAccessTokenExpired();

        void ReFresh();
    }
}
