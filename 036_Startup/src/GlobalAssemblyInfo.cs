using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;

internal class GlobalAssemblyInfo {
    public const string Major = "1";
    public const string Minor = "78";
    public const string Build = "00";
    public const string Revision = "1523";
    public const string MainVersion = "1.78";
    public const string FullVersion = "1.78.00.1523";
    public const string Product = "Q-Tone";
    public const string Description = "Easy Tone Synthesizer Programmer";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
