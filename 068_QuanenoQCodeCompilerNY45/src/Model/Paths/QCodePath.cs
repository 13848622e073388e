/*
 * Implements a generic path, which its summary calls a state. It owns a list of Step objects and
 * derives a PathType from its name. validate and AddRefCount each walk the steps behind a guard,
 * so a path shared by several references does each walk once. Accept passes the path to a visitor.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// Implementation of state
  /// </summary>
  internal class QCodePath: QCodeElement, IQCodePath
  {
    #region Fields
  	private string name = string.Empty;
    #endregion

    #region Ctor

    public QCodePath()
    {
    	this.StepsImpl = new List<Step>();
      // Steps is built from the list object StepsImpl holds, so StepsImpl must be assigned first.
      this.Steps = new CastList<Step, IQCodeStep>(this.StepsImpl);
    }

    #endregion

    #region Methods

    public virtual void validate(IErrorCollect ec, IServiceProvider provider)
    {
			var validateService = provider.GetService<IValidateElementService>();
			var optionService = provider.GetService<IOptionService>();
      // A path already recorded by the validate service is skipped, so its steps are validated at
      // most once per service.
      if(validateService.Contains(this))
      {
        return;
      }
      validateService.Add(this);
      for(var i = 0; i < StepsImpl.Count; ++i)
      {
        StepsImpl[i].validate(ec, provider);
      }
    }

    public override void AddRefCount(IServiceProvider provider)
    {
      base.AddRefCount(provider);
      if(RefCount > 1)
      {
        return;
      }
      for(var i = 0; i < this.StepsImpl.Count; ++i)
      {
        StepsImpl[i].calcRefCount(provider);
      }
    }

	  public void Accept(IQCodeModelVisitor visitor)
	  {
		  visitor.VisitPath(this);
	  }

	  #endregion

    #region Properties

    public List<Step> StepsImpl { get; }

    /// <summary>
    /// Used in normal context.
    /// </summary>
    public bool UsedNormally { get; set; }

    /// <summary>
    /// Used in interrupt context.
    /// </summary>
    public bool UsedInInterrupt { get; set; }

    public string Name 
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
        // Setting Name also sets Type through EnumHelper, so Type follows every change of name.
        this.Type = EnumHelper.ConvertFrom<PathType>(value);
      }
    }

    public PathType Type { get; private set; }


    public IList<IQCodeStep> Steps { get; }

    #endregion

  }
}
