using System;
using System.Collections.Generic;

using Quaneno.CodeDom;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Util.Message;

namespace Quaneno.QCode.Parser
{
	/// <summary>
	/// Description description handler
	/// </summary>
	public class ErrorHandler
	{
		#region Constructors

		/// <summary>
		/// Initialize a new instance of <see cref="ErrorHandler"/>.
		/// </summary>
		public ErrorHandler()
		{
			Errors = new List<Error>();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Add error.
		/// </summary>
		/// <param name="errrCode"></param>
		/// <param name="startLocation">Start location for error.</param>
		/// <param name="endLocation">End location for error.</param>
		/// <param name="quotes"></param>
		public void AddError(ParserErrorCodes errrCode, CodeLocation startLocation, CodeLocation endLocation, params object[] quotes)
		{
			// Only casts the enum to its numeric code. The message lookup happens in the Error
			// constructor.
			AddError((int)errrCode, startLocation, endLocation, quotes);
		}
		/// <summary>
		/// Add error.
		/// </summary>
		/// <param name="code"></param>
		/// <param name="startLocation">Start location for error.</param>
		/// <param name="endLocation">End location for error.</param>
		/// <param name="quotes"></param>
		public void AddError(int code, CodeLocation startLocation, CodeLocation endLocation, params object[] quotes)
		{
			// Locations are attached after construction, so a failed message lookup or format
			// throws before anything is added.
			var err = new Error(code, quotes)
			{
				StartLocation = startLocation,
				EndLocation = endLocation,
			};

			Errors.Add(err);

		}

		/// <summary>
		/// Takes free text with no message lookup. The error gets number 0 and is always Task
		/// Error. o must not be null, since its locations are read.
		/// </summary>
		public void AddError(string mes, CodeObject o)
		{
			var err = new Error
			{
				Description = mes,
				StartLocation = o.StartLocation,
				EndLocation = o.EndLocation,
				Task = TaskType.Error,
			};

			Errors.Add(err);
		}

		public void Sort()
		{
			// List.Sort is not stable, so errors at the same start position may change their
			// relative order. Every error must have a non-null StartLocation, or the comparer
			// throws.
			Errors.Sort(new ErrComparer());
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get errors.
		/// </summary>
		public List<Error> Errors { get; }

		#endregion

		#region class ErrComparer

		/// <summary>
		/// 錯誤訊息比較元物件
		/// </summary>
		private class ErrComparer : IComparer<Error>
		{
			/// <summary>
			/// 比較2個錯誤訊息
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			/// <returns>x小於y應該回傳-1</returns>
			public int Compare(Error x, Error y)
			{
				// Ordering is by start line, then start column. End locations are ignored, so
				// errors starting at the same point compare equal.
				if (x.StartLocation.Line < y.StartLocation.Line)
				{
					return -1;
				}
				if (x.StartLocation.Line > y.StartLocation.Line)
				{
					return 1;
				}

				//line 相等
				if (x.StartLocation.Column < y.StartLocation.Column)
				{
					return -1;
				}
				else if (x.StartLocation.Column > y.StartLocation.Column)
				{
					return 1;
				}
				else
				{
					//Column 也相等表示為相同位置
					return 0;
				}
			}
		}

		#endregion
	}
}
