/*
 * Holds the most recently awakened instance statically, reachable through getInstanse, and plays
 * mDeductGold once through the AudioSource on the same object.
 */
using UnityEngine;

namespace Assets.scripts.com.sellelio.pk.manager {

	public class SoundsManager : MonoBehaviour {

		public AudioClip mDeductGold;
		private static SoundsManager mInstance;

		void Awake () {
			mInstance = this;
		}

		public static SoundsManager getInstanse () {
			return mInstance;
		}

		public void PlayDeductGold () {
			GetComponent<AudioSource> ().PlayOneShot (mDeductGold);
		}
	}
}
