/*
 * Do-nothing option field: it reports an empty id, name and prefix and no style, ignores every
 * setter, and answers every lookup with NullResult.Instance.
 */
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	class NullOptionField : IOptionField
	{
		/// <summary>
		/// Shared instance, so callers need not create their own.
		/// </summary>
		public static NullOptionField Instance = new NullOptionField();

		public DP Display { get; set; }

		public string GetId()
		{
			return "";
		}

		public string GetName()
		{
			return string.Empty;
		}

		public TextStyle GetStyle()
		{
			return TextStyle.None;
		}

		public void SetName(string name)
		{
			
		}

		public void SetOrder(int index)
		{
			
		}

		public void SetIdPrefix(string name)
		{
			
		}

		public void SetNamePrefix(string name)
		{
			
		}

		public IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			return NullResult.Instance;
		}

		public string GetNamePrefix()
		{
			return string.Empty;
		}
	}
}
