/*
 * Builds Prism DelegateCommands from synchronous actions or Task-returning functions. Each comes
 * in a plain or a parameter-typed form, optionally with a command name, a path name and a
 * can-execute predicate.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;

namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface ICommandFactory
    {
        /// <summary>
        /// Overloads differ only in which of name, path and predicate they take, and in whether the
        /// action is synchronous or returns a Task.
        /// </summary>
        DelegateCommand CreateCommand(string commandName, string pathName, Action action, Func<bool> canExecute);
        /// <summary>
        /// In the generic forms, the command parameter of type T reaches both the action and the
        /// predicate.
        /// </summary>
        DelegateCommand<T> CreateCommand<T>(string commandName, string pathName, Action<T> action, Func<T, bool> canExecute);
        /// <summary>
        /// Awaited overloads take a Func returning Task; the view models in this code build their
        /// open and navigate commands with the single-function form.
        /// </summary>
        DelegateCommand CreateAwaitedCommand(string commandName, string pathName, Func<Task> asyncAction, Func<bool> canExecute);
        DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, string pathName, Func<T, Task> asyncAction, Func<T, bool> canExecute);
        DelegateCommand CreateCommand(string commandName, Action action);
        DelegateCommand<T> CreateCommand<T>(string commandName, Action<T> action);
        DelegateCommand<T> CreateCommand<T>(Action<T> action);
        DelegateCommand CreateCommand(Action action);
        DelegateCommand CreateCommand(Action action, Func<bool> canExecute);
        DelegateCommand<T> CreateCommand<T>(Action<T> action, Func<T, bool> canExecute);
        DelegateCommand<T> CreateCommand<T>(string commandName, Action<T> action, Func<T, bool> canExecute);
        DelegateCommand CreateCommand(string commandName, Action action, Func<bool> canExecute);
        DelegateCommand CreateAwaitedCommand(Func<Task> asyncAction, Func<bool> canExecute);
        DelegateCommand CreateAwaitedCommand(string commandName, Func<Task> asyncAction);
        DelegateCommand CreateAwaitedCommand(Func<Task> asyncAction);
        DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, Func<T, Task> asyncAction);
        DelegateCommand<T> CreateAwaitedCommand<T>(Func<T, Task> asyncAction);
        DelegateCommand<T> CreateAwaitedCommand<T>(Func<T, Task> asyncAction, Func<T, bool> canExecute);
        DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, Func<T, Task> asyncAction, Func<T, bool> canExecute);
    }
}
