/*
 * A toboggan activity with a queue of up to three visitors, each assigned a waiting slot to the
 * left. Every frame, Update starts the ride for the front visitor once it stands on its slot and
 * faces the slide, and turns the others toward it. When the ride ends, the visitor is removed, the
 * rest move up one slot, and the visitor walks off with a diamond.
 */
using DG.Tweening;
using UnityEngine;

namespace SytaVex {

    public class ParkToboggan : ParkActivity {

		private static int MAX_PLAYER_WAITING = 3;

		ParkCharacter characterDoingActivity;

		void Awake() {
			nb_maxCharacters = MAX_PLAYER_WAITING;
		}

		void Update() {
			foreach(ParkCharacter pc in characters) {
				// A visitor is handled only within 0.1 of its slot. The ride starts once, for the
				// front visitor facing the slide within 1 degree; until then it keeps turning in
				// the else branch.
				if(Vector3.Distance(pc.transform.position, GetPositionWaiting(pc)) < 0.1f) {
					Quaternion dest = Quaternion.LookRotation(transform.position - pc.transform.position, Vector3.up);
					if (characters.IndexOf(pc) == 0 && Quaternion.Angle(pc.transform.localRotation, dest) < 1) {
						if(characterDoingActivity != pc) {
							Animation(pc);
						}
						characterDoingActivity = pc;
					} else {
						if(pc != characterDoingActivity) {
							pc.characterAnimation.StopAll();
							pc.transform.localRotation = Quaternion.RotateTowards(pc.transform.localRotation, dest, ParkCharacter.DEGREE_SPEED);
						}
					}
				}
			}
		}

		private void Animation(ParkCharacter pc) {
			// With the agent disabled, the tweens alone move the visitor for the whole ride.
			pc.navMeshAgent.enabled = false;
			// The visitor climbs, steps to the top, waits a random 0.5-2 s, then slides 2.2 units
			// to the right, tilting as it starts and straightening as it lands.
			pc.transform.DOMove(transform.position + new Vector3(-1.25f, 1.5f, 0), 2).OnComplete(() => {
				pc.transform.DOMove(transform.position + new Vector3(-1, 1.5f, 0), 0.5f).OnComplete(() => {
					pc.transform.DOMove(transform.position + new Vector3(2.2f, 0, 0), 0.8f).SetDelay(Random.Range(0.5f, 2f)).OnStart(() => {
						pc.transform.DORotate(pc.transform.localEulerAngles + new Vector3(-45, 0, 0), 0.45f);
					}).OnComplete(() => {
						pc.transform.DORotate(pc.transform.localEulerAngles - new Vector3(-45, 0, 0), 0.25f).OnComplete(() => {
							// The rider is cleared before removal so the next front visitor can
							// start in Update and this one can be cancelled again. The agent's
							// destination is then reset to where the tween left the visitor before
							// Move picks a park destination.
							characterDoingActivity = null;
							RemoveCharacter(pc);
							pc.navMeshAgent.enabled = true;
							pc.navMeshAgent.destination = pc.transform.position;
							pc.Move(pc.park.GetDestination());
							pc.AddDiamond();
						});
					});
				});
			});
		}

		public override bool AddCharacter(ParkCharacter character) {
			bool added = base.AddCharacter(character);
			if (added) character.SetDestination(GetPositionWaiting(character), null);
			return added;
		}

		public override void RemoveCharacter(ParkCharacter character) {
			base.RemoveCharacter(character);
			foreach (ParkCharacter orderCharacter in characters) {
				orderCharacter.SetDestination(GetPositionWaiting(orderCharacter), null);
			}
		}

		/// <summary>
		/// Slots run leftward from 2.25 units away, 1.5 units apart: index 0 is 2.25 away, 1 is
		/// 3.75 and 2 is 5.25.
		/// </summary>
		public Vector3 GetPositionWaiting(ParkCharacter character) {
			int position = characters.IndexOf(character);
			float more = position * 1.5f;
			return transform.position + (Vector3.left * 2.25f) + (Vector3.left * more);
		}

		public override bool CanCancelCharacter(ParkCharacter pc) {
			return pc != characterDoingActivity;
		}
	}
}
