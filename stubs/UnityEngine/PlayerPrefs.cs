// Stand-in for Unity's PlayerPrefs: int values, saved as key=value lines to PlayerPrefs.txt in
// the working directory and read back at first use.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int> ();
					if (File.Exists (FileName)) {
						foreach (string line in File.ReadAllLines (FileName)) {
							string[] pair = line.Split ('=');
							values [pair [0]] = int.Parse (pair [1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt (string key, int defaultValue = 0) {
			int value;
			return Values.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			Values [key] = value;
		}

		/// <summary>
		/// Only Save writes the file here; Unity also saves PlayerPrefs when the application quits,
		/// which this stub's Application.Quit does not.
		/// </summary>
		public static void Save () {
			File.WriteAllLines (FileName, Values.Select (pair => pair.Key + "=" + pair.Value));
		}

		public static void DeleteAll () {
			values = new Dictionary<string, int> ();
			File.Delete (FileName);
		}
	}
}
