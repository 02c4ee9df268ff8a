using Veldatix.Base.App.Interface.Enums;

namespace Veldatix.Base.App.Interface.Validators
{
    /// <summary>
    /// ValidationResult orders implementations by Type, most severe first.
    /// </summary>
    public interface IValidationResult
    {
        /// <summary>
        /// Gets the type (category) of the requirement
        /// </summary>
        ValidationResultType Type { get; set; }

        /// <summary>
        /// Gets the message text of the result
        /// </summary>
        string Message { get; set; }

        string MessageType { get; set; }
    }
}
