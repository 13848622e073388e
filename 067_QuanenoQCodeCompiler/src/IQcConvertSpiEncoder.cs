/*
 * Builds a project file incrementally by creating an empty project or appending a voice, melody
 * database, action or mute section, or a step, to it. Every method names the project by its path
 * and reports its outcome as a bool.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IQcConvertSpiEncoder
    {
        bool GenerateEmptyProject(string spiprojectPath, ChipFamily chipFamily);
        bool AddVoiceSection(string spiprojectPath, 
                             string voicePath, 
                             VoiceEncodingAlgorithm algorithm, 
                             VoiceEncodingBandwidth bandwidth, 
                             VoiceEncodingFactor factor);
        bool AddMelodyDatabaseSection(string spiprojectPath, string mdbPath, int midiFileCount);
        bool AddActionSection(string spiprojectPath, List<string> actionPath);
        bool AddMuteSection(string spiprojectPath, int timeInMs);
        /// <summary>
        /// Refers to a section by plain integer type and index, unlike the typed parameters of the
        /// section methods.
        /// </summary>
        bool AddStep(string spiprojectFileName, int sentence, int sectionType, int sectionIndex);
    }
}
