/*
 * Holds the pens and brush for the preview bitmap, the undo manager and the constants that seed
 * the signal dialog defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

using Quaneno.Undo;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    partial class ActionWindowControl
    {
        #region preview bitmap graphics
        private readonly Brush previewBitmapBackgroundColor = new SolidBrush(Color.White);
        private readonly Pen previewBitmapSeparationColor = new Pen(Color.Black);
        private readonly Pen previewBitmapDrawColor = new Pen(Color.Blue);
        #endregion

        /// <summary>
        /// Undo history that every edit of this control pushes its ChangeDataUndo entries onto.
        /// </summary>
        private readonly UndoManager actionRecorder = new UndoManager(int.MaxValue);
        private readonly Button undoButton = new Button();
        private readonly Button redoButton = new Button();

        //signal dialog common default values
        private const int DVA_StartLevel = 0;
        private const int DVA_EndLevel = 100;

        private const int DVO_OffsetLevel = 0;

        /// <summary>
        /// Descend defaults run from 100 to 0, the reverse of the Ascend pair.
        /// </summary>
        private const int DVD_StartLevel = 100;
        private const int DVD_EndLevel = 0;

        private const int DVL_Level = 0;

        private const int DVF_DutyCycle = 50;
        private const int DVF_Frequency = 3;
        private const bool DVF_IsInvert = false;
        private const int DVF_StartLevel = 100;
        private const int DVF_EndLebel = 100;
        
        private const int DVS_OffsetTime = 0;
        private const int DVS_ShiftType = 0;

        /// <summary>
        /// Dialog values keyed by signal and property, filled from the DV constants by
        /// InitialSignalDialogVlaues and then overwritten with each dialog's entered values.
        /// </summary>
        private readonly Dictionary<Signals, Dictionary<DialogProperties, object>>
            signalDialogValues = new Dictionary<Signals, Dictionary<DialogProperties, object>>();
    }
}
