//Stand-in for Firebase Analytics, which can't be had here: an event is written to the console.
using System;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name) {
			Console.WriteLine ("analytics " + name);
		}
	}
}
