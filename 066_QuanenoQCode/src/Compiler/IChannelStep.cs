using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
	internal interface IChannelStep : IQCodeStep
	{
		NumberModel Channel
		{
			get;
		}
	}

	internal static class ChannelStepExtensions
	{
		/// <summary>
		/// Where the channel argument is written; the step itself when it has no channel.
		/// </summary>
		public static ITextLocation GetChannelArgLocation(this IChannelStep step)
		{
			if (step.Channel != null && step.Channel.Location != null)
			{
				return step.Channel.Location;
			}
			return step.Location;
		}
	}
}
