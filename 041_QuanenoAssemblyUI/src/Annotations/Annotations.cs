using System;
using JetBrains.Annotations;
using System.Linq.Expressions;

namespace Quaneno.Assembly.UI.Annotations
{
	/// <summary>
	/// Indicates that the marked method builds string by format pattern and (optional) arguments.
	/// Parameter, which contains format string, should be given in constructor. 
	/// The format string should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method,
	  AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		/// <summary>
		/// Gives the name of the parameter that holds the format string. These attributes are
		/// metadata only and change nothing at run time.
		/// </summary>
		public StringFormatMethodAttribute(string formatParameterName)
		{
			FormatParameterName = formatParameterName;
		}

		public string FormatParameterName { get; private set; }
	}

	/// <summary>
	/// Marks a string parameter that takes the name of a parameter of the calling method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{
		public InvokerParameterNameAttribute()
		{ }
	}

	/// <summary>
	/// Indicates that marked element should be localized or not
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// With no argument, localization counts as required.
		/// </summary>
		public LocalizationRequiredAttribute() : this(true)
		{ }

		public LocalizationRequiredAttribute(bool required)
		{
			Required = required;
		}

		public bool Required { get; private set; }
	}

	/// <summary>
	/// Marks attribute classes that may only be used on types deriving from BaseType. AllowMultiple
	/// lets several base types be required. It is applied to itself with Attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		public BaseTypeRequiredAttribute([NotNull] Type baseType)
		{
			BaseType = baseType;
		}

		[NotNull]
		public Type BaseType { get; private set; }
	}
}
