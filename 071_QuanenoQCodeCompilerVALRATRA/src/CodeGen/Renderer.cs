/*
 * Drives code generation of a compiled program into a text writer and reports the outcome. The
 * constructor picks the render bridge and processor for the chip series. Each render call copies
 * existing program messages, then runs the processor's header, body, routine, data and end stages
 * in that order. An exception in any stage is logged and turned into a CodegenFail message instead
 * of propagating. The writer is then closed and intermediate output files are listed in
 * TobeDeleted. StepCollection separately walks a program to gather its port output steps.
 */
using System.IO;

using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Resources;
using Quaneno.Logger;
using Quaneno.QCode;
using Quaneno.QCode.Syntax;
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
    internal class Renderer
    {
        /// <summary>
        /// This value is copied to the processor at the start of each render, so it must be set
        /// before render is called.
        /// </summary>
        bool over16k = false;
        TextWriter output;
        Model.QCodeProgram prog;

        IRenderBridge brg;
        IRenderProcessor proc;

        BuildEnvironment context;

        /// <summary>
        /// This list is never cleared, so repeated renders append to it.
        /// </summary>
        List<string> tobeDeleted = new List<string>();

        int currentProgress;
        IProgressHandler handler = new NullProgressHandler();
        
        List<QCodeMessage> messages = new List<QCodeMessage>();

        /// <summary>
        /// Gets the path of the generated resources.
        /// </summary>
        public List<string> TobeDeleted
        {
            get { return tobeDeleted; }
        }

        /// <summary>
        /// Only VALRATRA (the NY7A, NY7B and NY7C series), NY5 and NSE16 are handled and all share the VALRATRA bridge and processor;
        /// any other chip series throws here, before rendering begins.
        /// </summary>
        public Renderer(IQCodeProgram program, BuildEnvironment context, TextWriter output)
        {
            this.prog = program as Model.QCodeProgram;
            this.output = output;
            this.context = context;

            switch (prog.Option.ChipSeries)
            {
                case Quaneno.QCode.ChipGroup.VALRATRA:
                case Quaneno.QCode.ChipGroup.NY5:
                case Quaneno.QCode.ChipGroup.NSE16:
                case Quaneno.QCode.ChipGroup.NY7A:
                case Quaneno.QCode.ChipGroup.NY7B:
                case Quaneno.QCode.ChipGroup.NY7C:
                    brg = new NY7RenderBridge(context, output);
                    proc = new NY7RenderProcessor(prog, output, brg, context);
                    break;

                default:
                    throw new InvalidOperationException(
                        "Renderer unknown ICBody: " + prog.Option.Body.Id);
            }
        }

        public bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }

        public void render()
        {
            // A null handler turns off progress reporting altogether, replacing the default no-op
            // handler.
            handler = null;
            realRender();
        }

        public void render(IProgressHandler handler)
        {
            this.handler = handler;
            realRender();
        }

        void realRender()
        {
            var p = context.ServiceProvider.GetService<IMessageProvider>();

            proc.ProgramRomOver16k = over16k;
            currentProgress = 0;

            // currentProgress counts stages from 0 up to 5 and is then set to 100. The handler
            // sees only the starting value and the final 100.
            try
            {
                if (handler != null)
                    handler.ProgressChange(currentProgress, p.GetMessage(QCodeLogId.CreateOutputFile));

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
                // The failure message goes into the program's messages and is then copied into
                // this renderer's list, so Messages and CodegenFail reflect it.
                prog.Messages.Add(Location.NO_LOCATION, QCodeErrorId.CodegenFail, e.StackTrace);
                messages.Add(prog.Messages.Last());
                currentProgress = 100;
            }

            if (handler != null)
                handler.ProgressChange(currentProgress, p.GetMessage(QCodeLogId.BuildComplete));

            // The writer is closed even after a failure, so a renderer can write through its
            // writer only once; a later render would write to a closed writer.
            output.Close();

            if (!string.IsNullOrEmpty(context.WorkingFileName))
            {
                // Example: with TargetDirectory "out" and WorkingFileName "prog.q", the .cb entry
                // becomes "out/prog.cb" on a system whose separator is "/". A rooted working name
                // is used as it stands, with no prefix.
                string basePath = context.TargetDirectory + System.IO.Path.DirectorySeparatorChar;
                if (System.IO.Path.IsPathRooted(context.WorkingFileName))
                    basePath = "";
                
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".cb"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".asm"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".err"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".tmp"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".ind"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".fpga"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".hex"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".lst"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".mdg"));
                tobeDeleted.Add(basePath + System.IO.Path.ChangeExtension(context.WorkingFileName, ".rom"));
                // The bridge's generated resources are added only when a working file name is set,
                // like the fixed extensions above.
                tobeDeleted.AddRange(brg.GeneratedResources.ToArray());
            }
        }


        /// <summary>
        /// Copies the program messages as they stand when rendering starts; messages added to the
        /// program later are not copied here; the catch above adds its CodegenFail to this list itself.
        /// </summary>
        void preProcess()
        {
            Messages.AddRange(prog.Messages);
        }


        public List<QCodeMessage> Messages
        {
            get { return messages; }
        }

        /// <summary>
        /// CodegenFail
        /// </summary>
        public bool CodegenFail
        {
            get
            {
                // The check covers only messages copied into this renderer, not messages that
                // reached the program some other way during rendering.
                var hasError = false;

                for (int i = 0; i < messages.Count; i++)
                {
                    if (messages[i].Severity == MessageSeverity.Error)
                    {
                        hasError = true;
                        break;
                    }
                }

                return hasError;
            }
        }
        
        public StepCollection GetStepCollection()
        {
            return null;
        }
    }


    /// <summary>
    /// 所有Step的集合
    /// </summary>
    internal class StepCollection
    {
        /// <summary>
        /// 収集した一覧
        /// </summary>
        public List<Model.Steps.StepPortOutput> portOutputList = new List<StepPortOutput>();

        ///<summary>
        ///生成処理
        ///</summary>
        public StepCollection(Model.QCodeProgram prog)
        {
            // The walker visits every step of the program, and VisitStep keeps each StepPortOutput
            // in visiting order while ignoring all other step types.
            CollectStepVisitor visitor = new CollectStepVisitor(this);
            prog.Accept(visitor);

        }

        /// <summary>
        /// StepCollectionVisitor
        /// </summary>
        class CollectStepVisitor : QCodeModelWalker
        {
            StepCollection c;

            public CollectStepVisitor(StepCollection c)
            {
                this.c = c;
            }

            public override void VisitStep(IQCodeStep step)
            {
                if (step is Model.Steps.StepPortOutput)
                    c.portOutputList.Add((Model.Steps.StepPortOutput)step);
            }
        }
    }
}
