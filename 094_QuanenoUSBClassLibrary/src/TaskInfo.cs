/*
 * Plain container for a wait value, a return function name and two state numbers, filled and read
 * by outside code.
 */
namespace Quaneno.USBClassLibrary
{
    public class TaskInfo
    {
        public int Wait { get; set; }
        public string Return_Func { get; set; }
        public int Return_Func_State { get; set; }
        public int Func_State { get; set; }
    }
}
