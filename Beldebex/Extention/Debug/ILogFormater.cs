/*
 * Defines one method that turns a name, length, content and time into log text.
 */
using System;

namespace Beldebex.Extention.Debug
{
	public interface ILogFormater
	{
		string GetText(string name, int length, string content, DateTime time);
	}
}
