/*
 * A swing activity with a queue of up to three visitors, each assigned a waiting slot to the left
 * of the swing. Every frame, Update starts the ride for the front visitor once it stands on its
 * slot and faces the swing, and turns the other waiting visitors toward it. The ride seats the
 * visitor on the chair and swings through growing and then shrinking angles. It then releases the
 * visitor, awards a diamond and moves the rest of the queue up one slot.
 */
using DG.Tweening;
using UnityEngine;

namespace SytaVex {

    public class ParkSwing : ParkActivity {

		/// <summary>
		/// Angles are in degrees and durations in seconds. The chair tilts by ROTATION_CHAIR on
		/// each half-swing while the frame rotates by the current angle.
		/// </summary>
		private static float ROTATION_CHAIR = 20;
		private static float MAX_ROTATION = 45;
		private static float SPEED = 0.5f;
		private static float SPEED_CHAIR = 0.25f;

		private static int MAX_PLAYER_WAITING = 3;

		private GameObject _swingUp;
		private GameObject _swingLow;
		ParkCharacter characterDoingActivity;
		Transform characterOldParent;

		void Awake() {
			nb_maxCharacters = MAX_PLAYER_WAITING;
			_swingUp = Utils.GetChildGameObjectByName(gameObject, "swing-main");
			_swingLow = Utils.GetChildGameObjectByName(gameObject, "swing-low");
		}

		/// <summary>
		/// Each call swings forward and then back at the same angle. Going up, the angle grows 5,
		/// 10, and so on to 45. At 45 the direction flips and 45 is swung once more. It then
		/// shrinks 40, 35, and so on, and after the swing at 5 it reaches 0, which ends the ride.
		/// </summary>
		private void DoAction(float angle = 5, bool up = true) {
			_swingLow.transform.DOLocalRotate(Vector3.right * ROTATION_CHAIR, SPEED_CHAIR);
			_swingUp.transform.DOLocalRotate(Vector3.right * angle, SPEED).OnComplete(() => {
				_swingLow.transform.DOLocalRotate(Vector3.left * ROTATION_CHAIR, SPEED_CHAIR);
				_swingUp.transform.DOLocalRotate(Vector3.left * angle, SPEED).OnComplete(() => {
					if(up && angle >= MAX_ROTATION) { // On change de direction
						DoAction(angle, false);
					} else{
						if(up) {
							angle += 5;
						} else {
							angle -= 5;
						}
						if (angle == 0) { // On a fini
							_swingLow.transform.DOLocalRotate(Vector3.zero, SPEED_CHAIR);
							AnimationFinish();
						} else { // On continue
							DoAction(angle, up);
						}
					}
				}
				);
			});
		}

		void Update() {
			foreach (ParkCharacter character in characters) {
				// A visitor is handled only once it is within 0.1 of its waiting slot.
				if (Vector3.Distance(character.transform.position, GetPositionWaiting(character)) < 0.1f) {
					Quaternion dest = Quaternion.LookRotation(transform.position - character.transform.position, Vector3.up);
					// The ride starts once, for the front visitor facing the swing within 1
					// degree. Until then that visitor falls into the else branch and keeps
					// turning.
					if (characters.IndexOf(character) == 0 && Quaternion.Angle(character.transform.localRotation, dest) < 1) {
						if(characterDoingActivity != character) {
							Animation(character);
						}
						characterDoingActivity = character;
					} else {
						if(character != characterDoingActivity) {
							character.characterAnimation.StopAll();
							// RotateTowards turns the visitor by at most DEGREE_SPEED degrees per
							// frame.
							character.transform.localRotation = Quaternion.RotateTowards(character.transform.localRotation, dest, ParkCharacter.DEGREE_SPEED);
						}
					}
				}
			}
		}

		private void Animation(ParkCharacter pc) {
			// The agent is disabled so the tweens can move the visitor. Parenting the visitor to
			// the chair makes it follow the swing, and the old parent is kept so it can be
			// restored at the end.
			pc.navMeshAgent.enabled = false;
			characterOldParent = pc.transform.parent;
			pc.transform.parent = _swingLow.transform;
			pc.transform.DOLocalMove(new Vector3(0,-0.4f, 0), 1).OnComplete(() => {
				Vector3 v = pc.transform.localEulerAngles;
				v.y = 180;
				pc.transform.DORotate(v, 0.2f).OnComplete(() => {
					pc.stopFocus = true;
					DoAction();
				});
			});
		}

		private void AnimationFinish() {
			// The rider is cleared before RemoveCharacter, so the visitor can be cancelled again
			// and the next front visitor can start a ride. The removal also sends the remaining
			// visitors to their new slots.
			ParkCharacter pc = characterDoingActivity;
			pc.stopFocus = false;
			characterDoingActivity = null;
			pc.transform.parent = characterOldParent;
			RemoveCharacter(pc);
			// The visitor is moved 1.5 units back along z before navigation resumes and the
			// diamond is awarded.
			pc.transform.DOMove(transform.position + new Vector3(0, 0, -1.5f), 1).OnComplete(() => {
				pc.navMeshAgent.enabled = true;
				pc.navMeshAgent.destination = pc.transform.position;
				pc.Move(pc.park.GetDestination());
				pc.AddDiamond();
			});
		}

		public override bool AddCharacter(ParkCharacter character) {
			bool added = base.AddCharacter(character);
			// A waiting slot is assigned only when the base accepts the visitor.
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
		/// Slots run leftward from 2.5 units away, 2 units apart: index 0 is 2.5 away and index 2
		/// is 6.5 away.
		/// </summary>
		public Vector3 GetPositionWaiting(ParkCharacter character) {
			int position = characters.IndexOf(character);
			float more = position * 2;
			return transform.position + (Vector3.left * 2.5f) + (Vector3.left * more);
		}

		public override bool CanCancelCharacter(ParkCharacter pc) {
			return pc != characterDoingActivity;
		}
	}
}
