/*
 * Models an instrument as a numbered, named list of sub-patches, plus a collection of instruments;
 * both are walked by an IIdbVisitor, which sees each parent before its children.
 * CreateSubPatchesRelation orders the sub-patches by MinPitch and chains them through PreSubPatch
 * and NextSubPatch, the links that SubPatch's pitch-moving methods follow.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2.IdbVisitor;
using System.Xml.Serialization;
namespace Quaneno.Audio.Idb2.MetaData
{
    [Serializable]

    public class Instrument : IIdbElement
    {
        public Instrument()
        {
            SubPatches = new List<SubPatch>();
        }
        public List<SubPatch> SubPatches { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
            foreach (SubPatch subPatch in SubPatches)
            {
                subPatch.Accept(visitor);
            }
        }
        #endregion

        public void CreateSubPatchesRelation()
        {
            // List.Sort is not stable, so sub-patches with equal MinPitch may come out in either
            // order; for example, MinPitch 60, 36, 48 become 36, 48, 60.
            SubPatches.Sort(delegate(SubPatch a, SubPatch b)
            {
                return a.MinPitch.CompareTo(b.MinPitch);
            });

            for (int i = 1; i < SubPatches.Count; i++)
            {
                SubPatches[i].PreSubPatch = SubPatches[i - 1];
            }

            for (int i = 0; i < SubPatches.Count - 1; i++)
            {
                SubPatches[i].NextSubPatch = SubPatches[i + 1];
            }

            // The ends are cleared so links left from an earlier call cannot survive a reorder.
            if (SubPatches.Count > 0)
            {
                SubPatches[SubPatches.Count - 1].NextSubPatch = null;
                SubPatches[0].PreSubPatch = null;
            }
        }
    }

    [Serializable]
    public class InstrumentCollection : IIdbElement
    {
        public InstrumentCollection()
        {
            Instruments = new List<Instrument>();
        }
        public List<Instrument> Instruments { get; set; }
        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);

            foreach (Instrument instrument in this.Instruments)
            {
                instrument.Accept(visitor);
            }
        }
        #endregion
    }
}
