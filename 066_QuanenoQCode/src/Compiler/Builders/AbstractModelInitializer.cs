/*
 * Base class for chip model initializers in which every Set…Section method does nothing. A section
 * builder can therefore pass its result to any initializer through IModelInitializer, and a chip's
 * class overrides only the setters for the sections it supports. Data for a section whose setter
 * is not overridden is silently dropped. Most setters take a keyed collection built by one
 * section. SetInputStateSection and SetOutputStateSection also take a SectionId, because several
 * sections share one setter and the id tells them apart.
 */
namespace Quaneno.QCode.Compiler.Builders
{
    using Quaneno.QCode.Compiler.Model;

    /// <summary>
    /// Model initializer that ignores every section; a chip's initializer overrides the setters of
    /// the sections it takes.
    /// </summary>
    internal abstract class AbstractModelInitializer : IModelInitializer
    {
        public virtual void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
        }

        public virtual void SetActionIoSection(ActionIoModel data)
        {
        }

        public virtual void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
        }

        public virtual void SetAsmSection(QCodeElementCollection<QCodeAsm> data)
        {
        }

        public virtual void SetBackgroundSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        public virtual void SetEnvlopeFileSection(QCodeElementCollection<QCodeEnvelopeFile> data)
        {
        }

        /// <summary>
        /// Takes the whole collection of external memory files, whereas SetSpiFlashSection below
        /// takes a single file per call.
        /// </summary>
        public virtual void SetExternalMemorySection(QCodeElementCollection<QCodeSpiFlashFile> files)
        {
        }

        /// <summary>
        /// Shared by every input state section; the section argument says which one the data came
        /// from.
        /// </summary>
        public virtual void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
        }

        public virtual void SetInstrumentFileSection(QCodeElementCollection<IQCodeInstrumentFile> data)
        {
        }

        public virtual void SetInterruptSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        public virtual void SetIoExpanderSection(IoExpanderModel data)
        {
        }

        public virtual void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data)
        {
        }

        public virtual void SetLedStringSection(QCodeElementCollection<QCodeLedStripFile> data)
        {
        }

        public virtual void SetLedStripSection(LedStripModel data)
        {
        }

        public virtual void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        public virtual void SetMelodyDatabaseSection(IQCodeMdbFile data)
        {
        }

        public virtual void SetMelodyMarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
        }

        public virtual void SetMusicFileSection(QCodeElementCollection<QCodeToneFile> data)
        {
        }

        public virtual void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data)
        {
        }

        /// <summary>
        /// Shared by every output state section, told apart by the section argument in the same way
        /// as input states.
        /// </summary>
        public virtual void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
        }

        public virtual void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        public virtual void SetPiomarkSection(QCodeElementCollection<IQCodeMarkState> data)
        {
        }

        public virtual void SetQioSection(QioModel section)
        {
        }

        public virtual void SetQioCustomSection(QCodeAsm data)
        {
        }

        public virtual void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        /// <summary>
        /// Called once per file, so an override receives each file separately and decides how
        /// repeated calls combine.
        /// </summary>
        public virtual void SetSpiFlashSection(QCodeSpiFlashFile data)
        {
        }

        public virtual void SetSubroutineSection(QCodeElementCollection<IQCodePath> data)
        {
        }

        public virtual void SetStorageVariableSection(QCodeElementCollection<QCodeVariable> data)
        {
        }

        public virtual void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data)
        {
        }

        public virtual void SetTableSection(QCodeElementCollection<QCodeTable> data)
        {
        }

        /// <summary>
        /// Takes a single touch key file rather than a collection.
        /// </summary>
        public virtual void SetTouchkeyFileSection(QCodeTouchkeyFile file)
        {
        }

        public virtual void SetVariableSection(QCodeElementCollection<QCodeVariable> data)
        {
        }

        public virtual void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> data)
        {
        }

        public virtual void SetWavemarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
        }
    }
}
