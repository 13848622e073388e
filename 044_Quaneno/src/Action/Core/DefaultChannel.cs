/*
 * Serializable channel record holding a name, a label, an enabled flag, the channel's nodes and
 * marks, and an audio file. Name and label default to empty strings, the lists to new empty lists,
 * and the audio file to null. The setters accept any value, including null.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class DefaultChannel : IChannel
    {
        private string name = string.Empty;
        private string label = string.Empty;
        private bool enable = true;
        /// <summary>
        /// For serialization to succeed, every object stored through these interface-typed fields
        /// must itself be serializable.
        /// </summary>
        private List<INode> nodes = new List<INode>();
        private List<IMark> marks = new List<IMark>();
        private IAudioFile audioFile;
        public DefaultChannel()
        {
        }

        public DefaultChannel(string name)
        {
            this.name = name;
        }

        public DefaultChannel(string name, string label)
        {
            this.name = name;
            this.label = label;
        }

        public string Name { get => name; set => name = value; }
        public string Label { get => label; set => label = value; }
        public bool Enable { get => enable; set => enable = value; }
        public List<INode> Nodes { get => nodes; set => nodes = value; }
        public List<IMark> Marks { get => marks; set => marks = value; }
        public IAudioFile AudioFile { get => audioFile; set => audioFile = value; }
    }
}
