/*
 * Root of an Idb document, holding version and tool info, timestamps, and the instrument,
 * percussion and source file collections; the constructor creates the collections empty so a new
 * instance can be walked at once.
 */
using System;
using Quaneno.Audio.Idb2.IdbVisitor;
namespace Quaneno.Audio.Idb2.MetaData
{
    [Serializable]
    public class IdbMetaData : IIdbElement
    {
        public IdbMetaData()
        {
            InstrumentCollection = new InstrumentCollection();
            PercussionCollection = new PercussionCollection();
            SourceFileCollection = new SourceFileCollection();
        }

        public SerializableVersion Version { get; set; }
        public string ToolName { get; set; }
        public SerializableVersion ToolVersion { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime LastModifyTime { get; set; }
        public InstrumentCollection InstrumentCollection { get; set; }
        public PercussionCollection PercussionCollection { get; set; }
        public SourceFileCollection SourceFileCollection { get; set; }



        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            // Visit order is root, source files, instruments, then percussions, and
            // IdbInitialVisitor relies on the root coming first.
            visitor.Visit(this);
            this.SourceFileCollection.Accept(visitor);
            this.InstrumentCollection.Accept(visitor);
            this.PercussionCollection.Accept(visitor);
        }
        #endregion


    }
}
