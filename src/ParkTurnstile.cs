/*
 * Runs a turnstile ride for up to six riders. Queued characters walk to their spot; each one in
 * place, facing the centre and below the limit walks onto the platform and is parented to a seat
 * slot. The first seat taken starts one shared 15 s spin. When the spin ends, every rider is
 * detached, pushed outward, removed from the queue and sent back into the park with a diamond.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SytaVex {
	public class ParkTurnstile : ParkActivity {

        /// <summary>
        /// Order in this list picks each rider's seat slot; it is emptied when the spin ends.
        /// </summary>
        private List<ParkCharacter> characterDoingActivity = new List<ParkCharacter>();

        /// <summary>
        /// Taken from the first rider only, and every rider is returned to it after the spin.
        /// </summary>
        private Transform oldParent;
        /// <summary>
        /// True while the platform spins, so only one spin runs at a time.
        /// </summary>
        bool rotate;
        public Transform[] slots;

        private void Awake()
        {
            nb_maxCharacters = MAX_PLAYER_WAITING;
        }

        void Update()
        {
            foreach (ParkCharacter curParkCharacter in this.characters)
            {
                if (Vector3.Distance(curParkCharacter.transform.position, GetPositionWaiting(curParkCharacter)) < 0.1f)
                {
                    Quaternion target = Quaternion.LookRotation(this.transform.position - curParkCharacter.transform.position, Vector3.up);
                    if (this.characters.IndexOf(curParkCharacter) < MAX_PLAYER_WAITING && Quaternion.Angle(curParkCharacter.transform.localRotation, target) < 1f)
                    {
                        if (!characterDoingActivity.Contains(curParkCharacter))
                        {
                            Animation(curParkCharacter);
                            // Added after Animation is called, but the seating callback runs only
                            // when the 1 s move ends, so the rider is already in the list by then.
                            characterDoingActivity.Add(curParkCharacter);
                        }
                    } else {
                        if (!characterDoingActivity.Contains(curParkCharacter))
                        {
                            curParkCharacter.characterAnimation.StopAll();
                            curParkCharacter.transform.localRotation = Quaternion.RotateTowards(curParkCharacter.transform.localRotation, target, ParkCharacter.DEGREE_SPEED);
                        }
                    }
                }
            }
        }

        private void Animation(ParkCharacter pc)
        {
            pc.navMeshAgent.enabled = false;
            // Here as well the agent is switched off so the tweens alone move the rider.
            if (oldParent == null)
            {
                oldParent = pc.transform.parent;
            }
            pc.transform.DOMove(this.transform.position + new Vector3(1.8f, 0.65f, 0f), 1f).OnComplete(() =>
            {
                // The seat is chosen by the character's position in characterDoingActivity, so
                // slots needs an entry for each rider. A spin that ends during the move has
                // already sent the rider out, so it is not seated.
                if (!characterDoingActivity.Contains(pc)) return;
                pc.transform.parent = this.slots[characterDoingActivity.IndexOf(pc)];
                pc.transform.localPosition = Vector3.zero;
                pc.transform.localRotation = Quaternion.identity;

                pc.stopFocus = true;


                // Each seated rider calls this; while a spin runs the flag turns the call into
                // nothing, so later riders join the spin already underway.
                StartRotating();

            });
        }

        private void StartRotating()
        {
            if (!rotate)
            {
                rotate = true;
                // Adds 5400° about the local y axis over 15 s, which is 15 full turns at 360° per
                // second.
                this.transform.DORotate(new Vector3(0f, 5400f, 0f), 15f, RotateMode.LocalAxisAdd).OnComplete(() =>
                {
                    foreach (ParkCharacter pc in characterDoingActivity)
                    {
                        pc.transform.parent = oldParent;

                        // Pushes the rider to 2.5 times its offset from the centre, so a rider 2
                        // units out lands 5 units out, on the ground plane.
                        Vector3 pos = pc.transform.position + (pc.transform.position - this.transform.position) * 1.5f;
                        pos.y = 0f;
                        pc.transform.DOMove(pos, 1.5f).OnComplete(() =>
                        {

                            // Each callback keeps its own rider because a foreach variable is new
                            // on every pass.
                            RemoveCharacter(pc);
                            pc.navMeshAgent.enabled = true;
                            pc.navMeshAgent.destination = pc.transform.position;
                            pc.Move(pc.park.GetDestination());
                            pc.AddDiamond();
                            pc.stopFocus = false;
                        });

                    }
                    // Cleared at once, while the 1.5 s exit moves still run, so these riders can
                    // be cancelled again and the next spin can start.
                    characterDoingActivity.Clear();
                    rotate = false;
                });
            }
        }

        public override bool AddCharacter(ParkCharacter character)
        {
            bool res = base.AddCharacter(character);
            if (res) character.SetDestination(GetPositionWaiting(character));
            return res;
        }

        public override void RemoveCharacter(ParkCharacter character)
        {
            base.RemoveCharacter(character);
            // Those still walking or waiting move up one place; riders have their agent off.
            foreach (ParkCharacter pc in characters)
            {
                if (pc.navMeshAgent.enabled) pc.SetDestination(GetPositionWaiting(pc));
            }
        }

        public Vector3 GetPositionWaiting(ParkCharacter character) {
            float mult = (this.characters.IndexOf(character) * 1.5f);
            // Index 0 waits 3.25 units left of the centre and each later index 1.5 units further
            // on, so index 2 waits at 6.25.
            return this.transform.position + Vector3.left * 3.25f + (Vector3.left * mult);
        }

        public override bool CanCancelCharacter(ParkCharacter pc) {
            // Cancelling is refused only for a listed rider while the platform spins; a rider
            // still walking to its seat can be cancelled.
            return !rotate || !characterDoingActivity.Contains(pc);
        }

        private static int MAX_PLAYER_WAITING = 6;
    }
}
