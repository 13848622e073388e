/*
 * Holds the cue-to-QIO conversion dialog's settings as undoable options and exposes the dialog's
 * Cancel and Verify buttons as commands. Changes to Line or Type recompute which of Type,
 * DutyCycle, Time and Samples are enabled. Iinitialization sets a flag, and Cancel and Verify do
 * nothing unless that flag is set; each of them clears it. Verify calls Verify on every option,
 * runs a ConvertCueToQioAction against the shared ViewModel, and pushes that action onto the
 * ViewModel's undo manager only when Execute succeeds.
 */
namespace Quaneno.Quick_IO.Gui {
  using System;
  using System.Collections.Generic;
  using System.Speech.AudioFormat;
  using System.Threading;
  using System.Windows;
  using System.Windows.Input;
  using Quaneno.Audio.Telrevan;
  using Quaneno.Core;
  using Quaneno.Quick_IO.Command;
  using Quaneno.Quick_IO.Core;
  using Quaneno.Quick_IO.Factory;
  using Quaneno.Undo;

  public class ConvertCueToQioViewModel {
    #region Properties

    protected bool IsIinitialization {
      get;
      private set;
    }

    protected ViewModel ViewModel {
      get;
    }

    #endregion

    #region Fields

    public UndoListOption<InitialType> Level { get; } = new UndoListOption<InitialType>(
      InitialType.On,
      true,
      new List<InitialType>() {
        InitialType.On,
        InitialType.Off
      }
    );

    public UndoListOption<LineType> Line { get; } = new UndoListOption<LineType>(
      LineType.Beeline,
      true,
      new List<LineType>() {
        LineType.Beeline,
        LineType.Rampline
      }
    );

    /// <summary>
    /// For the starting values Beeline and DutyCycle, StatusChange would enable Type and DutyCycle
    /// only. This matches the true/false second arguments given to Type, DutyCycle, Time and
    /// Samples.
    /// </summary>
    public UndoBaseOption<BeelineOptionType> Type { get; } = new UndoBaseOption<BeelineOptionType>(
      BeelineOptionType.DutyCycle,
      true);

    public UndoBaseOption<int> DutyCycle { get; } = new UndoBaseOption<int>(
      50,
      true);

    public UndoBaseOption<ulong> Time { get; } = new UndoBaseOption<ulong>(
      100,
      false);

    public UndoBaseOption<ulong> Samples { get; } = new UndoBaseOption<ulong>(
      1000,
      false);

    #endregion

    #region Constructors

