/*
 * Read-only summary of an M5XFile. The constructor runs an M5XFileInfoGetter visitor once over
 * every state, and the usage figures are then read from that getter, while Name and Length come
 * from the M5XFile itself. Because the visit happens only in the constructor, the figures reflect
 * the file's states at that moment. The three Enable flags are plain values set within the
 * assembly, not taken from the getter.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.Md2FileConverter
{
    internal class M5XFileInfo : IM5XFileInfo, IMd2FileConvertedInfoProvider
    {
        public M5XFileInfo(M5XFile m5XFile)
        {
            this.M5XFile = m5XFile;
            this.infoProvider = new M5XFileInfoGetter();

            // The cast holds because infoProvider was just assigned an M5XFileInfoGetter, which
            // implements IEventCodeStateVisitor; states that are not EventCodeState are skipped.
            IEventCodeStateVisitor visitor = (IEventCodeStateVisitor)this.infoProvider;
            foreach (IEventCodeState state in m5XFile.EventCodeStates)
            {
                (state as EventCodeState)?.Accept(visitor);
            }
        }
        private readonly IM5XFileInfo infoProvider;

        public int UsedChannelCount
        {
            get { return this.infoProvider.UsedChannelCount; }
        }

        public int UsedPatchCount
        {
            get { return this.infoProvider.UsedPatchCount; }
        }

        public int UsedMarkCount
        {
            get { return this.infoProvider.UsedMarkCount; }
        }

        /// <summary>
        /// Stays -1 when the file has no marker, because the getter starts the value there.
        /// </summary>
        public int UsedMaxMarkerNumber => this.infoProvider.UsedMaxMarkerNumber;

        /// <summary>
        /// 1:DのSRを使用しているか？
        /// </summary>
        public bool UsedAdsr
        {
            get { return this.infoProvider.UsedAdsr; }
        }
        /// <summary>
        /// AD Patchを使用しているか
        /// </summary>
        public bool UsedAd
        {
            get { return this.infoProvider.UsedAd; }
        }
        /// <summary>
        /// SRを使用しているか
        /// </summary>
        public bool UsedSr
        {
            get { return this.infoProvider.UsedSr; }
        }
        /// <summary>
        /// テヌートを使用しているか？
        /// </summary>
        public bool UsedTenuto
        {
            get { return this.infoProvider.UsedTenuto; }
        }
        /// <summary>
        /// M5Xのファイル名取得
        /// </summary>
        public string Name
        {
            get { return this.M5XFile.Name; }
        }

        /// <summary>
        /// 長さ
        /// </summary>
        public int Length
        {
            get { return this.M5XFile.Length; }
        }

        public IPatchCollection UsedPatches
        {
            get { return this.infoProvider.UsedPatches; }
        }

        public override string ToString()
        {
            return $"Name:{this.Name}, Len:{this.Length}";
        }
        
        public M5XFile M5XFile { get; }

        /// <summary>
        /// These flags start false and keep that value until code inside the assembly sets them.
        /// </summary>
        public bool EnableTempoMessage { get; internal set; }

        public bool EnableInstrumentMessage { get; internal set; }

        public bool EnableAdSmooth { get; internal set; }

    }
}
