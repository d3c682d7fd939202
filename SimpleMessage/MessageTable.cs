/*
 * Holds a shared array of message strings, empty by default.
 */
namespace SimpleMessage
{
	internal static class MessageTable
	{
		public static string[] Messages = new string[0];
	}
}
