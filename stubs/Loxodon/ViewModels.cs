// Stands in for Loxodon Framework (ViewModels, Commands, Interactivity): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Loxodon.Framework.ViewModels
{
    /// <summary>
    /// Base of view models: tells listeners when a property changes.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores the value; true (and a change notice) when it differs.</summary>
        protected bool Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace Loxodon.Framework.Commands
{
    public interface ICommand
    {
        bool CanExecute(object parameter);

        void Execute(object parameter);
    }

    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Action execute;

        public SimpleCommand(Action execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return execute != null;
        }

        public void Execute(object parameter)
        {
            if (execute != null)
            {
                execute();
            }
        }
    }
}

namespace Loxodon.Framework.Interactivity
{
    /// <summary>
    /// A request from a view model that a view answers (e.g. show or hide something).
    /// </summary>
    public class InteractionRequest<T>
    {
        public event Action<T> Raised;

        public void Raise(T context)
        {
            if (Raised != null)
            {
                Raised(context);
            }
        }
    }

    /// <summary>
    /// Asks for something to be shown (true) or hidden (false).
    /// </summary>
    public class VisibilityNotification
    {
        public VisibilityNotification(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; private set; }
    }
}
