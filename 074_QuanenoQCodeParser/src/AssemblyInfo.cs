using System;
using System.Reflection;
using System.Runtime.CompilerServices;

// 一般組件資訊是由下列的屬性集控制。
// 變更這些屬性的值即可修改組件的相關
// 資訊。
[assembly: AssemblyTitle("Q-Code 8.10 Beta")]
[assembly: AssemblyDescription("Quaneno Integrated Development Environment.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: AssemblyProduct("Q-Code")]
[assembly: AssemblyCopyright("Copyright © 1993-2025 Quaneno Technology Corporation")]
[assembly: AssemblyTrademark("Q-Wire,Q-Code,Q-Flash")]
[assembly: AssemblyCulture("")]

// 組件的版本資訊是由下列四個值所組成: 
//
//      主要版本
//      次要版本
//      組建編號
//      修訂編號
//

[assembly: AssemblyVersion("8.10.0.8353")]
[assembly: AssemblyFileVersion("8.10.0.8353")]
