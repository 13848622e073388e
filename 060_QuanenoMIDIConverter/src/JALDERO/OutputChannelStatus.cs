/*
 * Tracks output channels as a dictionary from channel number to a busy flag. It hands out the
 * lowest free channel or registers a new one, and keeps a side map from channel to the note event
 * placed on it, so a later event with the same Channel and Pitch can find its channel.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
	internal class OutputChannelStatus : Dictionary<int, bool>
	{
        protected Dictionary<int, IMidiConverterNoteEvent> m_dicChannelEvent = new Dictionary<int, IMidiConverterNoteEvent>();

        public OutputChannelStatus()
		{
            m_dicChannelEvent.Clear();
        }

		/// <summary>
		/// Scans keys upward from 0 until every registered key has been seen. With {0: true, 1:
		/// false} it returns 1; with {0: true, 2: true} it adds 1 as false and returns it, so the
		/// caller must mark the channel busy.
		/// </summary>
		public virtual int SearchAvailableChannel()
		{
			int nRet = -1;
			int cnt = 0;
            for (int i = 0; cnt < this.Count && nRet < 0; i++)
			{
				if (this.TryGetValue(i, out bool isBusy))
				{
					if (isBusy == false)
					{
						nRet = i;
						break;
					}
					cnt++;
				}
			}

			//空いているチャンネルが無い場合は、最初に未登録の番号を返す
			if (nRet == -1)
			{
				for (int i = 0; ; i++)
				{
					bool isBusy;
					if (TryGetValue(i, out isBusy) == false)
					{
						isBusy = false;
                        Add(i, false);
                        nRet = i;
						break;
					}
				}
			}
			return nRet;
		}

        public void SetChannelEvent(int nChannel, IMidiConverterNoteEvent iEvent)
        {
            m_dicChannelEvent[nChannel] = iEvent;
        }

        public void DeleteChannelEvent(int nChannel)
        {
            m_dicChannelEvent.Remove(nChannel);
        }

        /// <summary>
        /// An unregistered channel reads as false.
        /// </summary>
        public bool IsChannelEnable(int nChannel)
        {
            TryGetValue(nChannel, out bool isEnable);
            return isEnable;
        }

		/// <summary>
		/// Returns the lowest channel whose stored event matches both Channel and Pitch, or -1 when
		/// none does.
		/// </summary>
		public int SearchChannelEvent(IMidiConverterNoteEvent iEvent)
		{
			int cnt = 0;
            for (int i = 0; cnt < m_dicChannelEvent.Count; i++)
			{
                if (m_dicChannelEvent.TryGetValue(i, out IMidiConverterNoteEvent e))
                {
                    if (iEvent.Channel == e.Channel && iEvent.Pitch == e.Pitch)
                    {
                        return i;
                    }
                    cnt++;
                }
			}
			return -1;
		}
	}
}
