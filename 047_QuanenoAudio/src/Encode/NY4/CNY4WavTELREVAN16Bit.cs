/*
 * Turns a raw voice source into an even-length 16-bit sample array and, when the source is a
 * TelrevanFile, into a per-position flag vector and a table of pin-state bytes and mark entries.
 * Each sync channel's level values are changed in place in three steps: they are smoothed, their
 * run lengths are snapped to the channel's Rate, and they are expanded into HIGH, LOW and NONE
 * edges. Up to eight channels are then packed into one byte per position, positions with an edge
 * are flagged, and marks are spliced into the table through shared working lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Audio.Encode.NY4
{
	/// <summary>
	/// Converts a voice source into a 16-bit sample stream padded to an even length and, for TELREVAN
	/// files, into a per-sample flag vector and a table of pin-state bytes and mark entries.
	/// </summary>
	internal class CNY4WavTELREVAN16Bit : IDisposable
	{
		private bool m_Disposed;

		/// <summary>
		/// Pin byte of the position QIOFormat is packing; it is reset to zero for each position,
		/// and SetQIOModule sets bit j when channel j resolves to HIGH.
		/// </summary>
		private byte _qioModuleData;

		private QIOSignalType[] _ucPrevQioSignal = new QIOSignalType[8];

		/// <summary>
		/// Level values per sync key; OpenVoiceFile creates keys 0 to 23 only, so a sync with any
		/// other key throws in AnalyzeQIOData.
		/// </summary>
		private readonly Dictionary<int, List<byte>> _iSyncData = new Dictionary<int, List<byte>>();

		private readonly Dictionary<int, List<QIOSignalType>> _qioData = new Dictionary<int, List<QIOSignalType>>();

		private List<byte> _QioModuleData1 = new List<byte>();

		/// <summary>
		/// Holds pin bytes (at most 0xFF) and mark entries (0x100 and up) in position order; the
		/// table keeps one entry per true flag in _sampleHasQio, in the same order.
		/// </summary>
		private List<ushort> _QioDataTable = new List<ushort>();

		private List<bool> _sampleHasQio = new List<bool>();

		internal IRawAudioSource RawAudioSource { get; private set; }

		protected Quaneno.Audio.Core.TelrevanFile TelrevanFile
		{
			get
			{
				return RawAudioSource as Quaneno.Audio.Core.TelrevanFile;
			}
		}

		public short[] Vector16BitVoiceData { get; private set; }

		public byte[] QIOVector { get; private set; }

		public ushort[] QIOTableVector { get; private set; }

		public void OpenVoiceFile(IRawAudioSource audioSource)
		{
			RawAudioSource = audioSource;
			bool isTelrevanFile = audioSource is TelrevanFile;
			int count = audioSource.SampleDatas.Length;
			List<short> list = audioSource.SampleDatas.ToList();
			// An odd count repeats the last sample, so 5 samples become 6; an empty source stays
			// empty.
			if (count % 2 != 0)
			{
				list.Add(list[list.Count - 1]);
			}
			Vector16BitVoiceData = list.ToArray();
			if (!isTelrevanFile)
			{
				return;
			}
			for (int i = 0; i < 24; i++)
			{
				_iSyncData[i] = new List<byte>();
				_qioData[i] = new List<QIOSignalType>();
			}
			AnalyzeQIOData();
		}

		private void AnalyzeQIOData()
		{
			foreach (KeyValuePair<int, TelrevanSync> sync in TelrevanFile.Syncs)
			{
				foreach (byte datum in sync.Value)
				{
					_iSyncData[sync.Key].Add(datum);
				}
				IncreaseResolution(sync.Key);
				adjustQioSignalBySyncRate(sync.Key);
				SetQIOSignal(sync.Key);
			}
			ConvertQIOFormat();
			foreach (Quaneno.Audio.Telrevan.Mark mark in TelrevanFile.Marks)
			{
				int tableIndex = 0;
				int pos;
				// tableIndex counts the flagged positions before the mark, which is the table slot
				// of that position because entries follow flag order; Position must be below the
				// flag count.
				for (pos = 0; pos < mark.Position; pos++)
				{
					if (_sampleHasQio[pos])
					{
						tableIndex++;
					}
				}
				// An already flagged position keeps its pin byte and the mark goes right after it.
				// The next unflagged position is then flagged, so the number of flags still
				// matches the table.
				if (_sampleHasQio[pos])
				{
					pos++;
					tableIndex++;
					for (; pos < _sampleHasQio.Count; pos++)
					{
						if (!_sampleHasQio[pos])
						{
							_sampleHasQio[pos] = true;
							break;
						}
					}
					// Bit 8 sets mark entries apart from pin bytes: mark Number 3 is stored as
					// 0x103.
					_QioDataTable.Insert(tableIndex, (ushort)(0x100 | mark.Number));
				}
				else
				{
					_sampleHasQio[pos] = true;
					if (_QioDataTable.Count <= tableIndex)
					{
						_QioDataTable.Add((ushort)(0x100 | mark.Number));
						continue;
					}
					_QioDataTable.Insert(tableIndex, (ushort)(0x100 | mark.Number));
				}
			}
			QIOTableVector = new ushort[_QioDataTable.Count];
			for (int k = 0; k < _QioDataTable.Count; k++)
			{
				QIOTableVector[k] = _QioDataTable[k];
			}
			QIOVector = new byte[_sampleHasQio.Count];
			for (int l = 0; l < _sampleHasQio.Count; l++)
			{
				QIOVector[l] = (byte)(_sampleHasQio[l] ? 1u : 0u);
			}
			_QioDataTable.Clear();
			_sampleHasQio.Clear();
			_QioModuleData1.Clear();
		}

		/// <summary>
		/// Doubles each level of channel i, then moves part of a run to the midpoint wherever
		/// neighbouring levels differ by exactly 2: [40,40,40,40,41,41] becomes
		/// [80,80,81,81,82,82]. Levels of 0 or 200 are kept, and the channel must not be empty
		/// because index 0 is read.
		/// </summary>
		private void IncreaseResolution(int i)
		{
			int count = _iSyncData[i].Count;
			for (int j = 0; j < count; j++)
			{
				byte value = _iSyncData[i][j];
				_iSyncData[i][j] = (byte)(value * 2);
			}
			int runLength = 1;
			int runStart = 0;
			byte runValue = _iSyncData[i][0];
			for (int k = 1; k < count; k++)
			{
				byte value = _iSyncData[i][k];
				if (runValue == value)
				{
					runLength++;
					continue;
				}
				// True when the new run of value is followed by a level moving back toward
				// runValue, which makes it a spike or dip; false when the data ends before any
				// different level.
				bool continuesTrend;
				if (runValue < value)
				{
					continuesTrend = false;
					for (int next = k + 1; next < count; next++)
					{
						if (_iSyncData[i][next] != value)
						{
							continuesTrend = _iSyncData[i][next] <= value;
							break;
						}
					}
				}
				else
				{
					continuesTrend = false;
					for (int next = k + 1; next < count; next++)
					{
						if (_iSyncData[i][next] != value)
						{
							continuesTrend = _iSyncData[i][next] > value;
							break;
						}
					}
				}
				if (!continuesTrend)
				{
					if (runLength > 1)
					{
						if ((runValue - value) * (runValue - value) == 4)
						{
							byte midValue = (byte)((runValue + value) / 2);
							for (int pos = runStart + runLength / 2; pos < k; pos++)
							{
								if (_iSyncData[i][pos] != 0 && _iSyncData[i][pos] != 200 && midValue != 0)
								{
									_iSyncData[i][pos] = midValue;
								}
							}
						}
						runValue = _iSyncData[i][k];
						runLength = 1;
						runStart = k;
					}
					else
					{
						// After a one-position run, a following run longer than two has its first
						// third moved to the midpoint (6 equal values give 2), and a run of
						// exactly two has its first entry moved; k then skips the changed entries.
						if ((runValue - value) * (runValue - value) == 4)
						{
							int sameCount = 1;
							for (int next = k + 1; next < count && _iSyncData[i][next] == value; next++)
							{
								sameCount++;
							}
							if (sameCount > 2)
							{
								byte midValue = (byte)((runValue + value) / 2);
								for (int pos = k; pos < k + sameCount / 3; pos++)
								{
									if (_iSyncData[i][k] != 0 && _iSyncData[i][k] != 200 && midValue != 0)
									{
										_iSyncData[i][pos] = midValue;
									}
								}
								k += sameCount / 3;
							}
							else if (sameCount == 2)
							{
								byte midValue = (byte)((runValue + value) / 2);
								if (_iSyncData[i][k] != 0 && _iSyncData[i][k] != 200 && midValue != 0)
								{
									_iSyncData[i][k] = midValue;
								}
								k++;
							}
						}
						runValue = _iSyncData[i][k];
						runLength = 1;
						runStart = k;
					}
				}
				else
				{
					// A one-step spike or dip is flattened whole: 80, 82, 82, 80 becomes 80, 81,
					// 81, 80. The reversal proves that a different level follows, so k stays in
					// range after the jump.
					if ((runValue - value) * (runValue - value) == 4)
					{
						int sameCount = 1;
						for (int next = k + 1; next < count && _iSyncData[i][next] == value; next++)
						{
							sameCount++;
						}
						byte midValue = (byte)((runValue + value) / 2);
						for (int pos = k; pos < k + sameCount; pos++)
						{
							if (_iSyncData[i][k] != 0 && _iSyncData[i][k] != 200 && midValue != 0)
							{
								_iSyncData[i][pos] = midValue;
							}
						}
						k += sameCount;
					}
					runValue = _iSyncData[i][k];
					runLength = 1;
					runStart = k;
				}
			}
		}

		/// <summary>
		/// Expands channel i's levels into one HIGH, LOW or NONE entry per position, treating each
		/// run of equal levels as repeating high-then-low cycles whose high share is level/200.
		/// Only a phase's first entry is HIGH or LOW; the rest are NONE.
		/// </summary>
		private void SetQIOSignal(int i)
		{
			List<byte> syncData = _iSyncData[i];
			List<QIOSignalType> signals = _qioData[i];
			int rate = TelrevanFile.Syncs[i].Rate;
			int segmentStart = 0;
			int pos = 0;
			if (syncData.Count % 2 != 0)
			{
				syncData.Add(syncData[syncData.Count - 1]);
			}
			// The last three positions are not scanned and are covered by the final NONE padding
			// when the signals fall short; pos == limit - 1 forces the final run to close.
			int limit = syncData.Count - 3;
			while (pos < limit)
			{
				if (syncData[pos] != syncData[pos + 1] || pos == limit - 1)
				{
					int segmentLength = pos + 1 - segmentStart;
					int highCount;
					int lowCount;
					// A run at least Rate long gets one cycle with the high part rounded up: Rate
					// 8 with level 100 gives 4 high and 4 low, and level 200 gives 8 and 0. A
					// shorter run scales its own length and rounds down.
					if (segmentLength >= rate)
					{
						highCount = (int)Math.Ceiling((float)rate * (float)syncData[pos] / 200f);
						lowCount = rate - highCount;
						if (lowCount < 0)
						{
							lowCount = 0;
						}
					}
					else
					{
						highCount = (int)((float)segmentLength * (float)syncData[pos] / 200f);
						lowCount = segmentLength - highCount;
						if (lowCount < 0)
						{
							lowCount = 0;
						}
					}
					int cursor = segmentStart;
					bool reachedEdge = false;
					if (highCount == 0)
					{
						cursor = segmentStart;
						while (cursor < pos + 1)
						{
							signals.Add((cursor == segmentStart) ? QIOSignalType.LOW : QIOSignalType.NONE);
							cursor++;
						}
						segmentStart = cursor;
					}
					if (lowCount == 0)
					{
						cursor = segmentStart;
						while (cursor < pos + 1)
						{
							signals.Add((cursor == segmentStart) ? QIOSignalType.HIGH : QIOSignalType.NONE);
							cursor++;
						}
					}
					// With both parts non-zero, phases of highCount and lowCount entries alternate
					// until the cursor passes the run's end; the last phase may run past it into
					// the next run.
					if (highCount != 0 && lowCount != 0)
					{
						while (cursor < pos + 1)
						{
							int step = 0;
							if (cursor == limit && cursor == pos)
							{
								signals.Add(QIOSignalType.NONE);
								cursor++;
							}
							while (cursor < limit && step < highCount)
							{
								if (cursor < pos + 1)
								{
									signals.Add((step != 0) ? QIOSignalType.NONE : QIOSignalType.HIGH);
									step++;
									cursor++;
								}
								else
								{
									// Past the run, a phase stops early once the level after the
									// cursor is 0 or 200 and differs from the level after the run.
									if (syncData[pos + 1] != syncData[cursor + 1] && (syncData[cursor + 1] == 0 || syncData[cursor + 1] == 200))
									{
										reachedEdge = true;
									}
									signals.Add((step != 0) ? QIOSignalType.NONE : QIOSignalType.HIGH);
									step++;
									cursor++;
									if (reachedEdge)
									{
										break;
									}
								}
							}
							if (reachedEdge)
							{
								break;
							}
							step = 0;
							while (cursor < limit && step < lowCount)
							{
								if (cursor < pos + 1)
								{
									signals.Add((step == 0) ? QIOSignalType.LOW : QIOSignalType.NONE);
									step++;
									cursor++;
								}
								else
								{
									if (syncData[pos + 1] != syncData[cursor + 1] && (syncData[cursor + 1] == 0 || syncData[cursor + 1] == 200))
									{
										reachedEdge = true;
									}
									signals.Add((step == 0) ? QIOSignalType.LOW : QIOSignalType.NONE);
									step++;
									cursor++;
									if (reachedEdge)
									{
										break;
									}
								}
							}
						}
					}
					segmentStart = cursor;
					pos = segmentStart;
				}
				else
				{
					pos++;
				}
			}
			// NONE fills any shortfall so the list is at least as long as the levels; a list that
			// ran over is kept as it is.
			if (signals.Count >= syncData.Count)
			{
				return;
			}
			int missing = syncData.Count - signals.Count;
			for (int k = 0; k < missing; k++)
			{
				signals.Add(QIOSignalType.NONE);
			}
		}

		private void ConvertQIOFormat()
		{
			AlignQIOData();
			QIOFormat();
			CompareQIODATA();
		}

		private void QIOFormat()
		{
			// Positions are counted from channel 0's list, and channels are read by index 0 to
			// Syncs.Count - 1, so those lists must be at least as long; only the first eight
			// channels are packed.
			int count = _qioData[0].Count;
			for (int i = 0; i < count; i++)
			{
				bool hasSignal = false;
				_qioModuleData = 0;
				for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
				{
					if (j >= 8)
					{
						continue;
					}
					if (SetQIOModule(j, i))
					{
						hasSignal = true;
					}
					// One byte and one flag are appended per position, after channel 7 or after
					// the last channel if there are fewer. Example: channel 0 HIGH, channel 1
					// holding HIGH and channel 2 LOW give byte 3.
					if (j == 7 || (j < 7 && j == TelrevanFile.Syncs.Count - 1))
					{
						_QioModuleData1.Add(_qioModuleData);
						_sampleHasQio.Add(hasSignal);
					}
				}
			}
		}

		private void AlignQIOData()
		{
			int count = _qioData[0].Count;
			for (int i = 0; i < count - 3; i++)
			{
				// current, next and afterNext are 1 when any channel has a non-NONE entry at i, i
				// + 1 and i + 2 respectively, and 0 otherwise; the loop bound keeps i + 2 in
				// range.
				byte current = 0;
				for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
				{
					if (_qioData[j][i] != QIOSignalType.NONE)
					{
						current = (byte)(current | 1u);
					}
				}
				if (current == 0)
				{
					continue;
				}
				byte next = 0;
				for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
				{
					if (_qioData[j][i + 1] != QIOSignalType.NONE)
					{
						next = (byte)(next | 1u);
					}
				}
				byte afterNext = 0;
				for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
				{
					if (_qioData[j][i + 2] != QIOSignalType.NONE)
					{
						afterNext = (byte)(afterNext | 1u);
					}
				}
				if (next != 0 && afterNext == 0)
				{
					if ((current & next) == 0)
					{
						for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
						{
							QIOSignalType signal = _qioData[j][i + 1];
							if (signal != QIOSignalType.NONE)
							{
								_qioData[j][i] = signal;
								_qioData[j][i + 1] = QIOSignalType.NONE;
							}
						}
						i++;
					}
				}
				else if (next == 0 && afterNext != 0)
				{
					if ((current & afterNext) == 0)
					{
						for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
						{
							QIOSignalType signal = _qioData[j][i];
							if (signal != QIOSignalType.NONE)
							{
								_qioData[j][i + 1] = signal;
								_qioData[j][i] = QIOSignalType.NONE;
								continue;
							}
							signal = _qioData[j][i + 2];
							if (signal != QIOSignalType.NONE)
							{
								_qioData[j][i + 1] = signal;
								_qioData[j][i + 2] = QIOSignalType.NONE;
							}
						}
						i += 2;
					}
					else
					{
						i++;
					}
				}
				else if (next != 0 && afterNext != 0)
				{
					if ((next & afterNext) == 0)
					{
						if ((current & next) == 0)
						{
							if ((current & afterNext) == 0)
							{
								for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
								{
									QIOSignalType signal = _qioData[j][i];
									if (signal != QIOSignalType.NONE)
									{
										_qioData[j][i + 1] = signal;
										_qioData[j][i] = QIOSignalType.NONE;
										continue;
									}
									signal = _qioData[j][i + 2];
									if (signal != QIOSignalType.NONE)
									{
										_qioData[j][i + 1] = signal;
										_qioData[j][i + 2] = QIOSignalType.NONE;
									}
								}
								i += 2;
							}
							else
							{
								for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
								{
									QIOSignalType signal = _qioData[j][i + 1];
									if (signal != QIOSignalType.NONE)
									{
										_qioData[j][i] = signal;
										_qioData[j][i + 1] = QIOSignalType.NONE;
									}
								}
								i++;
							}
						}
						else
						{
							i++;
						}
					}
					else if ((current & next) == 0)
					{
						for (int j = 0; j < TelrevanFile.Syncs.Count; j++)
						{
							QIOSignalType signal = _qioData[j][i + 1];
							if (signal != QIOSignalType.NONE)
							{
								_qioData[j][i] = signal;
								_qioData[j][i + 1] = QIOSignalType.NONE;
							}
						}
						i++;
					}
					else
					{
						i++;
					}
				}
				else
				{
					i += 2;
				}
			}
		}

		/// <summary>
		/// Resolves channel qioIndex at sampleIndex to a state, using the held last non-NONE state
		/// for NONE. It sets the channel's bit when that state is HIGH and returns true for an
		/// edge; position 0 always returns true and sets the held state from its own entry.
		/// </summary>
		private bool SetQIOModule(int qioIndex, int sampleIndex)
		{
			bool result = false;
			QIOSignalType qIOSignalType = _qioData[qioIndex][sampleIndex];
			if (sampleIndex == 0)
			{
				if (qIOSignalType == QIOSignalType.NONE)
				{
					_ucPrevQioSignal[qioIndex] = QIOSignalType.NONE;
					qIOSignalType = _ucPrevQioSignal[qioIndex];
				}
				else
				{
					_ucPrevQioSignal[qioIndex] = qIOSignalType;
				}
				result = true;
			}
			else if (qIOSignalType == QIOSignalType.NONE)
			{
				qIOSignalType = _ucPrevQioSignal[qioIndex];
			}
			else
			{
				_ucPrevQioSignal[qioIndex] = qIOSignalType;
				result = true;
			}
			if (qioIndex < 8 && qIOSignalType == QIOSignalType.HIGH)
			{
				_qioModuleData = (byte)(_qioModuleData | (byte)(1 << qioIndex));
			}
			return result;
		}

		/// <summary>
		/// Copies each flagged position's pin byte into the table in order, so before marks are
		/// added there is exactly one entry per flag.
		/// </summary>
		private void CompareQIODATA()
		{
			int count = _sampleHasQio.Count;
			for (int i = 0; i < count; i++)
			{
				if (_sampleHasQio[i])
				{
					ushort item = (byte)(_QioModuleData1[i] & 0xFFu);
					_QioDataTable.Add(item);
				}
			}
		}

		/// <summary>
		/// Snaps run lengths to multiples of Rate within each stretch of two or more consecutive
		/// levels strictly between 0 and 200 that ends at a 0 or 200. A one-position stretch yields
		/// an empty copy, and a stretch reaching the end of the data is never closed, so both stay
		/// unchanged.
		/// </summary>
		private void adjustQioSignalBySyncRate(int index)
		{
			List<byte> syncData = _iSyncData[index];
			int rate = TelrevanFile.Syncs[index].Rate;
			int start = -1;
			int end = -1;
			for (int i = 0; i < syncData.Count; i++)
			{
				if (syncData[i] != 0 && syncData[i] != 200)
				{
					if (start == end)
					{
						start = i;
					}
					else
					{
						end = i;
					}
					continue;
				}
				if (start != end)
				{
					List<byte> segment = new List<byte>();
					for (int j = start; j <= end; j++)
					{
						segment.Add(syncData[j]);
					}
					byte nextQioData = syncData[end + 1];
					adjustQioSignalBySyncRateBody(ref segment, rate, nextQioData);
					for (int k = start; k <= end; k++)
					{
						syncData[k] = segment[k - start];
					}
				}
				end = i;
				start = i;
			}
		}

		/// <summary>
		/// Run-length encodes the stretch, snaps each run to a multiple of syncRate while carrying
		/// the rounding into the next run, and writes the runs back up to the stretch's end. It
		/// then sets the last Count % syncRate entries to nextQioData; syncRate must be non-zero.
		/// </summary>
		private void adjustQioSignalBySyncRateBody(ref List<byte> qioData, int syncRate, byte nextQioData)
		{
			if (qioData == null || qioData.Count == 0)
			{
				return;
			}
			List<byte> values = new List<byte>();
			List<int> lengths = new List<int>();
			byte current = qioData[0];
			int runLength = 0;
			foreach (byte qioDatum in qioData)
			{
				if (qioDatum != current)
				{
					values.Add(current);
					lengths.Add(runLength);
					current = qioDatum;
					runLength = 1;
				}
				else
				{
					runLength++;
				}
			}
			values.Add(current);
			lengths.Add(runLength);
			int carry = 0;
			// With syncRate 4, runs of 5 and 7 become 4 (carry 1) and 8 (7 + 1, no remainder); a
			// remainder of exactly half rounds down.
			for (int j = 0; j < lengths.Count; j++)
			{
				lengths[j] += carry;
				int remainder = lengths[j] % syncRate;
				if (remainder > syncRate / 2)
				{
					lengths[j] += syncRate - remainder;
					carry = -(syncRate - remainder);
				}
				else
				{
					lengths[j] -= remainder;
					carry = remainder;
				}
			}
			int offset = 0;
			for (int k = 0; k < lengths.Count; k++)
			{
				int length = lengths[k];
				byte value = values[k];
				for (int l = 0; l < length && offset + l < qioData.Count; l++)
				{
					qioData[offset + l] = value;
				}
				offset += length;
			}
			// A stretch of 10 with syncRate 4 gets its last 2 entries set to nextQioData, the
			// bounding 0 or 200.
			int tail = qioData.Count % syncRate;
			for (int n = 1; n <= tail; n++)
			{
				qioData[qioData.Count - n] = nextQioData;
			}
		}

		protected bool Disposed
		{
			get
			{
				lock (this)
				{
					return m_Disposed;
				}
			}
		}

		/// <summary>
		/// Cleanup runs once under the lock, and suppressing finalization stops the finalizer from
		/// repeating it.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				if (!m_Disposed)
				{
					Cleanup();
					m_Disposed = true;
					GC.SuppressFinalize(this);
				}
			}
		}

		protected virtual void Cleanup()
		{
			Vector16BitVoiceData = null;
			QIOVector = null;
			QIOTableVector = null;
			_ucPrevQioSignal = null;
			if (_QioModuleData1 != null)
			{
				_QioModuleData1.Clear();
				_QioModuleData1 = null;
			}
			if (_QioDataTable != null)
			{
				_QioDataTable.Clear();
				_QioDataTable = null;
			}
			if (_sampleHasQio != null)
			{
				_sampleHasQio.Clear();
				_sampleHasQio = null;
			}
		}

		~CNY4WavTELREVAN16Bit()
		{
			Cleanup();
		}
	}
}
