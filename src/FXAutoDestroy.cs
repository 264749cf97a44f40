/*
 * Destroys an effect object, checking every 0.1 s, once it has no active children left or three
 * seconds have passed.
 */
using UnityEngine;

namespace SytaVex {
	public class FXAutoDestroy : MonoBehaviour {

        private static float UPDATE_TIME = 0.1f;

        private static float MAX_TIME_ALIVE = 3f;

		private float _time;

		void Start() {
			_time = Time.time;
			InvokeRepeating("CheckForDestruction", UPDATE_TIME, UPDATE_TIME);
		}

	    void CheckForDestruction()
		{
		    // A count of one means only the object's own Transform was found.
		    if(GetComponentsInChildren<Transform>().Length == 1 || _time + MAX_TIME_ALIVE < Time.time)
            {
		        Destroy(gameObject);
		    }
		}

	}
}
