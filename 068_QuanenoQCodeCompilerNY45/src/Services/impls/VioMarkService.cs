/*
 * Keeps mark numbers per channel and per action file in two separate tables. Each setter
 * overwrites the stored value rather than comparing it with the new one.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VioMarkService : IVioMarkService
    {

        Dictionary<int, int> channelMarks = new Dictionary<int, int>();
        Dictionary<QCodeActionFile, int> fileMarks = new Dictionary<QCodeActionFile, int>();
        public int GetMaxMark(int channel)
        {
            // Returns -1 when the channel has no entry; files and MaxMark use the same sentinel.
            if (channelMarks.ContainsKey(channel))
            {
                return channelMarks[channel];
            }
            return -1;
        }

        public void SetMaxMark(int channel, int max)
        {
            channelMarks[channel] = max;
        }

        public int GetMaxMark(QCodeActionFile file)
        {
            if (fileMarks.ContainsKey(file))
            {
                return fileMarks[file];
            }
            return -1;
        }

        public void SetMaxMark(QCodeActionFile file, int max)
        {
            fileMarks[file] = max;
        }

        public int MaxMark
        {
            get
            {
                // Only channel marks count here, and file marks are ignored. With no channels set,
                // the result is -1.
                if (channelMarks.Any())
                    return channelMarks.Max(o => o.Value);
                else
                    return -1;
            }
        }
    }
}
