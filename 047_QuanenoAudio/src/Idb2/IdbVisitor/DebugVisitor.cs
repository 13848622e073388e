/*
 * Prints an indented outline of an Idb tree to the console when passed to Accept. The output is
 * "Idb", then a "|-Instrument" line, then each instrument name and, under it, one line per
 * sub-patch with its pitches and head and tail encode modes. The tab count follows the nesting;
 * percussions, source files and the generic overload print nothing.
 */
using System;
using Quaneno.Audio.Idb2.MetaData;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.Audio.Idb2.IdbVisitor
{
    using Instrument = Quaneno.Audio.Idb2.MetaData.Instrument;
    using SubPatch = Quaneno.Audio.Idb2.MetaData.SubPatch;
    using Percussion = Quaneno.Audio.Idb2.MetaData.Percussion;
    using SourceFile = Quaneno.Audio.Idb2.MetaData.SourceFile;
    //For debug use
    internal class DebugVisitor : IIdbVisitor
    {
        #region IdbVisitor members
        public void Visit(IIdbElement idbElement)
        {

        }
        public void Visit(InstrumentCollection instrumentCollection)
        {
            Console.WriteLine(string.Format("\t|-Instrument"));
        }
        public void Visit(Instrument instrument)
        {
            Console.WriteLine(string.Format("\t\t|-{0}", instrument.Name));
        }

        public void Visit(SubPatch subPatch)
        {

            string basePitch = "Base=" + subPatch.BasePitch;
            string minPitch = "Min=" + subPatch.MinPitch;
            string maxPitch = "Max=" + subPatch.MaxPitch;
            string head = "Head=" + subPatch.HeadAudioSourceEncodeMode;
            string tail = "Tail=" + subPatch.TailAudioSourceEncodeMode;
            // Aggregate joins the five fields with tabs, for example
            // "Base=60\tMin=48\tMax=71\tHead=...\tTail=..."; it would throw only on an empty list,
            // which this fixed list never is.
            string target = new List<string> { basePitch, minPitch, maxPitch, head, tail }.Aggregate((a, b) => a + "\t" + b);
            Console.WriteLine("\t\t\t|-" + target);

        }

        public void Visit(PercussionCollection percussionCollection)
        {

        }
        public void Visit(Percussion percussion)
        {

        }

        public void Visit(SourceFileCollection sourceFileCollection)
        {
        }

        public void Visit(SourceFile sourceFile)
        {

        }

        public void Visit(IdbMetaData idbMetaData)
        {
            Console.WriteLine("Idb");
        }
        #endregion
    }
}
