/*
 * Supplies the convenience overloads of the command factory, each of which fills in any missing
 * command name, path name or canExecute and forwards to one of four abstract creation methods.
 * When no command name is given, the delegate's method name is used. The path name is derived from
 * the runtime type of the delegate's target: a trailing "+<>c" is stripped, then the namespace,
 * then every occurrence of "ViewModel". Null inputs along the way produce descriptive placeholder
 * strings instead of exceptions.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Veldatix.Base.App.ViewModel.Other.CommandFactory
{
    public abstract class CommandFactoryBase : ICommandFactory
    {
        public const string ViewModel = "ViewModel";
        public const string Dot = ".";
        /// <summary>
        /// Matched against the end of the target's full type name. When it is present, it is
        /// removed so that the containing type's name is used instead.
        /// </summary>
        public const string AnonymousConstructor = "+<>c";

        /// <summary>
        /// Shared always-true predicate for the non-generic overloads. The generic overloads create
        /// t =&gt; true per call, because the parameter type differs.
        /// </summary>
        public static readonly Func<bool> TrueFunc = () => true;

        public abstract DelegateCommand CreateCommand(string commandName, string pathName, Action action, Func<bool> canExecute);

        public abstract DelegateCommand<T> CreateCommand<T>(string commandName, string pathName, Action<T> action, Func<T, bool> canExecute);

        public abstract DelegateCommand CreateAwaitedCommand(string commandName, string pathName, Func<Task> asyncAction, Func<bool> canExecute);

        public abstract DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, string pathName, Func<T, Task> asyncAction, Func<T, bool> canExecute);

        public DelegateCommand CreateCommand(string commandName, Action action)
        {
            return CreateCommand(commandName, getDelegateTargetName(action), action, TrueFunc);
        }

        public DelegateCommand<T> CreateCommand<T>(string commandName, Action<T> action)
        {
            return CreateCommand(commandName, getDelegateTargetName(action), action, t => true);
        }

        /// <summary>
        /// The command name comes from the delegate's method, so passing a method group such as
        /// Save yields "Save".
        /// </summary>
        public DelegateCommand<T> CreateCommand<T>(Action<T> action)
        {
            return CreateCommand(getDelegateName(action), getDelegateTargetName(action), action, t => true);
        }

        public DelegateCommand CreateCommand(Action action)
        {
            return CreateCommand(getDelegateName(action), getDelegateTargetName(action), action, TrueFunc);
        }

        public DelegateCommand CreateCommand(Action action, Func<bool> canExecute)
        {
            return CreateCommand(getDelegateName(action), getDelegateTargetName(action), action, canExecute);
        }

        public DelegateCommand<T> CreateCommand<T>(Action<T> action, Func<T, bool> canExecute)
        {
            return CreateCommand(getDelegateName(action), getDelegateTargetName(action), action, canExecute);
        }

        public DelegateCommand<T> CreateCommand<T>(string commandName, Action<T> action, Func<T, bool> canExecute)
        {
            return CreateCommand(commandName, getDelegateTargetName(action), action, canExecute);
        }

        public DelegateCommand CreateCommand(string commandName, Action action, Func<bool> canExecute)
        {
            return CreateCommand(commandName, getDelegateTargetName(action), action, canExecute);
        }

        public DelegateCommand CreateAwaitedCommand(Func<Task> asyncAction, Func<bool> canExecute)
        {
            return CreateAwaitedCommand(getDelegateName(asyncAction), getDelegateTargetName(asyncAction), asyncAction, canExecute);
        }

        public DelegateCommand CreateAwaitedCommand(string commandName, Func<Task> asyncAction)
        {
            return CreateAwaitedCommand(commandName, getDelegateTargetName(asyncAction), asyncAction, TrueFunc);
        }

        public DelegateCommand CreateAwaitedCommand(Func<Task> asyncAction)
        {
            return CreateAwaitedCommand(getDelegateName(asyncAction), getDelegateTargetName(asyncAction), asyncAction, TrueFunc);
        }

        public DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, Func<T, Task> asyncAction)
        {
            return CreateAwaitedCommand(commandName, getDelegateTargetName(asyncAction), asyncAction, t => true);
        }

        public DelegateCommand<T> CreateAwaitedCommand<T>(Func<T, Task> asyncAction)
        {
            return CreateAwaitedCommand(getDelegateName(asyncAction), getDelegateTargetName(asyncAction), asyncAction, t => true);
        }

        public DelegateCommand<T> CreateAwaitedCommand<T>(Func<T, Task> asyncAction, Func<T, bool> canExecute)
        {
            return CreateAwaitedCommand(getDelegateName(asyncAction), getDelegateTargetName(asyncAction), asyncAction, canExecute);
        }

        public DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, Func<T, Task> asyncAction, Func<T, bool> canExecute)
        {
            return CreateAwaitedCommand(commandName, getDelegateTargetName(asyncAction), asyncAction, canExecute);
        }

        /// <summary>
        /// Never returns null: a missing delegate, a missing MethodInfo or a missing name each
        /// yield a placeholder message.
        /// </summary>
        private static string getDelegateName(Delegate @delegate)
        {
            if (@delegate == null)
            {
                return "delegate is NULL in getDelegateName()";
            }

            var methodInfo = @delegate.GetMethodInfo();
            if (methodInfo == null)
            {
                return "methodInfo is NULL in getDelegateName()";
            }

            return methodInfo.Name ?? "methodInfo.Name is NULL in getDelegateName()";
        }

        /// <summary>
        /// Combines the two steps: first the target's full type name, then that name shortened to a
        /// path name.
        /// </summary>
        private static string getDelegateTargetName(Delegate @delegate)
        {
            return getDelegateTargetName(getDelegateTargetFullName(@delegate));
        }

        /// <summary>
        /// Worked example: "App.ViewModels.OrderListViewModel+&lt;&gt;c" loses "+&lt;&gt;c", then
        /// becomes "OrderListViewModel" after the last dot, then becomes "OrderList" once
        /// "ViewModel" is removed. A name with no dot, or one ending in a dot, is kept whole before
        /// the "ViewModel" removal.
        /// </summary>
        private static string getDelegateTargetName(string fullName)
        {
            if (fullName == null)
            {
                return "getDelegateTargetName(): fullName is NULL";
            }

            // Replace removes every occurrence of the suffix, not only the trailing one that
            // EndsWith detected.
            if (fullName.EndsWith(AnonymousConstructor))
            {
                fullName = fullName.Replace(AnonymousConstructor, string.Empty);
            }

            // The comparison is ordinal so that culture rules cannot affect where the dot is
            // found.
            int nameStartIndex = fullName.LastIndexOf(Dot, StringComparison.Ordinal);
            return ((nameStartIndex == -1 || nameStartIndex + 1 == fullName.Length)
                ? fullName
                : fullName.Substring(nameStartIndex + 1)).Replace(ViewModel, string.Empty);
        }

        /// <summary>
        /// Delegates to static methods have no Target, so they get a placeholder. That placeholder
        /// then passes through the dot split as well; for example, "...Delegate.Target is NULL"
        /// ends up as "Target is NULL".
        /// </summary>
        private static string getDelegateTargetFullName(Delegate @delegate)
        {
            if (@delegate == null)
            {
                return "getDelegateTargetFullName(): Delegate is NULL";
            }

            if (@delegate.Target == null)
            {
                return "getDelegateTargetFullName(): Delegate.Target is NULL";
            }

            Type type = @delegate.Target.GetType();
            if (type != null)
            {
                return type.FullName;
            }

            return "getDelegateTargetFullName(): Delegate.Target.GetType() is NULL";
        }
    }
}
