/*
 * Turns a list of turning-point nodes into a sequence with one byte per sample. DataConvert sorts
 * the nodes and fills each gap between neighbours, by linear interpolation when their levels
 * differ and by repetition when they are equal. It caches the result until Default resets it. The
 * indexer maps each cached value through the Gamma table and can invert it, and the enumerators
 * and CopyTo all read through the indexer. Default rebuilds the sync as a flat zero-level line
 * with matching low-level action blocks.
 */
using Quaneno.Audio;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="TelrevanSync" />.
    /// </summary>
    public class TelrevanSync : IEnumerable<byte>, ICloneable<TelrevanSync>
    {
        /// <summary>
        /// This flag is set once DataConvert has filled _data, and only Default clears it, so
        /// changing DataTurningPoints after the first read does not change the output until Default
        /// runs.
        /// </summary>
        private bool _hasRunDataConvert;

        /// <summary>
        /// 播放的資料。.
        /// </summary>
        private List<byte> _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanSync"/> class.
        /// </summary>
        public TelrevanSync()
            : this(new List<TelrevanNode>())
        {
        }

        /// <summary>
        /// Gets the Color.
        /// </summary>
        /// 色彩。
        public Color Color { get; internal set; } = Color.FromArgb(255, 0, 0);

        /// <summary>
        /// Gets the Group.
        /// </summary>
        public string Group { get; internal set; } = "-";

        /// <summary>
        /// Gets or sets the SignalActionData.
        /// </summary>
        internal List<ISignalActionBlock> SignalActionData { get; set; } = new List<ISignalActionBlock>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanSync"/> class.
        /// 初始化。
        /// </summary>
        /// <param name="dataTurningPoints">The dataTurningPoints<see cref="List{TelrevanNode}"/>.</param>
        /// <param name="invertFlag">The invertFlag<see cref="bool"/>.</param>
        /// <param name="rate">The rate<see cref="int"/>.</param>
        public TelrevanSync(List<TelrevanNode> dataTurningPoints, bool invertFlag = false, int rate = 0)
        {
            // A null list is replaced by an empty one; the indexer and Count still need at least
            // one node.
            this.DataTurningPoints = dataTurningPoints ?? new List<TelrevanNode>();
            this.InvertFlag = invertFlag;
            this.Rate = rate;

            this.Gamma = new Gamma();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanSync"/> class.
        /// </summary>
        /// <param name="length">The length<see cref="int"/>.</param>
        /// <param name="samplesPerSecond">The samplesPerSecond<see cref="int"/>.</param>
        internal TelrevanSync(int length, int samplesPerSecond)
        {
            // Gamma is null at this point, and Default creates it.
            this.Default(samplesPerSecond, length);
        }

        /// <summary>
        /// 初始化。.
        /// </summary>
        internal void Default(int samplesPerSecond, int length = 0)
        {
            // With a length, the line runs from sample 0 to length minus 1, so a length of 100
            // gives nodes at 0 and 99. With a length of 0 the end sample is taken from the current
            // last node, so DataTurningPoints must already hold at least one node.
            this.DataTurningPoints = new List<TelrevanNode>
            {
                new TelrevanNode(0, 0),
                new TelrevanNode(length == 0 ? this.DataTurningPoints[this.DataTurningPoints.Count - 1].Sample : length - 1, 0),
            };

            // The default block covers the samples from 0 to the last node's sample.
            var defaultActionBlock = new NormalSignalActionBlock(LevelType.LEVEL_LOW, 0, this.DataTurningPoints[this.DataTurningPoints.Count - 1].Sample);
            // There is one entry per sample, all referring to the same block instance; a last
            // sample of 99 gives 100 entries.
            this.SignalActionData = Enumerable.Repeat((ISignalActionBlock)defaultActionBlock, (int)this.DataTurningPoints[this.DataTurningPoints.Count - 1].Sample + 1).ToList();
            this.InvertFlag = false;
            // Integer division: 44100 samples per second gives a Rate of 551.
            this.Rate = samplesPerSecond / 80;
            // Clearing the flag makes the next read rebuild _data from the new nodes.
            this._hasRunDataConvert = false;

            if (null == this.Gamma)
            {
                this.Gamma = new Gamma();
            }

            // An existing Gamma is kept and reset through its own Default.
            this.Gamma.Default();
        }

        /// <summary>
        /// Gets or sets the DataTurningPoints.
        /// 記錄點。
        /// </summary>
        internal List<TelrevanNode> DataTurningPoints { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether InvertFlag.
        /// 反向。
        /// </summary>
        internal bool InvertFlag { get; set; }

        /// <summary>
        /// Gets the Rate.
        /// </summary>
        public int Rate { get; internal set; }

        /// <summary>
        /// Gets or sets the Gamma.
        /// </summary>
        internal Gamma Gamma { get; set; }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="TelrevanSync"/>.</returns>
        public TelrevanSync Clone()
        {
            // MemberwiseClone copies references, so the clone shares SignalActionData and the
            // cached _data with the source and keeps the same _hasRunDataConvert state; Gamma and
            // the nodes are replaced with copies below.
            var sync = (TelrevanSync)this.MemberwiseClone();
            sync.Gamma = this.Gamma.Clone();

            if (null != this.DataTurningPoints)
            {
                sync.DataTurningPoints = new List<TelrevanNode>();
                foreach (var node in this.DataTurningPoints)
                {
                    sync.DataTurningPoints.Add(node.Clone());
                }
            }

            return sync;
        }

        /// <summary>
        /// Gets the Count.
        /// 轉換好的數量。.
        /// </summary>
        public int Count => (int)this.DataTurningPoints[this.DataTurningPoints.Count - 1].Sample + 1;

        /// <summary>
        /// The GetEnumerator.
        /// 轉換器。.
        /// </summary>
        /// <returns>The <see cref="IEnumerator{byte}"/>.</returns>
        public IEnumerator<byte> GetEnumerator()
        {
            // All Count bytes are computed up front, so the enumerator is a snapshot, and later
            // changes do not affect one already obtained.
            var datas = new byte[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                datas[i] = this[i];
            }

            return datas.ToList().GetEnumerator();
        }

        /// <summary>
        /// The GetEnumerator.
        /// 轉換器。.
        /// </summary>
        /// <returns>The <see cref="System.Collections.IEnumerator"/>.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // This builds the same snapshot as the generic enumerator.
            var datas = new byte[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                datas[i] = this[i];
            }

            return datas.ToList().GetEnumerator();
        }

        /// <summary>
        /// Gets the Item.
        /// </summary>
        /// <param name="index">The index<see cref="int"/>.</param>
        /// <returns>The <see cref="byte"/>.</returns>
        public byte this[int index]
        {
            get
            {
                // The first access builds the cached _data, and later accesses reuse it.
                this.DataConvert();

                // The cached level is used as an index into Gamma.Datas; when InvertFlag is set,
                // the mapped value is subtracted from 100, so 30 becomes 70.
                return this.InvertFlag
                    ? (byte)(100 - this.Gamma.Datas[this._data[index]])
                    : this.Gamma.Datas[this._data[index]];
            }
        }

        /// <summary>
        /// 換算播放檔。.
        /// </summary>
        private void DataConvert()
        {
            if (this._hasRunDataConvert)
            {
                return;
            }

            this._data = new List<byte>();
            // Sorting by sample puts neighbouring nodes in order, and it reorders
            // DataTurningPoints itself.
            this.DataTurningPoints.Sort();

            for (int i = 0; i < this.DataTurningPoints.Count - 1; i++)
            {
                if (this.DataTurningPoints[i + 1].Level != this.DataTurningPoints[i].Level)
                {
                    // A segment whose left node is at sample 0 starts there, so sample 0 is
                    // emitted. Every other segment starts one past its left node, whose value the
                    // previous segment already emitted. Nodes at (0, 0) and (4, 100) therefore
                    // give 0, 25, 50, 75 and 100.
                    for (long j = this.DataTurningPoints[i].Sample == 0 ? this.DataTurningPoints[i].Sample : this.DataTurningPoints[i].Sample + 1; j <= this.DataTurningPoints[i + 1].Sample; j++)
                    {
                        // The value comes from straight-line interpolation: the slope between the
                        // two nodes, times the distance from the left node, plus the left node's
                        // level.
                        double result =
                        ((
                        (this.DataTurningPoints[i + 1].Level - this.DataTurningPoints[i].Level) /
                        (double)(this.DataTurningPoints[i + 1].Sample - this.DataTurningPoints[i].Sample)) *
                        (j - this.DataTurningPoints[i].Sample)) +
                        this.DataTurningPoints[i].Level;

                        // Rounding half away from zero turns 12.5 into 13.
                        result = Math.Round(result, MidpointRounding.AwayFromZero);

                        // The value is clamped to the range 0 to 100 before the byte conversion.
                        if (result > 100)
                        {
                            result = 100;
                        }

                        if (result < 0)
                        {
                            result = 0;
                        }

                        this._data.Add(Convert.ToByte(result));
                    }
                }
                else
                {
                    // Equal levels repeat that level for right minus left samples, plus one more
                    // when the segment starts at 0. Continuing the example, a further node at (8,
                    // 100) adds four bytes of 100, nine bytes in all, which equals Count for a
                    // last sample of 8.
                    this._data.AddRange(Enumerable.Repeat((byte)(this.DataTurningPoints[i + 1].Level), (int)(this.DataTurningPoints[i + 1].Sample - this.DataTurningPoints[i].Sample) + (this.DataTurningPoints[i].Sample == 0 ? 1 : 0)).ToList());
                }
            }

            this._hasRunDataConvert = true;
        }

        /// <summary>
        /// The CopyTo.
        /// </summary>
        /// <param name="array">The array<see cref="byte[]"/>.</param>
        public void CopyTo(byte[] array)
        {
            // The array must hold at least Count bytes.
            for (int i = 0; i < this.Count; i++)
            {
                array[i] = this[i];
            }
        }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
