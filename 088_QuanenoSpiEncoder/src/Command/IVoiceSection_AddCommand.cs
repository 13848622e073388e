/*
 * Command contract for adding voices. AddVoices takes file paths, an offset, a progress handler, a
 * cancellation source, the main window and a list that collects encoder messages. PushAction
 * returns an undoable action.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Undo;
using SC = Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Command
{
   internal interface IVoiceSection_AddCommand : ICommand
   {
      void AddVoices(string[] files, int offset, IProgressHandler handler,
         CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SC.SpiEncoderMessage> messages);

      void AddVoiceSection();
      void BackupSections();
      IUndoable PushAction(bool isPush = true);
   }
}
