/*
 * Add and Contains both take an IQCodeElement, pairing a call that records an element with a test
 * for it.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IValidateElementService
    {
        void Add( IQCodeElement element );
        bool Contains( IQCodeElement element );
    }
}
