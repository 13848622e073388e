/*
 * Declares interfaces through which syntax transforms read settings (port symbol expansion,
 * section support, wavemark handling, command and path removal) and get services (unique path
 * names, temporary registers, symbol bit widths, port and pin lookup).
 */
using Antlr4.Runtime.Misc;

namespace Quaneno.QCode.Syntax.Transform
{
    interface ISymbolPortExpandSetting
    {
        /// <summary>
        /// Follows the Try pattern: the bool result reports whether replacedText holds a usable
        /// expansion.
        /// </summary>
        bool TryExpandPortSymbol(string symbolName, out string replacedText);
    }

    interface ISectionSupportSetting
    {
        bool Support(SectionId section);
    }

    interface IWavemarkSetting
    {
        bool Enabled { get; }

        string ActionMarkCountName { get; }

        string CurrentActionMarkName { get; }


        bool IsPathUsed(string pathName);
        
        string GetHandlerName(string pathName);
    }


    interface IRemoveCmdSetting
    {
        bool CommentMode { get; }

        bool CmdNeedRemove(string cmdName, string[] args);

        bool SysVarNeedRemove(string name);
    }

    interface IRemovePathSetting
    {
        bool CheckRemove(string pathName);
    }

    interface IUniqueQCodePathService
    {
        string GetUniquePathName();
    }

    interface ITemporaryRegisterService
    {
        /// <summary>
        /// Each returned register carries its own Name and Release.
        /// </summary>
        ITemporaryRegister Request4Bit();
        ITemporaryRegister Request8Bit();
    }

    interface ITemporaryRegister
    {
        string Name { get; }

        void Release();
    }


    interface ISymbolBitWidthService
    {
        int BitWidthOfSymbol(string symbol);
    }

    interface ISymbolResolver
    {
        /// <summary>
        /// The bool result reports whether the name matched, and so whether the out value is
        /// meaningful.
        /// </summary>
        bool CheckPort(string name, out Quaneno.Core.MicronPort port);

        bool CheckPin(string name, out PinName pin);
    }
}
