/*
 * Delegate taking a sender and CultureInfoEventArgs.
 */
using System.Windows;

namespace Quaneno.OTP_Writing_Times.Core;

public delegate void CultureInfoEventHandler(object sender, CultureInfoEventArgs e);
