/*
 * Recognizes an assignment of a numeric constant to a data symbol named like m_chN_vol and turns
 * it into a MIDI channel volume firmware call. Supports filters candidate expressions, and
 * CreateInstance copies the two operands into a new instance. CollectInformation marks which
 * channel config the program uses, and Validate checks the context, the channel and the value.
 * Codegen then emits M_QCI_MidChVol. The channel number is held in the ch field, so
 * CollectInformation or Validate must run before Codegen.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignDataToMChVol : IOperandCommand, IUsageRestrictedStep
  {
    public Operand Lhs { get; set; }
    public Operand Rhs { get; set; }

    /// <summary>
    /// The pattern is case-insensitive and not anchored, so "M_CH3_VOL" matches, and so does any
    /// name that contains the pattern. The CH group captures the digits.
    /// </summary>
    private static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>
    /// Returns true only for an AssignExpression whose two sides are both single variables. The
    /// left side must be Data with a name matching the pattern, and the right side must be a
    /// Number.
    /// </summary>
    public bool Supports(IExpression target)
    {
      if (!(target is AssignExpression))
        return false;
      var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
      var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

      if (lhs == null || rhs == null)
        return false;

      return lhs.Op.Type == SymbolType.Data && regex.IsMatch(lhs.Op.RegisterValue) && rhs.Op.Type == SymbolType.Number;
    }

    /// <summary>
    /// This method assumes Supports already returned true. For a non-assignment target, the cast
    /// yields null and reading Lhs throws a NullReferenceException.
    /// </summary>
    public IOperandCommand CreateInstance(IExpression target)
    {
      var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
      var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
      return new AssignDataToMChVol()
      {
        Lhs = lhs.Op,
        Rhs = rhs.Op
      };
    }

    //CH1~10 for MCH

    private int ch = -1;
    /// <summary>
    /// Parses the channel from the left-hand name into ch and sets the matching ConfigId. Only
    /// channels 1 to 6 and 10 are mapped; any other number sets no config.
    /// </summary>
    public void CollectInformation(System.IServiceProvider provider)
    {
      var match = regex.Match(Lhs.RegisterValue);
      // For example, m_ch10_vol gives ch = 10. Convert.ToInt16 throws OverflowException for a
      // digit run above 32767.
      ch = Convert.ToInt16(match.Groups["CH"].Value);
      var prgCfgSvc = provider.GetService<IProgramConfigService>();
      switch (ch)
      {
        case 1:
          prgCfgSvc.Set(ConfigId.M_CH1_VOL);
          break;
        case 2:
          prgCfgSvc.Set(ConfigId.M_CH2_VOL);
          break;
        case 3:
          prgCfgSvc.Set(ConfigId.M_CH3_VOL);
          break;
        case 4:
          prgCfgSvc.Set(ConfigId.M_CH4_VOL);
          break;
        case 5:
          prgCfgSvc.Set(ConfigId.M_CH5_VOL);
          break;
        case 6:
          prgCfgSvc.Set(ConfigId.M_CH6_VOL);
          break;
        case 10:
          prgCfgSvc.Set(ConfigId.M_CH10_VOL);
          break;
      }
    }

    /// <summary>
    /// Problems are added to ec rather than thrown, so all three checks run even after one of them
    /// fails.
    /// </summary>
    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      var prgCfgSvc = provider.GetService<IProgramConfigService>();

      // The step is valid only when some PlayM config is already set; otherwise the error names
      // PlayM as the required context.
      if (!prgCfgSvc.IsAnySet(CompositeConfigId.PLAYM))
        ec.Add(Lhs.Location, QCodeErrorId.MustIn2ndLevelContext_Un, "PlayM");


      var match = regex.Match(Lhs.RegisterValue);
      // ch is parsed again here, so it is set even when CollectInformation has not run first.
      ch = Convert.ToInt16(match.Groups["CH"].Value);
      // Info.SupportedMelodyChannels decides which channels are allowed, and Info also supplies
      // the text for the error message.
      if (!Info.SupportedMelodyChannels.Contains(ch))
      {
        ec.Add(Lhs.Location, QCodeErrorId.ChMustInRange, Info.MelodyChannelsText_ChOnly);
      }

      // The right-hand side must be a Number between 0 and 0xF, that is 0 to 15.
      var rhsValidator =
      ParameterRules.OfType(SymbolType.Number)
                    .Range(0, 0xF);
      ParameterRules.Apply(rhsValidator, Rhs).PopulateTo(ec);
    }

    /// <summary>
    /// Channel names are one-based, but the call takes a zero-based index, so m_ch3_vol emits 2. No
    /// RAM page applies here, so RamPageNoUsed fills that slot. This method relies on ch having
    /// been parsed earlier.
    /// </summary>
    public INyasmCode Codegen(IServiceProvider provider)
    {
      //MIDI Channel volume control
      return new NyasmCommand("M_QCI_MidChVol",
        CodegenHelper.AsExpression(ch - 1),
        FirmwareApi.RamPageNoUsed,
        CodegenHelper.AsExpression(Rhs.NumberValue)
        );
    }

    /// <summary>
    /// Forbidden only for a QCodePath whose path type the current body option supports and which is
    /// M1 to M4, B1, B3, S1 or S2. Every other path allows this step.
    /// </summary>
    public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
    {
      if (!(path is QCodePath))
        return false;
      var optSvc = provider.GetService<IOptionService>();
      var pathType = PathTypeUtil.ParsePathType((path as QCodePath).Name);
      // A path type that the body does not support returns false here, so it never restricts this
      // step.
      if (!pathType.Supports(optSvc.Body.Id))
        return false;
      return pathType == PathType.M1 || pathType == PathType.M2 || pathType == PathType.M3 || pathType == PathType.M4 ||
        pathType == PathType.B1 || pathType == PathType.B3 ||
        pathType == PathType.S1 || pathType == PathType.S2;
    }
  }
}
