/*
 * Holds the voice path, the action file path and the action channel count produced by
 * TelrevanToWavVioConverter, along with error messages added through the chainable AddMessage.
 * HasQIO and OutputExists both depend on the stored paths, and Dispose releases the temp directory
 * the converter hands over on success.
 */
using System.Collections.Generic;
using Quaneno.Resources;
using Quaneno.Util;
using System.IO;
using Quaneno.QCode.Compiler.Model;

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
                    /// <summary>
                    /// Result of the telrevan conversion, owning the temp directory that holds the voice
                    /// and action files.
                    /// </summary>
                    class TelrevanConvertResult : IResourceConvertResult
                    {
                        /// <summary>
                        /// Set only on success. On failure the converter disposes the directory
                        /// itself and leaves this null.
                        /// </summary>
                        public TempDir CacheDir;

                        /// <summary>
                        /// TelrevanToWavVioConverter does not fill this, so it stays empty.
                        /// </summary>
                        public List<VoiceSplitPart> Parts { get; set; } = new List<VoiceSplitPart>();

                        List<string> messages = new List<string>();


                        /// <summary>
                        /// Set by the converter to the number of channels read from the .vio file.
                        /// </summary>
                        public int ActionEntryCount
                        {
                            get;
                            set;
                        }

                        public string ActionFileName
                        {
                            get;
                            set;
                        }

                        /// <summary>
                        /// True whenever an action file name is set, whether or not that file
                        /// exists.
                        /// </summary>
                        public bool HasQIO
                        {
                            get { return !string.IsNullOrEmpty(ActionFileName); }
                        }

                        public IEnumerable<string> ErrorMessages
                        {
                            get { return this.messages; }
                        }

                        public int SpiIndex
                        {
                            get;
                            set;
                        }

                        public bool Success
                        {
                            get;
                            set;
                        }

                        public string TargetFileName
                        {
                            get;
                            set;
                        }

                        /// <summary>
                        /// Returns this so calls can be chained, as in AddMessage(a).AddMessage(b).
                        /// </summary>
                        public TelrevanConvertResult AddMessage(string message) { this.messages.Add(message); return this; }

                        /// <summary>
                        /// A failed result has no directory, so this does nothing for it.
                        /// </summary>
                        public void Dispose()
                        {
                            if (this.CacheDir != null)
                            {
                                this.CacheDir.Dispose();
                            }
                        }

                        /// <summary>
                        /// Both files are required. It returns false for an empty voice name, a
                        /// missing voice file or a missing action file, and File.Exists returns
                        /// false for a null action name.
                        /// </summary>
                        public bool OutputExists()
                        {
                            if (string.IsNullOrEmpty(this.TargetFileName))
                                return false;
                            if (!File.Exists(this.TargetFileName))
                                return false;
                            if (!File.Exists(this.ActionFileName))
                                return false;
                            return true;
                        }

                    }
                }
            }
        }
    }
}
