/*
 * Wraps the outcome of reading an Env file. QToneFileManager.ReadEnvFile either passes the
 * reader's curve nodes to the success constructor or turns any exception into a failed result that
 * carries the exception message. Callers check Success instead of catching exceptions.
 */
using System;
using System.Collections.ObjectModel;
using Quaneno.Core;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Env文件读取结果（高耦合版本）
    /// </summary>
    public class EnvFileResult
    {
        // Env文件读取结果
        public ObservableCollection<CurveNode> CurveNodes { get; private set; } = new ObservableCollection<CurveNode>();
        public string Message { get; private set; } = string.Empty;
        public bool Success { get; private set; } = true;       

        // 高耦合构造函数 - 只能通过特定方法创建
        internal EnvFileResult(ObservableCollection<CurveNode> curveNodes)
        {
            // A null collection is replaced with an empty one, so CurveNodes is never null on the
            // success path.
            CurveNodes = curveNodes ?? new ObservableCollection<CurveNode>();
        }

        internal EnvFileResult(string message)
        {
            // The failure path keeps the empty CurveNodes collection from the property
            // initializer.
            this.Success = false;
            this.Message = message;
        }

    }

    /// <summary>
    /// 系统文件管理器（高耦合设计）
    /// </summary>
    public static class QToneFileManager
    {
        /// <summary>
        /// 读取Env文件
        /// </summary>
        /// <param name="filePath">Env文件路径</param>
        /// <returns>读取结果</returns>
        public static EnvFileResult ReadEnvFile(string filePath)
        {
            try
            {
                // An exception thrown while building the reader or while reading its CurveNodes
                // ends up in the catch below.
                EnvFileReader envFileReader = new EnvFileReader(filePath);
                return new EnvFileResult(envFileReader.CurveNodes);
            }
            catch (Exception ex)
            {
                return new EnvFileResult(ex.Message);
            }
        }
    }
}
