using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Quaneno.Assembly.UI.Gui;

/// <summary>
/// Shows the Windows certificate dialog (cryptui.dll) for the end certificate of a chain, owned
/// by the given window.
/// </summary>
internal static class Win32CryptoApi
{
    [DllImport("cryptui.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool CryptUIDlgViewCertificate(ref CRYPTUI_VIEWCERTIFICATE_STRUCT pCertViewInfo, ref bool pfPropertiesChanged);

    public static void ShowCertificateDialog(X509Chain chain, string title, IntPtr hwndParent)
    {
        var info = new CRYPTUI_VIEWCERTIFICATE_STRUCT
        {
            hwndParent = hwndParent,
            szTitle = title,
            pCertContext = chain.ChainElements[0].Certificate.Handle
        };
        info.dwSize = Marshal.SizeOf(info);
        bool propertiesChanged = false;
        CryptUIDlgViewCertificate(ref info, ref propertiesChanged);
    }
}
