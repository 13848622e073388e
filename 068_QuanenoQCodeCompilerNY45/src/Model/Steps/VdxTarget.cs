/*
 * Play target for a whole action file. TryFind looks the file up by name and marks it for VDX
 * playback, and the other members act on that file when it was found.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.CodeGen;


namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    [System.Diagnostics.DebuggerDisplay("VDX: {ActionFileName}")]
    class VdxTarget : IPlayATarget
    {
        public VdxTarget(string actionFileName)
        {
            ActionFileName = actionFileName;
        }
        Quaneno.QCode.Compiler.Model.QCodeActionFile target;

        public bool IsSingle
        {
            // Always false, so StepPlayA validation rejects a pin operand for this target.
            get { return false; }
        }

        public string ActionFileName { get; private set; }

        public void TryFind(IServiceProvider provider)
        {
            var svc = provider.GetService<IVioFileService>();
            target = svc.GetFileByName(ActionFileName);
            if (target != null)
            {
                // OR-ing keeps any play mode flags that other steps already set on the file.
                target.UserPlayMode |= Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.VDX;
            }
        }

        public bool Exists
        {
            get
            {
                return target != null;
            }
        }

        public void SetChannelMaxMark(int ch, IServiceProvider provider)
        {
            if (target == null) return;

            var vmSvc = provider.GetService<IVioMarkService>();

            int max = vmSvc.GetMaxMark(target);
            // -1 means the file has no mark, and the channel is left unchanged.
            if (max != -1)
            {
                vmSvc.SetMaxMark(ch, max);
            }
        }

        public void EnableLoop()
        {
            if (target == null) return;
            target.UserPlayLoop = true;
        }
        public string GetAsmLabel()
        {
            // Uses the name as written in the step; for example, "walk" gives "@@DATAA_walk".
            return "@@DATAA_" + ActionFileName;
        }


     
    }
}
