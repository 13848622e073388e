using Quaneno.Core;
using System;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Every member except WritingTimesMessage and ShowRecallWritingTimes returns an
    /// IRequestWriteTimesDialogResult, so callers always get a result object to inspect rather than
    /// relying on exceptions.
    /// </summary>
    public interface IWritingTimeAction
    {
        /// <summary>
        ///  驗證十字規則。
        /// </summary>
        Tuple<bool, string> CheckRule(IBinFile binfile, Otp targetOtp);

        IRequestWriteTimesDialogResult IsValidLibraryVersion();

        /// <summary>
        ///  取得並顯示寫入次數資訊
        /// </summary>
        /// <param name="binfileId"> FileId 不能為 null 或 empty</param>
        /// <param name="showInfo">是否顯示對話框, true 是 , false 不顯示</param>
        IRequestWriteTimesDialogResult GetWritingTimesInfo(string binfileId, bool showInfo = false);
        /// <summary>
        /// This overload takes the bin file itself along with its id, unlike the overload above,
        /// which works from the id alone.
        /// </summary>
        IRequestWriteTimesDialogResult GetWritingTimesInfo(IBinFile binfile, string binfileId);

        IRequestWriteTimesDialogResult GetAndSetWritingTimeInfo(IBinFile binfile);
        /// <param name="fileId"> fileId 不能為 null 或 empty</param>
        /// <param name="downloadTimeId"> downloadTimeId 不能為 null 或 empty</param>
        IRequestWriteTimesDialogResult ReportDownloadResultToServer(bool success, string fileId, string downloadTimeId, int setWtiteTimes);
        /// <summary>
        /// Returns nothing, so any failure while showing the message cannot reach the caller
        /// through a result.
        /// </summary>
        void WritingTimesMessage(string downloadTimeId, int setWtiteTimes, System.DateTime lastReturnTime);

        /// <summary>
        /// 用來補償 FDB 2.0 的寫入次數
        /// </summary>
        IRequestWriteTimesDialogResult FdbWritingTime(IBinFile binfile);

        /// <summary>
        /// 取得在下載之前的返回次數
        /// </summary>
        IRequestWriteTimesDialogResult GetDownloadWritingTimesInfo(IBinFile binfile, bool checkRemainTimes);

        /// <summary>
        /// 免費試用報到，也就是取得授權碼的動作。
        /// </summary>
        /// <param name="binFile">binFile 不能為 null。</param>
        IRequestWriteTimesDialogResult FreeSampleSignUp(IBinFile binFile);

        /// <summary>
        /// 向伺服器回報剩餘次數。
        /// </summary>
        /// <param name="downloadTimeId">downloadTimeId 不能為 null 或 empty。</param>
        IRequestWriteTimesDialogResult FreeSampleReport(string downloadTimeId, int reportRemainTimes);

        IRequestWriteTimesDialogResult FDBWritingTimeSignUp(IBinFile binFile);

        /// <summary>
        /// 芯片燙錄，向伺服器報到的動作
        /// </summary>
        /// <param name="binFile">binFile 不能為 null</param>
        /// <param name="binFileId">binFileId 不能為 null 或 empty</param>
        IRequestWriteTimesDialogResult ChipFreeSampleProgram(IBinFile binFile, string binFileId, int programTimes);

        /// <summary>
        /// Keyed by downloadTimeId, like FreeSampleReport and Report2_2, so it needs the id from an
        /// earlier sign-up or program call.
        /// </summary>
        IRequestWriteTimesDialogResult RecallProgramTimes(string downloadTimeId, int remainTimes);

        IRequestWriteTimesDialogResult ReportServerResult(bool downloadResult, string downloadTimeId);

        /// <summary>
        /// The parameter is spelled donwloadTimeId here, unlike the other members.
        /// </summary>
        IRequestWriteTimesDialogResult GetLastRecallWritingTimes(string donwloadTimeId);

        /// <summary>
        /// 2.2 專用函式，在抹除後執行。
        /// </summary>
        /// <remarks>
        /// 如果 result 成功，此函式会向伺服器報送 remainTimes。如果 result 失败，不報送。
        /// </remarks>
        /// <param name="eraseResult">抹除的結果</param>
        /// <param name="remainTimes">剩餘抹除牌照的次數</param>
        IRequestWriteTimesDialogResult Report2_2(bool eraseResult, string downloadTimeId, int remainTimes);

        /// <summary>
        /// 顯示抹除牌照剩餘數量。
        /// </summary>
        /// <param name="isLicense">isLicense == true 顯示剩餘次數，false 顯示空白</param>
        void ShowRecallWritingTimes(bool isLicense);
    }
    /// <summary>
    /// The values are set explicitly, so reordering or inserting members does not change the number
    /// each one stands for. The Description text differs from the member name, so code that reads
    /// the attribute gets the slash form rather than the underscore form.
    /// </summary>
    public enum InstructionType
    {
        /// <summary>
        /// e指令
        /// </summary>
        [System.ComponentModel.Description("MOVIA/RETIA")]
        MOVIA_RETIA = 0,
        /// <summary>
        /// n指令
        /// </summary>
        [System.ComponentModel.Description("TABLEA")]
        TABLEA = 1,
        // Further values that the tools use.
        Add = 2,
        Byte = 3,
        Clr = 4,
        Cmp = 5,
        Instruction = 6,
        Movia = 7,
        Read = 8,
        Retia = 9,
        Timing = 10,
        Write = 11,
        _20X0C = 12,
        _20X18 = 13,
    }
}
