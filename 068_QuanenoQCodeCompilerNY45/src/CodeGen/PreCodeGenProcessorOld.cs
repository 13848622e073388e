/*
 * Runs the preparation before code generation on a program. It first has every path, both kinds of
 * background path and every subroutine add to their reference counts. It then resolves each tone
 * file's name through the user-file service and stores the result on the tone file. Services come
 * from the build environment's provider, which is captured at construction. Progress is reported
 * to ProgressHandler at 10 after reference counting and at 100 at the end.
 */
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    /// ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// PreCodeGen 프로세싱을 담당하는 클래스
    /// </summary>
    /// ////////////////////////////////////////////////////////////////////////
    class PreCodeGenProcessorOld
    {
        readonly BuildEnvironmentOld context;
        /// <summary>
        /// Taken from context.ServiceProvider once in the constructor, so a provider set on the
        /// context later is not used here.
        /// </summary>
        System.IServiceProvider provider;

        /// <summary>
        /// Defaults to a NullProgressHandler, so Process can report progress without checking for
        /// null. Assign a different handler before calling Process to receive the reports.
        /// </summary>
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        /// ////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="context"></param>
        /// ////////////////////////////////////////////////////////////////////
        public PreCodeGenProcessorOld(BuildEnvironmentOld context)
        {
            this.context = context;
            this.provider = context.ServiceProvider;
        }

        /// ////////////////////////////////////////////////////////////////////
        /// <summary>
        /// pre codegen processing을 실행한다.
        /// </summary>
        /// ////////////////////////////////////////////////////////////////////
        public void Process(QCodeProgramOld prog)
        {
            int currentProgress = 0;
            IMessageProvider msg = provider.GetService<IMessageProvider>();

            // Reference counting runs before tone files are resolved. The progress sent afterwards
            // is the fixed value 10, not derived from currentProgress.
            calcRefCount(prog);

            currentProgress++;
            ProgressHandler.ProgressChange(10, msg.GetMessage(QCodeLogId.BuildReferences));

            copyMusicFiles(prog, ref currentProgress);
            ProgressHandler.ProgressChange(100);
        }

        /// ////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 소스의 각 path와 서브루틴의 참조 횟수를 계산한다.
        /// </summary>
        /// ////////////////////////////////////////////////////////////////////
        public void calcRefCount(QCodeProgramOld prog)
        {
            // The four collections are walked in turn: paths, then background paths of the first
            // kind, then of the second, then subroutines. Each entry's AddRefCount gets the same
            // provider.
            foreach (KeyValuePair<string, QCodePath> i in prog.Paths)
                i.Value.AddRefCount(provider);

            foreach (KeyValuePair<string, QCodeBgPath1> i in prog.Bg1PathsImpl)
                i.Value.AddRefCount(provider);

            foreach (KeyValuePair<string, QCodeBgPath2> i in prog.Bg2PathsImpl)
                i.Value.AddRefCount(provider);

            foreach (KeyValuePair<string, QCodeSubroutine> i in prog.Subroutines)
                i.Value.AddRefCount(provider);
        }

        /// ////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 사용된 음성파일 이름을 기록한다.
        /// </summary>
        /// ////////////////////////////////////////////////////////////////////
        void copyMusicFiles(QCodeProgramOld prog, ref int currentProgress)
        {
            // Resolves each tone file's FileName with FindUserFile and stores whatever is returned
            // as InternalFileName, overwriting any earlier value. An empty ToneFiles collection
            // leaves nothing changed.
            IFindUserFileService fs = provider.GetService<IFindUserFileService>();

            foreach (KeyValuePair<string, QCodeToneFile> i in prog.ToneFiles)
            {
                string fn;

                fn = fs.FindUserFile(i.Value.FileName);
                i.Value.InternalFileName = fn;
            }
        }
    }
}
