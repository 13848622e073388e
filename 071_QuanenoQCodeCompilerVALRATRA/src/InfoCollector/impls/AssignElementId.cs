/*
 * Gives sequential integer Ids to the program's input, output, action-mark, melody-mark and
 * note-on states and to its bg1 and bg2 paths, reading each collection from the service provider.
 * Each category is numbered separately from 1, in the order it is enumerated, so an Id is unique
 * only within its category. Progress is reported once, at 100, after all numbering is done.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class AssignElementId : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        IServiceProvider provider;
        public AssignElementId(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo()
        {
            var inputStateService = provider.GetService<IInputStateService>();
            var outputStateService = provider.GetService<IOutputStateService>();
            var actionmarkService = provider.GetService<IActionmarkService>();
            var melodyMarkStateService = provider.GetService<IMelodyMarkStateService>();
            var noteOnStateService = provider.GetService<INoteOnStateService>();
            var pathService = provider.GetService<IPathService>();
            // With three input states, they get 1, 2 and 3. The counter is then reset, so the
            // first output state also gets 1.
            var id = 1;
            // The typed foreach casts each element, so an item that is not of the named type
            // throws InvalidCastException.
            foreach (IQCodeInputState s in inputStateService.States) //入力状態：丸数字
            {
                s.Id = id++;
            }
            id = 1;
            foreach(IQCodeOutputState o in outputStateService.States) //出力状態：四角数字
            {
                o.Id = id++;
            }
            id = 1;
            foreach(QCodeActionMarkState as_ in actionmarkService.States) //頭文字：丸文字
            {
                as_.Id = id++;
            }
            id = 1;
            foreach(IQCodeMarkState ms in melodyMarkStateService.States) //のって
            {
                ms.Id = id++;
            }
            id = 1;
            foreach(QCodeMarkState noteOn in noteOnStateService.States) //のって
            {
                noteOn.Id = id++;
            }
            id = 1;
            foreach(QCodeBgPath1 bg1 in pathService.Bg1Paths) //裏パス１：白数字
            {
                bg1.Id = id++;
            }
            id = 1;
            foreach(QCodeBgPath2 bg2 in pathService.Bg2Paths) //裏パス２：白文字
            {
                bg2.Id = id++;
            }
            ProgressHandler.ProgressChange(100);
        }
    }
}
