/*
 * Gives read-only access by name to the program's wave mark states. Callers should check Contains
 * before calling GetWavMark.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    /// <summary>
    /// 库wav模块数据的标记管理器
    /// </summary>
    class WavMarkService : IWavMarkService
    {
        readonly QCodeProgramOld prog;

        public WavMarkService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.WaveMarkStates.ContainsKey(name);
        }

        public IQCodeMarkState GetWavMark(string name)
        {
            return prog.WaveMarkStates[name];
        }

        public IEnumerable<IQCodeMarkState> Items
        {
            // Items returns the stored states without their names and is evaluated lazily, so it
            // reflects the table at the time it is enumerated.
            get { return prog.WaveMarkStates.Select(o => o.Value); }
        }
    }
}
