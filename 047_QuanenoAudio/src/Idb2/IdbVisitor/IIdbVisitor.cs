/*
 * A visitor over the Idb metadata tree, with one Visit overload for the metadata root, for each of
 * the instrument, percussion and source file collections, and for each kind of item in them, plus
 * a general element overload.
 */
#region

using Quaneno.Audio.Idb2.MetaData;

#endregion

namespace Quaneno.Audio.Idb2.IdbVisitor
{
    using Instrument = Quaneno.Audio.Idb2.MetaData.Instrument;
    using SubPatch = Quaneno.Audio.Idb2.MetaData.SubPatch;
    using Percussion = Quaneno.Audio.Idb2.MetaData.Percussion;
    using SourceFile = Quaneno.Audio.Idb2.MetaData.SourceFile;
    public interface IIdbVisitor
    {
        /// <summary>
        /// C# chooses the overload at compile time, so this overload is called when the argument's
        /// static type is only IIdbElement.
        /// </summary>
        void Visit(IIdbElement idbElement);

        void Visit(IdbMetaData metaData);

        void Visit(InstrumentCollection instrumentCollection);

        void Visit(Instrument instrument);

        void Visit(SubPatch subPatch);

        void Visit(PercussionCollection percussionCollection);

        void Visit(Percussion percussion);

        void Visit(SourceFileCollection sourceFileCollection);

        void Visit(SourceFile sourceFile);
    }
}
