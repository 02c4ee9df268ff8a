/*
 * Unlike the other models, it uses properties: a signature string, a modification status and a
 * last-modified time.
 */
using System;

using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class SignatureReplication
    {
		public string				SignatureBase64 { get; set; }
		public ModificationStatus   ModificationStatus { get; set; }
		public DateTime			    LastModified { get; set; }
    }
}
