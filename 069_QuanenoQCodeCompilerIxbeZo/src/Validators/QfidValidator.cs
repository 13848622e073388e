/*
 * Checks QFID options and QFID states. When QFIDSWITCH is On, validateOptions requires five
 * options, rejects a custom ECOSWITCH and range-checks both timers. Otherwise it reports every
 * QFID option that is set. Whatever the switch, it then checks pin options against the body, bit
 * size per mode, group and tag counts, and the force-group versus FC conflict. validateStates
 * allows one state and limits its tag paths to the group number. It also requires each named up or
 * down path to exist as a foreground path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
  /// <summary>
  /// Qfid Validator
  /// </summary>
  class QfidValidator : IIxbeZoValidator
  {
    #region IIxbeZoValidator Members

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      var qfid = provider.GetService<IQfidService>();
      var options = provider.GetService<IOptionService>();
      var paths = provider.GetService<IPathService>();

      validateOptions(ec, options);
      validateStates(ec, qfid.States, qfid, paths);
    }


    void validateOptions(IErrorCollect ec, IOptionService options)
    {
      // When the switch is On, each missing option here gets its own error, placed at the
      // QFIDSWITCH location.
      var requireds = new[] { OptionId.QFIDIOPIN, OptionId.QFIDTESTPORT, OptionId.QFIDTESTFEET, OptionId.QFIDMODE, OptionId.QFIDBITSIZE, };

      // Validate QFID
      OptionSwitch qfidswitch = OptionSwitch.On;
      // Any value other than On takes the else branch.
      if (qfidswitch.Equals(options.GetValue(OptionId.QFIDSWITCH)))
      {
        foreach (var req in requireds)
        {
          if (options.IsOptionSet(req) == false)
          {
            ec.Add(options.GetLocation(OptionId.QFIDSWITCH), QCodeErrorId.QfidMustContainQfidSwitch, req.QcText());
          }
        }

        // Check IR OPSWITCH COLLISION
        if (options.IsOptionSet(OptionId.ECOSWITCH))
        {
          var chipir = (IR)options.GetValue(OptionId.ECOSWITCH);
          if (chipir == IR.QuanenoCustom || chipir == IR.Custom)
          {
            ec.Add(options.GetLocation(OptionId.ECOSWITCH), QCodeErrorId.OptionConflict, OptionId.ECOSWITCH.QcText(), OptionId.QFIDSWITCH.QcText());
            ec.Add(options.GetLocation(OptionId.QFIDSWITCH), QCodeErrorId.OptionConflict, OptionId.QFIDSWITCH.QcText(), OptionId.ECOSWITCH.QcText());
          }
        }

        // Check test port timer
        if (options.IsOptionSet(OptionId.QFIDTESTTIMER))
        {
          var time = (int)options.GetValue(OptionId.QFIDTESTTIMER);
          // The accepted range is 3000 to 30000 inclusive, and the message appends "us"; for
          // example, 2500 is shown as "2500us".
          if (time < 3000 || time > 30000)
          {
            ec.Add(options.GetLocation(OptionId.QFIDTESTTIMER), QCodeErrorId.OptionValueInvalid, OptionId.QFIDTESTTIMER.QcText(), string.Format("{0}us", time));
          }
        }

        if (options.IsOptionSet(OptionId.QFIDSTDBYTIMER))
        {
          var time = (int)options.GetValue(OptionId.QFIDSTDBYTIMER);
          // The accepted range is 0 to 200000 inclusive.
          if (time < 0 || time > 200000)
          {
            ec.Add(options.GetLocation(OptionId.QFIDSTDBYTIMER), QCodeErrorId.OptionValueInvalid, OptionId.QFIDSTDBYTIMER.QcText(), string.Format("{0}us", time));
          }
        }
      }
      else
      {
        // check against other qfid options
        foreach (var op in requireds.Concat(new[] { OptionId.QFIDTIMEBASE, OptionId.QFIDTESTTIMER, OptionId.QFIDSTDBYTIMER, OptionId.QFIDOUTPIN }))
        {
          // With the switch not On, nine options are checked: the five required ones plus
          // timebase, both timers and out pin; each one that is set is flagged at its own
          // location.
          if (options.IsOptionSet(op))
          {
            ec.Add(options.GetLocation(op), QCodeErrorId.QfidOnlyConfigAvailableInSwitchOnMode, OptionId.QFIDSWITCH.QcText());
          }
        }
      }

      // Validate OpPin
      foreach (OptionId o in new OptionId[] { OptionId.QFIDTESTPORT, OptionId.QFIDTESTFEET, OptionId.QFIDOUTPIN })
      {
        if (options.IsOptionSet(o))
        {
          // The value is cast to PinName and must match a body pin on both port and feet.
          var pn = (PinName)options.GetValue(o);
          // A body that is not a mask ROM has no compatible pins.
          var rom = options.Body as IMicronMaskRom;
          if (rom == null || rom.Pins.Any(o1 => o1.Port == pn.Port && o1.Feet == pn.Feet) == false)
          {
            ec.Add(options.GetLocation(o), QCodeErrorId.PioNotCompatibleWithBody, pn.ToString());
          }
        }
      }

      // qfid mtp range
      if(options.IsOptionSet(OptionId.QFIDMODE) && options.IsOptionSet(OptionId.QFIDBITSIZE))
      {
        var mode = (QfidMode)options.GetValue(OptionId.QFIDMODE);
        var bitsize = (int)options.GetValue(OptionId.QFIDBITSIZE);
        // ByMTP allows 1 to 16 and ByCF allows 1 to 8; other modes are not range-checked. For
        // example, ByCF with 12 is an error.
        if (mode == QfidMode.ByMTP)
        {
          if (bitsize < 1 || bitsize > 16)
          {
            ec.Add(options.GetLocation(OptionId.QFIDBITSIZE), QCodeErrorId.OptionValueInvalid, OptionId.QFIDBITSIZE.QcText(), bitsize);
          }
        }
        else if (mode == QfidMode.ByCF)
        {
          if (bitsize < 1 || bitsize > 8)
          {
            ec.Add(options.GetLocation(OptionId.QFIDBITSIZE), QCodeErrorId.OptionValueInvalid, OptionId.QFIDBITSIZE.QcText(), bitsize);
          }
        }
      }

      // QFIDGROUPCOUNT
      if (options.IsOptionSet(OptionId.QFIDGROUPCOUNT))
      {
        var count = (int)options.GetValue(OptionId.QFIDGROUPCOUNT);
        // The accepted range is 0 to 511 inclusive.
        if (count < 0 || count > 511)
        {
          ec.Add(options.GetLocation(OptionId.QFIDGROUPCOUNT), QCodeErrorId.OptionValueInvalid, OptionId.QFIDGROUPCOUNT, count);
        }
      }

      // QFIDTAGCOUNT
      if (options.IsOptionSet(OptionId.QFIDTAGCOUNT))
      {
        var count = (int)options.GetValue(OptionId.QFIDTAGCOUNT);
        // The accepted range is 0 to 1023 inclusive.
        if (count < 0 || count > 1023)
        {
          ec.Add(options.GetLocation(OptionId.QFIDTAGCOUNT), QCodeErrorId.OptionValueInvalid, OptionId.QFIDTAGCOUNT, count);
        }
      }

      // FC option
      if (options.IsOptionSet(OptionId.QFIDFORCE_GROUP) && options.IsOptionSet(OptionId.QFIDMODE_FC))
      {
        ec.Add(options.GetLocation(OptionId.QFIDFORCE_GROUP), QCodeErrorId.OptionConflict, OptionId.QFIDFORCE_GROUP.QcText(), OptionId.QFIDMODE_FC.QcText());
        ec.Add(options.GetLocation(OptionId.QFIDMODE_FC), QCodeErrorId.OptionConflict, OptionId.QFIDMODE_FC.QcText(), OptionId.QFIDFORCE_GROUP.QcText());
      }

    }

    void validateStates(IErrorCollect ec, IEnumerable<IQCodeQfidState> states, IQfidService qfid, IPathService paths)
    {
      // With no states, nothing is checked.
      if (!states.Any())
        return;

      if (states.Count() > 1)
      {
        // The first state is kept, and each later one is reported at its own location.
        foreach (var s in states.Skip(1))
          ec.Add(s.Location, QCodeErrorId.QfidCanOnlyHaveOneState);
      }


      // validate group counts
      var tagGroupNum = qfid.TagGroupNum;
      foreach (var s in states)
      {
        // validate tag num
        if (tagGroupNum > 0 && s.Paths.Count > tagGroupNum)
        {
          var loc = s.Paths.ElementAt((int)tagGroupNum).Location.Merge(s.Paths.Last().Location);
          ec.Add(loc, QCodeErrorId.QfidTagGroupExceedLimitation, tagGroupNum);
        }

        foreach (var tagpath in s.Paths)
        {
          string up = tagpath.UpPath;
          string down = tagpath.DownPath;

          // An empty or null name, or "x" or "off" in any case, is skipped; any other name must
          // exist as a foreground path.
          if (!string.IsNullOrEmpty(up) && string.Compare("x", up, true) != 0 && string.Compare("off", up, true) != 0 && paths.Exists(up, ThreadType.FG) == false)
          { ec.Add(tagpath.Location, QCodeErrorId.PathNotFound, up); }

          if (!string.IsNullOrEmpty(down) && string.Compare("x", down, true) != 0 && string.Compare("off", down, true) != 0 && paths.Exists(down, ThreadType.FG) == false)
          { ec.Add(tagpath.Location, QCodeErrorId.PathNotFound, down); }
        }
      }
    }

    #endregion
  }
}
