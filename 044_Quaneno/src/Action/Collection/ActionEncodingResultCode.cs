/*
 * Names four action encoding result codes, implicitly numbered 0 through 3.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.Action.Collection
{
  public enum ActionEncodingResultCode
  { 
    E0000,
    E0001,
    E0002,

    I0000,
  }
}
