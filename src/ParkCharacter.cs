/*
 * Drives one park visitor. A NavMeshAgent walks it, and ChangeState reschedules itself every 2 to
 * 6 seconds to pick a random move, activity or idle. _onGoingActivity links it to the activity
 * holding it. Activities take over its transform while its agent is off and hand it back through
 * Move and AddDiamond. Diamonds appear on a random timer and are collected when the player selects
 * the visitor.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRubyShared;
using UnityEngine;



namespace SytaVex
{
    public class ParkCharacter : MonoBehaviour
    {
        public static float SPEED = 2;
        /// <summary>
        /// Degrees per frame that activities use when turning queued visitors with RotateTowards.
        /// </summary>
        public static float DEGREE_SPEED = 6f;

        public static float CHARACTERS_MINIMUM_DISTANCE = 5;

        public static float UPDATE_STATE_MINIMUM_TIME = 2;
        public static float UPDATE_STATE_MAXIMUM_TIME = 6;

        public enum State {
            None,
            Collision,
            Move,
            Idle,
            
            ActivityToboggan,
            ActivitySwing,
            ActivityTree,
            ActivityTurnStile,
            ActivityBadcule,
        }

        /// <summary>
        /// The activity that admitted this visitor; while set, random state changes are skipped.
        /// </summary>
        private ParkActivity _onGoingActivity;

        public SpriteRenderer selected;

        public Park park { get; set; }

        private GameObject _characterSkin;

        public int num { get; set; }

        public bool stopFocus { get; set; }

        private Rigidbody _rb;


        public UnityEngine.AI.NavMeshAgent navMeshAgent { get; set; }
        public ParkCharacterAnimation characterAnimation { get; set; }


        Diamond diamond;

        public State _state;

        public State state {
            get { return _state; }
            set { 
                // Only real changes act; entering Idle halts the agent and starts the idle
                // animation.
                if(_state != value) {
                    if (value == State.Move) {
                        
                    }else if(value == State.Idle) {
                        navMeshAgent.isStopped = true;
                        characterAnimation.StartIdle();
                    }
                    _state = value;
                    
                }
            }
        }

        private void Awake() {
            navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Added before SetCharacterSkin, which calls SetAnimator on it.
            characterAnimation = gameObject.AddComponent<ParkCharacterAnimation>();
            characterAnimation.park = park;
            SetCharacterSkin();

            ChangeState();
            AddDiamondInvoke();
        }

        // Update is called once per frame
        void Update()
        {
            selected.gameObject.SetActive(this == park.characterController.characterFocus);
        }

        void AddDiamondInvoke() {
            // Calls AddDiamond by name after 15 to 600 seconds.
            Invoke("AddDiamond", Random.Range(15f, 600f));
        }

        public void AddDiamond() {
            // A visitor holds at most one diamond; further calls only reschedule.
            if(diamond == null) {
                diamond = Instantiate(park.resourcesManager.diamond, transform).GetComponent<Diamond>();
                diamond.transform.localPosition = Vector3.up * 2;
            }
            AddDiamondInvoke();
        }


        bool CanChangeState() {
            if(_onGoingActivity != null) {
                return false;
            }

            return true;
        }

        void ChangeState() {
            if(CanChangeState()) {
                // The int range excludes 50: 0 to 9 walk somewhere (20%), 10 starts an activity
                // (2%), 11 to 49 idle (78%); toboggan, swing and tree then have equal odds.
                int randomNumber = Random.Range(0, 50);
                if (randomNumber < 10) {
                    Move(park.GetDestination());
                }else if(randomNumber == 10) {
                    int activity = Random.Range(0, 3);
                    if(activity == 0) {
                        DoToboggan();
                    } else if(activity == 1) {
                        DoSwing();
                    } else {
                        DoTree();
                    }
                } else state = State.Idle;
            }
            // Rescheduled every time, even while an activity blocks changes.
            Invoke("ChangeState", Random.Range(UPDATE_STATE_MINIMUM_TIME, UPDATE_STATE_MAXIMUM_TIME));
        }

        IEnumerator CheckDestination(System.Action callback1, System.Action callback2) {
            bool reachDestination = false;
            while (!reachDestination) {
                yield return new WaitForSeconds(0.1f);
                // Polls every 0.1 seconds; while the agent is off, as during an activity, the loop
                // keeps waiting.
                if (navMeshAgent.enabled && !navMeshAgent.pathPending) {
                    if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance) {
                        // Arrival means being within stopping distance with either no path left or
                        // the agent at rest.
                        if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0f) {
                            reachDestination = true;
                            callback1?.Invoke();
                            callback2?.Invoke();
                        }
                    }
                }
            }
        }
        private Coroutine _destinationCheck;

        public void SetDestination(Vector3 dest, System.Action callback = null) {
            characterAnimation.StartWalking();
            navMeshAgent.SetDestination(dest);
            navMeshAgent.isStopped = false;
            // Stopping the previous check drops its callback, so only the latest destination's
            // callback runs, and a Move cut short never sets Idle.
            if (_destinationCheck != null) StopCoroutine(_destinationCheck);
            _destinationCheck = StartCoroutine(CheckDestination(() => { characterAnimation.StopAll(); }, callback));
        }

        public void Move(Vector3 dest) {
            if(CleanAction()) {
                state = State.Move;

                SetDestination(dest, () => {
                    state = State.Idle;
                });
            }
        }

        public void DoToboggan() {
            // The current activity is left first, unless it refuses, as for a move; when
            // AddCharacter refuses, no activity is kept, so later state changes go on.
            if (!CleanAction()) return;
            _onGoingActivity = park.GetClosestParkTobogganNotFull(transform.position);
            // Unity's object truth test is false for null, so when no activity is found,
            // _onGoingActivity stays null.
            if(_onGoingActivity) {
                if(_onGoingActivity.AddCharacter(this)) {
                    state = State.ActivityToboggan;
                } else _onGoingActivity = null;
            }
        }

        public void DoTree() {
            if (!CleanAction()) return;
            _onGoingActivity = park.GetClosestParkTreeNotFull(transform.position);
            if(_onGoingActivity) {
                if(_onGoingActivity.AddCharacter(this)) {
                    state = State.ActivityTree;
                } else _onGoingActivity = null;
            }
        }

        public void DoSwing() {
            if (!CleanAction()) return;
            _onGoingActivity = park.GetClosestParkSwingNotFull(transform.position);
            if(_onGoingActivity) {
                if(_onGoingActivity.AddCharacter(this)) {
                    state = State.ActivitySwing;
                } else _onGoingActivity = null;
            }
        }

        public void DoTurnStile() {
            if (!CleanAction()) return;
            _onGoingActivity = park.GetClosestParkTurnstileNotFull(transform.position);
            if(_onGoingActivity) {
                if(_onGoingActivity.AddCharacter(this)) {
                    state = State.ActivityTurnStile;
                } else _onGoingActivity = null;
            }
        }

        public void DoSandbox() {
            
        }

        public void DoBadcule() {
            if (!CleanAction()) return;
            _onGoingActivity = park.GetClosestParkBadculeNotFull(transform.position);
            if (_onGoingActivity) {
                if (_onGoingActivity.AddCharacter(this)) {
                    state = State.ActivityBadcule;
                } else _onGoingActivity = null;
            }
        }

        /// <summary>
        /// Returns false and keeps the link when the activity refuses; otherwise takes the visitor
        /// out of it and clears the link.
        /// </summary>
        bool CleanAction() {
            if (_onGoingActivity != null) {
                if(_onGoingActivity.CanCancelCharacter(this) == false) {
                    return false;
                }
                _onGoingActivity.RemoveCharacter(this);
                _onGoingActivity = null;
            }
            return true;
        }

        void SetCharacterSkin() {    
            // num indexes the skin prefabs, so it must lie within resourcesManager.characters.
            _characterSkin = Instantiate(park.resourcesManager.characters[num], transform);
            _characterSkin.transform.localPosition = Vector3.up * 0.53f; 

            if (_characterSkin.GetComponentInChildren<Camera>()) {
                Destroy(_characterSkin.GetComponentInChildren<Camera>().gameObject);
            }

            characterAnimation.SetAnimator();

        }

        public void Select() {
            if(diamond) {
                // With this flag set, the diamond is collected only in the interstitial's
                // callback, and diamond stays set until then.
                if(DataManager.GetConfig().show_pub_on_clic_character_with_diamonds) {
                    park.adsManager.ShowInterstitial(() => {
                        diamond.GetDiamond();
                        diamond = null;
                    });
                }else {
                    diamond.GetDiamond();
                    diamond = null;
                }

            }
        }
    }
}