    public ConvertCueToQioViewModel(
      ViewModel viewModel) {
      this.ViewModel = viewModel;

      // Each handler uses newValue for the option that changed and reads the other option's
      // current Value. StatusChange therefore sees the resulting pair.
      this.Line.ValueChanged += (value, newValue) => {
        StatusChange(this, newValue, this.Type.Value);
      };

      this.Type.ValueChanged += (value, newValue) => {
        StatusChange(this, this.Line.Value, newValue);
      };
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// At most one of DutyCycle, Time and Samples is enabled, and only under Beeline. Rampline
    /// disables all four. Example: Beeline with Time enables Type and Time and disables DutyCycle
    /// and Samples.
    /// </summary>
    private static void StatusChange(ConvertCueToQioViewModel viewModel, LineType line, BeelineOptionType type) {
      viewModel.Type.Enabled = line == LineType.Beeline;
      viewModel.DutyCycle.Enabled = line == LineType.Beeline &&
                                    type == BeelineOptionType.DutyCycle;
      viewModel.Time.Enabled = line == LineType.Beeline &&
                               type == BeelineOptionType.Time;
      viewModel.Samples.Enabled = line == LineType.Beeline &&
                                  type == BeelineOptionType.Sample;
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Sets the flag first, then applies the same per-option Cancel that Cancel uses, but without
    /// clearing the flag. A later Cancel or Verify therefore proceeds.
    /// </summary>
    internal void Iinitialization() {
      this.IsIinitialization = true;

      this.Level.Cancel();
      this.Line.Cancel();
      this.Type.Cancel();
      this.DutyCycle.Cancel();
      this.Time.Cancel();
      this.Samples.Cancel();
    }

    internal void Cancel() {
      if (this.IsIinitialization == false) {
        return;
      }

      this.Level.Cancel();
      this.Line.Cancel();
      this.Type.Cancel();
      this.DutyCycle.Cancel();
      this.Time.Cancel();
      this.Samples.Cancel();

      this.IsIinitialization = false;
    }

    /// <summary>
    /// All six options are verified before the action is built, because the action receives only
    /// the shared ViewModel. When Execute returns false the flag is still cleared, but nothing is
    /// pushed for undo.
    /// </summary>
    internal void Verify() {
      if (this.IsIinitialization == false) {
        return;
      }

      this.Level.Verify();
      this.Line.Verify();
      this.Type.Verify();
      this.DutyCycle.Verify();
      this.Time.Verify();
      this.Samples.Verify();

      var action = new ConvertCueToQioAction(this.ViewModel);

      // Runs with CancellationToken.None, so the conversion cannot be cancelled from this dialog.
      if (action.Execute(CancellationToken.None, null)) {
        this.ViewModel.UndoManager.Push(action);
      }

      this.IsIinitialization = false;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each read of these properties creates a new command bound to this view model.
    /// </summary>
    public ICommand CancelCommand => new ConvertCueToQioCancelCommand(this);
    public ICommand VerifyCommand => new ConvertCueToQioVerifyCommand(this);

    #region ConvertCueToQio

    #region Command

    internal class ConvertCueToQioCancelCommand : AbstractConvertCueToQioCommand {
      public ConvertCueToQioCancelCommand(ConvertCueToQioViewModel convertCueToQioViewModel) : base(
        convertCueToQioViewModel) {
      }

      /// <summary>
      /// The command parameter must be the dialog Window. Otherwise nothing is reset and nothing
      /// closes.
      /// </summary>
      public override void Execute(object parameter) {
        if (this.ConvertCueToQioViewModel == null) {
          return;
        }

        if (!(parameter is Window window)) {
          return;
        }

        this.ConvertCueToQioViewModel.Cancel();

        window.Close();
      }
    }

    internal class ConvertCueToQioVerifyCommand : AbstractConvertCueToQioCommand {
      public ConvertCueToQioVerifyCommand(ConvertCueToQioViewModel convertCueToQioViewModel) : base(
        convertCueToQioViewModel) {
      }

      public override void Execute(object parameter) {
        if (this.ConvertCueToQioViewModel == null) {
          return;
        }

        if (!(parameter is Window window)) {
          return;
        }

        // Only OutOfMemoryException is caught and shown as a message. Even then, DialogResult is
        // set to true and the window closes. Other exceptions propagate past the close.
        try {
          this.ConvertCueToQioViewModel.Verify();
        } catch (OutOfMemoryException) {
          MessageFactory.MessageBoxShow(ErrorCode.E0013, window);
        }

        window.DialogResult = true;
        window.Close();
      }

      /// <summary>
      /// Only the field chosen by Type is checked, and only under Beeline; Rampline passes every
      /// time. Example: Beeline, Type Sample, Samples valid but Time invalid returns true.
      /// </summary>
      public override bool CanExecute(object parameter) {
        if (base.CanExecute(parameter) == false) {
          return false;
        }

        if (this.ConvertCueToQioViewModel.Line.Value == LineType.Beeline) {
          if (this.ConvertCueToQioViewModel.Type.Value == BeelineOptionType.Time &&
              this.ConvertCueToQioViewModel.Time.Success == false) {
            return false;
          }

          if (this.ConvertCueToQioViewModel.Type.Value == BeelineOptionType.Sample &&
              this.ConvertCueToQioViewModel.Samples.Success == false) {
            return false;
          }

          if (this.ConvertCueToQioViewModel.Type.Value == BeelineOptionType.DutyCycle &&
              this.ConvertCueToQioViewModel.DutyCycle.Success == false) {
            return false;
          }
        }

        return true;
      }
    }

    #region Abstract

    /// <summary>
    /// Base class for both commands; it keeps the view model they act on. Execute and CanExecute
    /// come from ICommands, and the verify command builds on base.CanExecute.
    /// </summary>
    internal abstract class AbstractConvertCueToQioCommand : ICommands {
      protected ConvertCueToQioViewModel ConvertCueToQioViewModel {
        get;
      }

      protected AbstractConvertCueToQioCommand(ConvertCueToQioViewModel convertCueToQioViewModel) {
        this.ConvertCueToQioViewModel = convertCueToQioViewModel;
      }
    }

    #endregion

    #endregion

    #endregion
    #endregion

    #region Language

    /// <summary>
    /// Only the two list options, Level and Line, are told about a language change.
    /// </summary>
    internal void LanguageChange() {
      this.Level.LanguageChange();
      this.Line.LanguageChange();
    }

    #endregion
  }
}
