/*
 * Drives code generation for one program. The constructor picks a chip-specific render processor
 * by chip group and gives it a DefaultRenderBridge over the output writer. Rendering runs
 * pre-processing, then the processor's header, body, routine and data stages in that order, then
 * writes an "end" directive. An exception in any of these becomes an internal-error message
 * instead of propagating. Afterwards the writer is closed. When a working file name is set, the
 * paths of nine intermediate files are added to TobeDeleted. CodegenFail reports whether any
 * collected message is an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.CodeGen.impls;
using Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY4;
using Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY5;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    /// <summary>
    /// Renderer 구현체
    /// </summary>
    class Renderer
    {
        /// <summary>
        /// Copied into the processor at the start of each render, so it must be set before render
        /// is called.
        /// </summary>
        private bool over16k = false;
        TextWriter output;
        QCodeProgramOld prog;
        IRenderBridge brg;
        IRenderProcessor proc;
        BuildEnvironmentOld context;
        IProgressHandler handler;
        int currentProgress;
        /// <summary>
        /// Appended to on every render and never cleared, so calling render twice lists the same
        /// paths twice.
        /// </summary>
        private List<String> tobeDeleted = new List<String>();

        public List<string> TobeDeleted { get { return tobeDeleted; } }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="prog">code generate할 대상</param>
        /// <param name="output">print output</param>
        public Renderer(
            QCodeProgramOld prog,
            BuildEnvironmentOld context,
            TextWriter output)
        {
            this.prog = prog;
            this.output = output;
            this.context = context;
            // This one bridge is shared with the processor, so the processor's output and the
            // final "end" directive go to the same writer.
            this.brg = new DefaultRenderBridge(context, output);

            switch (prog.Option.ChipGroup)
            {
                case ChipGroup.NY5AA:
                    this.proc = new NY5ARenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY5AB:
                    this.proc = new NY5A_BRenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY5BX:
                    this.proc = new NY5BRenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY5CX:
                    this.proc = new NY5CRenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY5CX_2:
                    this.proc = new NY5C2RenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY5C3_A:
                case ChipGroup.NY5C3_B:
                case ChipGroup.NY5C3_C:
                case ChipGroup.NY5C3_D:
                    {
                        // For the NY5C3 groups, a processor is created only when the body id is in
                        // NY5C31..NY5C311 or NY5C3C1..NY5C3C9. For any other id, no processor is
                        // assigned here.
                        MaskRomId id = prog.Option.Body.Id;
                        if ((id >= MaskRomId.NY5C31) && (id <= MaskRomId.NY5C311)
                            || (id >= MaskRomId.NY5C3C1) && (id <= MaskRomId.NY5C3C9)
                            )
                        {
                            this.proc = new NY5C3RenderProcessor(prog, output, brg, context);

                        }
                        break;
                    }
                case ChipGroup.NY4AX:
                    this.proc = new NY4ARenderProcessor(prog, output, brg, context);
                    break;

                case ChipGroup.NY4BX:
                    this.proc = new NY4BRenderProcessor(prog, output, brg, context);
                    break;

                default:
                    // A chip group not listed above throws at construction. The message shows the
                    // body id, not the group.
                    throw new InvalidOperationException("Renderer unknown ICBody: " + prog.Option.Body.Id);
            }
        }

        /// <summary>
        /// is the rom over 16K
        /// </summary>
        public bool ProgramRomOver16k { get => over16k; set => over16k = value;}

        /// <summary>
        /// 렌더 실행
        /// </summary>
        public void render()
        {
            // Replaces any handler set by an earlier render call.
            handler = new NullProgressHandler();

            realRender();
        }

        public void render(IProgressHandler handler)
        {
            this.handler = handler;

            realRender();
        }

        // messages what system wants to produce
        List<QCodeMessage> messages = new List<QCodeMessage>();

        private void realRender()
        {
            IMessageProvider msg = context.ServiceProvider.GetService<IMessageProvider>();

            proc.ProgramRomOver16k = ProgramRomOver16k;
            currentProgress = 0;
            // The stage order is fixed: preProcess must give the bridge its StepCollection before
            // any processor stage runs.
            try
            {
                if (handler != null)
                    handler.ProgressChange(currentProgress, msg.GetMessage(QCodeLogId.CodegenStart));

                preProcess();
                currentProgress++;

                proc.RenderHeader();
                currentProgress++;

                proc.RenderBody();
                currentProgress++;

                proc.RenderRoutine();
                currentProgress++;

                proc.RenderData();
                currentProgress++;
                brg.OutputDirective("end");

                currentProgress = 100;
            }
            catch(Exception e)
            {
                // The stack trace is logged and added to the program as an internal error with no
                // location. That latest message is also copied into Messages, since preProcess
                // copied the program's messages before the failure.
                Logger.Logger.Error(e.StackTrace);
                prog.Messages.Add(Location.NO_LOCATION, QCodeErrorId.InternalError, e.StackTrace);
                messages.Add(prog.Messages.Last());
                currentProgress = 100;
            }
            if (handler != null)
                handler.ProgressChange(currentProgress, msg.GetMessage(QCodeLogId.CodegenEnd));
            // Closed on both success and failure, after the end-of-codegen progress report. A
            // later render would write to a closed writer.
            output.Close();
            // The prefix is the target directory unless the working file name is already rooted.
            // For example, target "out" and working file "prog.qc" give "out" + separator +
            // "prog.asm", and likewise for the other eight extensions.
            if (!string.IsNullOrEmpty(context.WorkingFileName))
            {
                string prefix = this.context.TargetDirectory + Path.DirectorySeparatorChar;
                if (Path.IsPathRooted(context.WorkingFileName))
                    prefix = "";
                tobeDeleted.AddRange(
                    (from i in new string[] { ".asm", ".err", ".tmp", ".ind", ".fpga", ".hex", ".lst", ".mdg", ".rom" }
                     select prefix + Path.ChangeExtension(context.WorkingFileName, i)));
            }
        }

        void preProcess()
        {
            int count = prog.Messages.Count;

            string dir = context.TargetDirectory;
            // Copies the program messages at this point; messages added to the program later do
            // not appear here, but for the internal error that the render catch adds itself.
            Messages.AddRange(prog.Messages);
            // Built from the whole program before the header is rendered, so the processor stages
            // can read the collected port-output steps through the bridge.
            brg.StepCollection = new StepCollection(prog);
        }

        public List<QCodeMessage> Messages
        {
            get { return messages; }
        }

        /// <summary>
        /// Scans for the first message of Error severity and stops there. An empty message list
        /// yields false.
        /// </summary>
        public bool CodegenFail
        {
            get
            {
                bool res = false;
                for (int i = 0; i < messages.Count; i++)
                {
                    if (messages[i].Severity == MessageSeverity.Error)
                    {
                        res = true;
                        break;
                    }
                }
                return res;
            }
        }
        public StepCollection GetStepCollection()
        {
            return null;
        }

    }

    /// <summary>
    /// Collects every StepPortOutput that the model walker visits in the program, keeping the order
    /// in which they are visited. The collection is filled during construction.
    /// </summary>
    internal class StepCollection
    {
        internal List<StepPortOutput> portOutputList = new List<StepPortOutput>();

        public StepCollection(QCodeProgramOld prog)
        {
            CollectStepVisitor ic = new CollectStepVisitor(this);
            prog.Accept(ic);
        }

        private class CollectStepVisitor : QCodeModelWalker
        {
            StepCollection _collection;
            public CollectStepVisitor(StepCollection c)
            {
                this._collection = c;
            }

            public override void VisitStep(IQCodeStep step)
            {
                // Steps of any other type are ignored.
                if (step is StepPortOutput)
                    this._collection.portOutputList.Add((StepPortOutput)step);
                return;
            }
        }
    }
}
