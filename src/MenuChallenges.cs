/*
 * Builds a fixed list of challenge goal sets, lays out one Challenge cell per entry in a
 * four-column scrolling grid, and slides that grid and a back button in or out when the page is
 * shown or hidden. Awake fills infos before Start reads it, so the cells are spawned in the order
 * the entries were added and are numbered from 1 in that order. Display and Hide share the _isShow
 * flag, so a second call in the same state does nothing, and both stop any running tweens before
 * starting new ones.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class MenuChallenges : MonoBehaviour
    {
        public Game              game;
        public Button            bBack;
        public GameObject        contentScroll;
        /// <summary>
        /// Filled in Awake. An entry's position in this list fixes its cell number (index + 1) and
        /// its place in the grid.
        /// </summary>
        public List<ChallengeInfo> infos = new List<ChallengeInfo>();

        /// <summary>
        /// Grid metrics in canvas units. Four 202-wide cells with three 62-wide gaps give 994, the
        /// width set in GetHeightContent.
        /// </summary>
        public static float CELL_WIDTH      = 202f;
        public static float CELL_HEIGHT     = 202f;
        public static float CELL_SPACE      = 62f;
        public static int   CELL_NB_BY_LINE = 4;

        private bool _isShow = false;

        void Awake()
        {
            // Adds 168 entries in all: four AddChallenges1 calls of 4 entries, four AddChallenges2
            // calls of 6, and thirty-two AddChallenges3 calls of 4. Each block for 2 beams is
            // repeated for 3 beams, and each run of sixteen AddChallenges3 calls covers every mix
            // of the lower and higher value of the four goals.
            AddChallenges1(2, 10, 10, 10, 20);
            AddChallenges2(2, 10, 10, 10, 20);
            AddChallenges1(2, 20, 20, 15, 30);
            AddChallenges2(2, 20, 20, 15, 30);

            AddChallenges1(3, 10, 10, 10, 20);
            AddChallenges2(3, 10, 10, 10, 20);
            AddChallenges1(3, 20, 20, 15, 30);
            AddChallenges2(3, 20, 20, 15, 30);

            AddChallenges3(2, 10, 10, 10, 20);
            AddChallenges3(2, 20, 10, 10, 20);
            AddChallenges3(2, 10, 20, 10, 20);
            AddChallenges3(2, 10, 10, 15, 20);
            AddChallenges3(2, 10, 10, 10, 30);
            AddChallenges3(2, 20, 20, 10, 20);
            AddChallenges3(2, 20, 10, 15, 20);
            AddChallenges3(2, 20, 10, 10, 30);
            AddChallenges3(2, 10, 10, 15, 30);
            AddChallenges3(2, 10, 20, 10, 30);
            AddChallenges3(2, 10, 20, 15, 20);
            AddChallenges3(2, 20, 20, 15, 20);
            AddChallenges3(2, 20, 20, 10, 30);
            AddChallenges3(2, 20, 10, 15, 30);
            AddChallenges3(2, 10, 20, 15, 30);
            AddChallenges3(2, 20, 20, 15, 30);

            AddChallenges3(3, 10, 10, 10, 20);
            AddChallenges3(3, 20, 10, 10, 20);
            AddChallenges3(3, 10, 20, 10, 20);
            AddChallenges3(3, 10, 10, 15, 20);
            AddChallenges3(3, 10, 10, 10, 30);
            AddChallenges3(3, 20, 20, 10, 20);
            AddChallenges3(3, 20, 10, 15, 20);
            AddChallenges3(3, 20, 10, 10, 30);
            AddChallenges3(3, 10, 10, 15, 30);
            AddChallenges3(3, 10, 20, 10, 30);
            AddChallenges3(3, 10, 20, 15, 20);
            AddChallenges3(3, 20, 20, 15, 20);
            AddChallenges3(3, 20, 20, 10, 30);
            AddChallenges3(3, 20, 10, 15, 30);
            AddChallenges3(3, 10, 20, 15, 30);
            AddChallenges3(3, 20, 20, 15, 30);
        }
        
        /// <summary>
        /// Adds four single-goal entries, one per goal value, each paired with nbBeams. Fields not
        /// named in an initializer are left as ChallengeInfo sets them.
        /// </summary>
        private void AddChallenges1(int nbBeams, int nbJump, int nbDoubleJumps, int nbPoints, int nbSeconds)
        {
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump                                                                            });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbDoubleJumps               = nbDoubleJumps                                                });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbPoints                    = nbPoints                                                     });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbSeconds                   = nbSeconds                                                    });
        }
        /// <summary>
        /// Adds the six two-goal pairs that can be drawn from the four goal values.
        /// </summary>
        private void AddChallenges2(int nbBeams, int nbJump, int nbDoubleJumps, int nbPoints, int nbSeconds)
        {
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump,              nbDoubleJumps = nbDoubleJumps        });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump,              nbPoints       = nbPoints            });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump,              nbSeconds      = nbSeconds           });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbDoubleJumps = nbDoubleJumps, nbPoints      = nbPoints            });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbDoubleJumps = nbDoubleJumps, nbSeconds     = nbSeconds           });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbPoints      = nbPoints,      nbSeconds     = nbSeconds           });
        }
        /// <summary>
        /// Adds the four three-goal entries, each leaving out one of the four goal values.
        /// </summary>
        private void AddChallenges3(int nbBeams, int nbJump, int nbDoubleJumps, int nbPoints, int nbSeconds)
        {
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump, nbDoubleJumps = nbDoubleJumps, nbPoints = nbPoints  });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump, nbDoubleJumps = nbDoubleJumps, nbSeconds = nbSeconds });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbJump = nbJump, nbPoints      = nbPoints,      nbSeconds = nbSeconds });
            infos.Add(new ChallengeInfo() { nbBeams = nbBeams, nbDoubleJumps = nbDoubleJumps, nbPoints = nbPoints, nbSeconds = nbSeconds });
        }
        void Start()
        {
            // The back button only sets game.status. This handler does not call Hide itself.
            bBack.onClick.AddListener(() =>
            {
                game.status = Game.Status.Menu;
            });

            int i = 0;
            foreach (var c in infos)
            {
                // The cell is parented to contentScroll, so the anchoredPosition below is relative
                // to that content. num is 1-based, while GetPosByNum takes the 0-based index.
                var cScript          = Instantiate(game.resourcesManager.Challenge, contentScroll.transform).GetComponent<Challenge>();
                cScript.game         = game;
                cScript.info         = c;
                cScript.num          = i + 1;
                cScript.GetComponent<RectTransform>().anchoredPosition = GetPosByNum(i);
                ++i;
            }

            // Here i equals infos.Count, so the content is sized to hold every spawned cell and
            // the scroll view can reach the last row.
            contentScroll.GetComponent<RectTransform>().sizeDelta = GetHeightContent(i);

        }

        private Vector3 GetPosByNum(int num)
        {
            // Row-major layout. For num 5, x = 1 and y = 1, which gives (264, -264, 0). y is
            // negated so rows run downward from the top of the content.
            int x = num % CELL_NB_BY_LINE;
            int y = num / CELL_NB_BY_LINE;

            float posX = (CELL_WIDTH  + CELL_SPACE) * x;
            float posY = (CELL_HEIGHT + CELL_SPACE) * y;

            return new Vector3(posX, -posY, 0f);
        }
        private Vector2 GetHeightContent(int num)
        {
            // Integer ceiling of num / 4, done before the float conversion. 168 cells give (168 +
            // 3) / 4 = 42 lines, so the height is 202 × 42 + 62 × 41 = 11026.
            float nbLines = ((num + (CELL_NB_BY_LINE - 1)) / CELL_NB_BY_LINE);

            float height = (CELL_HEIGHT * nbLines) + (CELL_SPACE * (nbLines - 1));
            return new Vector2(994, height);
        }

        private void AppearList(GameObject g, bool display)
        {
            var rectTransform = g.GetComponent<RectTransform>();
            // Stops any slide still running on this RectTransform, so the new slide starts from
            // the position set below instead of fighting the old one.
            rectTransform.DOKill();

            if (display == true)
            {
                // Jumps off to the right (x = Utils.WIDTH), then slides to 0. Only x changes, so
                // the vertical scroll offset is kept.
                var a             = rectTransform.anchoredPosition;
                a.x               = Utils.WIDTH;
                rectTransform.anchoredPosition = a;
                rectTransform.DOAnchorPosX(0f, Menu.ANIMATION_TIME);
            }
            else
            {
                // Snaps to 0 first, then slides off to the left over the shorter hide time.
                var a             = rectTransform.anchoredPosition;
                a.x               = 0;
                rectTransform.anchoredPosition = a;
                rectTransform.DOAnchorPosX(-Utils.WIDTH, Menu.ANIMATION_TIME_HIDE);
            }
        }

        public void Hide()
        {
            if (_isShow == true)
            {
                _isShow = false;
                // Kills the back button's scale tweens without completing them, so a Display
                // animation still running cannot finish after this call.
                KillAll();
                // The page is deactivated only once the back button has shrunk. The list slide
                // below uses the same hide time, so it can play out while the object is still
                // active.
                bBack.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });

                AppearList(contentScroll.gameObject, false);
            }
        }
        public void Display()
        {
            if (_isShow == false)
            {
                _isShow = true;
                KillAll();
                // The back button starts from zero scale and waits half of ANIMATION_TIME before
                // growing, after the list has begun to slide in.
                ScaleAll(Vector3.zero);
                gameObject.SetActive(true);
                bBack.transform.DOScale(1f, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT).SetDelay(Menu.ANIMATION_TIME / 2f);

                AppearList(contentScroll.gameObject, true);

                SoundManager.PlayEffect(SoundManager.e_Effects.PageChange, transform);
            }
        }

        private void ScaleAll(Vector3 scale)
        {
            bBack.transform.localScale = scale;
        }

        private void KillAll()
        {
            // false makes DOKill stop tweens where they are instead of jumping them to their end
            // values.
            var complete             = false;
            bBack.transform.DOKill(complete);
        }
    }

}
