using Quaneno.QCode.Compiler.Util;

using Quaneno.Core;

namespace Quaneno.QCode.Compiler {
	/// <summary>
	/// Each member is one entry point a script may define. The QcText string is the script keyword,
	/// so renaming a member leaves scripts unaffected, but changing the string does not. No member
	/// has an explicit value, so the numeric values follow declaration order. Inserting or
	/// reordering members shifts every later value.
	/// </summary>
	enum PathType {
		/// <summary>
		/// Supports(true) is used only for normal, Main, Sleep and Wakeup. These entry points are
		/// not tied to any family, group or body list.
		/// </summary>
		[QcText("normal"), Supports (true)]                         NORMAL,

		[QcText("Before_PowerOn"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]
																	BEFORE_POWERON,
		/// <summary>
		/// NY6B7X is the only target listed for this entry. The same family appears only here and
		/// in the 1ms, 4ms, 500ms, 1sec and 4sec timer entries.
		/// </summary>
		[QcText("Enforce_Calibrate"), Supports(TargetFamilies = new[] { ChipFamily.NY6B7X })]
																	ENFORCE_CALIBRATE,
		[QcText("I2C_Error"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	I2C_ERROR,

		[QcText("I2C_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]																	I2C_RX,
		[QcText("I2C_TX_Ok"), Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]							I2C_TX_OK,
		/// <summary>
		/// The Int_* timer keywords are distinct from the bare "1ms", "2ms" and similar timer
		/// keywords further down. Each has its own family list, and the two sets do not match.
		/// </summary>
		[QcText("Int_1ms"), Supports(TargetFamilies = new[] { ChipFamily.NY6BXX })]                                         INT_1MS,
		[QcText("Int_16ms"), Supports(TargetFamilies = new[] { ChipFamily.NY6BXX })]                                        INT_16MS,
		[QcText("Int_256us"), Supports(TargetFamilies = new[] { ChipFamily.NY6BXX })]                                       INT_256US,
		[QcText("Int_500ms"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	INT_500MS,
		[QcText("Int_512us"), Supports(TargetFamilies = new[] { ChipFamily.NY6BXX })]                                       INT_512US,
		/// <summary>
		/// This entry and INT_TMR name chip groups, not chip families. ChipGroup.NY6BX and
		/// ChipFamily.NY6BX are different enum types, so one cannot stand in for the other.
		/// </summary>
		[QcText("Int_CMP"), Supports(TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX })]																INT_CMP,
		[QcText("Int_Tmr"), Supports(TargetGroups = new [] { ChipGroup.NY6AX, ChipGroup.NY6BX, ChipGroup.NY6CX })]																	INT_TMR,
		[QcText("Int_PWMA"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	INT_TMR_PWMA,
		[QcText("Int_PWMB"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	INT_TMR_PWMB,
		[QcText("Int_Tmr0"), Supports(TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]						INT_TMR0,
		[QcText("Int_Tmr1"), Supports(TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]						INT_TMR1,
		[QcText("Int_Tmr2"), Supports(TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]						INT_TMR2,
		[QcText("Int_Tmr3"), Supports(TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]						INT_TMR3,
		/// <summary>
		/// This entry is the only one listing the NY6A0 and NY6B0 families without NY6BX or NY6CX.
		/// </summary>
		[QcText("Interrupt"), Supports (TargetFamilies = new [] { ChipFamily.NY6A0, ChipFamily.NY6AX, ChipFamily.NY6B0 })]						INTERRUPT,

		[QcText("IoExp_CommFail"), Supports(TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]																	IOEXP_COMM_FAIL,
		/// <summary>
		/// This entry lists more families than any other. NY61X appears elsewhere only on SC_RX and
		/// 4ms.
		/// </summary>
		[QcText("IR_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY61X, ChipFamily.NY6A0, ChipFamily.NY6AX, ChipFamily.NY6BXX, ChipFamily.NY6B0, ChipFamily.NY6BX, ChipFamily.NY6CX })]																	IR_RX,
		[QcText("KRecord_Timeout"), Supports(TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																KRECORD_TIMEOUT,
		/// <summary>
		/// This entry carries three Supports attributes, each naming its own set of families,
		/// groups or bodies. Keep each set as its own attribute. The third one pairs TargetGroups
		/// with TargetBodies inside a single attribute, while LVD_4V1 and LVD_MAX give groups and
		/// bodies in separate attributes. Merging or splitting them may change which targets match.
		/// </summary>
		[QcText("Lvd"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD,
		/// <summary>
		/// The Lvd_* voltage entries do not share one target list. For example, Lvd_2v0 omits the
		/// NY6BX family that Lvd_2v2 includes. Check each entry on its own before copying a
		/// neighbour's attributes.
		/// </summary>
		[QcText("Lvd_2v0"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6CX }),
			Supports(TargetGroups = new[] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new[] { MaskRomId._6B61A_AMS })
		]																							LVD_2V0,
		[QcText("Lvd_2v2"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_2V2,
		[QcText("Lvd_2v4"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_2V4,
		/// <summary>
		/// NY6BX is the only target listed for this entry.
		/// </summary>
		[QcText("Lvd_2v6"), Supports (TargetFamilies = new [] { ChipFamily.NY6BX, })]									LVD_2V6,
		[QcText("Lvd_2v7"), Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_2V7,
		[QcText("Lvd_2v8"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_2V8,
		[QcText("Lvd_3v0"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_3V0,
		/// <summary>
		/// This entry has no mask-ROM body list of its own beyond _6B61A_AMS. The _61X0x bodies
		/// that most Lvd entries carry are not included here.
		/// </summary>
		[QcText("Lvd_3v2"), Supports (TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX }), Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_3V2,
		/// <summary>
		/// The targets here are the _61X0x bodies and the NY6AX family only. No group is named.
		/// </summary>
		[QcText("Lvd_3v3"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX })
		]																							LVD_3V3,
		/// <summary>
		/// This entry lists families only, with no group or body attribute.
		/// </summary>
		[QcText("Lvd_3v4"), Supports (TargetFamilies = new [] { ChipFamily.NY6BX, ChipFamily.NY6CX }),]												LVD_3V4,
		[QcText("Lvd_3v6"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_3V6,
		/// <summary>
		/// Groups and bodies are given here as two separate Supports attributes. Lvd_Lv1 to Lvd_Lv5
		/// instead give the same two lists inside one attribute. The two forms are not
		/// interchangeable, so keep each entry in the form it has.
		/// </summary>
		[QcText("Lvd_4v1"), Supports(TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX }), Supports(TargetBodies = new [] { MaskRomId._6B61A_AMS, }),
		]																							LVD_4V1,
		[QcText("Lvd_Lv5"), Supports(TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX },TargetBodies = new [] { MaskRomId._6B61A_AMS}),
		]																																LVD_LV5,
		[QcText("Lvd_Lv4"), Supports (TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX}, TargetBodies = new [] { MaskRomId._6B61A_AMS})
		]																							LVD_LV4,
		[QcText("Lvd_Lv3"), Supports (TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS , })
		]																																LVD_LV3,
		[QcText("Lvd_Lv2"), Supports (TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS , })
		]																																LVD_LV2,
		[QcText("Lvd_Lv1"), Supports (TargetGroups = new [] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new [] { MaskRomId._6B61A_AMS, })]
																																		LVD_LV1,
		/// <summary>
		/// Unlike LVD, this entry splits the NY6BX/NY6CX groups and the _6B61A_AMS body into two
		/// Supports attributes rather than one.
		/// </summary>
		[QcText("Lvd_max"), Supports(TargetBodies = new[] { MaskRomId._61X09, MaskRomId._61X08, MaskRomId._61X0A, MaskRomId._61X0C, MaskRomId._61X0B }),
			Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX }), Supports (TargetBodies = new [] { MaskRomId._6B61A_AMS, })
		]																							LVD_MAX,
		[QcText("Main"), Supports (true)]                           MAIN,
		/// <summary>
		/// The member name differs from the keyword: the script keyword is "Pitch_Detected". The
		/// same holds for SOUND_DETECT and SOUND_MUTE below.
		/// </summary>
		[QcText("Pitch_Detected"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															PITCH_DETECT,
		[QcText("RTC_2Hz"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	RTC_2HZ,
		[QcText("RTC_64Hz"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	RTC_64HZ,
		[QcText("RTC_1024Hz"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	RTC_1024HZ,
		[QcText("RTC_4096Hz"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																	RTC_4096HZ,
		[QcText("RTC_16384Hz"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																RTC_16384HZ,
		/// <summary>
		/// NY6BX and NY6CX are not listed here, unlike most receive entries.
		/// </summary>
		[QcText("SC_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY61X, ChipFamily.NY6A0, ChipFamily.NY6AX, ChipFamily.NY6BXX, ChipFamily.NY6B0 })]															SC_RX,
		[QcText("SL_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																		SL_RX,
		[QcText("Sleep"), Supports (true)]                          SLEEP,
		[QcText("Sound_Detected"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															SOUND_DETECT,
		[QcText("Sound_Muted"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																SOUND_MUTE,
		/// <summary>
		/// This entry names NY6BX and NY6CX both as families and as groups, in two separate
		/// Supports attributes.
		/// </summary>
		[QcText("SPI_EraseEnd"), Supports (TargetFamilies = new [] { ChipFamily.NY6B0, ChipFamily.NY6BX, ChipFamily.NY6CX }),
			Supports (TargetGroups = new []{ ChipGroup.NY6BX, ChipGroup.NY6CX })
		]																							SPI_ERASE_END,
		[QcText("SPI_EraseTimeout"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															SPI_ERASE_TIMEOUT,

		/// <summary>
		/// Supports(false) appears only here, so "256us" is declared with no supporting targets.
		/// The separate "Int_256us" keyword is a different entry with its own family list.
		/// </summary>
		[QcText("256us"), Supports (false)]                         TIMER_256US,
		[QcText("512us"), Supports (TargetFamilies = new [] { ChipFamily.NY6B0 })]                      TIMER_512US,
		[QcText("1ms"), Supports (TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6B0, ChipFamily.NY6B7X, ChipFamily.NY6BX, ChipFamily.NY6CX, ChipFamily.NY6BXX })]    																TIMER_1MS,
		[QcText("2ms"), Supports (TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BXX, ChipFamily.NY6B0, ChipFamily.NY6BX, ChipFamily.NY6CX })] 												TIMER_2MS,
		/// <summary>
		/// This entry lists the largest timer family set. 2ms and 8ms leave out NY61X, NY6A0 and
		/// NY6B7X, and 1ms leaves out NY61X and NY6A0.
		/// </summary>
		[QcText("4ms"), Supports (TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY61X, ChipFamily.NY6A0, ChipFamily.NY6BXX, ChipFamily.NY6B0, ChipFamily.NY6B7X, ChipFamily.NY6BX, ChipFamily.NY6CX })]          						TIMER_4MS,
		[QcText("8ms"), Supports (TargetFamilies = new [] { ChipFamily.NY6AX, ChipFamily.NY6BXX, ChipFamily.NY6B0, ChipFamily.NY6BX, ChipFamily.NY6CX})]              						TIMER_8MS,
		[QcText("500ms"), Supports (TargetFamilies = new [] { ChipFamily.NY6B7X, ChipFamily.NY6BX, ChipFamily.NY6CX })]						TIMER_500MS,
		[QcText("1sec"), Supports (TargetFamilies = new [] { ChipFamily.NY6B7X })]												        TIMER_1SEC,
		[QcText("4sec"), Supports (TargetFamilies = new [] { ChipFamily.NY6B7X })]												        TIMER_4SEC,

		[QcText("UART_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY6AX, ChipFamily.NY6BX, ChipFamily.NY6CX })]																	UART_RX,
		[QcText("VR_Unknown"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																VR_UNKNOWN,
		[QcText("VRGC_Timeout"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															VRGC_TIMEOUT,
		[QcText("VT_AddTagFail"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															VT_ADDTAGFAIL,
		[QcText("VT_BeforeRecord"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															VT_BEFORERECORD,
		[QcText("VT_BeforeTraining"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]															VT_BEFORETRAINING,
		[QcText("Wakeup"), Supports (true)]                         WAKEUP,
		[QcText("WaveID_RX"), Supports(TargetFamilies = new[] { ChipFamily.NY6BX, ChipFamily.NY6CX })]																WAVEID_RX,

		/// <summary>
		/// Not an entry point: an ordinary path name. It has no script keyword and no support
		/// entry; it comes last so it shifts no other value.
		/// </summary>
		UNKNOWN
	}
}
