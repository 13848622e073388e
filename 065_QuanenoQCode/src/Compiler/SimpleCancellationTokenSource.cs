using System.Threading;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Hands an existing token to a compiler through the ICancellationTokenSource interface.
    /// </summary>
    internal class SimpleCancellationTokenSource : ICancellationTokenSource
    {
        public SimpleCancellationTokenSource(CancellationToken token)
        {
            Token = token;
        }

        public CancellationToken Token { get; }
    }
}
