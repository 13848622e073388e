namespace Quaneno.QCode.Compiler
{
	internal interface IChannelStep : IQCodeStep
	{
		NumberModel Channel
		{
			get;
		}
	}
}
