// Stand-in for Prism's EventToCommandBehavior (Prism is not served): runs a command when an event
// of the element it is attached to fires (ListView.ItemTapped, Entry.Unfocused, ...). Written from
// the app's callers only.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        private EventInfo _event;
        private Delegate _handler;

        /// <summary>The name of the element's event.</summary>
        public string EventName { get; set; }

        /// <summary>A dotted property path read off the event args (such as
        /// "Item.TicketID.Value") to give the command, when no CommandParameter is set.</summary>
        public string EventArgsParameterPath { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            // The bindings of Command and CommandParameter resolve against the element's context.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            _event = bindable.GetType().GetRuntimeEvent(EventName);
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnElementBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            // A CommandParameter that is set is what the command gets, also when its binding
            // finds nothing (null); only without one do the event args stand in.
            var parameter = CommandParameter;
            if (parameter == null && !IsSet(CommandParameterProperty))
            {
                parameter = eventArgs;
                if (!string.IsNullOrEmpty(EventArgsParameterPath))
                {
                    foreach (var name in EventArgsParameterPath.Split('.'))
                    {
                        parameter = parameter?.GetType().GetRuntimeProperty(name).GetValue(parameter);
                    }
                }
            }
            var command = Command;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
