/*
 * Base for a sound file that an Idb document names by FileName, with Length in sample frames as
 * WavSourceFile sets it, and SampleRate. SourceFileCollection is a list of these; its XmlInclude
 * lets XmlSerializer handle WavSourceFile items. Accept on the collection visits only the
 * collection, not its files.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2.IdbVisitor;
using System.Xml.Serialization;
namespace Quaneno.Audio.Idb2.MetaData
{
    [Serializable]
    public abstract class SourceFile : IIdbElement
    {
        #region 
        [XmlIgnore]
        public string FilePathAfterExtract { get; set; }
        #endregion

        public string FileName { get; set; }
        public string IsExtracted { get; set; }

        public int Length { get; set; }
        public int SampleRate { get; set; }
        [XmlIgnore]
        public List<PatchBase> UsedByPatchList { get; set; }

        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }

    [Serializable]
    [XmlInclude(typeof(WavSourceFile))]
    public class SourceFileCollection : List<SourceFile>, IIdbElement
    {
        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }
}
