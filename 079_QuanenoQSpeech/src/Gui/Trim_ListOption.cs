/*
 * Option for one Trim value that also carries List, which maps every Trim value to an enabled
 * option labelled with its description; Sentence starts at 1.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.QSpeech.Core;
using Quaneno.Util;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// トリミングの選択肢
    /// </summary>
    public class Trim_ListOption : BaseOption<Trim>
    {
        internal Trim_ListOption(Trim value) : base(value, true, string.Empty)
        {
            Sentence = 1;
            var list = (Trim[]) Enum.GetValues(typeof(Trim));
            List = new Dictionary<Trim, BaseOption<Trim>>();
            foreach (var trim in list)
            {
                List[trim] = new BaseOption<Trim>(trim, true, trim.GetDescription());
            }
        }

        public Dictionary<Trim, BaseOption<Trim>> List { get; }
        public int Sentence { get; set; }
    }
}
