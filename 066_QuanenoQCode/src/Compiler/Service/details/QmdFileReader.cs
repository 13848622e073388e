using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Reads the header of a melody database (QMD) file. The file names no chip family, so a
    /// file that reads as QMD is taken as supported by every family and its source family stays
    /// unknown.
    /// </summary>
    internal class QmdFileReader : IQmdFileReader
    {
        private IEnumerable<ChipFamily> supportedFamilies = Enumerable.Empty<ChipFamily>();

        public bool Read(string filename)
        {
            supportedFamilies = Enumerable.Empty<ChipFamily>();
            try
            {
                using (var reader = new QuanenoRiffBaseFileReader(filename))
                {
                    var type = reader.Info.FileType.FileType;
                    if (type != FileType.QMD && type != FileType.QMD2)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            supportedFamilies = Enum.GetValues(typeof(ChipFamily)).Cast<ChipFamily>().Distinct().ToList();
            return true;
        }

        public IEnumerable<ChipFamily> SupportedFamilies
        {
            get { return supportedFamilies; }
        }

        public ChipFamily SourceFamily
        {
            get { return ChipFamily.NIL; }
        }
    }
}
