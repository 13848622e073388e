using Quaneno.Audio.Nyw;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// C# version structure of NYWFileInfo.
    /// </summary>
    public class NywFileInfo
    {
        /// <summary>
        /// Obtain file version information.
        /// </summary>
        public Version FileFormatVersion { get; private set; } = new Version( 0, 0, 0, 0 );

        /// <summary>
        /// Section section.
        /// </summary>
        public Section[] Sections { get; set; } = new Section[ 0 ];

        /// <summary>
        /// Segment information.
        /// </summary>
        public Int32[] SegmentInfo { get; set; } = new Int32[ 0 ];

        /// <summary>
        /// Parameter setting during playback.<para />
        /// 0：Envelope playback.<para />
        /// 1：Fixed pitch playback.
        /// </summary>
        public Int32 PlayMode {
            // An empty envelope means fixed-pitch playback, so PlayMode cannot be set directly.
            get {
                if ( this.Envelope.Count == 0 ) {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Fixed pitch base pitch.
        /// </summary>
        public Int32 BasePitch { get; set; } = 60;

        /// <summary>
        /// Fixed pitch maximum pitch.
        /// </summary>
        public Int32 MaxPitch { get; set; } = 119;

        /// <summary>
        /// Fixed pitch minimum pitch.
        /// </summary>
        public Int32 MinPitch { get; set; } = 24;

        /// <summary>
        /// Fixed pitch pitch factor.
        /// </summary>
        public Int32 Facotr { get; set; } = 12;

        /// <summary>
        /// Fixed pitch tempo.
        /// </summary>
        public Int32 Tempo { get; set; } = 120;

        /// <summary>
        /// Fixed Pitch Step.
        /// </summary>
        public Int32 Step { get; set; } = 256;

        /// <summary>
        /// Fixed pitch correction interval.
        /// </summary>
        public Int32 Interval { get; set; } = 4;

        /// <summary>
        /// Envelope playback envelope data
        /// </summary>
        public List<PointF> Envelope { get; set; } = new List<PointF>();

        public NywFileInfo ( ) {
            // The file format version starts at this build's own major and minor version.
            this.FileFormatVersion = new Version( this.Version.Major, this.Version.Minor, 0, 0 );
        }

        internal readonly Version Version = new Version( 0, 200, 0, 0 );
    }
}
