/*
 * One QFID group with its input states, a tag count and a group mode.
 */
using System.Collections;
using System.Collections.Generic;


namespace Quaneno.QCode.Core
{
    public class QFIDGroupDataSet
    {
        public IList<IState<InputState>> State { get; set; } = new List<IState<InputState>>();

        public int Tags { get; set; } 

        public QFIDGroupMode Mode { get; set; }
    }
}
