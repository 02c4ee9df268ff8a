/*
 * Pairs a backend table number with a record Guid. The constructor stores the BackendTable enum as
 * its int value, so SystemId is always set unless it is later assigned null.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using System;

namespace Veldatix.Base.App.Model.Models
{
    public class BaseDocumentLink
    {
        public BaseDocumentLink(BackendTable tableNo, Guid systemId)
        {
            this.TableNo = (int)tableNo;
            this.SystemId = systemId;
        }

        public int TableNo { get; set; }
        public Guid? SystemId { get; set; }
    }
}
