/*
 * Declares a validation result with a type, message and message type, comparable to other results.
 */
using Veldatix.Base.App.Interface.Enums;
using System;

namespace Veldatix.Base.App.Interface.Validators
{
   public interface IValidationResult : IComparable<IValidationResult>
   {
      ValidationResultType Type { get; set; }

      String Message { get; set; }

      String MessageType { get; set; }
   }
}
