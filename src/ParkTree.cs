/*
 * Runs a tree activity for one character at a time. Accepted characters queue to the left of the
 * tree; the one at the head, once in place and facing the tree, plays a chain of tweens and then
 * returns to the park with a diamond. characterDoingActivity marks that character so the sequence
 * starts only once and the character cannot be cancelled mid-way.
 */
using UnityEngine;
using DG.Tweening;

namespace SytaVex {
	public class ParkTree : ParkActivity {

        private ParkCharacter characterDoingActivity;

        private static int MAX_PLAYER_WAITING = 1;

        private void Awake() {
            // Sets the base class's nb_maxCharacters to this activity's limit of one.
            nb_maxCharacters = MAX_PLAYER_WAITING;
        }

        void Update () {
            // A character is handled only within 0.1 units of its queue spot. The head first turns
            // through the else branch until it is within 1° of facing the tree, then starts the
            // sequence.
            foreach (ParkCharacter curParkCharacter in this.characters) {
                if (Vector3.Distance(curParkCharacter.transform.position, GetPositionWaiting(curParkCharacter)) < 0.1f){
                    Quaternion target = Quaternion.LookRotation(this.transform.position - curParkCharacter.transform.position, Vector3.up);
                    if (characters.IndexOf(curParkCharacter) == 0 && Quaternion.Angle(curParkCharacter.transform.localRotation, target) < 1f) {
                        if (characterDoingActivity != curParkCharacter) {
                            Animation(curParkCharacter);
                        }
                        characterDoingActivity = curParkCharacter;
                    } else {
                        if (curParkCharacter != characterDoingActivity) {
                            curParkCharacter.characterAnimation.StopAll();
                            // Turns by at most DEGREE_SPEED degrees per frame toward the tree.
                            curParkCharacter.transform.localRotation = Quaternion.RotateTowards(curParkCharacter.transform.localRotation, target, ParkCharacter.DEGREE_SPEED);
                        }
                    }
                }
            }
        }

        private void Animation(ParkCharacter pc) {
            // The agent is switched off so the tweens alone move the transform, and switched back
            // on at the end.
            pc.navMeshAgent.enabled = false;
            // The whole chain takes 1.5 + 0.2 + 0.2 + 10 + 0.2 + 0.2 + 1.5 = 13.8 s.
            pc.transform.DOMove(this.transform.position + new Vector3(0f, 0f, -1f), 1.5f).OnComplete(() => {
                Vector3 rot = pc.transform.localEulerAngles;
                rot.y = 180f;
                pc.transform.DORotate(rot, 0.2f).OnComplete(() => {
                    pc.transform.DORotate(pc.transform.localEulerAngles + new Vector3(-20f, 0f, 0f), 0.2f).OnComplete(() => {
                        pc.transform.DORotate(pc.transform.localEulerAngles - new Vector3(-1f, 0f, 0f), 10f).OnComplete(() => {
                            pc.transform.DORotate(pc.transform.localEulerAngles + new Vector3(21f, 0f, 0f), 0.2f).OnComplete(() => {
                                rot = pc.transform.localEulerAngles;
                                rot.y = 90f;
                                pc.transform.DORotate(rot, 0.2f).OnComplete(() => {
                                    pc.transform.DOMove(this.transform.position + new Vector3(2f, 0, 0), 1.5f).OnComplete(() => {
                                        // Cleared before removal so the character who becomes the
                                        // new head can start. The destination is reset to the
                                        // current spot before Move so the agent does not resume a
                                        // stale path.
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
                    });
                });
            });
        }

        public override bool AddCharacter(ParkCharacter character)
        {
            bool res = base.AddCharacter(character);
            // Only an accepted character is sent to its queue spot.
            if (res) character.SetDestination(GetPositionWaiting(character));
            return res;
        }

        public override void RemoveCharacter(ParkCharacter character)
        {
            base.RemoveCharacter(character);
            // The remaining characters get fresh spots, so each moves up one place.
            foreach (ParkCharacter curParkCharacter in this.characters) {
                curParkCharacter.SetDestination(GetPositionWaiting(curParkCharacter));
            }
        }

        public Vector3 GetPositionWaiting(ParkCharacter character) {
            // Index 0 waits 2.5 units left of the tree and index 1 waits 4.5; a character not in
            // the list (index -1) gives 0.5.
            float mult = (this.characters.IndexOf(character) * 2f);
            return this.transform.position + Vector3.left * 2.5f + (Vector3.left * mult);
        }

        public override bool CanCancelCharacter(ParkCharacter pc) {
            // Only the character running the sequence cannot be cancelled.
            return characterDoingActivity != pc;
        }
    }
}
