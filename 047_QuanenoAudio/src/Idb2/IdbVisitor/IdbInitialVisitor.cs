/*
 * Restores links that XML serialization does not store, while IdbMetaData.Accept walks the tree.
 * It keeps the metadata root, sorts and chains each instrument's sub-patches, and binds every
 * sub-patch and percussion to the source file named by WaveSourceFileName. It depends on the walk
 * order: the root is visited first, and each instrument is visited before its own sub-patches are
 * enumerated.
 */
using System;
using Quaneno.Audio.Idb2.MetaData;
namespace Quaneno.Audio.Idb2.IdbVisitor
{
    using Instrument = Quaneno.Audio.Idb2.MetaData.Instrument;
    using SubPatch = Quaneno.Audio.Idb2.MetaData.SubPatch;
    using Percussion = Quaneno.Audio.Idb2.MetaData.Percussion;
    using SourceFile = Quaneno.Audio.Idb2.MetaData.SourceFile;
    internal class IdbInitialVisitor : IIdbVisitor
    {
        private IdbMetaData _metaData;

        public void Visit(IIdbElement idbElement)
        {

        }

        public void Visit(IdbMetaData metaData)
        {
            _metaData = metaData;
        }

        public void Visit(InstrumentCollection instrumentCollection)
        {

        }

        public void Visit(Instrument instrument)
        {
            instrument.CreateSubPatchesRelation();
        }

        public void Visit(SubPatch subPatch)
        {
            // Lookup is by exact FileName match, and no match throws. SourceFile must be bound
            // before InitialLoopStartAndEnd, which reads its Length.
            subPatch.SourceFile = _metaData.SourceFileCollection.Find(x => x.FileName == subPatch.WaveSourceFileName);
            if (subPatch.SourceFile == null)
            {
                throw new Exception(subPatch.WaveSourceFileName + " Initial Fail");
            }
            subPatch.InitialLoopStartAndEnd();

        }

        public void Visit(PercussionCollection percussionCollection)
        {

        }
        public void Visit(Percussion percussion)
        {
            percussion.SourceFile = _metaData.SourceFileCollection.Find(x => x.FileName == percussion.WaveSourceFileName);
            if (percussion.SourceFile == null)
            {
                throw new Exception(percussion.WaveSourceFileName + " initial fail");
            }
            percussion.InitialLoopStartAndEnd();
        }


        public void Visit(SourceFileCollection sourceFileCollection)
        {

        }

        public void Visit(SourceFile sourceFile)
        {

        }
    }
}
