/*
 * Result of NywConverter. It holds either the path of the copied file or the list of split parts,
 * along with the temp directory that contains them. The action-related members return fixed
 * values: no entries, an empty action name, no QIO and no error messages. Dispose releases the
 * directory and clears the field, so a second call does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Resources;
using Quaneno.Util;
using System.IO;
using Quaneno.QCode.Compiler.Util;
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
                    class NywConvertResult : IResourceConvertResult
                    {
                        /// <summary>
                        /// The converter sets this, and Dispose releases it; it is null when the
                        /// split path stops before creating a directory.
                        /// </summary>
                        public TempDir CacheDir;


                        /// <summary>
                        /// Filled only on the split path and left empty when the file is copied
                        /// whole.
                        /// </summary>
                        public List<VoiceSplitPart> Parts { get; set; } = new List<VoiceSplitPart>();

                        public int ActionEntryCount
                        {
                            get { return 0; }
                        }

                        public string ActionFileName
                        {
                            get { return string.Empty; }
                        }

                        public bool HasQIO
                        {
                            get { return false; }
                        }

                        public IEnumerable<string> ErrorMessages
                        {
                            get { return Enumerable.Empty<string>(); }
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

                        /// <summary>
                        /// Set only on the copy path; the split path leaves it null, so
                        /// OutputExists returns false there.
                        /// </summary>
                        public string TargetFileName
                        {
                            get;
                            set;
                        }



                        /// <summary>
                        /// A null or empty name returns false without touching the file system.
                        /// </summary>
                        public bool OutputExists()
                        {
                            if (string.IsNullOrEmpty(this.TargetFileName))
                                return false;

                            return File.Exists(this.TargetFileName);
                        }

                        /// <summary>
                        /// Clearing the field after disposing makes repeated calls harmless.
                        /// </summary>
                        public void Dispose()
                        {
                            if (this.CacheDir != null)
                            {
                                this.CacheDir.Dispose();
                                this.CacheDir = null;
                            }
                        }
                    }
                }
            }
        }
    }
}
