/*
 * Optimizer logging with settable delete and insert counters, intermediate code dumps, leveled
 * formatted printing, and creation of named writers that also return a possible filename.
 */
namespace Quaneno.Assembly.Linker
{
    using System.Collections.Generic;
    using System.IO;

    internal interface IOptimizeLogger
    {
        int DeleteCount { get; set; }

        int InsertCount { get; set; }

        void Cleanup();

        void Close();

        void DumpICode(LinkedList<IntermediateCode> iCodeList);

        void CreateNewLog();

        void Print(int level, string fmt, params object[] objs);

        TextWriter Create(string name, out string maybeFilename);
    }
}
