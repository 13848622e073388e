namespace Quaneno.QFile
{
    /// <summary>
    /// Result of reading a voice-command model archive (.cvr).
    /// </summary>
    public enum CyberonVrFileErrorCode
    {
        Success = 0,

        /// <summary>
        /// The archive could not be opened or read.
        /// </summary>
        IoException = 20001,

        /// <summary>
        /// The archive lacks the current layout: one settings file in V5 and at the root, and
        /// info.enc at the root.
        /// </summary>
        FormatOld = 20002,

        /// <summary>
        /// The archive has no settings file in the model folder.
        /// </summary>
        FormatError = 20003,

        /// <summary>
        /// The archive has no base model.
        /// </summary>
        NotFoundCyBase = 20004,

        /// <summary>
        /// info.enc could not be decrypted or parsed.
        /// </summary>
        FormatError_CvrInfo = 20005,

        /// <summary>
        /// A file of the archive does not match the MD5 listed in info.enc.
        /// </summary>
        FormatError_MD5 = 20006,

        // The numbered names of the two codes that mean a file the tools do not support.
        E20002 = FormatOld,
        E20003 = FormatError,
    }
}
