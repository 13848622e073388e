/*
 * Turns on a note-on channel setting for each channel that some note-on state uses. Each state's
 * paths are read by position, with the first sixteen standing for channels 1 to 16. Each path that
 * is not a no-path sets the matching NOTEON_CH setting.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class NoteOnStateInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        IServiceProvider provider;
        public NoteOnStateInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo()
        {
            var noteService = provider.GetService<INoteOnStateService>();
            var conf = provider.GetService<IProgramConfig>();
            // The table holds 17 entries, NOTEON_CH0 to NOTEON_CH16, so index i+1 below reaches
            // CH1 to CH16 and CH0 is never set here.
            ConfigId[] noteOnChannel1to16ConfigIds = new ConfigId[]{
                ConfigId.NOTEON_CH0, 
                ConfigId.NOTEON_CH1, 
                ConfigId.NOTEON_CH2, 
                ConfigId.NOTEON_CH3, 
                ConfigId.NOTEON_CH4, 
                ConfigId.NOTEON_CH5, 
                ConfigId.NOTEON_CH6, 
                ConfigId.NOTEON_CH7, 
                ConfigId.NOTEON_CH8, 
                ConfigId.NOTEON_CH9, 
                ConfigId.NOTEON_CH10, 
                ConfigId.NOTEON_CH11, 
                ConfigId.NOTEON_CH12, 
                ConfigId.NOTEON_CH13, 
                ConfigId.NOTEON_CH14,
                ConfigId.NOTEON_CH15,
                ConfigId.NOTEON_CH16};
            foreach (QCodeMarkState state in noteService.States)
            {
                //1チャンネルから16チャンネルまで順番に訪問する
                for (int i = 0; i < state.Paths.Count && i < 16; ++i)
                {
                    if (state.Paths[i].IsNoPath == false)
                    {
                        conf.Set(noteOnChannel1to16ConfigIds[i+1]);
                    }
                }
            }
            ProgressHandler.ProgressChange(100);
        }
    }
}
