/*
 * Lazily creates one shared ResourceModeHelper on first request, using double-checked locking on
 * Lock so concurrent first callers build it once; later calls return the cached instance without
 * locking.
 */
using System;
using Quaneno.Globalization;

namespace Quaneno.QWriter.Core;

public static class ResourceHelp
{
    private static readonly Object Lock;
    private static ResourceModeHelper _resourceHelper;


    static ResourceHelp ( ) { Lock = new Object ( ); }


    public static ResourceModeHelper ResourceHelper ( )
    {
        if( _resourceHelper is null )
            lock (Lock)
            {
                if( _resourceHelper is null )
                    _resourceHelper = new ResourceModeHelper ( );
            }

        return _resourceHelper;
    }
}
