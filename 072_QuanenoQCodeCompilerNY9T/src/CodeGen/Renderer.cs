/*
 * Drives code generation for one program, writing assembly text to the given StreamWriter through
 * a chip-specific render processor chosen at construction. A render call reports progress, copies
 * the program's messages, and calls the processor's header, body, routine, data and end steps in
 * that fixed order. Any exception from these steps is turned into an internal-error message. The
 * writer is then closed, and a list is built of working-file outputs plus bridge-generated
 * resources that are candidates for deletion. CodegenFail reports whether any collected message
 * has error severity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using System.IO;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.Model;
using System.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Properties;
using System.Diagnostics;
using Quaneno.QCode.Syntax;
using Quaneno.Logger;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    class Renderer
    {
        /// <summary>
        /// This value is copied onto the processor at the start of each render, so changing it
        /// afterwards does not affect a render that has already run.
        /// </summary>
        private bool over16k = false;

        /// <summary>
        /// Each render with a working file appends eight extensions plus the bridge resources, and
        /// the list is never cleared.
        /// </summary>
        List<String> tobeDeleted = new List<string>();
        public List<String> TobeDeleted
        {
            get { return tobeDeleted; }
        }

        StreamWriter output;
        QCodeProgram prog = null;

        IRenderBridge brg = null;
        IRenderProcessor proc = null;
        BuildEnvironment context;
        IProgressHandler handler = new NullProgressHandler();

        public Renderer(QCodeProgram prog, BuildEnvironment context, StreamWriter output)
        {
            this.prog = prog;
            this.output = output;
            this.context = context;
            brg = new DefaultRenderBridge(context, output);

            // Only the NY9T group has a processor; any other group fails at construction, before
            // anything is written.
            switch (prog.Option.ChipSeries)
            {
                case ChipGroup.NY9TA:
                    proc = new NY9TRenderProcessor(prog, output, brg, context);
                    break;
                default:
                    throw new InvalidOperationException("Renderer unknown ICBody: " + prog.Option.Body.Id);
            }
        }

        public bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }

        public void render()
        {
            this.handler = new NullProgressHandler();
            realRender();
        }

        public void render(IProgressHandler handler)
        {
            this.handler = handler;
            realRender();
        }

        int currentProgress;

        private void realRender()
        {
            IMessageProvider msgp = context.ServiceProvider.GetService<IMessageProvider>();
            // currentProgress runs from 0 to 6 on success. On failure, one extra increment is
            // reported after the last completed step.
            IncrementProgressHandler progress = new IncrementProgressHandler(handler, 8);
            Action<int, string> postProcess = (p, m) => { progress.ProgressChange(p, m); };
            Action<int> progressUpdate = (p) => { progress.ProgressChange(p); };

            proc.ProgramRomOver16k = over16k;
            currentProgress = 0;
            postProcess(currentProgress,
                msgp.GetMessage(QCodeLogId.START_GENERATE)
                );

            try
            {
                preProcess();
                progressUpdate(++currentProgress);
                // All steps write to the same output in this order, so each step's text follows
                // the previous one's.
                proc.RenderHeader();
                progressUpdate(++currentProgress);
                proc.RenderBody();
                progressUpdate(++currentProgress);
                proc.RenderRoutine();
                progressUpdate(++currentProgress);
                proc.RenderData();
                progressUpdate(++currentProgress);
                proc.RenderEnd();

                postProcess(++currentProgress,
                    msgp.GetMessage(QCodeLogId.END_GENERATE)
                    );
            }
            catch (Exception e)
            {
                // The failure is logged with its stack trace, recorded on the program, and its
                // message is copied into Messages so that CodegenFail can see it.
                Logger.Logger.Error(e.StackTrace);
                prog.Messages.Add(
                    Location.NO_LOCATION,
                    QCodeErrorId.IE_ERROR_OCCURED,
                    e.StackTrace);
                messages.Add(prog.Messages.Last());
                progressUpdate(++currentProgress);
            }

            // Because exceptions are caught above, the writer is closed on both success and
            // failure. A second render on this instance would write to a closed stream.
            output.Close();

            if (!String.IsNullOrEmpty(context.WorkingFileName))
            {
                string pathBase = context.TargetDirectory + Path.DirectorySeparatorChar;
                // A rooted working file name is used as is. For example, a relative "p.qc" with
                // target directory "out" becomes "out" + separator + "p.asm".
                if (Path.IsPathRooted(context.WorkingFileName))
                {
                    pathBase = "";
                }
                // Make delete list
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".asm"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".err"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".tmp"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".hex"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".lst"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".mdg"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".rom"));
                tobeDeleted.Add(pathBase + Path.ChangeExtension(context.WorkingFileName, ".ind"));
                // Resource files reported by the render bridge are deleted along with the working
                // files.
                tobeDeleted.AddRange(brg.GeneratedResources.ToArray());
            }
        }

        /// <summary>
        /// Program messages are copied here before rendering, so errors added to the program by the
        /// render steps do not appear in Messages; only a render failure is added to both.
        /// </summary>
        private void preProcess()
        {
            Messages.AddRange(prog.Messages);
        }

        private List<QCodeMessage> messages = new List<QCodeMessage>();
        public List<QCodeMessage> Messages
        {
            get { return messages; }

        }

        /// <summary>
        /// The property stops at the first message with error severity, and it returns false for an
        /// empty list.
        /// </summary>
        public bool CodegenFail
        {
            get
            {
                bool found = false;
                for (int idx = 0; idx < messages.Count; idx++)
                {
                    if (messages[idx].Severity == MessageSeverity.ERROR)
                    {
                        found = true;
                        break;
                    }
                }
                return found;
            }
        }
    }
}
