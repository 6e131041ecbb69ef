using UnityEngine;

namespace Assets.scripts.com.sellelio.pk.manager {

	/// <summary>
	/// The menu's decoration; mMenuStyle is its look in the menu.
	/// </summary>
	public class DecYeZiManager : MonoBehaviour {

		public GameObject mMenuStyle;
		private static DecYeZiManager mInstance;

		void Awake () {
			mInstance = this;
		}

		public static DecYeZiManager getInstanse () {
			return mInstance;
		}

		public void ShowMenuStyle () {
			mMenuStyle.SetActive (true);
		}
	}
}
