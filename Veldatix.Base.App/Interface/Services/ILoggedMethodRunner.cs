/*
 * Runs synchronous or asynchronous delegates, either as named user actions or in try-catch form,
 * and traces exceptions through ITracer<Exception>.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    public interface ILoggedMethodRunner : Other.ITracer<Exception>
    {
        /// <summary>
        /// When commandName is omitted, the compiler fills it with the calling member's name.
        /// </summary>
        void ExecuteUserAction(Action executeMethod, [CallerMemberName] string commandName = "");

        void TryCatchMethod(Action executeMethod);

        T TryCatchMethod<T>(Func<T> executeMethod);

        Task ExecuteUserActionAsync(Func<Task> executeMethod, [CallerMemberName] string commandName = "");

        Task TryCatchMethodAsync(Func<Task> executeMethod);
    }
}
