/*
 * Serializable holder that pairs a list of TelrevanNode items with a list of ISignalActionBlock
 * items; the constructor stores both lists as given, and neither property can be reassigned.
 */
using Quaneno.Audio.Telrevan;
using System;
using System.Collections.Generic;

namespace Quaneno.Quick_IO.Core
{
    [Serializable]
    public class ClipboardData
    {
        public ClipboardData(List<TelrevanNode> nodes, List<ISignalActionBlock> signalActionData)
        {
            Nodes = nodes;
            SignalActionData = signalActionData;
        }
        //**********************************
        public List<TelrevanNode> Nodes { get; }
        //**********************************
        public List<ISignalActionBlock> SignalActionData { get; }
    }
}
