using System;

namespace Quaneno.QCode.Compiler.VALRATRA {
    /// <summary>
    /// Reserved words of the script language; only the member names matter, since Exists compares
    /// against Enum.GetNames, so their order and numeric values are never used.
    /// </summary>
    internal static class QCodeReservedNames {
        enum Names {
			PLAYV,
			PLAYVS,
			WAITVEND,
			PAUSEV,
			PAUSEV0,
			PAUSEV1,
			PAUSEV2,
			PAUSEV3,
			RESUMEV,
			RESUMEV0,
			RESUMEV1,
			RESUMEV2,
			RESUMEV3,
   			STOPV,
			STOPV0,
			STOPV1,
			STOPV2,
		    STOPV3,
			PLAYM,
			PLAYMS, 
			PAUSEM, 
			RESUMEM, 
			STOPM, 
			WAITMEND, 
			PLAYT, 
            PLAYTS,
			WAITTEND, 
			PAUSET, 
			RESUMET, 
			STOPD, 
			SINGLENOTE_ON, 
			SINGLENOTE_OFF, 
			SINGLENOTE, 
			DELAY, 
			SDELAY, 
			STOPDELAY, 
 TABLE, TABLEL, TABLEM, TABLEH, BG, BACKGROUND, PRASEL, DEBOUNCE, END, VOL_MIN, VOL_MAX, MIXCTRL, BREAK, 
			STOPBG,  
			STOPBG1,  
			STOPBG2, 
			STOP, 
			TXIR, 
			RXIR, 
			RX_ON, 
			RX_OFF, 
			MUTE_ON,  
			MUTE_OFF, 
			INS0,  
			INS1,  
			INS2,  
			INS3,  
			WDT_CLEAR, 
 RAMPUP, RAMPDN, SWITCH,  
			FREQ,  
			FREQ0,  
			FREQ1,  
			FREQ2,  
			FREQ3,  
			SINGLEPLAY,  
			KEY_CLR,  
			PLAYS, 
 INT_ON, INT_OFF, 
			INT, 
			INT_RET, 
 MODE, SLOW, NORMAL, 
			STOPFG, 
			WAITMN, PAUSED, RESUMED, WAITDN, WAITVN, WAITTN, PAUSEDOWN, RESUMEUP, 
            LABEL,
            PAUSE,
            RESUME,
			READTEMPO,
			READCHANNEL,
			PLAYA, PLAYAS, PAUSEA,
			RESUMEA, STOPA, 
			WAITAN, VOL, TEMPO, 
			RX, TX, 
			PAM, PBM, 
			RANDOML, RANDOMH, RANDOM, CHECKSUM, 
			CH0, CH1, CH2, CH3,
			TRUE, FALSE
        }
        /// <summary>
        /// Case-insensitive match, so "playv", "PlayV" and "PLAYV" are all reserved. A null name
        /// throws on ToLower rather than returning false.
        /// </summary>
        public static bool Exists(string name) {
            foreach (var item in Enum.GetNames(typeof(Names))) {
                if (name.ToLower().Equals(item.ToLower())) return true;
            }
            return false;
        }
    }
}
