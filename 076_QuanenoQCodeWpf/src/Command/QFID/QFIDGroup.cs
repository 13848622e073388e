/*
 * Holds one QFID group's mode, tag count and states for QFIDCodoGenerator.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.Util;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Wpf.Command.QFID
{
    public class QFIDGroup
    {
        public IList<IState<Object>> State { get; set; } = new List<IState<Object>>();

        public int Tags { get; set; }

        public QFIDGroupMode Mode { get; set; }

        /// <summary>
        /// Copies the given path values into a new state and appends it; names aren't checked for
        /// duplicates.
        /// </summary>
        public void AddState(String name, IEnumerable<Object> collection)
        {
            State<Object> state = new State<Object> { Name = name };

            foreach (Object each in collection)
            {
                state.Pathes.Add(each);
            }

            State.Add(state);
        }
    }
}
