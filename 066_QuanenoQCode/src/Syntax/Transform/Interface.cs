using System;
using System.Collections.Generic;

using Quaneno.Audio.Midi;

namespace Quaneno.QCode.Syntax.Transform {
    /// <summary>
    /// Interface for setting represent how to remap pin.
    /// </summary>
    interface IPinRemappingService {
        /// <summary>
        /// remapping source and target pin.
        /// </summary>
        IEnumerable<Tuple<PinName, PinName>> Mappings { get; }

        /// <summary>
        /// not be using after transform pin assignment.
        /// </summary>
        IEnumerable<PinName> NotUsedPinAfterConvert { get; }

        /// <summary>
        /// get remapping specified pin.
        /// </summary>
        /// <param name="originalPin">specified pin.</param>
        /// <returns>pin has been changed if find in mapping rule.</returns>
        PinName GetRemappingPin(PinName originalPin);

        /// <summary>
        /// check pin need remapping or not.
        /// </summary>
        /// <param name="pin">specified pin.</param>
        /// <returns>pin have in list or not.</returns>
        bool IsPinNeedRemapping(PinName pin);
    }

    /// <summary>
    /// change io section setting transform setting.
    /// </summary>
    interface IIoSettingTransformSetting {
        /// <summary>
        /// change pin setting.
        /// </summary>
        /// <param name="key">pin key(Lhs).</param>
        /// <param name="value">pin value(Rhs).</param>
        /// <param name="replaceValue">remap pin value.</param>
        bool ChangePinSetting(string key, string value, out string replaceValue);
    }

    /// <summary>
    /// change io statement transform setting.
    /// </summary>
    interface IIoStatementTransformSetting {
        /// <summary>
        /// change statement.
        /// </summary>
        /// <param name="key">pin key(Lhs).</param>
        /// <param name="value">pin value(Rhs).</param>
        /// <param name="replaceValue">remap pin value.</param>
        bool ChangeStatement(string key, string value, out string replaceValue);
    }

    /// <summary>
    /// how to generate new rename name.
    /// </summary>
    interface IMarkStateRenameAlgorithm {
        /// <summary>
        /// try get new name for input name.
        /// </summary>
        /// <param name="name">origingal name.</param>
        /// <param name="newName">dest name.</param>
        /// <returns>[true/false] if find return true,else false.</returns>
        bool TryGetNewName(string name, out string newName);
    }

    /// <summary>
    /// Kinds of command argument given to ModifyCmdArg, one per argument and in argument order.
    /// Unknown is the first member, so it is the default value of the type.
    /// </summary>
    enum CmdArgType {
        Unknown,
        ID,
        Number,
        Alias,
        CH,
        Frequency
    }

    /// <summary>
    /// Passed into IRemoveCmdArgSetting.ModifyCmdArg, so a setting never edits the argument list
    /// itself and asks this object to drop arguments instead.
    /// </summary>
    interface IRemoveCmdArgGoldenFinger {
        /// <summary>
        /// argIndex is a position in the list handed to ModifyCmdArg. Removing one shifts the later
        /// arguments down, so removing from the highest index first keeps the remaining indexes
        /// valid.
        /// </summary>
        void RemoveAt(int argIndex);
    }

    /// <summary>
    /// remove command argument setting.
    /// </summary>
    interface IRemoveCmdArgSetting {
        /// <summary>
        /// remove command argument.
        /// </summary>
        /// <param name="cmdName">command name.</param>
        /// <param name="argList">command's argument list.</param>
        /// <param name="goldenFinger">remove operation.</param>
        void ModifyCmdArg(string cmdName, List<CmdArgType> argList, IRemoveCmdArgGoldenFinger goldenFinger);
    }

    /// <summary>
    /// Takes the original io section comment and returns the comment text to write in its place.
    /// </summary>
    interface ICommentSetting {
        string GetIoSectionComment(string origComment);
    }

    /// <summary>
    /// check pin is busy low or not.
    /// </summary>
    interface IPinBusyLowSetting {
        /// <summary>
        /// check pin from outputstate has busy low attribute or not.
        /// </summary>
        /// <param name="outputPinIndex">output pin index.</param>
        /// <returns>true,if this pin has busy low attribute,false otherwise.</returns>
        bool IsPinBusyLow(int outputPinIndex);
    }

