using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("Quick-IO")]
[assembly: AssemblyDescription("Easy I/O Output Signal Programmer.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: AssemblyVersion("3.01.00.*")]
[assembly: AssemblyFileVersion("3.1.0.728")]
#if DEBUG
[assembly: AssemblyProduct("Quick-IO")]
[assembly: AssemblyCopyright("Copyright (c) 2006-2025 Quaneno Technology Co., Ltd. All Rights Reserved.")]
[assembly: AssemblyTrademark("Quaneno Technology Co., Ltd.")]
#else
[assembly: AssemblyProduct("Quick-IO")]
[assembly: AssemblyCopyright("Copyright (c) 2006-2025 Quaneno Technology Co., Ltd. All Rights Reserved.")]
[assembly: AssemblyTrademark("Quaneno Technology Co., Ltd.")]
#endif

[assembly: ComVisible(false)]

[assembly: CLSCompliant(true)]

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The About dialog and the History window read the product name, version and copyright from the
// entry assembly.
[assembly: Quaneno.Core.QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName)]
[assembly: Quaneno.Core.QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: Quaneno.Core.QuanenoCopyright("2006-2025")]
