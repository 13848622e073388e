using Quaneno.Bin.Properties;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Holds only the bin file path; this type does not implement Execute itself.
    /// </summary>
    internal class GetBinFileUserDefinedDataInformationAction : IBinFileAction<Tuple<bool, List<SpiUserDefinedInformation>>>
    {
        protected string BinFilePath { get; }

        #region constructor
        internal GetBinFileUserDefinedDataInformationAction(string binFilePath)
        {
            this.BinFilePath = binFilePath;
        }
        #endregion
    }
}
