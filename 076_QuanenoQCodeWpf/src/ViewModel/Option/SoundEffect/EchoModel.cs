/*
 * Models one echo effect: a preset index, a delay time, a repeat count, and the sampling rates the
 * resulting echo length allows. Choosing preset 0, 1 or 2 writes DelayTime and RepeatTimes. Each
 * of those setters calls InitializeSamplingRate, which lowers SamplingRate when needed and writes
 * back the preset matching the pair, or 10 when none matches. The indexer marks DelayTime and
 * RepeatTimes together when their product exceeds 1200.
 */
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SoundEffect
{
  public class EchoModel : ViewModelBase, IDataErrorInfo
  {
    /// <summary>
    /// Starts at 3, alongside DelayTime 50 and RepeatTimes 1. Field defaults bypass the setters, so
    /// this value is only brought in line once DelayTime or RepeatTimes changes.
    /// </summary>
    private Int32 _EchoDelay = 3;

    public Int32 EchoDelay
    {
      get => _EchoDelay;
      set
      {
        if (_EchoDelay != value)
        {
          _EchoDelay = value;
          RaisePropertyChanged(nameof(EchoDelay));

          // Trace for preset 1, starting from 160 × 2. Setting DelayTime to 200 recomputes with
          // 200 × 2, which matches no preset, so EchoDelay briefly becomes 10. Setting RepeatTimes
          // to 4 then recomputes, finds 200 × 4 and sets EchoDelay back to 1, and the nested
          // writes this causes change nothing. Any other value, such as 10, leaves both numbers as
          // they are.
          switch (value)
          {
            case 0:
              DelayTime = 160;
              RepeatTimes = 2;
              break;
            case 1:
              DelayTime = 200;
              RepeatTimes = 4;
              break;
            case 2:
              DelayTime = 200;
              RepeatTimes = 6;
              break;

          }
        }
      }
    }

    private Int32 _DelayTime = 50;

    public Int32 DelayTime
    {
      get => _DelayTime;
      set
      {
        if (_DelayTime != value)
        {
          _DelayTime = value;

          RaisePropertyChanged(nameof(DelayTime));
          // The error on either field depends on the product of both, so both are checked again.
          RaisePropertyChanged(nameof(RepeatTimes));
          InitializeSamplingRate();
        }
      }
    }

    private Int32 _RepeatTimes = 1;

    public Int32 RepeatTimes
    {
      get => _RepeatTimes;
      set
      {
        if (_RepeatTimes != value)
        {
          _RepeatTimes = value;

          RaisePropertyChanged(nameof(RepeatTimes));
          RaisePropertyChanged(nameof(DelayTime));
          InitializeSamplingRate();
        }
      }
    }
    /// <summary>
    /// Recomputes which sampling rates are allowed from the total echo length (DelayTime *
    /// RepeatTimes). 16K needs a length of at most 320, 10K and 12K at most 800. A rate that is no
    /// longer allowed steps down: 16000 becomes 12000 (or 8000 above 800), and 12000 or 10000 becomes 8000.
    /// </summary>
    private void InitializeSamplingRate()
    {
      Enabled_10K = DelayTime * RepeatTimes <= 800;
      Enabled_16K = DelayTime * RepeatTimes <= 320;

      Int32 samplingRate;
      if (Enabled_16K || SamplingRate != 16000)
      {
        if (Enabled_10K || (SamplingRate != 12000 && SamplingRate != 10000))
        {
          samplingRate = SamplingRate;
        }
        else
        {
          samplingRate = 8000;
        }
      }
      else
      {
        // When the length is over 800, 12000 is above the 10K limit too, so the rate steps
        // straight down to 8000, because the SamplingRate setter does not run this method
        // again.
        samplingRate = Enabled_10K ? 12000 : 8000;
      }

      SamplingRate = samplingRate;
      // Maps the pair back to a preset: 160 × 2 gives 0, 200 × 4 gives 1, 200 × 6 gives 2, and
      // anything else gives 10.
      EchoDelay = DelayTime == 160 && RepeatTimes == 2 ? 0 : DelayTime == 200 && RepeatTimes == 4 ? 1 : DelayTime == 200 && RepeatTimes == 6 ? 2 : 10;

    }

    private Int32 _SamplingRate = 8_000;

    public Int32 SamplingRate
    {
      get => _SamplingRate;
      set
      {
        // Values outside SamplingRateList are ignored. This setter does not check the echo length
        // limits itself.
        if (_SamplingRate != value && SamplingRateList.Contains(value))
        {
          _SamplingRate = value;
          RaisePropertyChanged(nameof(SamplingRate));
        }
      }
    }
    private IList<Int32> SamplingRateList
    {
      get;
    } = new List<Int32>
    {
      8000,
      10000,
      12000,
      16000
    };

    private bool _Enabled_10K = true;

    public bool Enabled_10K
    {
      get => _Enabled_10K;
      set
      {
        if (_Enabled_10K != value)
        {
          _Enabled_10K = value;
          RaisePropertyChanged(nameof(Enabled_10K));
        }
      }
    }

    private bool _Enabled_16K = true;

    public bool Enabled_16K
    {
      get => _Enabled_16K;
      set
      {
        if (_Enabled_16K != value)
        {
          _Enabled_16K = value;
          RaisePropertyChanged(nameof(Enabled_16K));
        }
      }
    }

    private bool _AdvanceQuality;

    public bool AdvanceQuality
    {
      get => _AdvanceQuality;
      set
      {
        if (_AdvanceQuality != value)
        {
          _AdvanceQuality = value;
          RaisePropertyChanged(nameof(AdvanceQuality));
        }
      }
    }

    /// <summary>
    /// Example: 200 × 6 = 1200 is still valid, while 250 × 5 = 1250 is not.
    /// </summary>
    public bool Valid => DelayTime * RepeatTimes <= 1_200;

    public string Error => string.Empty;

    public string this[string columnName]
    {
      get
      {
        if (columnName == nameof(DelayTime) || columnName == nameof(RepeatTimes))
        {
          if (!Valid)
          {
            // The limit of 1200 is passed as the message argument.
            return GetMessage(112, 1200);
          }
        }

        return string.Empty;
      }
    }
  }
}
