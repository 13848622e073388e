/*
 * Holds a list of QIO pins for the output-state interface. The count is read from the list once,
 * in the constructor, and GetQioPin indexes straight into the stored list.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaneno.QCode.Syntax.Transform
{
    /// <summary>
    /// Simple qio info
    /// </summary>
    [DebuggerDisplay("SimpleOutputStateQioInfo {QioPinCountInOutputState} Qio Pin")]
    internal class SimpleOutputStateQioInfo : IOutputStateQioInfo
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="qioPinList">Qio pin list</param>
        public SimpleOutputStateQioInfo(IList<PinName> qioPinList)
        {
            this.qioPinList = qioPinList;
            // The count has a public setter, so setting it or changing the list later leaves the
            // two out of step.
            this.QioPinCountInOutputState = qioPinList.Count;
        }

        private IList<PinName> qioPinList;

        /// <see cref="IOutputStateQioInfo"/>
        public int QioPinCountInOutputState
        {
            get;
            set;
        }

        /// <see cref="IOutputStateQioInfo"/>
        public PinName GetQioPin(int index)
        {
            // An index outside the list is left to the list's own indexer to reject.
            return this.qioPinList[index];
        }
    }

}
