/*
 * Parses a pack file made of an int32 entry count, one int32 size per entry, and the entries
 * stored back to back, recording where each entry lies. Entries after the first must start with
 * the CYHD tag, and their platform bit width, sample rate and model dimensions are read from fixed
 * offsets. Read turns failures into error-coded results instead of exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Quaneno.QFile.CyberonFile;

#pragma warning disable 1591


namespace Quaneno.QFile
{
    public class CyberonPackBinReader : ICyberonPackBinReader
    {
        const string HEAD_STR = "CYHD";

        /// <summary>
        /// Catch order matters: a FormatException from validation maps to NotCyberonFile, a missing
        /// file to FileNotFound, and any other exception to OpenFileFail.
        /// </summary>
        public ICyberonPackBin Read(string filename)
        {
            try
            {
                return TryRead(filename);
            }
            catch (FormatException ex)
            {
                Trace.TraceError(GetType().Name + " read file erro: " + ex.Message);
                return new CyberonPackBin(CyberonPackBinErrorCode.NotCyberonFile);
            }
            catch(FileNotFoundException ex)
            {
                Trace.TraceError(GetType().Name + " read file erro: " + ex.Message);
                return new CyberonPackBin(CyberonPackBinErrorCode.FileNotFound);
            }
            catch (Exception ex)
            {
                Trace.TraceError(GetType().Name + " read file erro: " + ex.Message);
                return new CyberonPackBin(CyberonPackBinErrorCode.OpenFileFail);
            }
        }

        ICyberonPackBin TryRead(string filename)
        {
            CyberonModelFile[] model_file_list;
            using (BinaryReader reader = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read)))
            {
                // Bounds are checked against the file length capped at int.MaxValue, so every
                // accepted offset fits the int fields.
                long limit = Math.Min(reader.BaseStream.Length, int.MaxValue);
                int file_count = reader.ReadInt32();
                // The count must be at least 1 and its size table must fit after the 4-byte count;
                // for example, a 20-byte file allows at most 4 entries.
                if (file_count <= 0 || file_count > (limit - 4) / 4)
                {
                    throw new FormatException("not cyberon file");
                }
                model_file_list = new CyberonModelFile[file_count];

                // Offsets chain from the end of the size table: with 3 entries of sizes 100, 200
                // and 50, the data starts at 16, 116 and 316.
                model_file_list[0].DataOffset = 4 + (file_count * 4);
                for (int i = 0; i < file_count; ++i)
                {
                    int data_size = reader.ReadInt32();
                    // Rejects negative sizes and any entry that would run past the end of the
                    // file.
                    if (data_size < 0 || (long)model_file_list[i].DataOffset + data_size > limit)
                    {
                        throw new FormatException("not cyberon file");
                    }
                    model_file_list[i].DataSize = data_size;
                    if (i != file_count - 1)
                    {
                        model_file_list[i + 1].DataOffset = model_file_list[i].DataOffset + model_file_list[i].DataSize;
                    }
                }
                // Starts at index 1, so the first entry gets only its offset and size and is not
                // tag-checked.
                for (int i = 1; i < file_count; ++i)
                {
                    reader.BaseStream.Seek(model_file_list[i].DataOffset, SeekOrigin.Begin);
                    byte[] head_raw = reader.ReadBytes(4);
                    string head_str = Encoding.ASCII.GetString(head_raw);
                    if (head_str != HEAD_STR)
                    {
                        throw new FormatException("not cyberon file");
                    }

                    // The platform bit width sits at byte 32 of the entry, and the sample rate
                    // follows right after it at byte 34.
                    int offset = model_file_list[i].DataOffset + 32;
                    reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                    model_file_list[i].PlatformBit = reader.ReadInt16();
                    model_file_list[i].SampleRate = reader.ReadUInt16();

                    offset = model_file_list[i].DataOffset + 64;
                    reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                    // The command, state and feature counts at byte 64 are 16-bit or 32-bit
                    // according to PlatformBit; any other width leaves them unset.
                    if (model_file_list[i].PlatformBit == 16)
                    {
                        model_file_list[i].NumberOfCommand = reader.ReadInt16();
                        model_file_list[i].NumberOfState = reader.ReadInt16();
                        model_file_list[i].FeatureDimension = reader.ReadInt16();                        
                    }
                    else if (model_file_list[i].PlatformBit == 32)
                    {
                        model_file_list[i].NumberOfCommand = reader.ReadInt32();
                        model_file_list[i].NumberOfState = reader.ReadInt32();
                        model_file_list[i].FeatureDimension = reader.ReadInt32();
                    }
                }
            }
            return new CyberonPackBin(filename, model_file_list);
        }
    }
}
