/*
 * Static entry points that read a Nyasm debug file from a path or a stream and never throw. Any
 * exception during opening or parsing becomes a NyasmDbgReadResult carrying the Exception error
 * code and the exception's message. Parsing is handed to CompatibleDbgReader.ReadV2_Or_V1. The
 * result carries the error code, the format version, and lists of source files, line entries,
 * symbols and macro expansions.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Quaneno.QFile
{
    /// <summary>
    ///     Class is used to <b>read</b> a .dbg file that generate by Nyasm.exe
    /// </summary>
    public static class NyasmDbgReader
    {
        /// <summary>
        ///     Open the file for read.
        /// </summary>
        /// <param name="filename">name of a file to read</param>
        /// <param name="verbose">!!!DO_NOT_USE!!! verbose logger, used for debug only</param>
        /// <returns>unless <str>Success</str> is null, some of the other fields are valid</returns>
        public static NyasmDbgReadResult Read(string filename, IVerboseOutput verbose)
        {
            try
            {
                // The file stream is closed when the read returns or fails, so the result must
                // hold everything the caller needs.
                using (FileStream s = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    return NyasmFile.details.CompatibleDbgReader.ReadV2_Or_V1(s, verbose);
                }
            }
            catch (Exception e)
            {
                return CreateResultFromException(e);
            }
        }

        // 下面是默认参数情况下Read
        public static NyasmDbgReadResult Read(string filename)
        {
            // Passes null for verbose, the same as the stream overload without a logger.
            return Read(filename, null);
        }

        /// <summary>
        /// 从流中读取
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="verbose"></param>
        /// <returns></returns>
        public static NyasmDbgReadResult Read(Stream inputStream, IVerboseOutput verbose)
        {
            try
            {
                // The caller's stream is passed wrapped in StreamNeverClose. The path overload, by
                // contrast, opens and closes its own FileStream.
                return NyasmFile.details.CompatibleDbgReader.ReadV2_Or_V1(new NyasmFile.details.StreamNeverClose(inputStream), verbose);
            }
            catch (Exception e)
            {
                return CreateResultFromException(e);
            }
        }

        // 下面是默认参数情况下Read
        public static NyasmDbgReadResult Read(Stream inputStream)
        {
            return Read(inputStream, null);
        }

        /// <summary>
        /// 从异常中获取错误类型
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static NyasmDbgReadResult CreateResultFromException(Exception ex)
        {
            // Only Error and AdditionalErrorMessage are set. FileFormatVersion stays 0 and the
            // lists stay empty, so callers should check Success before using them.
            return new NyasmDbgReadResult
            {
                Error = NyasmFile.NyasmDbgErrorCode.Exception,
                AdditionalErrorMessage = ex.Message
            };
        }
    }

    /// <summary>
    /// 读取调试文件结果
    /// </summary>
    public class NyasmDbgReadResult
    {
        /// <summary>
        /// 错误类型
        /// </summary>
        public NyasmFile.NyasmDbgErrorCode Error;
        /// <summary>
        /// 额外错误信息
        /// </summary>
        public String AdditionalErrorMessage;
        /// <summary>
        /// 文件格式版本
        /// </summary>
        public int FileFormatVersion; // 1 for v1 , 2 for v2

        /// <summary>
        /// 错误类型是否等于成功
        /// </summary>
        public bool Success
        {
            get
            {
                // True only when Error is exactly the Success code; every other code, including
                // Exception, reads as failure.
                return Error == NyasmFile.NyasmDbgErrorCode.Success;
            }
        }

        /// <summary>
        /// The lists are readonly and created with the result, so they are never null, even in an
        /// error result; the reader fills them in place.
        /// </summary>
        public readonly List<NyasmFile.NyasmDbgSourceFile> FileList = new List<NyasmFile.NyasmDbgSourceFile>();
        public readonly List<NyasmFile.NyasmDbgLineNumItem> LineList = new List<NyasmFile.NyasmDbgLineNumItem>();
        public readonly List<NyasmFile.NyasmDbgSymbol> SymbolList = new List<NyasmFile.NyasmDbgSymbol>();
        public readonly List<NyasmFile.NyasmDbgMacroExpand> MacroList = new List<NyasmFile.NyasmDbgMacroExpand>();
    }
}
