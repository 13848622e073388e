/*
 * Tests for a table name and returns the QCodeTable for it.
 */
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ITableService
    {
        bool Contains( string name );
        QCodeTable GetTable( string name );
    }
}
