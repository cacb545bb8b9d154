/*
 * Holds a single public static Dispatcher field, null until some caller assigns it.
 */
using System.Windows;
using System.Windows.Threading;

namespace Beldebex.Extention.Classes
{
	public static class AppEx
	{
		public static Dispatcher CurrentDispatcher;
	}
}
