/*
 * Carries a progress value and optional description for progress events; both are set only by a
 * constructor and then exposed read-only.
 */
using System;

namespace Quaneno.QCode.Utils
{
  public class ProgressWorkEventArgs : EventArgs
  {
    #region Properties

    /// <summary>
    /// 进度值
    /// </summary>
    public int ProgressValue
    {
      get
      {
        return this.progressValue;
      }
    }

    /// <summary>
    /// 进度描述
    /// </summary>
    public string ProgressText
    {
      get
      {
        return this.progressText;
      }
    }

    #endregion

    #region Field

    private int progressValue;

    /// <summary>
    /// Starts empty so that the value-only constructor leaves the text empty rather than null.
    /// </summary>
    private string progressText = string.Empty;

    #endregion

    #region Initialize

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="progressValue">进度值</param>
    /// <param name="progressText">进度描述</param>
    public ProgressWorkEventArgs(int progressValue, string progressText)
    {
      this.progressValue = progressValue;
      // This stores whatever the caller passes, including null.
      this.progressText = progressText;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="progressValue">进度值</param>
    public ProgressWorkEventArgs(int progressValue)
    {
      this.progressValue = progressValue;
    }

    #endregion
  }
}
