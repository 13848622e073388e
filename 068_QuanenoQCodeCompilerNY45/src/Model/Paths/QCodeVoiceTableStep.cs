/*
 * Holds a source location, an optional StepPlayA, a list of instruction strings and an instruction
 * id that starts at -1. validate adds E1022 to the program's messages when the lowercased Name is
 * a reserved name.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// steps.
  /// </summary>
  internal class QCodeVoiceTableStep
  {

    public ITextLocation Location;
    public StepPlayA playa = null;

    public List<string> InstList = new List<string>();

    private int Inst = -1;
    private readonly string Name = "";

    public int InstID {
      get{
        return this.Inst;
      }
      set{
        this.Inst = value;
      }
    }

    public void validate(QCodeProgramOld prog)
    {
      if (QCodeReservedNames.Exists(this.Name.ToLower()))
      {
        prog.Messages.Add(this.Location, QCodeErrorId.E1022, this.Name);
      }
    }

  }
}
