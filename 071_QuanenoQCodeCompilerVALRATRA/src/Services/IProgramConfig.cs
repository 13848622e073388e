/*
 * A store of boolean flags keyed by ConfigId. Set has a one-argument form and a form that takes an
 * explicit value. IsAnySet accepts either ConfigId or CompositeConfigId values.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IProgramConfig
    {
        bool Get( ConfigId id );
        bool IsAnySet( params ConfigId [] ids );
        bool IsAnySet(params CompositeConfigId [] ids );
        void Set( ConfigId id );
        void Set( ConfigId id, bool value );
    }
}
