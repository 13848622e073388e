namespace Quaneno.Audio.Gui
{
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Gui.Core;
    using Quaneno.Core;
    using Quaneno.Tools;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// View model of the voice section grid (VoiceSectionDataGrid): the section project of a tool
    /// and the columns that tool shows for the current chip family.
    /// </summary>
    public class VoiceSectionViewModel : NotifyData, IDisposable
    {
        System.Globalization.CultureInfo _cultureInfos = null;

        bool isDisposed = false;

        private bool _allowDrop = true;

        #region Property

        public VoiceSectionProject Project { get; private set; }

        /// <summary>
        /// Columns of the grid, keyed by column type; those the tool does not show for the chip are
        /// collapsed.
        /// </summary>
        public SectionColumnDictionary SentenceColumn { get; private set; }

        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfos;
            }
            // Column titles and section texts are rebuilt only when the culture changes.
            set
            {
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    SentenceColumn.ChangeColumn(Project.Info.Chip.Value);
                    Project.LanguageChange();
                }
                OnPropertyChanged("CultureInfo");
            }
        }

        public bool AllowDrop
        {
            get => _allowDrop;
            set
            {
                _allowDrop = value;
                OnPropertyChanged("AllowDrop");
            }
        }

        #endregion

        public VoiceSectionViewModel(ToolId tool, ChipFamily family, ObservableCollection<IGuiVoiceSection> sections, bool multiChange)
        {
            Project = new VoiceSectionProject(tool, family, sections, multiChange: multiChange);
            SentenceColumn = new SectionColumnDictionary(tool, family);
            // The columns follow the chip family of the project.
            Project.Info.Chip.PropertyChanged += ChipPropertyChanged;
        }

        private void ChipPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                SentenceColumn?.ChangeColumn(Project.Info.Chip.Value);
            }
        }

        ~VoiceSectionViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Detaches from the project and drops references; later calls do nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    Project.Info.Chip.PropertyChanged -= ChipPropertyChanged;
                    Project = null;
                    SentenceColumn = null;
                }
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
