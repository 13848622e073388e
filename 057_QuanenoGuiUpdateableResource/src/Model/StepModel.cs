/*
 * Represents one step in a sequence; it points at a section model and carries a time or count for
 * that section. Assigning SectionModel seeds TimeOrNumber from the section, and every TimeOrNumber
 * write is clamped against the current section, so SectionModel must be set before TimeOrNumber.
 * It implements IEditableObject: BeginEdit takes a shallow snapshot, CancelEdit restores from it,
 * and EndEdit drops it.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.ComponentModel;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class StepModel : ObservableObject, IEditableObject
    {
        private int? _timeOrNumber;
        private string _section;
        private ISectionModel _sectionModel;

        public ISectionModel SectionModel
        {
            get => _sectionModel;
            set
            {
                // The comparison is by reference, so assigning the same section again returns
                // early. TimeOrNumber is then not reseeded, and a value the user edited survives.
                if (_sectionModel == value)
                {
                    return;
                }
                _sectionModel = value;
                ChangedSection(value);
                RaisePropertyChanged("SectionModel");
            }
        }

        public int? TimeOrNumber
        {
            get => _timeOrNumber;
            set
            {
                // The value is clamped against the section held at this moment. For example, with
                // a MuteModel section, 0 is stored as 1; with no section, the value is stored
                // unchanged.
                var checkedValue = CheckedTimeOrNumber(SectionModel,value);
                _timeOrNumber = checkedValue;
                RaisePropertyChanged("TimeOrNumber");
            }
        }

        public string Section 
        {
            get=> _section;
            set
            {
                _section = value;
                RaisePropertyChanged("Section");
            }
        }

        public StepModel Backup
        {
            get; private set;
        }

        /// <summary>
        /// BeginEdit replaces any earlier snapshot, so calling it twice keeps only the latest
        /// state.
        /// </summary>
        public void BeginEdit()
        {
            // MemberwiseClone copies the fields without running any setters, so the snapshot holds
            // the current section, value and text exactly as they are.
            var backup = MemberwiseClone() as StepModel;
            if (backup != null)
            {
                backup.SectionModel = SectionModel;
            }
            Backup = backup;
        }

        /// <summary>
        /// EndEdit keeps the current values and discards the snapshot, so a later CancelEdit does
        /// nothing.
        /// </summary>
        public void EndEdit()
        {
            Backup = null;
        }

        public void CancelEdit()
        {
            // Without a snapshot, either because BeginEdit was never called or because EndEdit
            // already ran, CancelEdit leaves the step untouched.
            if(Backup == null)
            {
                return;
            }
            // SectionModel is restored before TimeOrNumber, so the section default that
            // ChangedSection sets is replaced by the restored value.
            SectionModel = Backup.SectionModel;
            TimeOrNumber = Backup.TimeOrNumber;
            Section = Backup.Section;
        }

        /// <summary>
        /// Seeds the value from the new section. Audio, MIDI and action sections take their Time, a
        /// mute section takes 4, a mark section takes 1, and any other section or null gives null.
        /// These writes go through the TimeOrNumber setter, so the clamp still applies.
        /// </summary>
        private void ChangedSection(ISectionModel sectionModel)
        {
            switch (sectionModel)
            {
                case AudioModel audioModel:
                    TimeOrNumber = audioModel.Time;
                    break;
                case MidiModel midiModel:
                    TimeOrNumber = midiModel.Time;
                    break;
                case ActionModel actionModel:
                    TimeOrNumber = actionModel.Time;
                    break;
                case MuteModel muteModel:
                    TimeOrNumber = 4;
                    break;
                case MarkModel markModel:
                    TimeOrNumber = 1;
                    break;
                default:
                    TimeOrNumber = null;
                    break;
            }
        }

        /// <summary>
        /// Only audio sections are re-read; for any other section this does nothing. Call it after
        /// an audio model's Time changes, because assigning the same section again does not reseed
        /// the value.
        /// </summary>
        public void UpdateTimeOrNumber()
        {
            switch (SectionModel)
            {
                case AudioModel audioModel:
                    TimeOrNumber = audioModel.Time;
                    break;
            }
        }

        /// <summary>
        /// A mute section keeps values within 1 to 134217727, and a mark section keeps values
        /// within 1 to 255; other sections are not clamped. A null value compares false against
        /// both limits, so it passes through as null. For example, 300 on a mark section becomes
        /// 255.
        /// </summary>
        private int? CheckedTimeOrNumber(ISectionModel sectionModel,int? value)
        {
            var result = value;
            switch (sectionModel)
            {
                case MuteModel muteModel:
                    if (result > 134217727)
                    {
                        result = 134217727;
                    }
                    else if (result < 1)
                    {
                        result = 1;
                    }
                    break;
                case MarkModel markModel:
                    if (result > 0xff)
                    {
                        result = 0xff;
                    }
                    else if (result < 1)
                    {
                        result = 1;
                    }
                    break;
            }
            return result;
        }
    }
}
