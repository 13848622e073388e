/*
 * Models one recording section in a list: its algorithm, storage, label, length in seconds, and
 * the flash size and maximum time derived from them. Changing Algorithm, Length or SampleRate
 * recomputes Size through ReSize and GetSize, and the Size setter derives Max through GetMaxTime.
 * Those computations read the rate, erase and talk-back options that the parent collection shares.
 * Algorithm, Storage and Length also copy a new value to every other selected section in the
 * parent, so a multi-selection is edited as one. The parent must be passed in because the
 * constructor subscribes to its ADPCM rate event.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1
{
				class RecordSection : GalaSoft.MvvmLight.ViewModelBase
				{
								/// <summary>
								/// The Algorithm setter ignores any value not in this list.
								/// </summary>
								public IList<RecordAlgorithm> Algorithms
								{
												get;
								} = new List<RecordAlgorithm>() { RecordAlgorithm.Subband, RecordAlgorithm.ADPCM5, RecordAlgorithm.PCM };
								RecordAlgorithm _Algorithm = RecordAlgorithm.Subband;

								public RecordSection(RecordSectionCollection collection)
								{
												Parent = collection;
												// Only sections currently using ADPCM5 follow rate
												// changes from the shared ADPCM options; the other
												// sections keep their own rate.
												Parent.ADPCM.SampleRateChanged += value =>
												{
																if ( Algorithm == RecordAlgorithm.ADPCM5 )
																{
																				this.SampleRate = value;
																}
												};
								}

								RecordSectionCollection Parent
								{
												get;
								}

								public RecordAlgorithm Algorithm
								{
												get
												{
																return _Algorithm;
												}
												set
												{
																// A repeated or unlisted value changes nothing and
																// is not copied to the other selected sections.
																if ( _Algorithm != value && Algorithms.Contains(value) )
																{
																				_Algorithm = value;
																				RaisePropertyChanged("Algorithm");
																				// PCM sets the rate to -1, so SampleRateKHz shows an
																				// empty string and voice recording is turned off.
																				if ( Algorithm == RecordAlgorithm.PCM )
																				{
																								SampleRate = -1;
																								VoiceRecord = false;
																				}
																				else
																				{
																								// Any other algorithm takes its rate from the shared
																								// options: the current ADPCM rate (8000 to 12000)
																								// for ADPCM5, or 16000 from SBC1 for Subband.
																								SampleRate = Algorithm == RecordAlgorithm.ADPCM5 ? Parent.ADPCM.SampleRate : Parent.SBC1.SampleRate;
																								VoiceRecord = true;
																				}
																				// Resizes every section in the parent, this one
																				// included, then refreshes MemorySize, whose format
																				// depends on whether the algorithm is PCM.
																				Parent.Resize();
																				RaisePropertyChanged("MemorySize");

																				// Copies the value to the other selected sections;
																				// their own setters loop back here, but the equality
																				// check stops the repetition once each already holds
																				// the value.
																				foreach ( var item in Parent.SelectedItems )
																				{
																								if ( item != this )
																								{
																												item.Algorithm = value;
																								}
																				}
																}
												}
								}

								bool _VoiceRecord = true;
								public bool VoiceRecord
								{
												get
												{
																return _VoiceRecord;
												}
												set
												{
																if ( _VoiceRecord != value )
																{
																				_VoiceRecord = value;
																				RaisePropertyChanged("VoiceRecord");
																}
												}
								}


								public IList<StorageType> Storages
								{
												get
												{
																return Parent.Storages;
												}
								}

								StorageType _Storage = StorageType.NORFLASH;
								public StorageType Storage
								{
												get
												{
																return _Storage;
												}
												set
												{
																// Accepts only storage types that the parent's
																// shared list offers, then copies the value to the
																// other selected sections in the same way Algorithm
																// does.
																if ( _Storage != value && Storages.Contains(value) )
																{
																				_Storage = value;
																				RaisePropertyChanged("Storage");
																				foreach ( var item in Parent.SelectedItems )
																				{
																								if ( item != this )
																								{
																												item.Storage = value;
																								}
																				}
																}
												}
								}

								bool _isSelected;
								public bool IsSelected
								{
												get
												{
																return _isSelected;
												}
												set
												{
																if ( _isSelected != value )
																{
																				_isSelected = value;
																				RaisePropertyChanged("IsSelected");
																}
												}
								}

								string _label;
								public string Label
								{
												get
												{
																return _label;
												}
												set
												{
																// The value is trimmed first, so a label made only
																// of spaces counts as empty and is ignored, and the
																// label keeps its old text.
																value = value.Trim();
																if ( _label != value && string.IsNullOrEmpty(value) == false )
																{
																				_label = value;
																				RaisePropertyChanged("Label");
																}
												}
								}

								int _sampleRate = 16000;
								public int SampleRate
								{
												get
												{
																return _sampleRate;
												}
												set
												{
																if ( _sampleRate != value )
																{
																				_sampleRate = value;
																				// Size is recomputed before SampleRate is announced,
																				// so bindings that read SampleRate already see the
																				// matching Size and Max.
																				ReSize();
																				RaisePropertyChanged("SampleRate");
																				RaisePropertyChanged("SampleRateKHz");
																}
												}
								}

								public string SampleRateKHz
								{
												get
												{
																// Integer division drops the fraction, so 12000
																// shows as "12", and the PCM marker -1 gives an
																// empty string.
																if ( SampleRate > 0 )
																{
																				return string.Format("{0}", SampleRate / 1000);
																}
																return string.Empty;
												}
								}

								int _length;
								public int Length
								{
												get
												{
																return _length;
												}
												set
												{
																if ( _length != value )
																{
																				_length = value;
																				ReSize();
																				RaisePropertyChanged("Length");

																				// After resizing this section, copies the length to
																				// the other selected sections so a multi-selection
																				// keeps one length.
																				foreach ( var item in Parent.SelectedItems )
																				{
																								if ( item != this )
																								{
																												item.Length = value;
																								}
																				}
																}
												}
								}

								int _size;
								public int Size
								{
												get
												{
																return _size;
												}
												set
												{
																if ( _size != value )
																{

																				_size = value;
																				// Max is recomputed only when Size actually changes;
																				// it is the number of whole seconds that fit in the
																				// new size.
																				Max = GetMaxTime(value, SampleRate, Algorithm, this.Parent.ADPCM.TalkBack);
																				RaisePropertyChanged("Size");
																				RaisePropertyChanged("MemorySize");
																}
												}
								}

								int _max;
								public int Max
								{
												get
												{
																return _max;
												}
												set
												{
																if ( _max != value )
																{
																				_max = value;
																				RaisePropertyChanged("Max");
																}
												}
								}

								int _MaxLength = 1005;
								public int MaxLength
								{
												get
												{
																return _MaxLength;
												}
												set
												{
																if ( _MaxLength != value )
																{
																				_MaxLength = value;
																				RaisePropertyChanged("MaxLength");

																				// Lowering the ceiling clamps Length, and the Length
																				// setter then resizes this section and copies the
																				// clamped value to the other selected sections.
																				if ( Length > MaxLength )
																				{
																								Length = MaxLength;
																				}
																}
												}
								}

								/// <summary>
								/// 空間大小
								/// </summary>
								public string MemorySize
								{
												get
												{
																// PCM sections show only the byte count, because
																// GetMaxTime yields 0 for PCM.
																if ( Algorithm != RecordAlgorithm.PCM )
																{
																				return string.Format("{0} bytes (Max: {1} s)", Size, Max);
																}
																return string.Format("{0} bytes", Size);
												}
								}

								/// <summary>
								/// 訊息
								/// </summary>
								string _message;
								public string Message
								{
												get
												{
																return _message;
												}
												set
												{
																if ( _message != value )
																{
																				_message = value;
																				RaisePropertyChanged("Message");
																}
												}
								}

								/// <summary>
								/// ADPCM5 reads the ADPCM erase flag; every other algorithm, PCM
								/// included, reads the SBC1 flag, although GetSize ignores it for
								/// PCM.
								/// </summary>
								public bool Erase
								{
												get
												{
																if ( Algorithm == RecordAlgorithm.ADPCM5 )
																{
																				return Parent.ADPCM.Erase;
																}
																return Parent.SBC1.Erase;
												}
								}

								public void ReSize()
								{
												// Size is taken from the current length; its setter
												// also updates Max.
												Size = GetSize(Length, SampleRate, Algorithm, Erase, Parent.ADPCM.TalkBack);
												if ( Algorithm != RecordAlgorithm.PCM )
												{
																// For compressed algorithms, MaxLength is the
																// whole-second time that fits in the space 1000
																// seconds would take. Example: Subband at 16000 Hz
																// without erase rounds to 2,031,616 bytes, which
																// gives 1005 s, the initial MaxLength.
																int size = GetSize(1000, SampleRate, Algorithm, Erase, Parent.ADPCM.TalkBack);
																MaxLength = GetMaxTime(size, SampleRate, Algorithm, this.Parent.ADPCM.TalkBack);
												}
								}

								public static int GetSize(int time, int sampleRate, RecordAlgorithm algorithm, bool realtimeErase, bool talkBack)
								{
												// PCM always takes a fixed 65536 bytes, whatever the
												// time and rate.
												if ( algorithm == RecordAlgorithm.PCM )
												{
																return 65536;
												}

												// The result is rounded up to whole blocks of this
												// size: 4096 bytes with erase on, 65536 without.
												int size_1 = realtimeErase ? 4096 : 65536;

												double size_2 = 0;
												if ( algorithm == RecordAlgorithm.Subband )
												{
																// Subband example: 10 s at 16000 Hz gives 160000 ×
																// 1.01 / 8 + 32 = 20232, which rounds up to 20480
																// with erase on or to 65536 with erase off.
																size_2 = ( ( time * sampleRate ) * ( 1.01 ) / 8 + 32 );
												}
												else if ( algorithm == RecordAlgorithm.ADPCM5 )
												{
																// The product is divided by 32 in integer arithmetic
																// before being multiplied by 21. Example: 10 s at
																// 12000 Hz gives 3750 × 21 + 32 = 78782, and
																// talk-back adds 4096 for 82878, which rounds up to
																// 86016 in 4096-byte blocks.
																size_2 = ( ( time * sampleRate ) / 32 * 21 + 32 );
																size_2 += talkBack ? 4096 : 0;
												}

												return (int)( Math.Ceiling(size_2 / size_1) * size_1 );
								}

								/// <summary>
								/// Inverts GetSize, giving the whole seconds a byte size holds.
								/// PCM, and any algorithm that matches neither branch, returns 0.
								/// </summary>
								public static int GetMaxTime(int size, int sampleRate, RecordAlgorithm algorithm, bool talkBack)
								{
												double max = 0;
												if ( algorithm == RecordAlgorithm.Subband )
												{
																// Example: 20480 bytes at 16000 Hz gives (20448 /
																// 16160) × 8 ≈ 10.12, which truncates to 10.
																max = ( ( size - 32 ) / ( sampleRate * 1.01 ) * 8 );
												}
												else if ( algorithm == RecordAlgorithm.ADPCM5 )
												{
																size -= talkBack ? 4096 : 0;
																// Every step here is integer arithmetic. Example:
																// 86016 bytes with talk-back drops to 81920, then
																// 81888 × 32 / 21 = 124781, and dividing by 12000
																// gives 10.
																max = ( ( size - 32 ) * 32 / 21 / sampleRate );
												}
												return (int)max;
								}
				}
}
