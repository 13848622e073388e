/*
 * Carries a node list with its index, index pair, offset, selected range and cursor position;
 * Index starts at -1 and Nodes as an empty list.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Gui
{
    public class NodeData
    {
        public NodeData()
        {
            Nodes = new List<INode>();
        }

        public int Index { get; set; } = -1;

        public Quaneno.Action.Gui.ActionComponent.IndexPair IndexPair { get; set; }

        public double Offset { get; set; }

        public List<INode> Nodes { get; set; }

        public Quaneno.Action.Gui.ActionComponent.Range SelectedRange { get; set; }

        public double Cursor { get; set; }
    }
}
