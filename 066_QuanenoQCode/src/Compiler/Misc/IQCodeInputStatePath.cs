/*
 * One input path: a KeyCode with DownPath and UpPath names, and its source location.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeInputStatePath
    {
        string DownPath { get; set; }
        bool IsNoPath { get; }
        int KeyCode { get; set; }
        ITextLocation Location { get; }
        string UpPath { get; set; }
    }
}
