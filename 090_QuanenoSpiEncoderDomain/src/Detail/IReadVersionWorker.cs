/*
 * Interface pairing a settable DllPath with read-only version numbers and a parameterless read
 * method.
 */
namespace Quaneno.SpiEncoder.Domain.Detail
{
    interface IReadVersionWorker
    {
        int Major { get; }
        int Minor { get; }
        int SvnRevision { get; }

        string DllPath { get; set; }

        void ReadVersionInternal();
    }
}
