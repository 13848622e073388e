/*
 * Holds the settings of one audio option row in the RAM-usage list. For each of ADPCM, ADM, PCM,
 * SBC and SBC2 there is a usage flag, a channel count and SFX or QIO sub-flags, and further on/off
 * flags cover other features. Each notifying setter stores the value and raises PropertyChanged
 * only when it differs, so repeated assignments are silent. Turning off ADPCM, PCM or SBC usage
 * also turns off that codec's sub-flags through their own setters. Channel setters reject counts
 * outside the matching list. RAMUsageViewModel creates the rows, numbers their Label and sets the
 * Enabled* flags from its own settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.Option.RAMUsage
{
    class AudioOptionViewModel : ViewModelBase
    {
        /// <summary>
        /// Row number shown for the option. RAMUsageViewModel writes the 1-based position here on
        /// creation and rewrites it after deletes.
        /// </summary>
        private string _Label;
        public string Label { 
            get{
                return _Label;
            }
            set{
                if(_Label!=value){
                    _Label=value;
                    RaisePropertyChanged("Label");
                }
            }
        }

        /// <summary>
        /// Marks the row for deletion. RAMUsageViewModel.SelectedItems and Delete read it, and Add
        /// clears it on every row before appending a new one.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected {
            get{
                return _isSelected;
            }
            set{
                if(_isSelected!=value){
                    _isSelected=value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        private bool _ADPCM_Usage;
        public bool ADPCM_Usage { 
            get{
                return _ADPCM_Usage;
            }
            set{
                if(_ADPCM_Usage!=value){
                    _ADPCM_Usage=value;
                    RaisePropertyChanged("ADPCM_Usage");
                    // Only switching off cascades. The sub-flags go through their public setters,
                    // so each raises its own notification if it was on. Switching usage back on
                    // leaves them false.
                    if (value == false)
                    {
                        ADPCM_SFX = value;
                        ADPCM_QIO = value;
                    }
                }
            }
        }
        /// <summary>
        /// Starts at 1, which is in every channel list, so the default is an accepted count.
        /// </summary>
        private int _adpcm = 1;
        public int ADPCM { 
            get{
                return _adpcm;
            }
            set{
                // A count outside ADPCM_Chanels (1 to 8) is ignored. For example, setting 9 or 0
                // keeps the previous value and raises nothing.
                if(_adpcm!=value && ADPCM_Chanels.Contains(value)){
                    _adpcm=value;
                    RaisePropertyChanged("ADPCM");
                }
            }
        }

        private bool _adpcm_SFX;
        public bool ADPCM_SFX { 
            get{
                return _adpcm_SFX;
            }
            set{
                if(_adpcm_SFX!=value){
                    _adpcm_SFX=value;
                    RaisePropertyChanged("ADPCM_SFX");
                }
            }
        }

        private bool _ADPCM_QIO;
        public bool ADPCM_QIO { 
            get{
                return _ADPCM_QIO;
            }
            set{
                if(_ADPCM_QIO!=value){
                    _ADPCM_QIO=value;
                    RaisePropertyChanged("ADPCM_QIO");
                }
            }
        }

        /// <summary>
        /// Unlike the ADPCM, PCM and SBC usage flags, clearing this one leaves ADM_SFX and ADM_QIO
        /// as they are.
        /// </summary>
        private bool _ADM_Usage;
        public bool ADM_Usage { 
            get{
                return _ADM_Usage;
            }
            set{
                if(_ADM_Usage!=value){
                    _ADM_Usage=value;
                    RaisePropertyChanged("ADM_Usage");
                }
            }
        }

        private int _adm = 1;
        public int ADM { 
            get{
                return _adm;
            }
            set{
                // ADM is checked against ADPCM_Chanels, so it accepts the same 1 to 8 range as
                // ADPCM.
                if(_adm!=value && ADPCM_Chanels.Contains(value)){
                    _adm=value;
                    RaisePropertyChanged("ADM");
                }
            }
        }

        private bool _adm_SFX;
        public bool ADM_SFX { 
            get{
                return _adm_SFX;
            }
            set{
                if(_adm_SFX!=value){
                    _adm_SFX=value;
                    RaisePropertyChanged("ADM_SFX");
                }
            }
        }

        private bool _ADM_QIO;
        public bool ADM_QIO { 
            get{
                return _ADM_QIO;
            }
            set{
                if(_ADM_QIO!=value){
                    _ADM_QIO=value;
                    RaisePropertyChanged("ADM_QIO");
                }
            }
        }

        private bool _PCM_Usage;
        public bool PCM_Usage { 
            get{
                return _PCM_Usage;
            }
            set{
                if(_PCM_Usage!=value){
                    _PCM_Usage=value;
                    RaisePropertyChanged("PCM_Usage");
                    // PCM has no QIO flag, so only PCM_SFX is cleared here.
                    if (value == false)
                    {
                        PCM_SFX = false;
                    }
                }
            }
        }

        private int _pcm = 1;
        public int PCM { 
            get{
                return _pcm;
            }
            set{
                // Limited to PCM_Chanels, 1 to 3. For example, 4 is ignored and the old count
                // stays.
                if(_pcm!=value && PCM_Chanels.Contains(value)){
                    _pcm=value;
                    RaisePropertyChanged("PCM");
                }
            }
        }

        private bool _pcm_SFX;
        public bool PCM_SFX { 
            get{
                return _pcm_SFX;
            }
            set{
                if(_pcm_SFX!=value){
                    _pcm_SFX=value;
                    RaisePropertyChanged("PCM_SFX");
                }
            }
        }

        private bool _SBC_Usage;
        public bool SBC_Usage { 
            get{
                return _SBC_Usage;
            }
            set{
                if(_SBC_Usage!=value){
                    _SBC_Usage=value;
                    RaisePropertyChanged("SBC_Usage");
                    // Clears both SBC sub-flags, QIO first, and each raises its own notification
                    // if it changes.
                    if (value == false)
                    {
                        SBC_QIO = value;
                        SBC_SFX = value;
                    }
                }
            }
        }

        private int _sBC = 1;
        public int SBC { 
            get{
                return _sBC;
            }
            set{
                // Limited to SBC_Chanels, so only 1 or 2 is stored.
                if(_sBC!=value && SBC_Chanels.Contains(value)){
                    _sBC=value;
                    RaisePropertyChanged("SBC");
                }
            }
        }

        private bool _SBC_QIO;
        public bool SBC_QIO { 
            get{
                return _SBC_QIO;
            }
            set{
                if(_SBC_QIO!=value){
                    _SBC_QIO=value;
                    RaisePropertyChanged("SBC_QIO");
                }
            }
        }

        private bool _sBC_SFX;
        public bool SBC_SFX { 
            get{
                return _sBC_SFX;
            }
            set{
                if(_sBC_SFX!=value){
                    _sBC_SFX=value;
                    RaisePropertyChanged("SBC_SFX");
                }
            }
        }

        /// <summary>
        /// Clearing this flag leaves SBC2_QIO as it is. SBC2 has no SFX flag.
        /// </summary>
        private bool _SBC2_Usage;
        public bool SBC2_Usage { 
            get{
                return _SBC2_Usage;
            }
            set{
                if(_SBC2_Usage!=value){
                    _SBC2_Usage=value;
                    RaisePropertyChanged("SBC2_Usage");
                }
            }
        }
        private int _SBC2 = 1;
        public int SBC2
        {
            get
            {
                return _SBC2;
            }
            set
            {
                // SBC2 shares SBC_Chanels with SBC, so only 1 or 2 is stored.
                if (_SBC2 != value && SBC_Chanels.Contains(value))
                {
                    _SBC2 = value;
                    RaisePropertyChanged("SBC2");
                }
            }
        }


        private bool _SBC2_QIO;
        public bool SBC2_QIO
        {
            get
            {
                return _SBC2_QIO;
            }
            set
            {
                if (_SBC2_QIO != value)
                {
                    _SBC2_QIO = value;
                    RaisePropertyChanged("SBC2_QIO");
                }
            }
        }
      
        /// <summary>
        /// Allowed counts for both ADPCM and ADM, built per instance. The getter is public so a
        /// view can list the choices, and only this class can replace the list.
        /// </summary>
        public IList<int> ADPCM_Chanels
        {
            get;
            private set;
                
        } = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Allowed counts for PCM, used by the PCM setter's membership check.
        /// </summary>
        public IList<int> PCM_Chanels
        {
            get;
            private set;

        } = new List<int>() { 1, 2, 3};
   

        /// <summary>
        /// Allowed counts shared by SBC and SBC2.
        /// </summary>
        public IList<int> SBC_Chanels
        {
            get;
            private set;

        } = new List<int>() { 1, 2};
   

        /// <summary>
        /// Record, RealTimePlay, VoiceTagTrain, WaveID and SoundLocalization each pair with an
        /// availability flag. CELP, Melody, Action, Pitch_Detection and AnimalTalk have none and
        /// are plain independent switches.
        /// </summary>
        private bool _celp;
        public bool CELP
        {
            get
            {
                return _celp;
            }
            set
            {
                if (_celp != value)
                {
                    _celp = value;
                    RaisePropertyChanged("CELP");
                }
            }
        }

        private bool _melody;
        public bool Melody
        {
            get
            {
                return _melody;
            }
            set
            {
                if (_melody != value)
                {
                    _melody = value;
                    RaisePropertyChanged("Melody");
                }
            }
        }

        private bool _Action;
        public bool Action
        {
            get
            {
                return _Action;
            }
            set
            {
                if (_Action != value)
                {
                    _Action = value;
                    RaisePropertyChanged("Action");
                }
            }
        }
        /// <summary>
        /// The availability flags are auto-properties that raise no notification. CreateOption sets
        /// them in its object initializer, so the view sees them on first binding, but later
        /// changes are not pushed.
        /// </summary>
        public bool EnabledRecord { get; set; }

        private bool _Record;
        public bool Record
        {
            get
            {
                return _Record;
            }
            // The setter does not consult EnabledRecord, so Record is stored even while the
            // feature is marked unavailable.
            set
            {
                if (_Record != value)
                {
                    _Record = value;
                    RaisePropertyChanged("Record");
                }
            }
        }
        public bool EnabledRealTimePlay { get; set; }
        private bool _RealTimePlay;
        public bool RealTimePlay
        {
            get
            {
                return _RealTimePlay;
            }
            set
            {
                if (_RealTimePlay != value)
                {
                    _RealTimePlay = value;
                    RaisePropertyChanged("RealTimePlay");
                }
            }
        }
        /// <summary>
        /// Defaults to true, but CreateOption overwrites it with MIC, so rows made there follow
        /// that setting.
        /// </summary>
        public bool EnabledVoiceTagTrain { get; set; } = true;
        private bool _VoiceTagTarin;
        public bool VoiceTagTrain
        {
            get
            {
                return _VoiceTagTarin;
            }
            set
            {
                if (_VoiceTagTarin != value)
                {
                    _VoiceTagTarin = value;
                    RaisePropertyChanged("VoiceTagTrain");
                }
            }
        }
        public bool EnabledWaveID { get; set; } = true;
        private bool _WaveID; 
        public bool WaveID
        {
            get
            {
                return _WaveID;
            }
            set
            {
                if (_WaveID != value)
                {
                    _WaveID = value;
                    RaisePropertyChanged("WaveID");
                }
            }
        }

        /// <summary>
        /// Named differently from the other availability flags. CreateOption sets it from
        /// EnabledSoundLocation rather than MIC.
        /// </summary>
        public bool SoundLocalizationEnabled { get; set; } = true;
        private bool _SoundLocalization;
        public bool SoundLocalization
        {
            get
            {
                return _SoundLocalization;
            }
            set
            {
                if (_SoundLocalization != value)
                {
                    _SoundLocalization = value;
                    RaisePropertyChanged("SoundLocalization");
                }
            }
        }

        private bool _Pitch_Detection;
        public bool Pitch_Detection
        {
            get
            {
                return _Pitch_Detection;
            }
            set
            {
                if (_Pitch_Detection != value)
                {
                    _Pitch_Detection = value;
                    RaisePropertyChanged("Pitch_Detection");
                }
            }
        }
        private bool _AnimalTalk;
        public bool AnimalTalk
        {
            get
            {
                return _AnimalTalk;
            }
            set
            {
                if (_AnimalTalk != value)
                {
                    _AnimalTalk = value;
                    RaisePropertyChanged("AnimalTalk");
                }
            }
        }

        /// <summary>
        /// Text for the view to show. Nothing in this class sets it, so it stays null until an
        /// owner assigns one.
        /// </summary>
        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

    }
}
