using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// QIO conversion of the NY5 and IxbeZo encoders: from the telrevan syncs and marks to the
    /// software QIO table, the hardware QIO table and the per-sample QIO flags. How these chips
    /// pack the QIO tables is not part of this source, so the conversion reports that; voices
    /// without QIO do not reach it.
    /// </summary>
    internal static class QioConverter
    {
        internal static Tuple<ushort[], ushort[], bool[]> Execute(IDictionary<int, TelrevanSync> syncs, ObservableCollection<Mark> marks, int originalLength, int targetLength, int sampleRate, QioConfigure softwareQioConfigure, QioConfigure hardwareQioConfigure, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("The NY5 and IxbeZo QIO table conversion is not part of this library.");
        }
    }
}
