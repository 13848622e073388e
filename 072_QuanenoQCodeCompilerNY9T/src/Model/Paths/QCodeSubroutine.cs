/*
 * Subroutine path with usage flags for the foreground and the two backgrounds, plus two level
 * flags, each a plain get/set over a private field.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Services;


namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	/// <summary>
	/// Represent a subroutine in QCode.
	/// </summary>
	internal class QCodeSubroutine : NY9TQCodePath
	{
		private bool level4;
		private bool level5;
		private bool usedInFg;
		private bool usedInBg1;
		private bool usedInBg2;
        private bool usedInFgSubroutine;
        private bool usedInBg1Subroutine;
        private bool usedInBg2Subroutine;

		public bool UsedInBg1
		{
			get { return usedInBg1; }
			set { usedInBg1 = value; }
		}

		public bool UsedInBg2
		{
			get { return usedInBg2; }
			set { usedInBg2 = value; }
		}

		public bool UsedInFg
		{
			get { return usedInFg; }
			set { usedInFg = value; }
		}

		public bool UseLevel4
		{
			get { return level4; }
			set { level4 = value; }
		}

		public bool UseLevel5
		{
			get { return level5; }
			set { level5 = value; }
		}

		/// <summary>
		/// The empty override means subroutines get neither the re-entry registration nor the step
		/// validation done by the base class.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider) {
		}
	}
}
