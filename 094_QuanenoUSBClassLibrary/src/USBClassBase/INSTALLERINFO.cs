/*
 * Sequential, auto-charset struct of four strings for passing installer identity to native code.
 * Each field marshals as an LPTStr pointer, which becomes a wide-character string on current
 * Windows.
 */
using System.Runtime.InteropServices;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct INSTALLERINFO
    {
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pApplicationId;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pDisplayName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pProductName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pMfgName;
    }
}
