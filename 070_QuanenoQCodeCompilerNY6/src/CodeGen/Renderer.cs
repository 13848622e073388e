/*
 * Drives code generation for one program. The constructor chooses a render bridge and processor
 * from the chip series. A render call then runs the header, body, routine, data and end stages in
 * that order, reports progress at the start and end, and copies the program's messages into
 * Messages. A failing stage is logged and recorded as a RenderFatal message instead of
 * propagating. The output writer is closed at the end of every render. StepCollection walks a
 * program model to collect its port-output steps.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.Logger;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

#endregion

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    #region Renderer

    internal class Renderer
    {
        #region 注入

        /// <summary>
        /// Copied to the processor at the start of each render, so it must be set before render is
        /// called.
        /// </summary>
        private bool over16k;
        
        #endregion

        #region 字段

        readonly TextWriter output;
        readonly QCodeProgram prog;
        /// <summary>
        /// Filled with the bridge's generated resources only when the context names a working file.
        /// </summary>
        List<string> tobeDeleted = new List<string>();

        public List<string> TobeDeleted
        {
            get
            {
                return tobeDeleted;
            }
        }

        IRenderBridge brg;
        IRenderProcessor proc;

        BuildEnvironment context;

        #endregion

        #region 构造

        public Renderer(IQCodeProgram program, BuildEnvironment context, TextWriter output)
        {
            // The cast yields null for any other IQCodeProgram implementation, and the next switch
            // then dereferences it.
            prog = program as QCodeProgram;
            this.output = output;
            this.context = context;

            // Only the NY6, VALRATRA and DM2 series share one bridge and processor; any other series
            // throws here, so the renderer is never built half configured.
            switch (prog.Option.ChipSeries)
            {
                case ChipGroup.NY6AX:
                case ChipGroup.NY6BX:
                case ChipGroup.NY6CX:
                case ChipGroup.ChipVALRATRA:
                case ChipGroup.ChipDM2:
                    brg = new DefaultRenderBridge(context, output);
                    proc = new NY6RenderProcessor(prog, output, brg, context);
                    break;
                default:
                    throw new InvalidOperationException("Renderer unknown ICBody: " + prog.Option.Body.Id);
            }
        }

        #endregion

        #region 属性

        public bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }

        #endregion

        #region 方法

        public void render()
        {
            progressHandler = new NullProgressHandler();
            realRender();
        }

        public void render(IProgressHandler handler)
        {
            progressHandler = handler;
            realRender();
        }

        ///
        /// 生成
        ///
        void realRender()
        {
            var msg = context.ServiceProvider.GetService<IMessageProvider>();
            proc.ProgramRomOver16k = over16k;
            
            // Progress counts 1 through 5 across the stages and jumps to 100 at the end, but the
            // handler only sees the values at the start and the end.
            currentProgress = 0;
            try
            {
                progressHandler.ProgressChange(currentProgress, msg.GetMessage(QCodeLogId.RenderStart));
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
                proc.RenderEnd();

                currentProgress = 100;
            }
            catch (Exception e)
            {
                Logger.Logger.Error(e.StackTrace);
                prog.Messages.Add(Location.NO_LOCATION, QCodeErrorId.RenderFatal, e.StackTrace);
                // Cleared before preProcess runs again so program messages already copied in the
                // try block are not duplicated, and the copy now includes the RenderFatal entry.
                messages.Clear();
                preProcess();
                currentProgress = 100;
            }
            progressHandler.ProgressChange(currentProgress, msg.GetMessage(QCodeLogId.RenderCompleted));
            
            // The renderer closes the writer it was given, even after a failure.
            output.Close();
            if (!string.IsNullOrEmpty(context.WorkingFileName))
            {
                tobeDeleted.AddRange(brg.GeneratedResources.ToArray());
            }
        }

        void preProcess()
        {
            Messages.AddRange(prog.Messages);
        }

        #endregion

        private IProgressHandler progressHandler;
        private int currentProgress;

        List<QCodeMessage> messages = new List<QCodeMessage>();
        public List<QCodeMessage> Messages
        {
            get
            {
                return messages;
            }
        }

        /// <summary>
        /// True as soon as any collected message has Error severity, and false for an empty list.
        /// </summary>
        public bool CodegenFail
        {
            get
            {
                bool f = false;
                for (int i = 0; i < messages.Count; i++)
                {
                    if (messages[i].Severity == MessageSeverity.Error)
                    {
                        f = true;
                        break;
                    }
                }
                return f;
            }
        }

        public StepCollection GetStepCollection()
        {
            return null;
        }

    }
    #endregion

    internal class StepCollection
    {

        internal List<StepPortOutput> portOutputList = new List<StepPortOutput>();
        /// <summary>
        /// The list is fully populated during construction by walking the whole program.
        /// </summary>
        public StepCollection(QCodeProgram prog)
        {
            var visitor = new CollectStepVisitor(this);
            prog.Accept(visitor);
        }

        class CollectStepVisitor : NY6ModelWalker
        {

            private StepCollection c;

            public CollectStepVisitor(StepCollection c)
            {
                this.c = c;
            }

            /// <summary>
            /// Only StepPortOutput steps are kept, in the order the base walker visits them.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                if (step is StepPortOutput)
                    c.portOutputList.Add((StepPortOutput)step);
            }
        }
    }
}
