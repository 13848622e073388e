/*
 * Settable flags and counts that describe a melody database. They include mode flags, tempo and
 * tenuto use, over-16 instrument and mark flags, InstrumentCount, maxCh, and whether the database
 * contains marks.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IMelodyDatabaseConfig
    {
       bool hasAdSmooth { get; set; }
       bool hasAdsrMode { get; set; }
       bool hasInstrumentOver16 { get; set; }
       bool hasMelodyMarkOver16 { get; set; }
       bool hasPctMode { get; set; }
       bool hasTempo { get; set; }
       bool hasTenuto { get; set; }
       bool hasV5xMode { get; set; }
       int  InstrumentCount { get; set; }
       bool isM5xV2 { get; set; }
       int  maxCh { get; set; }
       bool mdbContainsMark { get; set; }
    }
}
