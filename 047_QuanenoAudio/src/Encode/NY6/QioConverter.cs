/*
 * Turns a set of per-channel node syncs and marks into bytes by passing them to an external
 * converter in three stages. Initialization keeps only the channels listed in ioUsedChannel,
 * renumbers them from 0, and can pad the set with blank channels. It also rescales mark positions
 * onto a 1000-per-second timeline. ConvertToVisio then flattens nodes and marks into plain tuples
 * and works out the sample spacing. Execute runs both stages, then the converter, and checks for
 * cancellation between stages. Cancellation and converter failure surface as FaultException
 * carrying an EncodingResultCode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// Pairs a sync rate with its own list of resampled nodes, filled once by the constructor.
    /// </summary>
    internal class NY6Sync
    {
        internal NY6Sync(int rate, IEnumerable<TelrevanNode> nodes)
        {
            Rate = rate;
            Nodes.AddRange(nodes);
        }

        internal int Rate { get; }

        internal List<TelrevanNode> Nodes { get; } = new List<TelrevanNode>();
    }

    internal static class QioConverter
    {
        #region Public Method

        /// <summary>
        /// Converter result Item1 false raises QIO_ENCODING_ERROR; otherwise Item2 is returned as
        /// the encoded bytes.
        /// </summary>
        internal static byte[] Execute(IDictionary<int, TelrevanSync> syncs, ObservableCollection<Mark> marks, IList<int> ioUsedChannel, bool fillChannel, int length, int sampleRate, IQuickIOToVisioConverter converter, CancellationToken cancellationToken)
        {
            var initializationClass = Initialization(syncs, length, sampleRate, marks, ioUsedChannel, fillChannel, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            var convertClass = ConvertToVisio(initializationClass, sampleRate);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            var execute = converter.Execute(convertClass.Item1, convertClass.Item2, convertClass.Item3, cancellationToken);
            if (!execute.Item1)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.QIO_ENCODING_ERROR);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            return execute.Item2;
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Produces one (sample, level) list per channel, a (position, number) list of marks, and a
        /// spacing value, which stays 80 when the dictionary is empty.
        /// </summary>
        private static Tuple<List<List<Tuple<double, double>>>, List<Tuple<double, int>>, int> ConvertToVisio(Tuple<Dictionary<int, NY6Sync>, List<Mark>> data, int sampleRate)
        {
            var betweenSample = 80;

            foreach (var sync in data.Item1)
            {
                // Only the first enumerated channel sets the spacing, e.g. 8000 / 100 = 80, and
                // 22050 / 100 = 220.5 rounds away from zero to 221.
                betweenSample = (int)Math.Round((double)sampleRate / sync.Value.Rate, MidpointRounding.AwayFromZero);
                break;
            }

            return Tuple.Create(data.Item1.Select(sync => sync.Value.Nodes.Select(node => Tuple.Create((double)node.Sample, (double)node.Level)).ToList()).ToList(), data.Item2.Select(mark => Tuple.Create((double)mark.Position, (int)mark.Number)).ToList(), betweenSample);
        }

        /// <summary>
        /// Output keys run 0, 1, 2… in the order syncs are enumerated, not by original channel key.
        /// </summary>
        private static Tuple<Dictionary<int, NY6Sync>, List<Mark>> Initialization(IDictionary<int, TelrevanSync> syncs, int length, int sampleRate, ObservableCollection<Mark> marks, IList<int> ioUsedChannel, bool fillChannel, CancellationToken cancellationToken)
        {
            var nodesDictionary = new Dictionary<int, NY6Sync>();

            var processedChAmount = 0;
            foreach (var sync in syncs)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Channels listed in ioUsedChannel but absent from syncs produce no entry here,
                // which the fill step below can make up.
                if (ioUsedChannel.IndexOf(sync.Key) != -1)
                {
                    nodesDictionary.Add(processedChAmount, new NY6Sync(sync.Value.Rate, TelrevanFile.ResampleNode(sync.Value, sampleRate, 1000, true)));
                    ++processedChAmount;
                }
            }

            // Fill adds blank syncs until there are as many channels as ioUsedChannel lists. It
            // does nothing if that count is already reached, and it requires syncs to contain key
            // 0.
            if (fillChannel)
            {
                while (ioUsedChannel.Count != 0 && nodesDictionary.Count < ioUsedChannel.Count)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    var telrevanFile = new TelrevanSync(length, sampleRate)
                    {
                        Rate = syncs[0].Rate
                    };

                    nodesDictionary.Add(processedChAmount, new NY6Sync(syncs[0].Rate, TelrevanFile.ResampleNode(telrevanFile, sampleRate, 1000, true)));
                    ++processedChAmount;
                }
            }

            var tempMarks = new List<Mark>();

            // At 1000 the marks are kept exactly as given, including any duplicates or
            // out-of-order positions.
            if (sampleRate == 1000)
            {
                tempMarks.AddRange(marks);
            }
            else
            {
                // Maps the last sample index onto the last index of the 1000-based timeline, e.g.
                // length 44100 at 44100 gives (1000 - 1) / 44099 ≈ 0.02265, so position 44099
                // becomes 999.
                var outputRatio = (double)((int)Math.Round(length * 1000d / sampleRate, MidpointRounding.AwayFromZero) - 1) / (length - 1);

                foreach (var mark in marks)
                {
                    var position = Math.Round(mark.Position * outputRatio, MidpointRounding.AwayFromZero);

                    // Clamping keeps Convert.ToUInt32 from throwing OverflowException on values
                    // outside the uint range.
                    if (position > uint.MaxValue)
                    {
                        position = uint.MaxValue;
                    }

                    if (position < 0)
                    {
                        position = 0;
                    }

                    var uintPosition = Convert.ToUInt32(position);

                    // A mark is kept only if it lands strictly after the last kept one. At 44100 →
                    // 1000, marks at 10 and 20 both round to 0, so the second is dropped.
                    if (tempMarks.Count == 0)
                    {
                        tempMarks.Add(new Mark(uintPosition, mark.Number));
                    }
                    else if (tempMarks[tempMarks.Count - 1].Position < uintPosition)
                    {
                        tempMarks.Add(new Mark(uintPosition, mark.Number));
                    }
                }
            }

            return Tuple.Create(nodesDictionary, tempMarks);
        }

        #endregion Private Method
    }
}
