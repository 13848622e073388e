/*
 * Translates a program written for one 14-bit microcontroller instruction set into another
 * instruction set, as a specialisation of PIC16C54. NewIrType renames each source mnemonic to its
 * target mnemonic. ConvertInstructionRuleCollection chooses the conversion rule for each source or
 * target mnemonic. ConvertRegisterRuleCollections chooses the register-mapping table for each
 * NY8A051A mask ROM variant. Register rules receive this instance and the configured target body,
 * so they can reach the register tables built here.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core
{
  /// <summary>マイクロチップHC18E010Aマイコン本体を定義する機能を提供します。</summary>
  class HC18E010A : PIC16C54
  {
    /// <summary>新たな命令の取得するメソッドです。</summary>
    /// <param name="instruction">命令情報。</param>
    /// <returns>新たな命令を返す</returns>
    protected override IrType? NewIrType(IInstruction instruction)
    {
      // Maps a source mnemonic to its target mnemonic. Mnemonics that have no entry fall to the
      // default and yield null, so adding a source instruction means adding a case here as well as
      // a rule in ConvertInstructionRuleCollection.
      switch (instruction.IrType)
      {
        // The data word, NOP, SLEEP and CLRWDT keep the same IrType. Only their operands can
        // change through the rule set.
        case IrType.DW:
          return IrType.DW;
        case IrType.NOP:
          return IrType.NOP;
        case IrType.SLEEP:
          return IrType.SLEEP;
        case IrType.CLRWDT:
          return IrType.CLRWDT;

        // Returns and decimal adjust are renamed one-for-one. For example, RETURN becomes RET and
        // DAW becomes DAA.
        case IrType.RETURN:
          return IrType.RET;
        case IrType.RETFIE:
          return IrType.RETIE;
        case IrType.DAW:
          return IrType.DAA;

        // レジスタ操作
        case IrType.MOVWF:
          // File-register forms (…WF, …F) become accumulator/register forms (…AR, …R). For
          // example, MOVWF becomes MOVAR and CLRW becomes CLRA.
          return IrType.MOVAR;
        case IrType.MOVF:
          return IrType.MOVR;
        case IrType.CLRW:
          return IrType.CLRA;
        case IrType.CLRF:
          return IrType.CLRR;

        // レジスタ操作 計算系
        case IrType.ADDWF:
          return IrType.ADDAR;
        case IrType.SUBWF:
          return IrType.SUBAR;
        case IrType.INCF:
          return IrType.INCR;
        case IrType.DECF:
          return IrType.DECR;
        case IrType.COMF:
          return IrType.COMR;

        // レジスタ操作 ビット演算、シフト
        case IrType.ANDWF:
          return IrType.ANDAR;
        case IrType.IORWF:
          return IrType.IORAR;
        case IrType.XORWF:
          return IrType.XORAR;
        case IrType.RRF:
          return IrType.RRR;
        case IrType.RLF:
          return IrType.RLR;
        case IrType.SWAPF:
          return IrType.SWAPR;
        case IrType.INCFSZ:
          return IrType.INCRSZ;
        case IrType.DECFSZ:
          return IrType.DECRSZ;

        // レジスタ操作 即値演算
        case IrType.RETLW:
          // Literal forms (…LW) become immediate-to-accumulator forms (…IA). For example, MOVLW
          // becomes MOVIA.
          return IrType.RETIA;
        case IrType.MOVLW:
          return IrType.MOVIA;
        case IrType.ANDLW:
          return IrType.ANDIA;
        case IrType.IORLW:
          return IrType.IORIA;
        case IrType.XORLW:
          return IrType.XORIA;
        case IrType.ADDLW:
          return IrType.ADDIA;
        case IrType.SUBLW:
          return IrType.SUBIA;

        // テーブル操作・ジャンプ
        case IrType.CALL:
          // CALL and GOTO keep their names. Their address handling comes from dedicated rules in
          // ConvertInstructionRuleCollection.
          return IrType.CALL;
        case IrType.GOTO:
          return IrType.GOTO;

        // レジスタビット操作
        case IrType.BTFSS:
          // Bit-test and bit-set forms on a file register become the matching register forms. For
          // example, BTFSS becomes BTRSS and BCF becomes BCR.
          return IrType.BTRSS;
        case IrType.BTFSC:
          return IrType.BTRSC;
        case IrType.BSF:
          return IrType.BSR;
        case IrType.BCF:
          return IrType.BCR;

        // Null marks an instruction that this body cannot rename.
        default:
          return null;
      }
    }
    /// <summary>命令変換ルールセットを設定します。</summary>
    /// <param name="config">設定情報。</param>
    /// <returns>命令変換ルールセットを返す。</returns>
    protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config)
    {
      // A new dictionary is built on each call, so each rule instance belongs to one conversion.
      // The collection initializer calls Add, so listing a key twice throws ArgumentException when
      // the dictionary is built. Literal-only and operand-free instructions share Rule_Normal_New
      // with the same 0x0FF argument. Some of them appear under both the source and target name,
      // for example RETURN and RET. CALL and GOTO use their own rules. Every instruction that
      // names a file register uses Rule_Change_R with this body and config.TargetIcBody, so its
      // register operand is remapped.
      return new Dictionary<IrType, IConvertRule>
      {
        {IrType.ANDLW, new Rule_Normal_New(0x0FF)},
        {IrType.CLRWDT, new Rule_Normal_New(0x0FF)},
        {IrType.IORLW, new Rule_Normal_New(0x0FF)},
        {IrType.MOVLW, new Rule_Normal_New(0x0FF)},
        {IrType.RETLW, new Rule_Normal_New(0x0FF)},
        {IrType.SLEEP, new Rule_Normal_New(0x0FF)},
        {IrType.XORLW, new Rule_Normal_New(0x0FF)},

        {IrType.NOP, new Rule_Normal_New(0x0FF)},
        {IrType.CLRW, new Rule_Normal_New(0x0FF)},

        {IrType.DW, new Rule_Normal_New(0x0FF)},
        {IrType.RETURN, new Rule_Normal_New(0x0FF)},
        {IrType.RET, new Rule_Normal_New(0x0FF)},

        {IrType.RETFIE, new Rule_Normal_New(0x0FF)},
        {IrType.RETIE, new Rule_Normal_New(0x0FF)},
        {IrType.DAW, new Rule_Normal_New(0x0FF)},
        {IrType.DAA, new Rule_Normal_New(0x0FF)},

        {IrType.ADDLW, new Rule_Normal_New(0x0FF)},
        {IrType.ADDIA, new Rule_Normal_New(0x0FF)},
        {IrType.SUBLW, new Rule_Normal_New(0x0FF)},
        {IrType.SUBIA, new Rule_Normal_New(0x0FF)},

        {IrType.CALL, new Rule_Microchip_CALL()},
        {IrType.GOTO, new Rule_Microchip_GOTO()},

        {IrType.ADDWF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.ANDWF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.CLRF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.COMF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.DECF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.DECFSZ, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.INCF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.INCFSZ, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.IORWF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.MOVF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.MOVWF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.RLF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.RRF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.SUBWF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.SWAPF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.XORWF, new Rule_Change_R(this, config.TargetIcBody)},

        {IrType.BCF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.BSF, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.BTFSC, new Rule_Change_R(this, config.TargetIcBody)},
        {IrType.BTFSS, new Rule_Change_R(this, config.TargetIcBody)},
      };
    }

    /// <summary>レジスタ変換テーブル群を設定します。</summary>
    protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
    {
      // Builds a new dictionary on each read. Every NY8A051A variant key gets its own
      // HC18E010A_NY8A051A instance, and each instance shares the inherited MoveRegisterTable,
      // RegisterStatus and Config.
      get
      {
        // A MaskRomId that is not listed has no register table for this source body. To support a
        // new variant, add another key that points to the same table type.
        return new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
          {MaskRomId.NY8A051A_M_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_B_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_G_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_L_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_F_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_A_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_H_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_K_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_D_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_J233_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A19_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A20_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A21_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A22_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A16_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_E_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A23_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_57A18_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_C_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_J231_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)},
          {MaskRomId.NY8A051A_X, new Collection.HC18E010A_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config)}
        };
      }
    }
  }
}
