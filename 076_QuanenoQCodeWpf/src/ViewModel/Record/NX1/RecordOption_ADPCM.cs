/*
 * Holds the ADPCM recording options and keeps the values that depend on each other in step.
 * SampleRate accepts only 8000, 10000 or 12000, and each accepted change also resets MaxEraseTime.
 * MinEraseTime and Erase_Enabled are derived from TalkBack and RecordHead. Turning TalkBack on
 * forces Erase on, and turning AnimalTalks on forces the rate to 8000 and TalkBack on. Three
 * events report changes to rate, erase and talk-back, so that the record sections and their
 * collection can recompute sizes; each fires only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1
{
				internal class RecordOption_ADPCM : GalaSoft.MvvmLight.ViewModelBase
				{
								/// <summary>
								/// The only rates SampleRate accepts; setting any other value, such
								/// as 11025, leaves the rate and MaxEraseTime unchanged and raises
								/// nothing.
								/// </summary>
								List<int> ADPCM_SR
								{
												get;
								} = new List<int> { 8000, 10000, 12000 };

								int _SampleRate = 12000;
								public int SampleRate
								{
												get
												{
																return _SampleRate;
												}
												set
												{
																// Both checks must pass, so a repeated or unlisted
																// rate fires no notification and no
																// SampleRateChanged.
																if ( _SampleRate != value && ADPCM_SR.Contains(value) )
																{
																				_SampleRate = value;
																				RaisePropertyChanged("SampleRate");
																				// Each RecordSection subscribes to this in its
																				// constructor, and those using ADPCM5 take the new
																				// rate and resize; the event fires before
																				// MaxEraseTime is updated below.
																				SampleRateChanged?.Invoke(value);

																				// Maps the rate to the erase-time ceiling: 8000
																				// gives 700, 10000 gives 560, and the only other
																				// accepted rate, 12000, gives 470, which matches the
																				// initial _MaxEraseTime.
																				int max;
																				switch ( value )
																				{
																								case 8000:
																												max = 700;
																												break;
																								case 10000:
																												max = 560;
																												break;
																								default:
																												max = 470;
																												break;
																				}
																				MaxEraseTime = max;
																}
												}
								}

								int _DRC = 1;
								public int DRC
								{
												get
												{
																return _DRC;
												}
												set
												{
																if ( _DRC != value )
																{
																				_DRC = value;
																				RaisePropertyChanged("DRC");
																}
												}
								}

								int _EQ;
								public int EQ
								{
												get
												{
																return _EQ;
												}
												set
												{
																if ( _EQ != value )
																{
																				_EQ = value;
																				RaisePropertyChanged("EQ");
																}
												}
								}

								bool _erase;
								public bool Erase
								{
												get
												{
																return _erase;
												}
												set
												{
																if ( _erase != value )
																{
																				_erase = value;
																				RaisePropertyChanged("Erase");
																				// The section collection listens for this and
																				// resizes every section, because the erase flag
																				// decides whether GetSize rounds to 4096-byte or
																				// 65536-byte blocks.
																				EreaseChanged?.Invoke(this);
																}
												}
								}

								/// <summary>
								/// Read-only and derived from TalkBack; TalkBack's setter raises
								/// this name, because turning TalkBack on forces Erase to true.
								/// </summary>
								public bool Erase_Enabled
								{
												get
												{
																return !TalkBack;
												}
								}

								/// <summary>
								/// Kept apart from SampleRate; only MaxEraseTime is recalculated
								/// when the rate changes.
								/// </summary>
								int _SectorEraseMaxTime = 700;
								public int SectorEraseMaxTime
								{
												get
												{
																return _SectorEraseMaxTime;
												}
												set
												{
																if ( _SectorEraseMaxTime != value )
																{
																				_SectorEraseMaxTime = value;
																				RaisePropertyChanged("SectorEraseMaxTime");
																}
												}
								}

								int _MaxEraseTime = 470;
								public int MaxEraseTime
								{
												get
												{
																return _MaxEraseTime;
												}
												set
												{
																if ( _MaxEraseTime != value )
																{
																				_MaxEraseTime = value;
																				RaisePropertyChanged("MaxEraseTime");
																}
												}
								}

								public int MinEraseTime
								{
												get
												{
																// Example: with TalkBack on and RecordHead 180 the
																// result is 180; with TalkBack off, or with
																// RecordHead 0 or 1, the result is 2, so it never
																// falls below 2.
																if ( TalkBack == false || RecordHead < 2 )
																{
																				return 2;
																}
																return RecordHead;
												}
								}

								bool _TalkBack = false;
								public bool TalkBack
								{
												get
												{
																return _TalkBack;
												}
												set
												{
																if ( _TalkBack != value )
																{
																				_TalkBack = value;
																				RaisePropertyChanged("TalkBack");
																				RaisePropertyChanged("Erase_Enabled");
																				RaisePropertyChanged("MinEraseTime");
																				// Turning TalkBack on forces Erase on, but turning
																				// it off leaves Erase as it was. When Erase does
																				// change here, EreaseChanged fires before
																				// TalkBackChanged, so the sections are resized
																				// twice.
																				if ( value )
																				{
																								Erase = true;
																				}

																				TalkBackChanged?.Invoke(this);
																}
												}
								}

								public event Action<int> SampleRateChanged;
								public event Action<RecordOption_ADPCM> EreaseChanged;
								public event Action<RecordOption_ADPCM> TalkBackChanged;

								/// <summary>
								/// HighThreshold, LowThreshold, ActiveTime, MuteTime and
								/// MaxSyllables are stored settings; their setters raise only their
								/// own notification, and nothing else in this class is derived from
								/// them.
								/// </summary>
								int _HighThreshold = 300;
								public int HighThreshold
								{
												get
												{
																return _HighThreshold;
												}
												set
												{
																if ( _HighThreshold != value )
																{
																				_HighThreshold = value;
																				RaisePropertyChanged("HighThreshold");
																}
												}
								}


								int _LowThreshold = 300;
								public int LowThreshold
								{
												get
												{
																return _LowThreshold;
												}
												set
												{
																if ( _LowThreshold != value )
																{
																				_LowThreshold = value;
																				RaisePropertyChanged("LowThreshold");
																}
												}
								}

								int _ActiveTime = 80;
								public int ActiveTime
								{
												get
												{
																return _ActiveTime;
												}
												set
												{
																if ( _ActiveTime != value )
																{
																				_ActiveTime = value;
																				RaisePropertyChanged("ActiveTime");
																}
												}
								}

								int _MuteTime = 650;
								public int MuteTime
								{
												get
												{
																return _MuteTime;
												}
												set
												{
																if ( _MuteTime != value )
																{
																				_MuteTime = value;
																				RaisePropertyChanged("MuteTime");
																}
												}
								}

								int _RecordHead = 180;
								public int RecordHead
								{
												get
												{
																return _RecordHead;
												}
												set
												{
																if ( _RecordHead != value )
																{
																				_RecordHead = value;
																				RaisePropertyChanged("RecordHead");
																				// MinEraseTime reads RecordHead, so its notification
																				// is raised too.
																				RaisePropertyChanged("MinEraseTime");
																}
												}
								}

								bool _AnimalTalks = false;
								public bool AnimalTalks
								{
												get
												{
																return _AnimalTalks;
												}
												set
												{
																if ( _AnimalTalks != value )
																{
																				_AnimalTalks = value;
																				RaisePropertyChanged("AnimalTalks");
																				// Turning AnimalTalks on forces 8000 Hz and
																				// TalkBack, which in turn forces Erase; turning it
																				// off undoes none of these. The rate is set first,
																				// so the sections pick up 8000 before the TalkBack
																				// resize runs with both changes in place.
																				if ( _AnimalTalks == true )
																				{
																								SampleRate = 8000;
																								TalkBack = true;
																				}
																}
												}
								}

								int _MaxSyllables = 20;
								public int MaxSyllables
								{
												get
												{
																return _MaxSyllables;
												}
												set
												{
																if ( _MaxSyllables != value )
																{
																				_MaxSyllables = value;
																				RaisePropertyChanged("MaxSyllables");
																}
												}
								}
				}
}
