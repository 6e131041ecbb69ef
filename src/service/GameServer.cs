using UnityEngine;

namespace Assets.scripts.com.sellelio.pk.service {

	public class GameServer {

		// The player's saved value for the key.
		public static string OnCheckRole (string key) {
			return ReadWriteData.RoleInfo[key];
		}

		// Reports a purchase on the game's log: item id 1..16, amount, gold paid.
		public static void buyItem (int item, int amount, int price) {
			Debug.Log ("buyItem item " + item + ", amount " + amount + ", price " + price);
		}
	}
}
