namespace Quaneno.Tools
{
    /// <summary>
    /// A function a tool reports it supports. The assembler tools list theirs by number in their
    /// support files; the SPI encoder reports them by its API level. Members that share a value are
    /// the other names callers use for the same function.
    /// </summary>
    public enum ToolFunction
    {
        /// <summary>
        /// The assembler takes a predefined config block.
        /// </summary>
        NYASM_CONFIGBLOCK_PREDEFINE = 1,
        CONFIGBLOCK_PREDEFINE = NYASM_CONFIGBLOCK_PREDEFINE,
        AddCBPredefine = NYASM_CONFIGBLOCK_PREDEFINE,

        BasicFunction,
        AddMusicSection,
        AddUserSection,
        AddImageSection,
        AddVoiceRecognitionSection,
        AddStepSection,
        DeleteVoiceSection,
        ClearVoiceSection,
        Qmidi,
        HighQuality,
        MultiConfiguration,
        Rec,
        AddAudioSection,
        AddMessageSection,
        DeepSleep,
        EmbeddedFlash,
        Otp,
        SamplingRate,
        ChangeMode,
        ChangeMelodyDatabase,
        DemoProject,
        ChangeActionTimebase,
        ChangeActionFrameRate,
        GetProjectInformation,
        LEDString,
        ClearLEDStrip,
        NX1Visualize,
        MeasureStackSize,
        FormatVoiceSection,
        ExportProject,
        Refactor,
        BROM,
        UpdataWithAdbAndFastboot,
        ChangeSpiAccessMode,
        ChangeEmbeddedFlash,
        CyberonAdap,
        ChangeMIDI,
        ChangeLEDStrip,
        AddLEDStrip,
        ClearReservedSection,
        AddReservedSection,
        ChangeVoiceOption,
        EnableRatioCalculate,
        WebSocket,
        UserSpiFlashProject,
        Validate,
    }
}
