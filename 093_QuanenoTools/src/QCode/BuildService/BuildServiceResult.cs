/*
 * Serializable data contract for a build outcome: a success flag plus ROM sizes counted in words,
 * each size starting at -1 until assigned.
 */
using System.Runtime.Serialization;

namespace Quaneno.Tools.QCode.BuildService
{
    [DataContract]
    public class BuildServiceResult
    {
        [DataMember]
        public bool Success;
        [DataMember]
        public int MaxRomSizeInWord = -1;
        [DataMember]
        public int DataRomSizeInWord = -1;
        [DataMember]
        public int ProgramRomSizeInWord = -1;
        [DataMember]
        public int MaxProgramRomSizeInWord = -1;
    }
}
