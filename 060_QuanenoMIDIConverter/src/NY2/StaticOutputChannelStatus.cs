/*
 * Channel allocator that admits a note only when it is its channel's highest recorded pitch and no
 * stored event already uses that channel. SetChannelMaxPitch must record every channel before
 * SearchAvailableChannel sees it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.NY2
{
    class StaticOutputChannelStatus : OutputChannelStatus
    {
        /// <summary>
        /// Maps channel to the highest pitch passed to SetChannelMaxPitch.
        /// </summary>
        protected Dictionary<int, int> m_dicChannelMaxPitch = new Dictionary<int, int>();

        public virtual int SearchAvailableChannel(IMidiConverterNoteEvent iEvent)
        {
            // GMチャンネルの最大値じゃない場合
            if (iEvent.Pitch != m_dicChannelMaxPitch[iEvent.Channel])
            {
                return -1;
            }

            // 実際のチャンネル数
            int i = 0;
            // エベントのインデックス
            int j = 0;

            // This walks the keys of m_dicChannelEvent from 0 upward until Count entries are
            // found. For example, keys {0,2} give j=0 (i=1), j=1 (missed), then j=2 (i=2), and the
            // loop stops. It only terminates if all keys are non-negative.
            while (i < m_dicChannelEvent.Count)
            {
                IMidiConverterNoteEvent iNoteEvent;
                if (m_dicChannelEvent.TryGetValue(j, out iNoteEvent))
                {
                    if (iEvent.Channel == iNoteEvent.Channel)
                    {
                        // A stored event on the same channel blocks the note.
                        return -1;
                    }
                }
                else
                {
                    j++;
                    continue;
                }

                i++;
                j++;
            }

            // Reached only when the pitch is the maximum and the channel is unused; the base picks
            // the slot.
            return base.SearchAvailableChannel();
        }

        public void SetChannelMaxPitch(int nChannel, int nPitch)
        {
            int n = 0;
            // The first pitch for a channel is stored as is; later pitches replace it only if
            // higher. For example, 60 then 55 keeps 60, and 72 then raises it to 72.
            if (!m_dicChannelMaxPitch.TryGetValue(nChannel, out n))
            {
                m_dicChannelMaxPitch[nChannel] = nPitch;
            }
            else
            {
                if(m_dicChannelMaxPitch[nChannel] < nPitch) 
                {
                    m_dicChannelMaxPitch[nChannel] = nPitch;
                }
            }
        }
    }
}
