using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.scripts.com.sellelio.pk.service {

	/// <summary>
	/// The player's progress, a value per key, each key saved in a file of its own name under
	/// Application.persistentDataPath; "0" for a key never saved.
	/// </summary>
	public class ReadWriteData {

		public static Dictionary<string, string> RoleInfo = ReadFile ();

		private static Dictionary<string, string> ReadFile () {
			Dictionary<string, string> info = new Dictionary<string, string> ();
			List<string> keys = new List<string> { "Money", "DefaultRole" };
			for (int i = 0; i < 4; i++) {
				keys.Add ("Ability" + i);
				keys.Add ("Skill" + i);
				keys.Add ("RoleType" + i);
				if (i < 3)
					keys.Add ("Prop" + i);
			}
			string folder = Application.persistentDataPath;
			foreach (string key in keys) {
				string path = Path.Combine (folder, key);
				info[key] = File.Exists (path) ? File.ReadAllText (path).Trim () : "0";
			}
			return info;
		}

		public static void WriteFile (string key) {
			File.WriteAllText (Path.Combine (Application.persistentDataPath, key), RoleInfo[key]);
		}
	}
}
