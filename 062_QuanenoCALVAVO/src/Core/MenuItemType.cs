/*
 * Names the menu and dialog command identifiers, from top-level menus through language choices to
 * the download-step settings buttons.
 */
namespace Quaneno.CALVAVO.Core
{
    internal enum MenuItemType
    {
        /// <summary>
        /// No explicit values are given, so File is 0 and the rest follow in declared order.
        /// </summary>
        File,
        Open,
        Reopen,
        Exit,
        Function,
        Run,
        Cancel,
        Export,
        Help,
        Language,
        English,
        TraditionalChinese,
        SimplifiedChinese,
        History,
        CheckUpdates,
        About,
        DownloadStepSettings,
        DownloadStepSettingsOK,
        DownloadStepSettingsCancel,
        DownloadStepSettingsAdd,
        DownloadStepSettingsInsert,
        DownloadStepSettingsRemove,
        DownloadStepSettingsRemoveAll,
        DownloadStepSettingsUp,
        DownloadStepSettingsDown
    }
}
