/*
 * Carries six settable strings identifying a user: username, name, resource and employee numbers,
 * and two company names.
 */
using System;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class AppUser
    {
        public String Username { get; set; }
        public String ResourceNo { get; set; }
        public String ResourceCompany { get; set; }
        public String SetupCompany { get; set; }
        public String Name { get; set; }
        public string EmployeeNo { get; set; }
    }
}
