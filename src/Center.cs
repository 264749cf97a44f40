/*
 * Runs the arena's round loop. Reset clears slots, AI players and beams, then spawns beams by
 * level or challenge and one or NB_PLAYERS slots on a circle; WillPlay counts down and starts the
 * first round. Each round gives every beam the same, growing, degree count, and the first beam
 * tween to finish calls EndRound to start the next. Shake flashes the beams red near each round's
 * end, and Update raises or lowers the circle for the diamond phase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SytaVex.GameUtils;

namespace SytaVex
{
    public class Center : MonoBehaviour
    {
        public static int NB_PLAYERS = 5;
        public static float AREA_RADIUS = 3.5f;

        public static float DEGREE = 360f;
        public static float DEGREE_ROUND_COEF = 1.125f;

        public static float ROUND_TIME_DEFAULT = 4f;

        public static float IN_CIRCLE = 0.01f;
        public static float OUT_CIRCLE = -5;

        public Game game;
        public GameObject pillar;
        public GameObject circle;
        public float speed { get; private set; }
        public int round { get; set; }
        public Color defaultColor { get; set; }
        /// <summary>
        /// True between rounds; lets EndRound act once per round although every beam calls it.
        /// </summary>
        private bool roundComplete;

        private void Awake()
        {
            var posCircle = circle.transform.position;
            posCircle.y = OUT_CIRCLE;
            circle.transform.position = posCircle;
        }

        // Update is called once per frame
        void Update()
        {
            var speedCircle = Time.deltaTime * 10;
            var posCircle = circle.transform.position;
            // The circle rises to IN_CIRCLE at 10 units per second during the diamond states and
            // sinks to OUT_CIRCLE otherwise; the target is (0, y, 0), so x and z move to the
            // origin too.
            if (game.status == Game.Status.WillDiamonds || game.status == Game.Status.Diamonds)
            {
                if (circle.transform.position.y < IN_CIRCLE)
                {
                    var posCircleGo = Vector3.up * IN_CIRCLE;
                    circle.transform.position = Vector3.MoveTowards(posCircle, posCircleGo, speedCircle);
                }
            }
            else
            {
                if (circle.transform.position.y > OUT_CIRCLE)
                {
                    var posCircleGo = Vector3.up * OUT_CIRCLE;
                    circle.transform.position = Vector3.MoveTowards(posCircle, posCircleGo, speedCircle);
                }
            }
        }

        private void AddSlot(int num)
        {
            var slot = Instantiate(game.resourcesManager.PlayerSlot, transform).GetComponent<PlayerSlot>();
            slot.num = num;
            // Slot 0 sits at 180 degrees and each next slot STOPPING_ANGLE further, e.g. slot 2 at
            // 324; sine for x and cosine for z put angle 0 on +z.
            slot.angle = 180 + Beam.STOPPING_ANGLE * num;

            slot.SetGame(game);

            var pos = Vector3.zero;
            pos.x = Mathf.Sin(Mathf.Deg2Rad * slot.angle) * AREA_RADIUS;
            pos.z = Mathf.Cos(Mathf.Deg2Rad * slot.angle) * AREA_RADIUS;
            slot.transform.position = pos;
        }

        private void Clean()
        {
            var slots = GetComponentsInChildren<PlayerSlot>();
            foreach (var slot in slots)
            {
                // Unparenting removes the object from the children at once, because Destroy only
                // takes effect at the end of the frame, so GetBeams and similar child queries
                // later in the same frame skip it.
                slot.transform.parent = null;
                Destroy(slot.gameObject);
            }

            var playersIA = GetComponentsInChildren<IA>();
            foreach (var playerIA in playersIA)
            {
                playerIA.transform.parent = null;
                Destroy(playerIA.gameObject);
            }

            var beams = GetBeams();
            foreach (var beam in beams)
            {
                beam.transform.parent = null;
                Destroy(beam.gameObject);
            }
        }

        public void Reset()
        {
            Clean();
            AddBeams();

            // Standard mode fills all NB_PLAYERS slots; challenge mode uses one.
            if (game.mode == Game.Mode.Standard)
            {
                for (int i = 0; i < NB_PLAYERS; i++)
                {
                    AddSlot(i);
                }
            }
            else
            {
                AddSlot(0);
            }

            speed = 1;
            roundComplete = true;
            round = 1;
        }

        public void WillPlay()
        {
            game.menuGame.CoolDown(3, () => {
                game.status = Game.Status.Playing;

                SoundManager.PlayEffect(SoundManager.e_Effects.Go, transform);

                game.menuGame.DisplayText("GO", 1, null);

                StartRound();
            });
        }

        private void AddBeams()
        {
            // Standard mode uses one beam below level 5, two from level 5, and a random count from
            // level 50; integer Random.Range excludes its upper bound, so level 200 and above
            // gives 2 to 5 beams.
            var level = DataManager.GetLevel();

            int nbBeams = 1;

            if (game.mode == Game.Mode.Standard)
            {
                if (level >= 200)
                {
                    nbBeams = Random.Range(2, 6);
                }
                else if (level >= 100)
                {
                    nbBeams = Random.Range(2, 5);
                }
                else if (level >= 50)
                {
                    nbBeams = Random.Range(2, 4);
                }
                else if (level >= 5)
                {
                    nbBeams = 2;
                }
            }
            else
            {
                nbBeams = game.menuChallenge.info.nbBeams;
            }

            for(int i = 0; i < nbBeams; i++)
            {
                Instantiate(game.resourcesManager.Beam, pillar.transform).GetComponent<Beam>().SetGame(game);
            }
        }

        public Beam[] GetBeams()
        {
            return GetComponentsInChildren<Beam>();
        }

        public PlayerSlot[] GetPlayerSlot()
        {
            return GetComponentsInChildren<PlayerSlot>();
        }

        public float GetDegree()
        {
            var degreeRound = DEGREE;
            for (int i = 1; i < round; i++)
            {
                degreeRound *= DEGREE_ROUND_COEF;
            }
            // Round n turns 360 × 1.125^(n−1) degrees, cut down to a multiple of STOPPING_ANGLE so
            // every beam stops on a stop; e.g. round 3 gives 455.625, trimmed to 432.
            degreeRound -= degreeRound % Beam.STOPPING_ANGLE;

            return degreeRound;
        }

        public void StartRound()
        {
            var nbDegree = GetDegree();

            var beams = GetBeams();
            foreach (Beam beam in beams)
            {
                beam.StartRound(nbDegree);
            }

            roundComplete = false;

            // Half a second before the beams stop, three red/default cycles of 1/6 s each fill
            // exactly that half second.
            Utils.DelayCallback(ROUND_TIME_DEFAULT - 0.5f, this, () => {
                Shake(3, 0.16666667f);
            });
        }
        
        public void EndRound(bool displayFaster = true)
        {
            if (!roundComplete)
            {
                roundComplete = true;

                // A round ending during Revive does not raise round, so the turn size stays the
                // same.
                if(game.status != Game.Status.Revive)
                {
                    round++;

                    game.menuGame.DisplayText("Faster", 1, null);

                    SoundManager.PlayEffect(SoundManager.e_Effects.AccelerationBeam, transform);
                }

                game.backGroundEffect.DisplayBackGroundColor(BackGroundEffect.FASTER_COLOR);

                StartRound();
            }
        }

        public void EndGame()
        {
            // With roundComplete set, any later EndRound call does nothing; DOKill without
            // completion leaves each beam where it is.
            roundComplete = true;

            var beams = GetBeams();
            foreach (Beam beam in beams)
            {
                beam.transform.DOKill();
            }
        }

        public void SetColorPillar(Color color)
        {
            pillar.GetComponentInChildren<Renderer>().materials[1].color = color;
        }

        public void SetColorBeams(Color color, bool isDefaultColor = false)
        {
            if(isDefaultColor)
            {
                defaultColor = color;
            }

            bool setColor = false;
            var beams = GetBeams();
            foreach (Beam beam in beams)
            {
                // Only willChange beams take a temporary color, so the red flash marks beams that
                // will reverse next round; the default color goes to every beam, and the pillar
                // follows only if some beam changed.
                if(beam.willChange || isDefaultColor)
                {
                    beam.beam.GetComponentInChildren<Renderer>().materials[0].color = color;
                    setColor = true;
                }
            }

            if(isDefaultColor || setColor)
            {
                pillar.GetComponentInChildren<Renderer>().materials[0].color = color;
            }
        }
        
        public void Shake(int nb, float speed = 0)
        {
            if (game.status == Game.Status.Playing)
            {
                SetColorBeams(Color.red);
                Utils.DelayCallback(speed / 2, this, () => {
                    SetColorBeams(defaultColor, true);

                    if (game.status == Game.Status.Playing)
                    {
                        Utils.DelayCallback(speed / 2, this, () => {
                            if (game.status == Game.Status.Playing)
                            {
                                // Each call runs one cycle; the chain stops early once the status
                                // leaves Playing.
                                if (--nb > 0)
                                {
                                    Shake(nb, speed);
                                }
                            }
                        });
                    }
                });
            }
        }

        public void ReviveStart()
        {
            EndGame();

            var beams = GetBeams();
            foreach (Beam beam in beams)
            {
                // Unparenting lets AddBeams and later GetBeams see only the new set while the old
                // beams shrink away.
                beam.transform.parent = null;
                beam.transform.DOScale(0, 0.50f).OnComplete(()=> {
                    Destroy(beam.gameObject);
                });
            }

            AddBeams();

            game.background.Reset(false);
        }
    }
}
