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

        // Other names the readers use for the kinds above. A check list comes without coder
        // settings, so the readers leave its code number out under these names.
        CheckListTable = CheckList,
        General = CheckList,
        FeCombined = CheckList,
        MMCInfo = CheckList,
        ConfirmMa = ConfirmTable,

        // Kinds of the other tools' documents that the readers test for; no config of this
        // library sets them (ConfigData takes CheckList, ConfirmTable or InternalConfirmTable).
        SpiSoundCheckList,
        SpiVoiceListProject,
        SpiVoiceListSubmit,
        MilliTAC,
    }
}
