/*
 * Sequential, Unicode layout of the Windows CryptUI certificate-viewer structure for P/Invoke.
 * szTitle is marshaled as a wide-string pointer, and the bool fields as 4-byte Win32 BOOLs. By
 * Win32 convention, dwSize holds the marshaled size of the struct.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.Assembly.UI.Gui;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct CRYPTUI_VIEWCERTIFICATE_STRUCT
{
    public int dwSize;

    public IntPtr hwndParent;

    public int dwFlags;

    [MarshalAs(UnmanagedType.LPWStr)] public string szTitle;

    public IntPtr pCertContext;

    public IntPtr rgszPurposes;

    public int cPurposes;

    public IntPtr pCryptProviderData;

    public bool fpCryptProviderDataTrustedUsage;

    public int idxSigner;

    public int idxCert;

    public bool fCounterSigner;

    public int idxCounterSigner;

    public int cStores;

    public IntPtr rghStores;

    public int cPropSheetPages;

    public IntPtr rgPropSheetPages;

    public int nStartPage;
}
