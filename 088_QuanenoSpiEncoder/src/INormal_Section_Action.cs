/*
 * Undoable section action that backs up undo and redo sections and can compare sections.
 */
using Quaneno.Undo;

namespace Quaneno.SpiEncoder
{
   internal interface INormal_Section_Action : IUndoable
   {
      void BackupUndoSections();
      void BackupRedoSections();
      bool CompareSections();
   }
}
