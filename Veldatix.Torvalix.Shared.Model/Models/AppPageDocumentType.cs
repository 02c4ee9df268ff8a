/*
 * A plain record that maps an AppPageType value to a document type string.
 */
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class AppPageDocumentType
	{
		public AppPageType	AppPage;
		public string			DocumentType;
	}
}
