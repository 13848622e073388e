/*
 * Represents a named state title that holds a list of QCodeStatePath entries and an Id. validate
 * checks only its name and the number of its paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.States
{
  /// <summary>
  /// State title.
  /// </summary>
  internal class QCodeActionMarkState: QCodeElement, IQCodeMarkState
  {
	  #region Fields

  	private string name;
	  private readonly List<QCodeStatePath> paths = new List<QCodeStatePath>();

	  #endregion
		#region Ctor

		public QCodeActionMarkState()
		{
		}

	  #endregion

		#region Methods

	  /// <summary>
	  /// Only the name and the path count are checked here; the paths themselves are not validated.
	  /// </summary>
	  public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      if(QCodeReservedNames.Exists(Name))
      {
        ec.Add(Location, QCodeErrorId.E1022, Name);
      }
      // The limit is 255 paths: 255 passes, while 256 adds E1038 with 255 as its argument.
      if(paths.Count > 255)
      {
        ec.Add(Location, QCodeErrorId.E1038, 255);
      }
    }
    
    public override void AddRefCount(IServiceProvider provider)
    {
      base.AddRefCount(provider);
      var pathService = provider.GetService<IPathService>();
    }

		#endregion

	  #region Properties

		public string Name
	  {
	    get
	    {
        return name;
	    }
	    set
	    {
        name = value;
	    }
	  }

    /// <summary>
    /// Represent order number in output files.
    /// </summary>
    public int Id { get; set; }

	  public List<QCodeStatePath> Paths => paths;

    #endregion

	}
}
