using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Feeling専用のPAGE命令のレジスタ書き込みルール
    ///   60 PAGE 0     →   21 01      MOVAR 0x01 //   00 0000 0000 0000   PC書き込み
    ///                     00 00      MOVR 0x03, 0 //   00 0000 0000 0000   WREG退避
    ///                     21 02      MOVAR 0x02  //   00 0000 0000 0010   パックフラグ読込
    ///                     30 0*      MOVIA 0x01..//   00 0000 0000 0000   定数・アドレス設定
    ///                     58 01      ANDIA 0x01  //   00 0000 0000 0001   定数・アドレス設定
    ///                     21 01      MOVAR 0x01  //   00 0000 0000 0000   
    ///                     0D 01      RLR   0x01, 0   //   00 0000 0000 0000   
    ///                     0D 01      RLR   0x01, 0    //   00 0000 0000 000  
    ///                     00 0A      MOVR 0x0A  //   00 0000 0000 0000   
    ///                     58 FB      ANDIA 0xFB //   00 0000 1111 1011   定数・アドレス設定
    ///                     09 01      IORAR 0x01  //   00 0000 1111 1011   
    ///                     20 0A      MOVAR 0x0A, 1  //   00 0000 0000 0000   
    ///                     00 02      MOVR 0x02, 1   //   00 0000 0000 0000   パックフラグ書込
    ///                     21 03      MOVAR 0x03  //   00 0000 0011 0000   WREG復帰
    ///                     05 00      SWAPR 0x00, 1 //   00 1010 1100 1111   INTERMPT退避
    ///                     05 00      SWAPR 0x00, 0   //   00 1011 0100 0000   INTERMPT退避
    /// </summary>
    internal class Rule_Feeling_PAGE : Abstract_ConvertRule
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="registerStatus">レジスタの状態リスト</param>
        public Rule_Feeling_PAGE(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config){ }

        /// <summary>
        /// Excuseメソッド
        /// </summary>
        /// <param name="instruction">変換情報</param>
        /// <returns>ルールの適用結果</returns>
        public override bool Excuse(Instruction instruction)
        {
            // In one-to-one mode the PAGE instruction becomes a single NOP, so the instruction
            // count matches the source, and the rule always reports success.
            if (Config.OneToOneConvert)
            {
                // The extra arguments are passed positionally. Their meaning depends on the
                // overload of Add, so check its signature before reordering them.
                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
            }
            else
            {
                // 新しいレジスタの状態を取得する
                var newRegisters = new Dictionary<int, byte?>();

                // 21 01      MOVAR 0x01 //   00 0000 0000 0000   PC書き込み
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newRegisters));
                //     00 00      MOVR 0x03, 0 //   00 0000 0000 0000   WREG退避
                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);
                //MOVAR 0x02 //パックフラグ読込
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newRegisters));
                // 30 0*      MOVIA 0x01..//定数・アドレス設定
                instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: instruction.Constant);
                // 58 01      ANDIA 0x01 //定数・アドレス設定
                instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x01);
                // 21 01      MOVAR 0x01 
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newRegisters));
                //     0D 01      RLR   0x01, 0  
                instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, newRegisters), bit: 1);
                //     0D 01      RLR   0x01, 0    //
                instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, newRegisters), bit: 1);
                //   00 0A      MOVR 0x0A  
                instruction.QuanenoInstructions.Add(IrType.MOVR, 0x0A, bit: 0);
                // 58 FB      ANDIA 0xFB //定数・アドレス設定
                instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0xFB);
                //     09 01      IORAR 0x01  
                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newRegisters), bit: 0);
                //     20 0A      MOVAR 0x0A, 1  
                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x0A, null, null, true, false);
                //     00 02      MOVR 0x02, 1   //   00 0000 0000 0000   パックフラグ書込
                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newRegisters), bit: 0);
                //     21 03      MOVAR 0x03  //   00 0000 0011 0000   WREG復帰
                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                //     05 00      SWAPR 0x00, 1 //   00 1010 1100 1111   INTERMPT退避
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), bit: 1);
                //  05 00      SWAPR 0x00, 0   //   00 1011 0100 0000   INTERMPT退避
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), bit: 0);

                //新しい状態情報を記憶
                return newRegisters.Values.All(value => value != null);
            }
            // The one-to-one branch never fails. Only the expanded sequence can return false, when
            // a dynamic register could not be resolved.
            return true;
        }
    }
}
