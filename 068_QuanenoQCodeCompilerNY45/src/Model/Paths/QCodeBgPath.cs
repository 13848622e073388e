/*
 * Models a background task path. It keeps an ordered list of Step objects and exposes that list
 * both as Step and as IQCodeStep. It also records whether the task is used from normal context and
 * from interrupt context. Validation and reference counting walk the steps under guards that stop
 * a path reached several times from walking them again. Accept hands the path to a visitor. The
 * two concrete kinds are told apart by type tests on the instance.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// Background task implementation.
  /// </summary>
  internal abstract class QCodeBgPath: QCodeElement, IQCodePath
  {
    #region Fields
    
  	private int id;
    private string name;
    private bool usedNormally;
    private bool usedInInterrupt;
  	private readonly List<Step> steps = new List<Step>();

  	#endregion

  	#region Ctor
    
    public QCodeBgPath()
    {
      // Steps is built from the readonly steps field, which StepsImpl also returns, so StepsImpl
      // always yields that one list object.
      this.Steps = new CastList<Step, IQCodeStep>(this.steps);
    }

    #endregion

    #region Properties
    
  	/// <summary>
  	/// True for a normal background task.
  	/// </summary>
  	public bool IsBg1 => this is QCodeBgPath1;
  	/// <summary>
  	/// True for a second background task.
  	/// </summary>
  	public bool IsBg2 => this is QCodeBgPath2;

    /// <summary>
    /// Id of path. First, second or interrupt.
    /// </summary>
	  public int Id
	  {
	    get
	    {
        return this.id;
	    }
	    internal set
	    {
        this.id = value;
	    }
	  }
    /// <summary>
    /// Name from source code.
    /// </summary>
    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }
    
    public IList<IQCodeStep> Steps { get; }

    public List<Step> StepsImpl => this.steps;

	  /// <summary>
    /// Used in normal context.
    /// </summary>
    public bool UsedNormally {
      get {
        return this.usedNormally;
      }
      set{
        this.usedNormally = value;
      }
    }
    /// <summary>
    /// Used in interrupt context.
    /// </summary>
    public bool UsedInInterrupt {
      get {
        return this.usedInInterrupt;
      }
      set{
        this.usedInInterrupt = value;
      }
    }

    #endregion

    #region Methods

    public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var validateService = provider.GetService<IValidateElementService>();
      var optionService = provider.GetService<IOptionService>();
      
      // The reserved-name check sits before the visited-set guard, so it runs on every call to
      // validate, not only the first.
      if(QCodeReservedNames.Exists(this.Name))
      {
        ec.Add(Location, QCodeErrorId.E1022, Name);
      }
      // A path already recorded by the validate service returns here, so its steps are validated
      // and E1016 is checked at most once per service.
      if(validateService.Contains(this))
      {
        return;
      }
      validateService.Add(this);
      for(var i = 0; i < this.steps.Count; ++i)
      {
        this.steps[i].validate(ec, provider);
      }

      // E1016 needs the NY6000 family and both usage flags together; for example, UsedNormally
      // true with UsedInInterrupt false gives no error.
      if(optionService.ChipFamily == ChipFamily.NY6000
        && this.UsedNormally && this.UsedInInterrupt)
      {
        ec.Add(this.Location, QCodeErrorId.E1016, this.Name);
      }
    }
    
    public override void AddRefCount(IServiceProvider provider)
    {
      base.AddRefCount(provider);
      // After the base call, the steps pass on reference counts only while RefCount is at most 1,
      // so a path referenced from several places counts its steps once.
      if(RefCount > 1)
      {
        return;
      }
      for(var i = 0; i < this.steps.Count; ++i)
      {
        steps[i].calcRefCount(provider);
      }
    }

	  public void Accept(IQCodeModelVisitor visitor)
	  {
		  visitor.VisitPath(this);
	  }

	  #endregion

	}
}
