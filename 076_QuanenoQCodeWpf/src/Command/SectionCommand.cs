/*
 * Base for commands that get the current project, check it, and run a dialog-driven edit. Execute
 * checks CanExecute again and waits for parsing. Through the service callback it then stores the
 * project in CurrentProject and calls the subclass's Run under a wait cursor, or shows message
 * M0001 when there is no chip. CanExecuteChanged is also tied to WPF's
 * CommandManager.RequerySuggested, so WPF requeries the command's availability.
 */
using GalaSoft.MvvmLight.Messaging;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.Command
{
    internal abstract class SectionCommand : SectionCommandBase
    {
        private EventHandler? _requerySuggestedLocal;

        public IProject? CurrentProject { get; private set; }

        public IoPinManager? PinManager => CurrentProject?.IoPinManager;

        public override event EventHandler CanExecuteChanged
        {
            add
            {
                // Lock-free add: the combined delegate is retried with CompareExchange until no
                // other thread has changed the field in between.
                EventHandler? current = _requerySuggestedLocal;
                EventHandler? previous;
                do
                {
                    previous = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _requerySuggestedLocal, updated, previous);
                }
                while (current != previous);
                // Handlers are also attached to RequerySuggested, so WPF's own requery raises
                // them.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                EventHandler? current = _requerySuggestedLocal;
                EventHandler? previous;
                do
                {
                    previous = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _requerySuggestedLocal, updated, previous);
                }
                while (current != previous);
                CommandManager.RequerySuggested -= value;
            }
        }

        public override bool CanExecute(object? parameter)
        {
            bool result = true;

            // result keeps its default of true unless the callback runs before the method returns,
            // and only then does CanRun decide.
            this.Service.GetData((IProject? project, Exception? e) =>
            {
                result = CanRun(project);
            });

            return result;
        }

        public override void Execute(object? parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            WaitParsing();
            this.Service.GetData((IProject? project, Exception? e) => {
                if (project?.CurrentChip != null)
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        // CurrentProject is assigned only here, just before Run, so subclasses can
                        // use it inside Run.
                        CurrentProject = project;
                        Run();
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }

                }
                else
                {
                    MessageService.Show("M0001");
                }
            });
        }

        protected bool ShowDialog<T>(object vm, bool owner = true) where T: Window
        {
            // Clears the wait cursor set by Execute so the dialog shows the normal pointer; a null
            // or false dialog result counts as cancel.
            Mouse.OverrideCursor = null;
            var r = Wpf.Service.ShowDialogService.ShowDialog<T>(vm, owner);
            return r == true;
        }

        public abstract void Run();

        public virtual bool CanRun(IProject? project)
        {
            return true;
        }
    }
}
