/*
 * Base class for every step in a path. It keeps the step's location, name and type, plus links to
 * its foreground path, background path, macro and parent path, and derives the InSubroutine,
 * InInterrupt and Bg1/Bg2/Fg flags from those links. Subclasses must supply collectInformation and
 * validate. codegen throws NotSupportedException unless overridden, while calcRefCount and Resolve
 * do nothing by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.CodeGen;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Resources;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Preprocessor;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
	internal abstract class Step 
		: IQCodeStep
		, IUsageRestrictedStep
	{
		Quaneno.QCode.Compiler.NY9T.Model.Paths.NY9TQCodeBgPath bgPath;
		bool inMacro;
		ITextLocation location;
		Quaneno.QCode.Compiler.NY9T.Model.Paths.QCodeMacro macro;
		String name = "";
		NY9TQCodePath path;
		StepType type;

		protected Step ()
		{
}

		public abstract void collectInformation (System.IServiceProvider provider);
		public abstract void validate (IErrorCollect ec, System.IServiceProvider provider);
		public virtual Quaneno.QCode.Compiler.NY9T.Model.Paths.NY9TQCodeBgPath BgPath {
			get{ return bgPath; }
			set{ bgPath = value; }
		}

		public virtual NY9TQCodePath FgPath {
			get{ return path; }
			set{ path = value; }
		}

		public bool InMacro {
			get{ return inMacro;		}
			set{ inMacro = value;	}
		}

		public bool InSubroutine {
			get{ return ParentPath is QCodeSubroutine; }
		}


		public virtual ITextLocation Location {
			get{ return location; }
			set{ location = value; }
		}

		public virtual QCodeMacro Macro {
			get{ return macro; }
			set{ macro = value; }
		}

		public String Name {
			get{ return name; }
			set{ name = value; }
		}

		public virtual String OriginalText {
			get{ return string.Empty; }
		}

		public IQCodePath ParentPath { get; set;}

		/// <summary>
		/// Every step reports itself resolved; subclasses cannot override this.
		/// </summary>
		public bool Resolved {
			get{ return true; }
		}

		public virtual QCodeSubroutine Subroutine {
			get{ return this.ParentPath as QCodeSubroutine; }
		}
		/// <summary>
		/// Gets or sets the type of this step.
		/// </summary>
		/// <value>
		/// type of this step.
		/// </value>
		public StepType Type {
			get{ return type; }
			set{ type = value; }
		}

		internal bool InInterrupt {
			// True only when a foreground path is set and its name equals "Interrupt" ignoring
			// case, so "INTERRUPT" also qualifies.
			get{ return path != null && string.Compare (path.Name, "Interrupt", true) == 0; }
		}

		protected bool IsBg1 {
			get{ return bgPath != null && bgPath.IsBg1; }
		}

		protected bool IsBg2 {
			get{ return bgPath != null && bgPath.IsBg2; }
		}

		protected bool IsFg {
			get{ return FgPath != null; }
		}

		public virtual void Accept(IQCodeModelVisitor visitor)
		{
			visitor.VisitStep (this);
		}

		public virtual void calcRefCount (System.IServiceProvider provider){}
		public virtual Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen (System.IServiceProvider provider){ throw new NotSupportedException (); }
		public virtual void Resolve (System.IServiceProvider provider){}

		/// <summary>
		/// Empty by default, so a step restricts nothing unless a subclass lists path types.
		/// </summary>
		protected virtual IEnumerable<PathType> ForbiddenPaths {
			get { return Enumerable.Empty<PathType> (); }
		}
		
		/// <summary>
		/// Returns false for paths that are not NY9T paths, and for path types the chip body does
		/// not support, even when ForbiddenPaths lists them. Otherwise it reports whether the path
		/// type is listed.
		/// </summary>
		public virtual bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider) {
			var qnp = path as NY9TQCodePath;
			if (qnp == null) 
				return false;
			var option = provider.GetService<Quaneno.QCode.Compiler.NY9T.Services.IOptionService> ();
			var pathType = qnp.Type;
			if(!PathTypeUtil.Supports(pathType, option.Body.Id))
				return false;
			return ForbiddenPaths.Contains(pathType);
		}
	}
}
