namespace Quaneno.Bin.Html
{
    /// <summary>
    /// Selects which kind of report is produced.
    /// </summary>
    enum DocType
    {
        CheckList,
        ConfirmTable,
        InternalConfirmTable,

        // Other names the readers use for the kinds above.
        CheckListTable = CheckList,
        ConfirmMa = ConfirmTable,

        // Kinds of the other tools' documents that the readers test for; no config of this
        // library sets them (ConfigData takes CheckList, ConfirmTable or InternalConfirmTable).
        General,
        FeCombined,
        MMCInfo,
        SpiSoundCheckList,
        SpiVoiceListProject,
        SpiVoiceListSubmit,
        MilliTAC,
    }
}
