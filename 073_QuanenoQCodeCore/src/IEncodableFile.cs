/*
 * Adds a dictionary of named encoding options to the file contract.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public interface IEncodableFile : IQCodeFile
    {
        Dictionary<string, object> EncodeOptions { get; }
    }
}
