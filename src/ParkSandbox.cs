/*
 * A park activity whose cancel check refuses only the visitor held in characterDoingActivity.
 */
using UnityEngine;

namespace SytaVex {

    public class ParkSandbox : ParkActivity {

		ParkCharacter characterDoingActivity;

		public override bool CanCancelCharacter(ParkCharacter pc) {
			return pc != characterDoingActivity;
		}
	}
}
