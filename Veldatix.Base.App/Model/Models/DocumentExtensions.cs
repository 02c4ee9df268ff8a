/*
 * Extension helpers that test whether a blob-holding model is bound to a blob, and trim a
 * Document's Description and FileName to the length limits the Document itself carries.
 */
using System;
using System.IO;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Model.Models
{
    public static class DocumentExtensions
    {
        /// <summary>
        /// A blob counts as bound whenever BlobIdx has a value, including zero.
        /// </summary>
        public static bool IsBlobBinded(this IBlobContaining blobContaining) => blobContaining.BlobIdx != null;
        
        public static void TruncateDescriptionToMaxLength(this Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (document.Description == null || document.Description.Length <= document.DescriptionMaxLength)
            {
                return;
            }
            
            // Example: a 60-character description becomes its first 50 characters. Null or short
            // values were already returned unchanged above.
            document.Description = document.Description.Substring(0, document.DescriptionMaxLength);
        }
       
        public static void TruncateFileNameToMaxLength(this Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (document.FileName == null || document.FileName.Length <= document.FileNameMaxLength)
            {
                return;
            }

            // The extension is split off and kept whole, so only the base name is cut. For
            // example, a 60-character name ending in ".pdf" keeps 46 base characters plus ".pdf",
            // giving exactly 50.
            string fileNameWoExtension = Path.GetFileNameWithoutExtension(document.FileName);
            string extension = Path.GetExtension(document.FileName);
            
            document.FileName = fileNameWoExtension.Substring(0, document.FileNameMaxLength - extension.Length) + extension;
        }
    }
}
