/*
 * Checks PIO settings: conflicts between body options and pio-file options, the pins listed in the
 * pio file, and the PWM configs. Validate first records whether any body pin supports PWM. It then
 * runs the option, file, pin and config checks in that order. validateOptions reads the recorded
 * flag, so the flag must be set before it runs. validateConfigs picks a legacy or a reasonable
 * count policy for the whole file. It then checks each config against that policy, against having
 * at least one output item, and against its vio signals existing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using IServiceProvider = System.IServiceProvider;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
  /// <summary>
  /// Validator for pio file
  /// </summary>
  class PioFileValidator : IIxbeZoValidator
  {
    /// <summary>
    /// Starts false, and Validate sets it only when the body is an IMicronMaskRom.
    /// </summary>
    bool bodySupportsPwm = false;

    #region IIxbeZoValidator Members

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      IOptionService options = provider.GetService<IOptionService>();
      IPioService service = provider.GetService<IPioService>();
      IFindUserFileService files = provider.GetService<IFindUserFileService>();


      var po = options.Body as IMicronMaskRom;
      if (po != null)
      {
        bodySupportsPwm = po.Pins.Any(pin => pin.Supports(MicronPinFunction.Pwm));
      }

      validateOptions(ec, service, options);
      validateFiles(ec, service, files);
      validatePins(ec, service, options);
      validateConfigs(ec, service);
    }

    #endregion

    private void validateOptions(IErrorCollect ec, IPioService service, IOptionService options)
    {
      // Each pair is a body option and the matching pio-file option; when both are set,
      // OptionConflict is reported twice, once at each location, each naming the other option.
      List<Tuple<OptionId, OptionId>> collisions = new List<Tuple<OptionId, OptionId>>();
      collisions.Add(new Tuple<OptionId, OptionId>(OptionId.SPIO, OptionId.PIO));
      collisions.Add(new Tuple<OptionId, OptionId>(OptionId.SPIO1, OptionId.PIO1));
      collisions.Add(new Tuple<OptionId, OptionId>(OptionId.SPIO2, OptionId.PIO2));

      foreach(var tuple in collisions)
      {
        if (options.IsOptionSet(tuple.Item1) && service.IsOptionSet(tuple.Item2))
        {
          ec.Add(service.GetOptionLocation(tuple.Item2), QCodeErrorId.OptionConflict, tuple.Item2.QcText(), tuple.Item1.QcText());
          ec.Add(options.GetLocation(tuple.Item1), QCodeErrorId.OptionConflict, tuple.Item1.QcText(), tuple.Item2.QcText());
        }
      }

      // With no PWM-capable body pin, each of PIO, PIO1, PIOCLOCK and PIO1CLOCK set in the pio
      // file gets its own error.
      if (bodySupportsPwm == false)
      {
        foreach (var o in new[] { OptionId.PIO, OptionId.PIO1, OptionId.PIOCLOCK, OptionId.PIO1CLOCK }.Where(id => service.IsOptionSet(id)))
        {
          ec.Add(service.GetOptionLocation(o), QCodeErrorId.PioNotSupportPwm, o.QcText());
        }
      }

    }

    private void validateFiles(IErrorCollect ec, IPioService service, IFindUserFileService files)
    { 

    }

    private void validatePins(IErrorCollect ec, IPioService service, IOptionService options)
    {
      IMicronMaskRom rom = options.Body as IMicronMaskRom;
      // A body that is not a mask ROM yields an empty list, so every pio pin below fails the
      // lookup and reports PioNotCompatibleWithBody.
      ReadOnlyCollection<MicronPin> pins = rom != null ? rom.Pins : new ReadOnlyCollection<MicronPin>(new MicronPin[0]);
      // Zero pins give no error here; exactly one pin gives an error whose span runs from the
      // first to the last location, which is that same pin.
      if (service.Pins.Any() && service.Pins.Count() < 2)
      {
        var loc = service.Pins.First().Location.Merge(service.Pins.Last().Location);
        ec.Add(loc, QCodeErrorId.PioPinCountLessThanTwo);
      }

      List<PinName> foundPins = new List<PinName>();
      foreach (PinModel pin in service.Pins)
      {
        // A name seen three times gives two errors, and every repeat is still checked against the
        // body below.
        if (foundPins.Contains(pin.Name))
        {
          ec.Add(pin.Location, QCodeErrorId.PioPinAlreadyExists, pin.Name);
        }
        else
        {
          foundPins.Add(pin.Name);
        }

        // Pins are matched on port and feet; an unmatched pin skips the PWM check through the
        // continue.
        var mp = pins.FirstOrDefault(p => (p.Port == pin.Name.Port && p.Feet == pin.Name.Feet));
        if (mp == null)
        {
          ec.Add(pin.Location, QCodeErrorId.PioNotCompatibleWithBody, pin.Name);
          continue;
        }


        if (mp.Supports(MicronPinFunction.Pwm) == false)
        {
          ec.Add(pin.Location, QCodeErrorId.PioMicronPinNotSupportPwm, pin.Name);
        }

      }
    }

    private void validateConfigs(IErrorCollect ec, IPioService service)
    {
      // Labels such as "SPIO1" or "mpio12" match, while "spio" with no digits does not; with no
      // configs at all, All is true and the legacy policy is chosen, but the loop then never runs.
      Regex pioNameRegex = new Regex(@"^(s|m)pio\d+$", RegexOptions.IgnoreCase);
      IValidatePolicy policy;

      if (service.Configs.All(c => pioNameRegex.IsMatch(c.Label)))
      {
        // pio file is legacy
        policy = new LegacyValidatePolicy(service);
      }
      else
      {
        policy = new ResonableValidatePolicy(service);
      }
      

      foreach (PwmConfig config in service.Configs)
      {
        policy.Validate(ec, config);


        // A config with no items also triggers this, since All is true on an empty list.
        if (config.Items.All(item => item.HasOutput() == false))
        {
          ec.Add(config.Location, QCodeErrorId.ConfigMustContainOneOutput);
        }

        foreach (var item in config.Items)
        {
          if (item.HasOutput())
          {
            string vioname = item.VioFile.Text;
            string signalname = item.SignalName.Text;
            if (service.SignalExists(vioname, signalname) == false)
            {
              // The location spans both the vio file and the signal name, and the message shows
              // them as "file.signal".
              ec.Add(TextLocationUtil.Merge(item.VioFile.Location, item.SignalName.Location), 
                QCodeErrorId.VioFileNotFound, vioname + "." + signalname);
            }
          }
        }
      }
    }


    interface IValidatePolicy
    { 
      void Validate(IErrorCollect ec, PwmConfig config);
    }

    /// <summary>
    /// Legacy validate policy.  Aka, the config name is MPIO or SPIO
    /// </summary>
    class LegacyValidatePolicy : IValidatePolicy
    {
      IPioService _service;
      public LegacyValidatePolicy(IPioService service)
      {
        _service = service;
      }
      #region IValidatePolicy Members

      /// <summary>
      /// For a multi config the limit is the pio pin count, and for a single config it is one; both
      /// use the same error id with the limit. For example, 3 pins and a multi config with 4 items
      /// reports 3.
      /// </summary>
      public void Validate(IErrorCollect ec, PwmConfig config)
      {
        if (this._service.IsMulti(config) &&
          config.Items.Count > _service.Pins.Count())
        {
          ec.Add(config.Location, QCodeErrorId.PioMultiConfigExceedPinCount, _service.Pins.Count());
          return;
        }

        if (this._service.IsSingle(config) && config.Items.Count > 1)
        {
          ec.Add(config.Location, QCodeErrorId.PioMultiConfigExceedPinCount, 1);
          return;
        }
      }

      #endregion
    }

    /// <summary>
    /// Reasonable validate policy.  This should be the default policy now
    /// </summary>
    class ResonableValidatePolicy : IValidatePolicy
    {
      IPioService _service;
      public ResonableValidatePolicy(IPioService service)
      {
        _service = service;
      }
      #region IValidatePolicy Members

      /// <summary>
      /// A multi config must have exactly as many items as there are pio pins; single configs are
      /// not checked by this policy.
      /// </summary>
      public void Validate(IErrorCollect ec, PwmConfig config)
      {
        if (this._service.IsMulti(config) &&
          config.Items.Count != _service.Pins.Count())
        {
          ec.Add(config.Location, QCodeErrorId.ConfigNameItemNoMatch, _service.Pins.Count());
          return;
        }          
      }

      #endregion
    }

  }
}
