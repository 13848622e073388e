 // File: QuanenoAssemblyInfo.cs 
// Auto-generated file. Do not modify. 
using System.Runtime.CompilerServices;

class QuanenoAssemblyInfo
{
	public const string QuanenoBuild = "250710";
	public const string QuanenoRevision = "00";

	public const string QuanenoBuildVersion = "[Build: 250710.00]";
	public const string QuanenoProductVersion = "4.31 [Build: 250710.00]";
	public const string QuanenoShortProductName = "Q-Speech 4.31";
	public const string QuanenoProductName = "Q-Speech 4.31";
	public const string QuanenoSpecialProductName = "Q-Speech {0} 4.31";     
} 
