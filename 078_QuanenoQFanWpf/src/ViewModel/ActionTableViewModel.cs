/*
 * Builds a sentence table and a step table on the shared data service and links them, so the
 * selected sentence becomes the step table's current item. On each project load it takes the
 * item's action and picture services and copies the POP settings into its own properties. It also
 * exposes the child tables' commands under its own names, and adds import/export and undo/redo
 * commands that forward to the current action service. Until the first load, ActService is null
 * and undo/redo report nothing to do.
 */
namespace Quaneno.QFan.Wpf.ViewModel
{
    using Command;
    using Command.Menu;
    using Core;
    using GalaSoft.MvvmLight.Command;
    using Model;
    using NYEnum;
    using Service;
    using System.Windows.Input;
    using ViewModel.ActionTable;

    public class ActionTableViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Defaults shown before any project is loaded: POP on and no POP sentence (-1).
        /// </summary>
        bool _POP = true;
        int _POPSentence = -1;
        bool _EnbalePOP;
        ICommand _ImportSentenceCommand;
        ICommand _ExportSentenceCommand;
        ICommand _UndoCommand;
        ICommand _RedoCommand;

        public ActionTableViewModel(DataService service)
        {
            Service = service;
            Sentence = new SentenceTableViewModel(service);
            Steps = new StepTableViewModel(service);
            // Whatever sentence the sentence table reports as selected is handed straight to the
            // step table, which then shows that sentence's steps.
            Sentence.SelectedChanged += (e) => { Steps.Current = e; };

            service.OnLoad += (item) =>
            {
                // ActService must be assigned before POP and POPSentence below, because their
                // setters write the value back into ActService.
                ActService = item.ActionService;
                PicService = item.PicService;

                EnbalePOP = item.Chip.SupportPOP;
                // A setter only writes back when the value differs from the field, so loading a
                // project with the same POP value leaves the service untouched.
                POP = item.ActionService.POP;
                POPSentence = item.ActionService.POPSentence;
            };

            // A chip change only toggles whether POP can be used; the stored POP and POPSentence
            // values are kept.
            service.OnChipChange += (e) => { EnbalePOP = e.Chip.SupportPOP; };
        }

        DataService Service { get; }
        public SentenceTableViewModel Sentence { get; }
        public StepTableViewModel Steps { get; }
        public ActionService ActService { get; private set; }
        public PictureService PicService { get; private set; }

        #region RestartType
        public bool EnbalePOP
        {
            get { return _EnbalePOP; }
            set
            {
                if (_EnbalePOP != value)
                {
                    _EnbalePOP = value;
                    RaisePropertyChanged("EnbalePOP");
                }
            }
        }

        public bool POP
        {
            get { return _POP; }
            set
            {
                if (_POP != value)
                {
                    _POP = value;
                    RaisePropertyChanged("POP");

                    // The service is updated only on an actual change, after the UI has been
                    // notified.
                    ActService.POP = value;
                }
            }
        }

        public int POPSentence
        {
            get { return _POPSentence; }
            set
            {
                if (_POPSentence != value)
                {
                    _POPSentence = value;
                    RaisePropertyChanged("POPSentence");

                    ActService.POPSentence = value;
                }
            }
        }
        #endregion

        #region Sentence
        /// <summary>
        /// The sentence and step commands are the child tables' own instances, so a binding here
        /// and one on the child table run the same command.
        /// </summary>
        public ICommand AddSentenceCommand
        {
            get { return Sentence.AddCommand; }
        }

        public ICommand InsertSentenceCommand
        {
            get { return Sentence.InsertCommand; }
        }

        public ICommand RemoveSentenceCommand
        {
            get { return Sentence.RemoveCommand; }
        }

        public ICommand MoveUpSentenceCommand
        {
            get { return Sentence.MoveUpCommand; }
        }

        public ICommand MoveDownSentenceCommand
        {
            get { return Sentence.MoveDownCommand; }
        }
        #endregion

        #region Step
        public ICommand AddStepCommand
        {
            get { return Steps.AddCommand; }
        }

        public ICommand RemoveStepCommand
        {
            get { return Steps.RemoveCommand; }
        }

        public ICommand RemoveAllStepCommand
        {
            get { return Steps.RemoveAllCommand; }
        }

        public ICommand MoveUpStepCommand
        {
            get { return Steps.MoveUpCommand; }
        }

        public ICommand MoveDownStepCommand
        {
            get { return Steps.MoveDownCommand; }
        }
        #endregion

        #region Global Impor/Export
        public ICommand ImportSentenceCommand
        {
            // Created on first read and reused afterwards; it receives the data service rather
            // than the current action service.
            get { return _ImportSentenceCommand ?? (_ImportSentenceCommand = new FileCommand_ImportSentence(Service)); }
        }

        public ICommand ExportSentenceCommand
        {
            get { return _ExportSentenceCommand ?? (_ExportSentenceCommand = new FileCommand_ExportSentence(Service)); }
        }
        #endregion

        #region Undo/Redo
        public ICommand UndoCommand
        {
            // RelayCommand asks CanUndo for its enabled state, which is false while no project is
            // loaded or the action service has nothing to undo.
            get { return _UndoCommand ?? (_UndoCommand = new RelayCommand(Undo, CanUndo)); }
        }

        public bool CanUndo()
        {
            return ActService?.CanUndo ?? false;
        }

        public void Undo()
        {
            // Does nothing when no project has been loaded.
            ActService?.Undo();
        }

        public ICommand RedoCommand
        {
            get { return _RedoCommand ?? (_RedoCommand = new RelayCommand(Redo, CanRedo)); }
        }

        public bool CanRedo()
        {
            return ActService?.CanRedo ?? false;
        }

        public void Redo()
        {
            ActService?.Redo();
        }
        #endregion
    }
}
