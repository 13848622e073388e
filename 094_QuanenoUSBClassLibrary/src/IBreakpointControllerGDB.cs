using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Breakpoints by source location, symbol or number; BreakPointInfo identifies a breakpoint in
    /// later calls.
    /// </summary>
    public interface IBreakpointControllerGDB
    {
        /// <summary>
        /// 以函式或檔案名稱加上行號下達斷點指令
        /// 例如 AddBreakPoint("main.c", 350)
        /// 可被用來設定Step/Step Over的斷點
        /// 斷點消失後若没有Step指令會回復Run
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        /// <returns></returns>
        BreakPointInfo AddBreakPoint(string fileName, int lineNumber);

        /// <summary>
        /// 以函式或檔案名稱下達斷點指令
        /// 例如 AddBreakPoint("main.c:350")
        /// 或AddBreakPoint("Delay")
        /// 會等到斷點觸發後，才會做export
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        BreakPointInfo AddBreakPoint(string symbol);

        /// <summary>
        /// 與下斷點指令相同，但會立即產生一個暫停事件，視實作，可能會將PC停留在斷點地址上
        /// 對8051 GDB實作，這功能是用來做預編RAM
        /// 特性為暫停的PC會在斷點地址上，但對某些系統，不會立即抓出資料
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        BreakPointInfo InsertTempBreakpoint(string symbol);

        /// <summary>
        /// Condition strings are passed as text.
        /// </summary>
        bool SetBreakPointCondition(BreakPointInfo breakpoint, string condition);
        bool SetBreakPointCondition(int num, string condition);

        /// <summary>
        /// Sets the hit count for a breakpoint.
        /// </summary>
        bool SetBreakPointExeCount(BreakPointInfo breakpoint, int exeCount);
        bool SetBreakPointExeCount(int num, int exeCount);

        /// <summary>
        /// This overload returns nothing, while the one taking a number returns a bool.
        /// </summary>
        void SetBreakPointEnabled(BreakPointInfo breakpoint, bool enabled);

        bool SetBreakPointEnabled(int num, bool enabled);
        /// <summary>
        /// 刪除斷點
        /// </summary>
        /// <param name="breakpoint"></param>
        /// <returns></returns>
        bool RemoveBreakPoint(BreakPointInfo breakpoint);

        /// <summary>
        /// 刪除斷點
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        bool RemoveBreakPointAt(int num);
    }
}
