/*
 * Wraps one lazily created DomainApi to create project files and add voice data to them. Both
 * operations need API level 4 or higher, and any failed step makes them return false.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain;

namespace Quaneno.QSound.Service;

class FileService {
    /// <summary>
    /// Built and loaded on first read, then the same instance serves every later caller.
    /// </summary>
    static DomainApi _domain_api;
    public static DomainApi DomainAPI {
        get {
            if (_domain_api == null) {
                _domain_api = new DomainApi();
                _domain_api.Load(null);
            }

            return _domain_api;
        }
    }

    public static bool NewSpiFile(string path) {
        if (DomainAPI.GetApiLevel() < 4)
            return false;

        // New projects always target one fixed chip family.
        if (!DomainAPI.GenerateEmptyProjectFile(path, ChipFamily.DALSAFEN110B))
            return false;

        return true;
    }

    public static bool AddVoiceFileToSpiFile(string spi, string voice, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandWidth, VoiceEncodingFactor factor) {
        if (DomainAPI.GetApiLevel() < 4)
            return false;

        if (!DomainAPI.AddVoiceSection(spi, voice, algorithm, bandWidth, factor, null))
            return false;

        // A step with all-zero arguments follows the voice section, and either call failing makes
        // the method return false.
        if (!DomainAPI.AddStep(spi, 0, 0, 0))
            return false;

        return true;
    }
}
