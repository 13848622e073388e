/*
 * Runs one assembly job by picking a back end from the chip that the configuration names, running
 * it, and turning the outcome into an AssemblyResult. The caller's AsmConfig is wrapped in an
 * AsmConfigImp that handles the object file and is disposed when the run ends. Unknown chips fall
 * back to the NY45 back end. Chips of unlisted families yield null. After the back end returns, a
 * cancel request adds a message, and any failed result removes the object file.
 */
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.NY45;
using Quaneno.Assembly.Asm.TELTENIX;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System.Threading;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm
{
    public class Assembler
    {
        IAssemblerImpl _impl;

        /// <summary>
        /// The using block disposes the wrapper once ExecuteBody returns or throws, so the object
        /// file is handled only for the length of this call.
        /// </summary>
        public AssemblyResult Execute(AsmConfig config)
        {
            using (var ac = new AsmConfigImp(config))
            {
                return ExecuteBody(ac, config.CancelToken);
            }
        }

        /// <summary>
        /// ファイル管理機能付きの実行処理。
        /// </summary>
        /// <param name="config">アセンブリファイル管理付きの設定オブジェクト</param>
        /// <returns>アセンブル実行結果</returns>
        private AssemblyResult ExecuteBody(AsmConfigImp config, CancellationToken outsideCancel)
        {
            // A null profile means the chip id is not registered, and such jobs still run on the
            // NY45 back end.
            IcProfile ic = MicronChipManager.GetChip(config.IcBody);
            if (ic == null)
            {
                _impl = new NY45AssemblerImpl();
            }
            else
            {
                switch (ic.MaskRom.Family)
                {
                    // The NP families listed here are served by the same NY45 back end as the NY
                    // families below.
                    case ChipFamily.NP30:
                    case ChipFamily.NP31:
                    case ChipFamily.NP40:
                    case ChipFamily.NP41:
                    case ChipFamily.NP50:
                    case ChipFamily.NP60:
                    case ChipFamily.NP61:
                    case ChipFamily.NP62:
                    case ChipFamily.NP70:
                    case ChipFamily.NP71:
                    case ChipFamily.NP72:
                    case ChipFamily.NP80:
                    // The NY families of the mask table (055 mask.xml) that this back end serves.
                    case ChipFamily.NY4A:
                    case ChipFamily.NY5A:
                    case ChipFamily.IxbeZo:
                    case ChipFamily.NY6A:
                    case ChipFamily.NY7A:
                    case ChipFamily.NY8A:
                        _impl = new NY45AssemblerImpl();
                        break;
                    case ChipFamily.NP13:
                    case ChipFamily.TELTENIX:
                        _impl = new TELTENIXAssemblerImpl();
                        break;
                    // An unlisted family returns null before any back end runs, so no result
                    // exists and DeleteObjectFile is not called.
                    default:
                        return null;
                }
            }

            var result = _impl.Execute(config);

            // Cancellation is checked only after the back end has finished, so the E10002 message
            // is appended to whatever result it produced.
            if (outsideCancel.IsCancellationRequested)
            {
                result.AddMessage(new AsmMessage(MessageCode.E10002, "User cancelled."));
            }

            // Success is read after the cancel message is added, so that message counts toward
            // failure if its severity is ERROR.
            if (!result.Success)
            {
                config.DeleteObjectFile();
            }

            return result;
        }
    }
}
