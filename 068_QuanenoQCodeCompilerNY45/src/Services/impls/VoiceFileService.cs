/*
 * Reads voice files from the program's voice table by exact name and tracks the largest mark
 * number reported to it. Callers should check Contains before calling GetVoice.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    /// <summary>
    /// 语音文件服务实现类
    /// </summary>
    class VoiceFileService : IVoiceFileService
    {
        QCodeProgramOld prog;

        public VoiceFileService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }


        public System.Collections.Generic.IEnumerable<IQCodeVoiceFile> AllVoiceFile
        {
            get
            {
                return prog.VoiceFiles.Values;
            }
        }

        int maxMark;
        public int MaxMarkNumber { get { return maxMark; } }

        public bool Contains(string name)
        {
            return prog.VoiceFiles.ContainsKey(name);
        }

        public IQCodeVoiceFile GetVoice(string name)
        {
            return prog.VoiceFiles[name];
        }

        public void SetMaxMarkNumber(int markNumber)
        {
            // Only a larger number replaces the stored maximum, which starts at 0, so negative
            // marks never show up.
            if (markNumber > maxMark)
            {
                maxMark = markNumber;

            }
        }
    }
}
