using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quaneno.QFile.CyberonFile
{
    /// <summary>
    /// The decrypted info.enc of a model archive, a JSON text: the customer and the MD5 of each
    /// file the archive must hold, for example
    /// {"UserName":"user","FileChecksumList":[{"Filename":"CYBase.mod","Md5":"0cc1..."}]}.
    /// </summary>
    internal class CvrInfo
    {
        public string UserName { get; set; }

        public List<CvrFileChecksum> FileChecksumList { get; set; } = new List<CvrFileChecksum>();

        /// <summary>
        /// Null when the text is not such an info.
        /// </summary>
        public static CvrInfo Parse(string text)
        {
            try
            {
                var info = JsonConvert.DeserializeObject<CvrInfo>(text);
                if (info == null || info.FileChecksumList == null)
                {
                    return null;
                }
                return info;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A file of the archive and its MD5, as lower-case hex digits.
    /// </summary>
    internal class CvrFileChecksum
    {
        public string Filename { get; set; }

        public string Md5 { get; set; }
    }
}
