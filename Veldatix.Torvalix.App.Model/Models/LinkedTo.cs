/*
 * Pairs a link kind with an optional id and turns the pair into a model object carrying just that
 * id as SystemId, so the target can be handled through ISystemId without loading it.
 */
#region Logic section
using System;
using System.ComponentModel;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Īse this class to change the settings for the class LinkedTo. This class
    /// is deleted whenever the file is regenerated.
    /// </summary>
    public class LinkedTo
    {
        /// <summary>
        /// The parameterless constructor leaves LinkedToId null and LinkedToType at its default
        /// value.
        /// </summary>
        public LinkedTo() { }

        public LinkedTo(LinkedToType linkedToType, Guid? linkedToId)
        {
            LinkedToType = linkedToType;
            LinkedToId = linkedToId;
        }
        public LinkedToType LinkedToType { get; set; }
        public Guid? LinkedToId { get; set; }

        public ISystemId ToISystemId()
        {
            // Each case creates a new instance whose initializer sets only SystemId. For example,
            // Plot with id g gives new Plot { SystemId = g }. A null id gives a null SystemId. A
            // kind outside the six listed throws InvalidEnumArgumentException.
            return LinkedToType switch
            {
                LinkedToType.Project => new Project { SystemId = LinkedToId },
                LinkedToType.Plot => new Plot { SystemId = LinkedToId },
                LinkedToType.Delivery => new Delivery { SystemId = LinkedToId },
                LinkedToType.Element => new Element { SystemId = LinkedToId },
                LinkedToType.Issue => new Issue { SystemId = LinkedToId },
                LinkedToType.ChecklistCopyLine => new ChecklistCopyLine { SystemId = LinkedToId },
                _ => throw new InvalidEnumArgumentException(),
            };
        }
    }
}
