using System;
using Veldatix.Base.App.Interface.Enums;

namespace Veldatix.Base.App.Interface.Validators
{
    public class ValidationResult : IValidationResult, IComparable<IValidationResult>
    {
        /// <summary>
        /// Gets the type (category) of the requirement
        /// </summary>
        public ValidationResultType Type { get; set; }

        public string Message { get; set; }

        public string MessageType { get; set; }

        // Make sure the most severe items are sorted first
        public int CompareTo(IValidationResult other)
        {
            // Subtracting the enum values sorts higher Type values first. A null other throws
            // NullReferenceException.
            return other.Type - Type;
        }
    }
}
