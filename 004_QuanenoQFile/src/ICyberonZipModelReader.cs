using System.Collections.Generic;

namespace Quaneno.QFile
{
    /// <summary>
    /// Reads voice-command model archives (.cvr) and packs their models into one binary.
    /// </summary>
    public interface ICyberonZipModelReader
    {
        /// <summary>
        /// The packed binary of a successfully read archive; null otherwise.
        /// </summary>
        byte[] GetPackBinary(ICyberonZipModelReadResult zip_model);

        ICyberonZipModelReadResult Read(string filename);

        ICyberonZipModelReadResult Read(string filename, string folder_name);

        /// <summary>
        /// Reads the models of the folder; adapt chooses the adapted models where the archive has
        /// them.
        /// </summary>
        ICyberonZipModelReadResult Read(string filename, string folder_name, bool adapt);
    }

    /// <summary>
    /// Result of reading a voice-command model archive.
    /// </summary>
    public interface ICyberonZipModelReadResult
    {
        CyberonVrFileErrorCode ErrorCode { get; }

        bool Success { get; }

        /// <summary>
        /// Sum of the archive's bytes, kept to 24 bits.
        /// </summary>
        uint FileChecksum { get; }

        /// <summary>
        /// The customer the archive was made for.
        /// </summary>
        string UserName { get; }

        bool HasAdaptData { get; }

        int GroupCount { get; }

        ICyberonCommandGroup GetGroup(int index);

        /// <summary>
        /// The base model's bytes; null when there is no base model.
        /// </summary>
        byte[] GetCyBaseData();
    }

    /// <summary>
    /// One command group of a model archive.
    /// </summary>
    public interface ICyberonCommandGroup
    {
        string GroupName { get; }

        IList<string> Commands { get; }

        /// <summary>
        /// The group's model bytes, padded with zeros to a multiple of 4.
        /// </summary>
        byte[] GetData();
    }
}
