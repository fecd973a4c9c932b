// Stand-in for the phone's host app, reached through Unity's Java bridge: a plain replacement in
// which the current activity is a key/value store of the host app's preferences. The scripts call
// it only for getPreferenceString (Call<string>) and setPreferenceString (Call).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class AndroidJavaObject : IDisposable {
		/// <summary>
		/// The host app's preferences, which the example host fills from its arguments.
		/// </summary>
		public static readonly Dictionary<string, string> preferences = new Dictionary<string, string>();

		static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();

		public T GetStatic<T>(string fieldName) { return (T)(object)currentActivity; }

		/// <summary>
		/// getPreferenceString(key): the value set, null for a key never set.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) {
			string value;
			preferences.TryGetValue((string)args[0], out value);
			return (T)(object)value;
		}

		/// <summary>
		/// setPreferenceString(key, value): keeps the value.
		/// </summary>
		public void Call(string methodName, params object[] args) { preferences[(string)args[0]] = (string)args[1]; }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { }
	}
}
