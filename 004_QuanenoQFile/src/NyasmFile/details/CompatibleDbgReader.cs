/*
 * Opens a debug file by trying the V2 layout first and falling back to V1. If the V2 header fails
 * for any reason other than a newer version, the stream is rewound and fully decoded through
 * XORCryptoTransform into a temporary file, and the V1 reader parses that copy. When neither
 * header loads, a FormatInvalid result is returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Quaneno.Core;
using Quaneno.Util;

using Array = System.Array;

namespace Quaneno.QFile.NyasmFile.details
{
    internal class CompatibleDbgReader
    {
        public static NyasmDbgReadResult ReadV2_Or_V1(Stream stream, IVerboseOutput verbose)
        {
            // The readers call verbose without checking it, so a null argument is replaced with a
            // no-op output.
            if (verbose == null) verbose = new NullVerboseOutput();

            var reader = new BinaryReader(stream);

            DebugHeaderV2 headerV2;
            var ec = DbgReaderV2.TryLoadHeader(reader, out headerV2, verbose);
            if (ec == NyasmDbgErrorCode.Success)
            {
                return DbgReaderV2.Read(reader, headerV2, verbose);
            }
            // A file that is newer than the reader stops here and is never passed to the V1
            // fallback.
            if (ec == NyasmDbgErrorCode.FormatIsNewerThanReader)
            {
                return FormatNewerErrorResult(headerV2.formatVersion);
            }
            // Reading the V2 header moved the stream, so it must be seekable to retry from the
            // start.
            reader.BaseStream.Seek(0, SeekOrigin.Begin);

            using (var tempFile = new TempFile())
            using (var tempFileStream = new FileStream(tempFile.FileName, FileMode.Create, FileAccess.ReadWrite))
            {
                using (var cryptoStream = new CryptoStream(reader.BaseStream, new XORCryptoTransform(), CryptoStreamMode.Read))
                {
                    // A CryptoStream cannot seek, but the V1 reader seeks to absolute offsets.
                    // Copying the whole decoded stream to a file stream and rewinding it makes
                    // those seeks possible.
                    cryptoStream.CopyTo(tempFileStream);
                    tempFileStream.Seek(0, SeekOrigin.Begin);
                    var newReader = new BinaryReader(tempFileStream);
                    DebugHeaderV1 headerV1;
                    if (DbgReaderV1.TryLoadHeader(newReader, out headerV1, verbose))
                    {
                        return DbgReaderV1.Read(newReader, headerV1, verbose);
                    }
                }
            }
            return FormatInvalidErrorResult();
        }

        private static NyasmDbgReadResult FormatInvalidErrorResult()
        {
            return new NyasmDbgReadResult { Error = NyasmDbgErrorCode.FormatInvalid, AdditionalErrorMessage = "invalid format" };
        }

        private static NyasmDbgReadResult FormatNewerErrorResult(int formatVersion)
        {
            return new NyasmDbgReadResult { Error = NyasmDbgErrorCode.FormatIsNewerThanReader, FileFormatVersion = formatVersion };
        }
    }
}
