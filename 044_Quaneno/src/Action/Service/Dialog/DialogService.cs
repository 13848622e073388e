/*
 * Keeps a static table of default dialog values for each signal type, keyed by Signals and then by
 * DialogProperties, with values boxed as object. InitialSignalDialogVlaues must run first; before
 * that the table is empty and every lookup returns null. GetSignalDialogValues hands out the
 * stored inner dictionary itself, so changes a caller makes to it stay in effect until the table
 * is rebuilt.
 */
using System.Collections.Generic;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Service.Dialog
{
    public static class DialogService
    {
        private static Dictionary<Signals, Dictionary <DialogProperties, object>> signalDialogValues 
            = new Dictionary<Signals,Dictionary <DialogProperties,object>>();

        /// <summary>
        /// Rebuilds the table from scratch, so values changed through earlier returned dictionaries
        /// are thrown away and the defaults come back.
        /// </summary>
        public static void InitialSignalDialogVlaues()
        {
            signalDialogValues.Clear();

            // Ascend
            signalDialogValues[Signals.Ascend] = new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Ascend].Add(DialogProperties.InitialLevel, 0);
            signalDialogValues[Signals.Ascend].Add(DialogProperties.FinalLevel, 100);

            // Descend
            signalDialogValues[Signals.Descend] = new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Descend].Add(DialogProperties.InitialLevel, 100);
            signalDialogValues[Signals.Descend].Add(DialogProperties.FinalLevel, 0);

            // LevelControl
            signalDialogValues[Signals.LevelControl] = new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.LevelControl].Add(DialogProperties.Level, 0);

            // Flashing
            signalDialogValues[Signals.Flashing] = new Dictionary<DialogProperties, object>();
            // Values are boxed ints and one bool, so a reader must unbox each to exactly that
            // type; unboxing one of these ints as a double throws.
            signalDialogValues[Signals.Flashing].Add(DialogProperties.Frequency, 3);
            signalDialogValues[Signals.Flashing].Add(DialogProperties.DutyCycle, 50);
            signalDialogValues[Signals.Flashing].Add(DialogProperties.Invert, false);
            signalDialogValues[Signals.Flashing].Add(DialogProperties.InitialLevel, 100);
            signalDialogValues[Signals.Flashing].Add(DialogProperties.FinalLevel, 100);

            // Shift
            signalDialogValues[Signals.Shift] = new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Shift].Add(DialogProperties.Shift, 0);
            signalDialogValues[Signals.Shift].Add(DialogProperties.ShiftDecimalPlaces, 2);

            // Offset
            signalDialogValues[Signals.Offset] = new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Offset].Add(DialogProperties.Offset, 0);
        }

        /// <summary>
        /// Returns null for a signal that has no entry, including any signal looked up before
        /// initialisation.
        /// </summary>
        internal static Dictionary<DialogProperties, object> GetSignalDialogValues(Signals signal)
        {
            if (signalDialogValues.ContainsKey(signal))
                return signalDialogValues[signal];
            else
                return null;
        }
    }
}
