// QuanenoAssemblyInfo.cs
using System.Reflection;
using System.Runtime.CompilerServices;

public class QuanenoAssemblyInfo
{
    //
    // Common data
    //
    public const string Title          = "Q-Light";
    public const string Product        = "Q-Light";
    public const string Description    = "";
    public const string Company        = "Quaneno Technology Co., Ltd.";
    //
    // Dependent
    //
    public const string AssemblyVersion         = "1.76.0.1806";
    public const string AssemblyFileVersion     = "1.76.0.1806";
    public const string QuanenoProductName      = "Q-Light 1.76";
    public const string QuanenoProductVersion   = "Q-Light 1.76 [Build 230823.00]";
}
