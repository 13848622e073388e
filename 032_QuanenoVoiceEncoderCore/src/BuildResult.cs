/*
 * Success is true only when no message is given; a non-empty message marks failure and is kept.
 */
namespace Quaneno.VoiceEncoder.Core
{
    public class BuildResult
    {
        internal BuildResult(string message = "")
        {
            Success = string.IsNullOrEmpty(message);
            Message = !string.IsNullOrEmpty(message) ? message : string.Empty;
        }

        public bool Success { get; }
        public string Message { get; }
    }
}
