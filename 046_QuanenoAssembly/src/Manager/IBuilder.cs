/*
 * Disposable builder whose Build call produces an IResult.
 */
using System;

namespace Quaneno.Assembly.Manager
{
	interface IBuilder : IDisposable
	{
		IResult Build();
	}
}
