/*
 * Writes progress, messages and errors to standard output, each as one line with a fixed prefix.
 */
using System;

namespace Quaneno.QWriter.Core;

public static class ConsoleReturn
{
	public static void Progress(int progress)
	{
		Console.WriteLine(string.Format("progress {0}%", progress));
	}

	public static void Message(string message)
	{
		Console.WriteLine("msg: " + message);
	}

	public static void ErrorMessage(string errorMessage)
	{
		Console.WriteLine("error: " + errorMessage);
	}
}
