/*
 * Play target for one signal inside an action file, named as "file.signal". TryFind finds the
 * file, then the signal, and marks the signal as used and the file for VIX playback. The loop flag
 * and the data label come from the signal, while the maximum mark comes from the file.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    [System.Diagnostics.DebuggerDisplay("VIX: {ActionFileName}.{SignalName}")]
    class VixTarget : IPlayATarget
    {   
        QCodeActionFile targetFile;
        QCodeActionEntry  targetSignal;
        public string ActionFileName { get; private set; }
        public string SignalName { get; private set; }
        public VixTarget(string file, string signal)
        {
            ActionFileName=file;
            SignalName=signal;
        }
        


        public bool IsSingle
        {
            // Always true, so StepPlayA requires a pin operand with this target.
            get { return true; }
        }
        public void TryFind(IServiceProvider provider)
        {
            var svc = provider.GetService<IVioFileService>();
            targetFile = svc.GetFileByName(ActionFileName);
            if (targetFile != null)
            {
                // The signal may be given by its name or its label, compared ignoring case.
                targetSignal = targetFile.Labels.FirstOrDefault(sig=>
                    string.Compare(sig.Name, SignalName,true)==0
                    ||  string.Compare(sig.Label, SignalName,true)==0
                    );
                if (targetSignal == null) //該当シグナルがない場合。
                {
                    // Clearing the file makes Exists false and turns SetChannelMaxMark into a
                    // no-op when only the signal is missing. The file's play mode is left
                    // untouched in that case.
                    targetFile = null;
                    return;
                }
                else
                {
                    targetSignal.IsUse = true; 
                }

                targetFile.UserPlayMode |= Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.VIX;
            }
        }

        public bool Exists
        {
            get 
            {
                return targetFile != null && targetSignal != null
                    ;
            }
        }
        public void EnableLoop()
        {
            if (targetSignal != null)
            {
                targetSignal.IsUseActionLoop = true;
            }
        }
        public void SetChannelMaxMark(int ch, IServiceProvider provider)
        {
            // The maximum mark is taken from the whole file, not from the signal.
            if (targetFile == null) return;

            var vmSvc = provider.GetService<IVioMarkService>();

            int max = vmSvc.GetMaxMark(targetFile);
            if (max != -1)
            {
                vmSvc.SetMaxMark(ch, max);
            }
        }

        public string GetAsmLabel()
        {
            // Built from the signal's label, not from the text in the step. For example,
            // "walk.s1", whose signal has the name "s1" and the label "Step1", gives
            // "@@DATAA_walk_Step1". This needs a successful TryFind, since targetSignal is
            // dereferenced.
            return "@@DATAA_" + ActionFileName + "_" + targetSignal.Label;
        }
    }
}
