/*
 * Maps one SpiStep to and from a fixed-size binary record holding sentence, section type, section
 * index, play time and end flag, in that order. The reader constructor first chains to the
 * parameterless constructor so Step exists before any field is read. Serialize writes the same
 * five fields in the same order, with no version gates.
 */
namespace Quaneno.Bin.Core
{
    using System.IO;
    using System.Linq;

    using Quaneno.Core;

    /// <summary>
    /// Quaneno Riff Spi Step 格式
    /// </summary>
    internal class QuanenoRiffSPIStep : QuanenoRiffBaseStep<SpiStep>
    {
        /// <summary>Step 設定</summary>
        private QuanenoRiffSPIStep()
            : this(new SpiStep())
        {
        }

        /// <summary>錯誤訊息：不是 spi step format</summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a spi step format.");

        /// <summary>Step 設定</summary>
        /// <param name="step">Step</param>
        internal QuanenoRiffSPIStep(SpiStep step)
        {
            this.Step = step;
        }

        /// <summary>Step 設定</summary>
        /// <param name="reader">需要分析轉換的 Stream</param>
        internal QuanenoRiffSPIStep(BinaryReader reader)
            : this()
        {
            try
            {
                // The record is 18 bytes: 4 + 1 + 4 + 8 + 1.
                this.Step.Sentence = reader.ReadInt32();
                this.Step.SectionType = reader.ReadByte();
                this.Step.SectionIndex = reader.ReadInt32();
                this.Step.PlayTime = reader.ReadInt64();
                // Any non-zero byte reads as true.
                this.Step.IsEnd = reader.ReadByte() != 0;
            }
            catch
            {
                // Read failures, including a truncated record, surface as this FormatException.
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] {
                        this.Step.Sentence,
                        this.Step.SectionType,
                        this.Step.SectionIndex,
                        this.Step.PlayTime,
                        this.Step.IsEnd }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>轉換</summary>
        /// <param name="writer">檔案寫入</param>
        /// <returns>寫入資料的位置</returns>
        public override long Serialize(RiffFileWriter writer)
        {
            // Returns the byte counts reported by the writer, summed.
            return writer.WriteValue32(this.Step.Sentence)
                + writer.WriteValue8(this.Step.SectionType)
                + writer.WriteValue32(this.Step.SectionIndex)
                + writer.WriteValue64(this.Step.PlayTime)
                + writer.WriteValue8(this.Step.IsEnd);
        }
    }
}
