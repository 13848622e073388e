/*
 * System-function step that reads a touch key on a port into a register. collectInformation
 * resolves Target and Port when each is present. validate checks the chip series and the operands,
 * and checks that the port has a pin configured for touch. It then requires Target to be a
 * register and Port to be a port. codegen emits Ri_Touch_Key_Px with the register's page, the
 * register name and the port number.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Linq;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.NY9T.Validators;
  using Quaneno.QCode.Compiler.Validators;
  using NY9TBodyType = Quaneno.Core.MaskRomId;

  internal class StepSystemFunctionTouchkey : StepSystemFunction
  {
    private NY9TOperand target;

    public NY9TOperand Target {
      get { return this.target; }
      set { this.target = value; }
    }
    
    private NY9TOperand port;

    public NY9TOperand Port {
      get { return this.port; }
      set { this.port = value; }
    }



    override public void collectInformation(IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      if (this.target != null)
      {
        os.findOperand(this.target);
      }
      if (this.port != null)
      {
        os.findOperand(this.port);
      }
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      var option = provider.GetService<IOptionService>();
      var program = provider.GetService<QCodeProgram> ();
      var ioMapping = program.IOPinMapping;

      if (option.ChipSeries != ChipGroup.NY9TA)
      {
        ec.Add(this.Location, QCodeErrorId.Feature_N_Is_Not_Supported);
      }
      
      if (this.target != null)
      {
        os.validateOperand(ec, this.target);
      }
      if (this.port != null)
      {
        // Operand validation is skipped only for port 0 on the NY9T_872E body. Any other body,
        // operand type or port value is validated normally.
        if (option.Body.Id != NY9TBodyType.NY9T_872E ||
            this.port.NY9TType != NY9TSymbolType.PORT ||
            this.port.PortValue != 0)
        {
          os.validateOperand(ec, this.port);
        }
        if (this.port.NY9TType == NY9TSymbolType.PORT)
        {
          // NotAllConfiguredAsTouchPin is true only when no pin of the port has TOUCH usage, so
          // one touch pin is enough to pass. A port with no mapped pins also adds the error,
          // because All returns true on an empty sequence.
          var portPins = ioMapping.Pins.Where(o => o.Port == this.port.PortValue);
          bool NotAllConfiguredAsTouchPin = portPins.All(o => o.Usage != NY9TSpecialUsage.TOUCH);
          if (NotAllConfiguredAsTouchPin)
          {
            ec.Add(this.port.Location, QCodeErrorId.IO_Pin_Must_Configured_As_Touch_To_Use_As_Touch, this.port.PortValue);
          }
        }
      }

      ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.REGISTER), new Operand[] {
        this.target
      }).PopulateTo(ec);

      ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.PORT), new Operand[] {
        this.port
      }).PopulateTo(ec);
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      var registerService = provider.GetService<IRegisterService>();
      // Codegen reads both Target and Port, and the register is looked up by Target's name to get
      // its page.
      var reg = registerService.GetRegisterByName(this.target.RegisterValue);
      var cc = new NyasmCommand("Ri_Touch_Key_Px",
        CodegenHelper.AsPageExpression(reg.Page),
        CodegenHelper.AsExpression(this.target.RegisterValue),
        CodegenHelper.AsExpression(this.port.PortValue));
      return cc;
    }
  }
}
