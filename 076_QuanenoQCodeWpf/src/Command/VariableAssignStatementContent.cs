/*
 * Holds one option assignment: its name, its value and whether it is written. The two-argument
 * constructor enables it only for a non-blank value; the three-argument constructor sets Enable
 * explicitly.
 */
namespace Quaneno.QCode.Wpf.Command
{
	/// <summary>
	/// Represents the content of a variable assignment statement.
	/// </summary>
	class VariableAssignStatementContent
	{
		public VariableAssignStatementContent(string name, string value)
		{
			Name = name;
			Value = value;
			Enable = !string.IsNullOrWhiteSpace(value);
		}

		public VariableAssignStatementContent(string name, string value = null, bool enable = false) : this(name, value)
		{
			Enable = enable;
		}

		public string Name { get; }

		public string Value { get; }

		public bool Enable { get; }
	}
}
