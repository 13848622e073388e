
/*
 * Renames an option field: immediately when no condition is given, otherwise by wrapping the field
 * so the rename is applied when the option is read and the condition holds.
 */
namespace Quaneno.Bin.Html.Rules
{
	/// <summary>
	/// option名をcondに応じて変更する
	/// </summary>
	internal class ChangeOpName : AbstractRule
	{
		private readonly string _name;
		private readonly IRuleCondition _cond;

		/// <summary>
		/// option名を変更する
		/// </summary>
		public ChangeOpName(string name)
			: this(name, null)
		{
		}

		/// <summary>
		/// option名を、condに応じて変更する
		/// </summary>
		public ChangeOpName(string name, IRuleCondition cond)
		{
			_name = name;
			_cond = cond;
		}

		/// <summary>
		/// A null condition renames the original field in place and returns it; otherwise a wrapper
		/// is returned and the name is left unchanged until GetOption runs.
		/// </summary>
		protected override IOptionField Execute(IOptionField orig)
		{
			if (_cond == null)
			{
				orig.SetName(_name);
				return orig;
			}

			return new Field(orig, _name, _cond);
		}

		private class Field : OptionFieldAdapter
		{
			private readonly string _name;
			private readonly IRuleCondition _cond;

			public Field(IOptionField other, string name, IRuleCondition cond) : base(other)
			{
				_name = name;
				_cond = cond;
			}

			public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
			{
				if (_cond.True(target, binfile))
				{
					// The rename is applied before the base read, so that read sees the new name.
					SetName(_name);
				}
				return base.GetOption(target, binfile);
			}
		}
	}
}
