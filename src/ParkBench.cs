/*
 * Seats one visitor at a time on a bench and queues the others in a line to its left. Update hands
 * the front visitor, once it stands at its spot and faces the bench, to Animation, a chain of
 * tweens that walks it on, turns and tilts it, rests about ten seconds, then walks it off to the
 * right and back into the park. characterDoingActivity marks the sitter, blocks its cancelling and
 * keeps Animation from starting twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace SytaVex
{
    public class ParkBench : ParkActivity
    {
        private static int MAX_PLAYER_WAITING = 1;


        /// <summary>
        /// The sitter from the frame Update starts its Animation until its exit tween ends; null
        /// while the bench is free.
        /// </summary>
        ParkCharacter characterDoingActivity;
        

        private void Awake() {
            nb_maxCharacters = MAX_PLAYER_WAITING;
        }


        private void Update() {
            foreach (ParkCharacter pc in characters) {
                
                if(Vector3.Distance(pc.transform.position, GetPositionWaiting(pc)) < 0.1) {
                    Quaternion targetRotation = Quaternion.LookRotation(transform.position - pc.transform.position, Vector3.up);
                    // Only queue place 0 may sit, and only once it faces the bench to within one
                    // degree.
                    if(characters.IndexOf(pc) == 0 && Quaternion.Angle(pc.transform.localRotation, targetRotation) < 1) {
                        if(characterDoingActivity != pc) {
                            Animation(pc);
                        }
                        // Set every frame for the sitter; the check above keeps Animation from
                        // restarting.
                        characterDoingActivity = pc;
                    }
                    else {
                        if(pc != characterDoingActivity) {
                            pc.characterAnimation.StopAll();
                            pc.transform.localRotation = Quaternion.RotateTowards(pc.transform.localRotation, targetRotation, ParkCharacter.DEGREE_SPEED);
                        }
                    }
                }
            }
        }


        void Animation(ParkCharacter pc) {
            // With the agent off, only the tweens place the visitor until it walks out.
            pc.navMeshAgent.enabled = false;
            // The chain takes 1.5 + 0.2 + 0.2 + 10 + 0.2 + 0.2 + 1.5 = 13.8 seconds: walk in, turn
            // to y 180, tilt -20 on x, drift +1 over 10 seconds, tilt +21, turn to y 90, walk out.
            pc.transform.DOMove(transform.position + new Vector3(0, 0, -1), 1.5f).OnComplete(() => {
                Vector3 rot = pc.transform.localEulerAngles;
                rot.y = 180;
                pc.transform.DORotate(rot, 0.2f).OnComplete(() => {

                    pc.transform.DORotate(pc.transform.localEulerAngles + new Vector3(-20, 0, 0), 0.2f).OnComplete(() => {
                        pc.transform.DORotate(pc.transform.localEulerAngles - new Vector3(-1, 0, 0), 10).OnComplete(() => {

                            pc.transform.DORotate(pc.transform.localEulerAngles + new Vector3(21, 0, 0), 0.2f).OnComplete(() => {
                                rot = pc.transform.localEulerAngles;
                                rot.y = 90;
                                pc.transform.DORotate(rot, 0.2f).OnComplete(() => {

                                    pc.transform.DOMove(transform.position + new Vector3(2, 0, 0), 1.5f).OnComplete(() => {
                                        // Cleared before RemoveCharacter, so the bench is free and
                                        // CanCancelCharacter lets this visitor go when Move runs
                                        // CleanAction.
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


        public override bool AddCharacter(ParkCharacter character) {
            
            
            bool result = base.AddCharacter(character);
            if (result) character.SetDestination(GetPositionWaiting(character));
            return result;
        }
        public override void RemoveCharacter(ParkCharacter character) {
            base.RemoveCharacter(character);
            foreach (ParkCharacter pc in characters) {
                // Each remaining visitor walks to its new spot, moving the queue up one place.
                pc.SetDestination(GetPositionWaiting(pc));
            }
        }


        public Vector3 GetPositionWaiting(ParkCharacter character) { 
            // Place n stands 2.5 + 2n units left of the center.
            float addDistance = characters.IndexOf(character) * 2;
            return transform.position + Vector3.left * 2.5f + (Vector3.left * addDistance);
        }

        public override bool CanCancelCharacter(ParkCharacter pc) {
            // Only the sitter is held; queued visitors may leave at any time.
            return pc != characterDoingActivity;
        }


        
    }
}
