/*
 * Base for every section kept in a shared owner list. It takes its position from that list, stores
 * the EV and OTP encoded bytes, ROM sizes, base mute, address and bin id, and reports the status
 * of the encoding task assigned to it. Its change-notifying setters raise PropertyChanged only
 * when the value actually differs. Index and Label are computed and not notified on reordering, so
 * ModifyLabel must be called after the owner list changes.
 */
using Quaneno.QTone.Core.Collection;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Quaneno.QTone.Core
{
    public abstract class NY2Section : NotifyData
    {
        private int _romSize;
        private int _evRomSize;
        private int _OtpRomSize;
        /// <summary>
        /// The shared collection that all sibling sections belong to; Index is looked up in it on
        /// every read.
        /// </summary>
        private readonly ObservableCollection<NY2Section> _owner;

        public abstract string Label { get; }
        public abstract SectionType SectionType { get; }
        protected ChipSeries Series { get; }
        protected RulesTable RuleTable { get; }

        protected NY2Section(ChipSeries series, ObservableCollection<NY2Section> owner, RulesTable ruleTable, bool ruleEnable = true)
        {
            _owner = owner;
            // Empty arrays keep readers from seeing null before the first encode.
            EncodeData_EV = new byte[] { };
            EncodeData_OTP = new byte[] { };
            Series = series;
            RuleTable = ruleTable;
        }

        /// <summary>
        /// Linear search of the owner list that returns -1 once this section has been removed from
        /// it.
        /// </summary>
        public int Index => _owner.IndexOf(this);

        public int RomSize
        {
            get { return _romSize; }
            internal set
            {
                if (_romSize != value)
                {
                    _romSize = value;
                    OnPropertyChanged(nameof(RomSize));
                }
            }
        }

        public int RomSize_EV
        {
            get { return _evRomSize; }
            internal set
            {
                if (_evRomSize != value)
                {
                    _evRomSize = value;
                    OnPropertyChanged(nameof(RomSize_EV));
                }
            }
        }

        public int RomSize_OTP
        {
            get { return _OtpRomSize; }
            internal set
            {
                if (_OtpRomSize != value)
                {
                    _OtpRomSize = value;
                    OnPropertyChanged(nameof(RomSize_OTP));
                }
            }
        }

         
        private int _baseMute;
        public int BaseMute
        {
            get { return _baseMute; }
            set
            {
                if (_baseMute != value)
                {
                    _baseMute = value;
                    OnPropertyChanged(nameof(BaseMute));
                }
            }
        }
        internal byte[] EncodeData_EV { get; set; }
         
        internal byte[] EncodeData_OTP { get; set; }

        public int Address { get; set; }

        /// <summary>
        /// Reordering the owner list does not notify on its own, so this re-announces Index and the
        /// Label built from it.
        /// </summary>
        internal void ModifyLabel()
        {
            this.OnPropertyChanged(nameof(Label));
            this.OnPropertyChanged(nameof(Index));
        }

        internal int BinId { get; set; }

        /// <summary>
        /// Assigned by the encoding code; only this class reads it, through IsEncodeing and Wait.
        /// </summary>
        internal Task EncodeTask { private get; set; }

        public bool IsEncodeing
        {
            get
            {
                if (EncodeTask == null)
                {
                    return false;
                }
                // Reads the status while holding a lock on the task instance, so the read is
                // serialized with any other code that locks the same task.
                lock (EncodeTask)
                {
                    // True only while the task is still running; a finished task reports false
                    // whether it completed, was canceled or faulted.
                    return !EncodeTask.IsCompleted && !EncodeTask.IsCanceled && !EncodeTask.IsFaulted;
                }
            }
        }
        public void Wait()
        {
           // Blocks until the encode finishes and does nothing if no task was assigned. Task.Wait
           // rethrows a fault or cancellation as an AggregateException.
           EncodeTask?.Wait();
        }
        public bool Ignore { internal get; set; }
    }
}
