/*
 * Holds a voice table as a name plus an ordered list of steps, each carrying an instruction ID and
 * its string operands. CodeGen builds parameter text for each step, chosen by that ID, and
 * validate reports reserved names.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeVoiceTablePath
	{
		public ITextLocation Location;

		/// <summary>
		/// It has no setter and no constructor assigns it, so it stays -1.
		/// </summary>
		public int Id
		{
			get;
		} = -1;

		public string Name = "";
		public List<QCodeVoiceTableStep> StepList = new List<QCodeVoiceTableStep>();

		public void Add(QCodeVoiceTableStep step)
		{
			StepList.Add(step);
		}

		public void SetData(QCodeProgram prog)
		{
		}

		public void CodeGen(QCodeProgram prog)
		{
			List<string> InstParameters = new List<string>();

			for (int i = 0; i < StepList.Count; i++)
			{
				// IDs outside 1 to 5, including the default -1, add nothing.
				int Inst = StepList[i].InstID;

				switch (Inst)
				{
					case 1:
						{
							int x = 0;
							string midPart = ",((mid0(T1_D0/4)/" + x;
							string lowPart = ",low(T1_D0/4))";
							InstParameters.Add(midPart + lowPart);
							break;
						}

					case 2:
						// Needs at least one operand. With InstList[0] set to "A", this adds
						// ",((low(T1_D0_TM),low(@@DATA_A),mid(@@DATA_A),high(@@DATA_A)".
						InstParameters.Add(",((low(T1_D0_TM),low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "),high(@@DATA_" + StepList[i].InstList[0] + ")");
						break;

					case 3:
						{
							string a = StepList[i].InstList[0];
							List<string> modeLetters = new List<string>();
							List<int> returnValue = new List<int>();
							// Reads operands 1 to 4, so the step needs at least five entries. Each
							// letter is matched ignoring case: F gives 1, Q gives 2, X gives 0,
							// and any other letter adds nothing to returnValue.
							modeLetters.Add(StepList[i].InstList[1]);
							modeLetters.Add(StepList[i].InstList[2]);
							modeLetters.Add(StepList[i].InstList[3]);
							modeLetters.Add(StepList[i].InstList[4]);
							for (int j = 0; j < 4; j++)
							{
								if (modeLetters[j].ToUpper() == "F") returnValue.Add(1);
								if (modeLetters[j].ToUpper() == "Q") returnValue.Add(2);
								if (modeLetters[j].ToUpper() == "X") returnValue.Add(0);
							}
							break;
						}

					case 4:
						// playa must be set for ID 4, or this line throws NullReferenceException.
						if (StepList[i].playa.vdxMode == true)
						{
							InstParameters.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
						}
						else
						{
							InstParameters.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
						}
						break;

					case 5:
						// Uses the label in InstList[0] for the low byte and the _QIO label for
						// the mid and high bytes.
						InstParameters.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
						break;
				}
			}
			return;
		}

		public void validate(QCodeProgram prog)
		{
			// The name is lowercased before the reserved-word lookup.
			if (QCodeReservedNames.Exists(this.Name.ToLower()))
			{
				prog.Messages.Add(this.Location, QCodeErrorId.ReservedWordUsed, Name);
			}
		}
	}

	internal class QCodeVoiceTableStep
	{
		public ITextLocation Location;

		public int InstID
		{
			get { return this.Inst; }
			set { this.Inst = value; }
		}

		private int Inst = -1;
		public List<string> InstList = new List<string>();

		private readonly string Name = "";

		public Steps.StepPlayA playa;

		public void validate(QCodeProgram prog)
		{
			if (QCodeReservedNames.Exists(this.Name.ToLower()))
			{
				prog.Messages.Add(this.Location, QCodeErrorId.ReservedWordUsed, Name);
			}
		}
	}
}
