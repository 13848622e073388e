/*
 * Decodes the trailer bytes that MusicFileInfo.Open reads from a decrypted file. analyze accepts
 * the file only when byte6 is 0x0F and byte5 is 0x03, then reads four on/off flags and two channel
 * numbers from byte4. Label is not read from the file; the caller supplies it and may change it
 * later.
 */
using System;

namespace Quaneno.QCode.Utils
{
    public class M5XInfo : MusicFileInfo
    {
        private String _Label;

        #region Field
        private Boolean _Static;

        private Boolean _Tempo;

        private Boolean _MEn;

        private Boolean _Inst;

        /// <summary>
        /// -1 means no accepted trailer has been read; after a successful analyze both channels
        /// range from 1 to 4.
        /// </summary>
        private Int32 _MainCh = -1;

        private Int32 _OutputCh = -1;
        #endregion

        /// <summary>
        /// M5X檔案資訊
        /// </summary>
        /// <param name="LabelName">Label名稱</param>
        public M5XInfo(String LabelName)
        {
            Label = LabelName;
        }

        protected override Boolean analyze()
        {
            // Example: byte4 = 0x95 (binary 1001 0101) sets Static (bit 0) and Inst (bit 2); bits
            // 4-5 give 1, so MainCh is 2; bits 6-7 give 2, so OutputCh is 3.
            if (byte6 == 0x0F && byte5 == 0x03)
            {
                if (GetByteValue(0, byte4) == 1) _Static = true;
                if (GetByteValue(1, byte4) == 1) _Tempo = true;
                if (GetByteValue(2, byte4) == 1) _Inst = true;
                if (GetByteValue(3, byte4) == 1) _MEn = true;
                _MainCh = GetByteValue(4, 2, byte4) + 1;
                _OutputCh = GetByteValue(6, 2, byte4) + 1;
                return true;
            }
            // On a mismatch the flags and channels keep their previous values.
            return false;
        }

        #region Property
        public String Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public Boolean Static
        {
            get { return _Static; }
        }
        public Boolean Tempo
        {
            get { return _Tempo; }
        }
        public Boolean MEn
        {
            get { return _MEn; }
        }
        public Boolean Inst
        {
            get { return _Inst; }
        }
        public Int32 MainCh
        {
            get { return _MainCh; }
        }
        public Int32 OutputCh
        {
            get { return _OutputCh; }
        }
        #endregion
    }
}