    /// <summary>
    /// direct remapping setting.
    /// </summary>
    interface IInputStateRemappingSetting {
        /// <summary>
        /// get direct remapping list.
        /// </summary>
        /// <returns>pin list.</returns>
        List<PinName> GetDirectInputList();

        /// <summary>
        /// Returned next to GetDirectInputList; this count is kept separately from the direct pin
        /// list.
        /// </summary>
        int GetMatrixPathCount();
    }

    /// <summary>
    /// direct remapping output state section.
    /// </summary>
    interface IOutputStateRemappingSetting {
        /// <summary>
        /// get direct remapping list for output state section.
        /// </summary>
        /// <returns>pin list.</returns>
        List<PinName> GetDirectOutputList();
    }


    /// <summary>
    /// index is mapped to an allocated action channel, which may differ from index.
    /// </summary>
    interface IActionChannelService {
        int AllocateActionChannel(int index);
    }

    /// <summary>
    /// MIDI files can be looked up by index or by name; both lookups resolve to the same kind of
    /// SPI flash index.
    /// </summary>
    interface IMidiTransformSetting {
        int MidiCount { get; }

        int GetSpiFlashIndexByMidiIndex(int midiIndex);
        int GetSpiFlashIndexByMidiName(string midiName);

        string PlayM_DefaultChannel { get; }
    }

    /// <summary>
    /// Voices go from name to index and then from index to SPI flash index, so a name lookup comes
    /// before a flash lookup.
    /// </summary>
    interface IPlayVTransformSetting {
        int GetVoiceIndexByName(string voiceName);
        List<int> GetPlayVChannelHasUsed();
        int GetSpiFlashIndexByVoiceIndex(int voiceIndex);
        int Count { get; }
        string GetVoiceAliasFromFileName(string filename);
    }

    /// <summary>
    /// Each output state lists its Qio pins by position, from 0 up to QioPinCountInOutputState
    /// minus 1.
    /// </summary>
    interface IOutputStateQioInfo {
        int QioPinCountInOutputState { get; }
        PinName GetQioPin(int index);
    }

    /// <summary>
    /// Extends IActionChannelService, so every Qio setting can also allocate action channels.
    /// </summary>
    interface IQioTransformSetting : IActionChannelService {
        string VarNameOutputStateIndex { get; }
        string VarNameQioChannel { get; }

        List<IOutputStateQioInfo> GetOutputStateList();
        bool IsBusyLowPin(PinName pin);
        /// <summary>
        /// The sentence index depends on both the voice and the Qio pin, so one voice can map to
        /// different sentences per pin.
        /// </summary>
        int GetSentenceIndexOfAction(int voiceIndex, PinName qioPin);
        bool IsVoiceIndexHasQio(int voiceIndex);
        /// <summary>
        /// Try pattern: the result is false when stateName has no index, and index is then not
        /// meaningful.
        /// </summary>
        bool TryGetOutputStateIndex(string stateName, out int index);

        /// <summary>
        /// sMode picks a macro name variant for the same voice index and channel.
        /// </summary>
        string GetVoicePlayMacroName(int voiceIndex, int channel, bool sMode);
        string GetVoiceStopMacroName(int channel);
        string GetVoiceResumeMacroName(int channel);
        string GetVoicePauseMacroName(int channel);
    }

    /// <summary>
    /// One port name can stand for several pins, so the result is a sequence of pins.
    /// </summary>
    interface IPortToPinMapping {
        IEnumerable<PinName> GetFrom(string port);
    }

    /// <summary>
    /// Decides per output pin index and value whether that output state entry is dropped.
    /// </summary>
    interface IOutputStateRemoveSetting {
        bool NeedRemove(int pinIndex, string value);
    }

    /// <summary>
    /// Returns the new channel number for a source channel.
    /// </summary>
    interface IMidiChannelTransformSetting {
        int Remap(int channel);
    }

    /// <summary>
    /// When this returns true, content holds the text to insert into the named path of the given
    /// section.
    /// </summary>
    interface IAddStepSetting {
        bool CheckInsert(SectionId section, string pathName, out string content);
    }

    /// <summary>
    /// args holds the command's arguments. When this returns true, replace holds the new text for
    /// the argument at index.
    /// </summary>
    interface IModifyCmdArgSetting {
        bool CheckModify(string id, int index, IEnumerable<string> args, out string replace);
    }

}
