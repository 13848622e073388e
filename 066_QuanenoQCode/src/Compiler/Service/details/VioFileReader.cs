using System;
using Quaneno.Action;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Reads the channels of a vio (action) file.
    /// </summary>
    internal class VioFileReader : IVioFileReader
    {
        /// <summary>
        /// A file that is missing or does not load gives a result without success and no
        /// channels.
        /// </summary>
        public VioFileReadResult Read(string filename)
        {
            var result = new VioFileReadResult();
            if (string.IsNullOrEmpty(filename))
            {
                return result;
            }
            try
            {
                var vio = new VioFile();
                vio.Load(filename);
                result.Channels.AddRange(vio.Channels);
                result.Success = true;
            }
            catch (Exception)
            {
                result.Success = false;
            }
            return result;
        }

        public bool CheckVioFile(string filename)
        {
            return Read(filename).Success;
        }
    }
}
