/*
 * Device kinds; Unknow is zero, so an unassigned DeviceType holds Unknow.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum DeviceType
    {
        Unknow,
        /// <summary>
        /// Romter
        /// </summary>
        Romter,
        QFdb,
        Fdb,
        OtpWriter,
        OtpWriterC,
        SmartWriterA,
        NxProgrammerToFdb,
        NxProgrammerToOtp
    }
}
