/*
 * Carries the outcome of an Md2 conversion: the single output file from the base result, plus the
 * labels of MDB entries that the Md2 converters append one at a time after the conversion service
 * has run.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode
{
    namespace Compiler
    {
        namespace NY45
        {
            namespace QcConverter
            {
                namespace Resources
                {
                    class Md2ConvertResult : SingleOutputConvertResult
                    {
                        /// <summary>
                        /// Starts as an empty list, so a conversion that finds no entries reports
                        /// an empty list rather than null.
                        /// </summary>
                        public List<string> MidiFileNames { get; set; } = new List<string>();
                        List<string> messages = new List<string>();

                        public int SpiIndex { get; set; }

                        /// <summary>
                        /// Adds in call order and keeps duplicate labels.
                        /// </summary>
                        public void AddMidiFile(string label)
                        {
                            MidiFileNames.Add(label);
                        }
                    }
                }
            }
        }
    }
}
