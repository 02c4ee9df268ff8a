/*
 * Declares a validator that runs on an entity, keeps settable results, checks them against a
 * threshold and groups their messages.
 */
using Veldatix.Base.App.Interface.Enums;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Validators
{
    /// <summary>
    /// The in modifier makes it contravariant, so a validator of a base type can serve for a
    /// derived type.
    /// </summary>
    public interface IValidate<in T>
    {
        List<IValidationResult> Results { get; set; }
        
        void Execute(T entity);

        bool IsCheckOk(ValidationResultType threshold);

        string GetGroupedMessage();
    }
}
