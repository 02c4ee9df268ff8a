/*
 * Finds the event named by EventName on the associated element through reflection and subscribes
 * to it. On each raise it passes CommandParameter to Command, or the event's args when no
 * parameter is set, if Command can execute.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>Runs a command when the associated element raises the named event.</summary>
    public class EventToCommand : Behavior
    {
        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        protected override void OnAttach()
        {
            // Throws on attach when the element's type has no such event, so a misspelt EventName
            // fails at once.
            _eventInfo = AssociatedObject.GetType().GetRuntimeEvent(EventName)
                         ?? throw new ArgumentException($"{AssociatedObject.GetType().Name} has no event {EventName}");
            // The (object, EventArgs) signature lets this one method be bound to any handler type
            // whose args derive from EventArgs.
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(onEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetach()
        {
            _eventInfo?.RemoveEventHandler(AssociatedObject, _handler);
        }

        private void onEvent(object sender, EventArgs e)
        {
            var parameter = CommandParameter ?? e;
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }
    }
}
