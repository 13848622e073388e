/*
 * Event data that carries one CultureInfo, set at construction and read-only to handlers
 * afterwards.
 */
using System;

namespace Quaneno.OTP_Writing_Times.Core
{
  public class CultureInfoEventArgs : EventArgs
  {
    public CultureInfoEventArgs(System.Globalization.CultureInfo cultureInfo)
    {
      this.CultureInfo = cultureInfo;
    }

    public System.Globalization.CultureInfo CultureInfo
    {
      get;
      private set;
    }
  }
}
