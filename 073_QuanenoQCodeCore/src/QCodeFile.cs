using Quaneno.QCode.Core;
using System;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// A file that belongs to a project. FileName and FullPath are read-only here, while the type
    /// and label can be changed.
    /// </summary>
    public interface IQCodeFile
    {
        FileType FileType { get; set; }

        string Label { get; set; }

        string FileName { get; }

        string FullPath { get; }
    }

    /// <summary>
    /// These numbers differ from SupportedFiles (for example M4X is 8 here and 7 there), so convert
    /// by name when going between the two.
    /// </summary>
    public enum FileType
    {
        Unknown = 0,
        MDB = 1, //MiDiBank
        Wave = 2,
        TELREVAN = 3,
        NYW = 4,
        Action = 5,
        ENV = 6,
        LEDStrip = 7,
        M4X = 8, //MiDi 4Channels
        M5X = 9, //MiDi 5Channels
        T4X = 10, //Tone 4chanels
        T5X = 11, //Tone 5channels
        V4X = 12, //QCode 4 versions
        V5X = 13, //QCode 5 versions
        V6X = 14, //QCode 6 versions
        V7X = 15, //QCode 7 versions
        VNX = 16, //QCode native versions
        V5PX = 17,

        CSV = LEDStrip,
        // An action file is missing when its type is not this one.
        Missing = Action,
        WaveFile = Wave,
    }
}
