/*
 * Carries the per-call service provider, progress handler and cancellation token that converters
 * use; CachedResourceConverter reads Provider and Cancel.
 */
#region

using System;
using System.Threading;
using Quaneno.Core;

#endregion

namespace Quaneno.Resources
{
    public class ConvertContext
    {
        public IServiceProvider Provider { get; set; }

        public IProgressHandler Progress { get; set; }

        public CancellationToken Cancel { get; set; }
    }
}
