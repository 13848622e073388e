/*
 * Writes an AbstractConfigureFile out as a RIFF configure file. The constructors only validate and
 * open the output. The chunks are written when the writer is disposed or closed, in this order:
 * chip name under "xicb", data under " dat", the config block info under its own id, then each
 * external chunk. Base disposal runs last, even on failure. The path constructor forces the
 * configure-file extension and overwrites any existing file.
 */
using System;
using System.IO;

using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Configure檔案寫入
    /// </summary>
    class ConfigureFileWriter : QuanenoRiffFileWriter
    {
        protected AbstractConfigureFile ConfigureFile { get; }

        internal ConfigureFileWriter(Stream outStream, AbstractConfigureFile configureFile)
            : base(outStream, configureFile.QuanenoInfo)
        {
            ConfigureFile               = configureFile;

            // For the path constructor this is the second check. The first one ran before the file
            // was opened, so an invalid file never creates or truncates output.
            CheckConfigureFile(ConfigureFile);
        }

        /// <summary>
        /// 檢查 ChipFamily 及 DefaultChipFamily
        /// 若兩樣不同代表不應用該介面
        /// </summary>
        private static void CheckConfigureFile(AbstractConfigureFile configureFile)
        {
            // This throws, for example, for an NY4ConfigureFile built with a mask whose family is
            // NY5, or when Data is null or empty.
            if
                (   configureFile.ChipFamily != configureFile.DefaultChipFamily
                ||  configureFile.Data          == null 
                ||  configureFile.Data.Length   == 0
                )
                throw new Exception("組態檔案建置錯誤");
        }

        internal ConfigureFileWriter(string path, AbstractConfigureFile configureFile)
            : this
                (
                    OpenConfigureStream(path, configureFile),
                    configureFile
                )
        {
        }

        private static Stream OpenConfigureStream(string path, AbstractConfigureFile configureFile)
        {
            // 檢查 ChipFamily 及 DefaultChipFamily，通過後才開啟檔案
            CheckConfigureFile(configureFile);

            // ChangeExtension replaces any extension the path already has, and FileMode.Create
            // overwrites an existing file.
            return new FileStream
                    (
                        Path.ChangeExtension(path, $".{EnumEx.GetFileTypeExtension(FileType.ConfigFile)}"), 
                        FileMode.Create
                    );
        }

        private bool disposed;

        void WriteDataChunk
            (
                                                        QuanenoRiffBytes                    bytes
            ) => WriteChunkBy(" dat", bytes);

        public override void Dispose()
        {
            if (disposed)
                return;
            // The flag is set before writing, so a later Close or Dispose returns at once even if
            // this first attempt threw.
            disposed = true;

            try
            {
                // The chip name goes under "xicb", which the reader takes as IcBody_Encrypt and
                // resolves back to a mask id.
                WriteChunkBy("xicb"       , new QuanenoRiffFileText(ConfigureFile.ChipName));

                WriteDataChunk(new QuanenoRiffBytes(ConfigureFile.Data));

                // The info picks its own chunk id, so the reader's range test on ChunkId values
                // 4–5 finds it.
                WriteChunkBy(ConfigureFile.InternalConfigBlockInfo.ChunkId.GetDescription(), ConfigureFile.InternalConfigBlockInfo);

                if (ConfigureFile.ExternalChunkList != null && ConfigureFile.ExternalChunkList.Count > 0)
                {
                    foreach (var externalInfo in ConfigureFile.ExternalChunkList)
                    {
                        WriteChunkBy(externalInfo.GetChunkId(), externalInfo);
                    }
                }
            }
            catch(FormatException error)
            {
                throw new FormatException(error.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno cb file format.");
            }
            finally
            {
                // Runs whether or not the chunk writes succeeded.
                base.Dispose();
            }
        }

        /// <summary>
        /// Close and Dispose share one path; the chunks are written only on the first call.
        /// </summary>
        public override void Close() => Dispose();
    }
}
