/*
 * Multi-value converter that picks spectrum data for display from three inputs: a spectrum, a scan
 * flag and a selected address range. It returns either one address's entry or, when scanning, the
 * entries for the whole range.
 */
using System;
using System.Globalization;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core
{
  class GenerateDisplaySpectrum : IMultiValueConverters<float[]>
  {
    protected Spectrum Spectrum { get; private set; }
    protected bool Scan { get; private set; }
    protected Selected Selected { get; private set; }
    protected FrequencyAnalysisPanel FrequencyAnalysisPanel { get; }

    public GenerateDisplaySpectrum(FrequencyAnalysisPanel frequencyAnalysisPanel) : base(4, new float[512])
    {
      FrequencyAnalysisPanel = frequencyAnalysisPanel;
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        // Types are compared exactly, so a mismatch, too few values or any exception falls back to
        // DefaultValue.
        if (!VerifyValues(values) || values[0].GetType() != typeof(Spectrum) || values[1].GetType() != typeof(bool) || values[2].GetType() != typeof(Selected))
          return DefaultValue;
        Spectrum = (Spectrum)values[0];
        Scan = (bool)values[1];
        Selected = (Selected)values[2];

        var reScan = Scan;
        // Scanning a one-address selection is treated as no scan, and it also switches the panel's
        // Scan off.
        if (Scan && Selected.StartAddress == Selected.EndAddress)
          reScan = false;

        if (Scan != reScan)
        {
          FrequencyAnalysisPanel.Scan = false;
          return Spectrum[Selected.StartAddress];
        }

        // The range is inclusive: start 10 and end 14 request 5 entries.
        return reScan
          ? Spectrum.GetRange(Selected.StartAddress, (Selected.EndAddress - Selected.StartAddress) + 1)
          : Spectrum[Selected.StartAddress];
      }
      catch
      {
        return DefaultValue;
      }
    }
  }
}
