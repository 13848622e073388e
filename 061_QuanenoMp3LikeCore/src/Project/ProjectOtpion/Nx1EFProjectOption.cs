/*
 * Holds the SPI-capable option types Nx1EFProjectOption and Nx1AProjectOption: a flash size, a bin
 * build flag and an SPI project path. Nx1AProjectOption also stores the gain from the last build.
 * Both inherit MainVolume from AbstractQcOption.
 */
using System;

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    [Serializable]
    public class Nx1EFProjectOption : AbstractQcOption, ISpiProjectOption
    {
        public Nx1EFProjectOption() { }
        public int SpiFlashSize { get; set; }
        public bool IsSpiBuildBin { get; set; }
        public string SpiProjectPath { get; set; }
    }
}

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    [Serializable]
    public class Nx1AProjectOption : AbstractQcOption, ISpiProjectOption
    {
        public Nx1AProjectOption() { }
        public int SpiFlashSize { get; set; }
        public bool IsSpiBuildBin { get; set; }
        public string SpiProjectPath { get; set; }
        /// <summary>
        /// last build pp gain value
        /// </summary>
        public int PpGainValue { get; set; }
    }
}
