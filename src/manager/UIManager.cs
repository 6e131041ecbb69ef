using UnityEngine;

namespace Assets.scripts.com.sellelio.pk.manager {

	/// <summary>
	/// On the UI root: shows and destroys the screens, by index (0 selection, 1 level select, 3 shop).
	/// </summary>
	public class UIManager : MonoBehaviour {

		public GameObject[] mUI;

		void Awake () {
			Share.mUIManager = this;
		}

		public void showUI (int index) {
			mUI[index].SetActive (true);
		}

		public void DestroyUI (int index) {
			Object.Destroy (mUI[index]);
		}
	}
}
