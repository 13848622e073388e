/*
 * Sub-patch node with minimum, maximum and base pitch. Each instance takes a process-wide
 * sequential id at construction. The previous and next references chain sub-patches together, and
 * neither the id nor the links are serialized to XML.
 */
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace Quaneno.Audio.Idb2
{
    internal class SubPatch : PatchBase
    {
        [XmlIgnore] private int _id;

        internal SubPatch()
        {
            _id = SubPatchIdGenerator.GetId();
        }

        internal int MinPitch { get; set; }

        internal int MaxPitch { get; set; }

        internal int BasePitch { get; set; }


        [XmlIgnore]
        internal int Id
        {
            get => _id;
            private set => _id = value;
        }

     
        [XmlIgnore] internal SubPatch PreSubPatch { get; set; }

        [XmlIgnore] internal SubPatch NextSubPatch { get; set; }
    }


    internal class SubPatchIdGenerator
    {
        private static int _id;

        /// <summary>
        /// Returns the counter and then increments it, so the first id is 0, the next is 1, and so
        /// on.
        /// </summary>
        public static int GetId()
        {
            return _id++;
        }
    }
}
