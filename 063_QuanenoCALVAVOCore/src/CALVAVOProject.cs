/*
 * Holds one project: the constructor builds a single RulesTable bound to this project and passes
 * it to the DownloadFile and all three DownloadAction objects, so they share one rule set.
 * TotalProgress is a relay whose callback re-raises each report as ProgressChanged with the
 * project as sender. Open and Export turn exceptions into message strings instead of throwing, so
 * callers check the returned string. ChangeLanguage refreshes text in the download file and
 * actions. Dispose clears some of the properties.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.ComponentModel;
    using Quaneno.Bin;
    using Quaneno.Core;
    using Quaneno.CALVAVO.Core.Rules;
    using Quaneno.CALVAVO.Core.Util;

    /// <summary>
    /// プロジェクト情報の定義
    /// </summary>
    public class CALVAVOProject : IDisposable
    {
        /// <summary>
        /// 進捗状況変更イベント
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// バイナリファイル又はセクター情報を然うダウンロードファイルデータ
        /// </summary>
        public DownloadFile DownloadFile { get; private set; }

        /// <summary>
        /// プログラマブルディバイスをダウンロードアクションデータ
        /// </summary>
        public DownloadAction MultiTimeProgramble { get; private set; }

        /// <summary>
        /// メモリーをダウンロードアクションデータ
        /// </summary>
        public DownloadAction Memory { get; private set; }

        /// <summary>
        /// SPIフラッシュをダウンロードアクションデータ
        /// </summary>
        public DownloadAction SPIFlash { get; private set; }

        /// <summary>
        /// ダウンロードファイルをリレーした進捗状況変更ハンドラ
        /// </summary>
        public RelayProgressHandler TotalProgress { get; private set; }

        /// <summary>
        /// エンジニアリングモード
        /// </summary>
        public bool Engineering { get; set; }

        /// <summary>
        /// ルールテーブル
        /// </summary>
        protected RulesTable RulesTable { get; }

        /// <summary>
        /// プロジェクトの初期化を行うコンストラクタです。
        /// </summary>
        public CALVAVOProject()
        {
            // The table is created first because every object built below takes it as a
            // constructor argument.
            this.RulesTable = new RulesTable(this);

            // ダウンロードファイル設定
            this.DownloadFile = new DownloadFile(this, this.RulesTable);

            // プログラマブルディバイスをダウンロードを設定
            this.MultiTimeProgramble = new DownloadAction(
                                            ItemType.DownloadActionIC,
                                            ItemType.DownloadActionICUpdate,
                                            ItemType.DownloadActionICSource,
                                            ItemType.DownloadUpdatebleResourcesStep,
                                            this.RulesTable);

            // メモリークダウンロードを設定
            this.Memory = new DownloadAction(
                                            ItemType.DownloadActionIC,
                                            ItemType.DownloadActionICUpdate,
                                            ItemType.DownloadActionICSource,
                                            ItemType.DownloadUpdatebleResourcesStep,
                                            this.RulesTable);

            // SPIフラッシュをダウンロードを設定
            this.SPIFlash = new DownloadAction(
                                            ItemType.DownloadActionSPIFlash,
                                            ItemType.DownloadActionSPIFlashUpdate,
                                            ItemType.DownloadActionSPIFlashSource,
                                            ItemType.DownloadSPIFlashStep,
                                            this.RulesTable);

            // トータル進捗状況
            this.TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                // With no subscriber the report is dropped. Listeners receive the project as
                // sender, not the relay handler.
                this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
        }

        /// <summary>
        /// 言語変更
        /// </summary>
        public virtual void ChangeLanguage()
        {
            // コマンド言語変更
            this.DownloadFile.ChangeLanguage();
            // Each download action refreshes its own text. TotalProgress and RulesTable are not
            // touched here.
            this.MultiTimeProgramble.ChangeLanguage();
            this.Memory.ChangeLanguage();
            this.SPIFlash.ChangeLanguage();
        }

        /// <summary>
        /// インスタンスよりプロジェクト情報を読み込む
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public virtual string Open(string filePath)
        {
            // Assigning the path to DownloadFile.Value can throw, since the setter may do work. An
            // empty return means success, and any other string is the exception message.
            try
            {
                this.DownloadFile.Value = filePath;
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Resets the download file to an empty path so a failed open does not leave a
                // partial value behind.
                this.DownloadFile.Value = string.Empty;
                return ex.Message;
            }
        }

        /// <summary>
        /// プロジェクト情報を出力
        /// </summary>
        /// <param name="filePath">ファイるパス</param>
        /// <param name="isSpiFlash">SPIフラッシュファイルを出力する場合True</param>
        /// <returns>結果</returns>
        public virtual string Export(string filePath, bool isSpiFlash)
        {
            try
            {
                // Passes on whatever DownloadFile.Export returns. On any exception the details are
                // discarded and the localized E0006 text is returned instead.
                return this.DownloadFile.Export(filePath, isSpiFlash);
            }
            catch
            {
                return ErrorCode.E0006.GetMaessage();
            }
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        public virtual void Dispose()
        {
            // After Dispose these properties are null, so ChangeLanguage, Open and Export would
            // dereference null if called on a disposed project.
            this.DownloadFile = null;
            this.Memory = null;
            this.SPIFlash = null;
        }
    }
}
