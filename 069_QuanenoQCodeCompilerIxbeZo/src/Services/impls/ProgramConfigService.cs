using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    internal class ProgramConfigService : IProgramConfigService
    {
        QCodeProgram prog;
        public ProgramConfigService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// The script's channel numbers start at 1, while the stored list starts at 0.
        /// </summary>
        public void EanbleActionChannel(Quaneno.QCode.Channel ch)
        {
            EnableActionChannel((int)ch);
        }

        /// <summary>
        /// Stores ch - 1, so channel 1 becomes entry 0; a channel already enabled is not added a
        /// second time.
        /// </summary>
        public void EnableActionChannel(int ch)
        {
            if (!prog.actionChannels.Contains(ch - 1))
            {
                prog.actionChannels.Add(ch - 1);
            }
        }

        public void EnableActionChannelLoop(Quaneno.QCode.Channel ch)
        {
            EnableActionChannelLoop((int)ch);
        }

        /// <summary>
        /// Also zero-based, so channel 1 sets ActionLoop[0]; a channel of 0 or below gives a
        /// negative index.
        /// </summary>
        public void EnableActionChannelLoop(int ch)
        {
            prog.ActionLoop[ch - 1] = true;
        }

        public bool IsAnySet(params CompositeConfigId[] ids)
        {
            return this.prog.Config.IsAnySet(ids);
        }

        public bool IsAnySet(params ConfigId[] ids)
        {
            return this.prog.Config.IsAnySet(ids);
        }

        public void Set(ConfigId id)
        {
            this.prog.Config.Set(id);
        }

        public void AddFdPin(PinName pin)
        {
            prog.Config.AddFdPin(pin);
        }
    }
}
