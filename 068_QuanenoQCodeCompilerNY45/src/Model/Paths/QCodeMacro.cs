/*
 * Treats a macro as a path. It reuses the step list and name handling of QCodePath but overrides
 * validation and reference counting. It adds a settable current id and flags for use from the
 * foreground and the two background tasks.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// Macro definition.
  /// </summary>
  internal class QCodeMacro: QCodePath
  {
    #region Ctor

    public QCodeMacro()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Unlike the base method, this override checks for reserved names and records the macro as
    /// visited, but does not validate the macro's steps.
    /// </summary>
    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var validateService = provider.GetService<IValidateElementService>();
      var optionService = provider.GetService<IOptionService>();
      if (QCodeReservedNames.Exists(Name))
      {
        ec.Add(Location, QCodeErrorId.E1022, Name);
      }
      if (validateService.Contains(this))
      {
        return;
      }
      validateService.Add(this);
    }
    
    public override void AddRefCount(IServiceProvider provider)
    {
      base.AddRefCount(provider);
      if (RefCount > 1)
      {
        return;
      }
      // Steps are counted only on the first counted reference.
      for (var i = 0; i < this.StepsImpl.Count; ++i)
      {
        StepsImpl[i].calcRefCount(provider);
      }
    }

    #endregion

    #region Properties

    public int CurrentId
    {
      get
      {
        return this.currentId;
      }
      set
      {
        this.currentId = value;
      }
    }

    private int currentId = 0;

    public bool UsedInFg { get; set; }

    public bool UsedInBg1 { get; set; }

    public bool UsedInBg2 { get; set; }


    #endregion
  }
}
