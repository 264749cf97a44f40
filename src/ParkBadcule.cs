/*
 * Runs a tilting ride for up to three visitors at once. Admitted visitors walk to a queue left of
 * it, turn to face its center, and are then tweened onto seat slots with their navmesh agents off.
 * When the first seated visitor lands, the rotating child rocks back and forth; after that every
 * seated visitor is pushed outward, removed and sent walking again. characters, the base list,
 * sets queue places, while characterDoingActivity, in seating order, picks slots and blocks
 * cancelling while rotate is true.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace SytaVex
{
    public class ParkBadcule : ParkActivity
    {
        /// <summary>
        /// Parent taken from the first visitor ever seated; every visitor leaving the ride is put
        /// back under it.
        /// </summary>
        Transform oldParent;

        private static int MAX_PLAYER_WAITING = 3;
        private static float SPEED = 0.5f;
        private static float MAX_ROTATION = 25;
        private static int MAX_ITERATION = 10;

        public bool rotate = false;
        /// <summary>
        /// Visitors seated or heading to a seat, in seating order; the index chooses the slot, so
        /// slots needs at least as many entries as visitors seated at once.
        /// </summary>
        public List<ParkCharacter> characterDoingActivity = new List<ParkCharacter>();
        public Transform[] slots;



        public GameObject rotatingElement;

        private void Awake() {
            rotatingElement = Utils.GetChildGameObjectByName(gameObject, "badcule 1");
            nb_maxCharacters = MAX_PLAYER_WAITING;
        }


        private void Update() {
            foreach (ParkCharacter pc in characters) {
                
                if(Vector3.Distance(pc.transform.position, GetPositionWaiting(pc)) < 0.1) {
                    Quaternion targetRotation = Quaternion.LookRotation(transform.position - pc.transform.position, Vector3.up);
                    // A visitor is seated only once it faces the center to within one degree;
                    // until then it turns by DEGREE_SPEED degrees each frame.
                    if(characters.IndexOf(pc) < MAX_PLAYER_WAITING && Quaternion.Angle(pc.transform.localRotation, targetRotation) < 1) {
                        if(!characterDoingActivity.Contains(pc)) {
                            Animation(pc);
                        }
                    }
                    else {
                        if(!characterDoingActivity.Contains(pc)) {
                            pc.characterAnimation.StopAll();
                            pc.transform.localRotation = Quaternion.RotateTowards(pc.transform.localRotation, targetRotation, ParkCharacter.DEGREE_SPEED);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The slot index is read again after the move, so it depends on characterDoingActivity
        /// keeping its order during the one-second tween. A swing that ends during the move has
        /// already sent the visitor out, so it is not seated.
        /// </summary>
        void Animation(ParkCharacter pc) {
            characterDoingActivity.Add(pc);
            // With the agent off it no longer moves the visitor against the tweens, and
            // RemoveCharacter reads this flag to leave seated visitors where they are.
            pc.navMeshAgent.enabled = false;
            if(oldParent == null) {
                oldParent = pc.transform.parent;
            }
            pc.transform.DOMove(slots[characterDoingActivity.IndexOf(pc)].position, 1).OnComplete(() => {
                if (!characterDoingActivity.Contains(pc)) return;
                pc.transform.parent = slots[characterDoingActivity.IndexOf(pc)];
                pc.transform.localPosition = Vector3.zero;
                pc.transform.localRotation = Quaternion.identity;
                pc.stopFocus = true;
                // Only the first seat starts the swing; visitors seated later ride along in the
                // rotation already running.
                if (characterDoingActivity.IndexOf(pc) == 0) {
                    Rotate2(MAX_ITERATION);
                }
            });
        }

        /// <summary>
        /// Steps the angle by 5: calls run at 5, 10, 15, 20, 25, then 25, 20, 15, 10, 5, each with
        /// two half-second tweens, so 10 seconds pass before AnimationFinish at angle 0.
        /// </summary>
        void Rotate(float angle = 5, bool up = true) {
            rotate = true;
            
            rotatingElement.transform.DOLocalRotate(new Vector3(0, 0, 1) * angle, SPEED).OnComplete(() => {
                rotatingElement.transform.DOLocalRotate(new Vector3(0, -1) * angle, SPEED).OnComplete(() => {
                    if(up && angle >= MAX_ROTATION) {
                        Rotate(angle, false);
                    }
                    else {
                        if(up) angle += 5;
                        else angle -= 5;
                        if(angle == 0) {
                            AnimationFinish();
                        }
                        else {
                            Rotate(angle, up);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Counts it down from MAX_ITERATION, flipping between +25 and -25 degrees on z: 10 gives
        /// -25 in half a second, 9 gives +25, and so on down to 0, which returns to level. That
        /// makes eleven tweens, 10.5 seconds in all.
        /// </summary>
        void Rotate2(float it) {
            rotate = true;
            float speed = 1;

            Vector3 rotationVector = new Vector3(0, 0, 25);
            if (it == MAX_ITERATION) speed = 0.5f;
            if(it%2 == 0) rotationVector = new Vector3(0, 0, -25);
            if(it == 0) rotationVector = Vector3.zero;

            // Targets are absolute, so after the first half-second move to -25, each one-second
            // tween sweeps 50 degrees to the other side.
            rotatingElement.transform.DOLocalRotate(rotationVector, speed).OnComplete(() => {
                if (it > 0) {
                    Rotate2(it-1);
                }else {
                    AnimationFinish();
                }
            });
        }

        void AnimationFinish() {
            Debug.Log("NHUBOH");
            foreach (var pc in characterDoingActivity){
                pc.transform.parent = oldParent;
                // Center plus 2.5 times the visitor's offset from it, then put at y = 0: on a ride
                // centered at x = 0, a seat at x = 1 exits at x = 2.5.
                Vector3 positionOut = pc.transform.position + (pc.transform.position - transform.position) * 1.5f;
                positionOut.y = 0;
                pc.transform.DOMove(positionOut, 1.5f).OnComplete(() => {
                    // Leaving characters moves the queue up; Move then clears the visitor's own
                    // link through CleanAction, which CanCancelCharacter allows since the visitor
                    // is no longer in characterDoingActivity.
                    RemoveCharacter(pc);

                    pc.navMeshAgent.enabled = true;
                    pc.navMeshAgent.destination = pc.transform.position;

                    pc.Move(pc.park.GetDestination());
                    pc.AddDiamond();

                    pc.stopFocus = false;
                });
            }
            // Emptied and unlocked right away, while the 1.5-second exit tweens still run.
            characterDoingActivity.Clear();
            rotate = false;
        }

        public override bool AddCharacter(ParkCharacter character) {
            
            
            bool result = base.AddCharacter(character);
            if (result) character.SetDestination(GetPositionWaiting(character));
            return result;
        }
        public override void RemoveCharacter(ParkCharacter character) {
            base.RemoveCharacter(character);
            // Those still walking or waiting move up one place; seated and leaving visitors have
            // their agent off and keep theirs.
            foreach (ParkCharacter pc in characters) {
                if (pc.navMeshAgent.enabled) pc.SetDestination(GetPositionWaiting(pc));
            }
        }


        public Vector3 GetPositionWaiting(ParkCharacter character) { 
            // Spots run leftward 1.5 apart from 3.25 left of the center: places 0, 1 and 2 stand
            // 3.25, 4.75 and 6.25 away; a visitor missing from characters gets IndexOf -1 and
            // 1.75.
            float addDistance = characters.IndexOf(character) * 1.5f;
            return transform.position + Vector3.left * 3.25f + (Vector3.left * addDistance);
        }

        public override bool CanCancelCharacter(ParkCharacter pc) {
            // Cancelling is refused only while rotating and only for visitors in
            // characterDoingActivity.
            return rotate == false || characterDoingActivity.Contains(pc) == false;
        }


        
    }
}
