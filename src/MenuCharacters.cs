/*
 * Runs the customisation page: a characters list and a themes list, each a grid of cells the
 * player taps to select an item, plus the rules for choosing a character or theme when none is
 * fixed. Characters and Themes spawn one cell per sprite from the resource manager. They give each
 * cell its index and its entry from a static table, which holds a character's diamond price or a
 * theme's required level. Each cell polls DataManager on a timer to show its locked, affordable
 * and selected states, and writes the selection back through DataManager. MenuCustom switches
 * between the two lists with sliding tweens and supplies the shared scale, cell positions and
 * content height.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class Character : MonoBehaviour
    {
        public Game   game;
        public Button button;
        public Image  iCharacter;
        public Text   tDiamonds;
        public Image  iLocked;
        public Image  iUnlocked;
        public Image  iSelected;

        /// <summary>
        /// -1 marks a cell not assigned by Characters.Start. Choosing it stores -1, which
        /// GetNumCharacter reads as "pick a random unlocked character".
        /// </summary>
        public int           num { get; set; } = -1;
        public CharacterInfo info { get; set; }

        void Start()
        {
            transform.localScale = MenuCustom.GetScale();
            // A cell with no entry gets a placeholder with num -1, so the position below falls on
            // slot 0, ahead of every table entry.
            if (info == null)
            {
                info = new CharacterInfo() { num = -1 };
            }
            // Placed by info.num + 1 rather than by num, so slot 0 of the grid is kept for the
            // cell whose info.num is -1.
            GetComponent<RectTransform>().localPosition = MenuCustom.GetPosByNum(info.num+1);
            button.onClick.AddListener(() =>
            {
                // A locked character goes through a confirmation, whose callback pays, unlocks,
                // selects and resets the player. UpdateUI turns the button off when the price
                // cannot be paid, as of its last refresh.
                if (num>=0 && IsUnlock() == false)
                {
                    PopUp.DisplayPopUpConfirm(game.resourcesManager, "Unlock", "Unlock this character for " + info.diamonds + " diamonds ?", () =>
                    {
                        DataManager.AddDiamonds(-info.diamonds);
                        DataManager.UnlockNumCharacter(num);
                        DataManager.SetNumCharacter(num);
                        SoundManager.PlayEffect(SoundManager.e_Effects.UnlockItem, transform);
                        PlayParticle();
                        game.player.Reset(true);
                    }, null, "No", "Unlock", 60);
                }
                // Runs after the popup branch in the same click, so a character still locked at
                // this point is not selected here.
                if (num == -1 || IsUnlock() == true)
                {
                    DataManager.SetNumCharacter(num);
                    SoundManager.PlayDoubleJump(transform, num);
                    game.player.Reset(true);
                }
                // Refreshes at once instead of waiting for the next timed UpdateUI.
                UpdateUI();
            });
            if(num>=0)
            {
                tDiamonds.text = info.diamonds + " Diams";
            }
            // Polls every MenuGame.UPDATE_UI_TIME seconds, starting now, so diamond or unlock
            // changes made elsewhere show up on this cell.
            InvokeRepeating("UpdateUI", 0f, MenuGame.UPDATE_UI_TIME);
        }

        public bool IsUnlock()
        {
            return DataManager.IsUnlockNumCharacter(num);
        }

        void UpdateUI()
        {
            // Priced cells have three states. Unlocked: button on, no icon. Locked but affordable:
            // iUnlocked shown. Locked and too costly: button off, iLocked shown. The -1 cell skips
            // this block.
            if (num >= 0)
            {
                bool isUnlock    = IsUnlock();
                bool haveDiams   = DataManager.GetDiamonds() >= info.diamonds;
                button.interactable             = isUnlock || haveDiams;
                iLocked.gameObject.SetActive(!isUnlock && !haveDiams);
                iUnlocked.gameObject.SetActive(isUnlock == false && haveDiams);
            }
            // Also runs for the -1 cell, which shows as selected while the stored choice is -1.
            iSelected.gameObject.SetActive(DataManager.GetNumCharacter() == num);
        }

        void PlayParticle()
        {
            // The effect is parented to this cell and destroyed after 3 seconds.
            Destroy(Instantiate(game.resourcesManager.FXUnlockItem, transform), 3f);
        }
    }

    public class CharacterInfo
    {
        public int num;
        public int diamonds;
    }
    public class Characters : MonoBehaviour
    {
        public GameObject contentScroll;
        public Game       game;
        /// <summary>
        /// Indexed by the sprite's position in charactersSprite, so that list must not have more
        /// entries than this table (23). diamonds is both the unlock price and, in the random
        /// pickers, the weight, so cheaper characters come up more often.
        /// </summary>
        public static CharacterInfo[] infos = new CharacterInfo[]
        {
            new CharacterInfo() { diamonds = 0,    num = 0  },
            new CharacterInfo() { diamonds = 100,  num = 1  },
            new CharacterInfo() { diamonds = 200,  num = 2  },
            new CharacterInfo() { diamonds = 150,  num = 3  },
            new CharacterInfo() { diamonds = 300,  num = 4  },
            new CharacterInfo() { diamonds = 500,  num = 5  },
            new CharacterInfo() { diamonds = 300,  num = 6  },
            new CharacterInfo() { diamonds = 150,  num = 7  },
            new CharacterInfo() { diamonds = 250,  num = 8  },
            new CharacterInfo() { diamonds = 50,   num = 9  },
            new CharacterInfo() { diamonds = 250,  num = 10 },
            new CharacterInfo() { diamonds = 100,  num = 11 },
            new CharacterInfo() { diamonds = 50,   num = 12 },
            new CharacterInfo() { diamonds = 1000, num = 16 },
            new CharacterInfo() { diamonds = 150,  num = 14 },
            new CharacterInfo() { diamonds = 250,  num = 15 },
            new CharacterInfo() { diamonds = 500,  num = 13 },
            new CharacterInfo() { diamonds = 400,  num = 17 },
            new CharacterInfo() { diamonds = 50,   num = 18 },
            new CharacterInfo() { diamonds = 100,  num = 19 },
            new CharacterInfo() { diamonds = 200,  num = 20 },
            new CharacterInfo() { diamonds = 1000, num = 21 },
            new CharacterInfo() { diamonds = 1000, num = 22 },
        };
        /// <summary>
        /// The pool of all characters is built once and cached for the rest of the process; the
        /// pool of unlocked ones is built again at each call.
        /// </summary>
        private static System.Collections.Generic.List<int> CHARACTERS_CHANCE = null;
        private static System.Collections.Generic.List<int> CHARACTERS_UNLOCK_CHANCE = null;

        private void Start()
        {
            int i = 0;
            foreach(var s in game.resourcesManager.charactersSprite)
            {
                var cScript  = Instantiate(game.resourcesManager.MCCharacter, contentScroll.transform).GetComponent<Character>();
                cScript.game = game;
                cScript.iCharacter.sprite = s;
                cScript.info              = infos[i];
                cScript.num               = i;
                i++;
            }
            // i is the number of spawned cells. GetHeightContent adds room for the extra slot-0
            // cell.
            contentScroll.GetComponent<RectTransform>().sizeDelta = MenuCustom.GetHeightContent(i);
        }

        public int GetNumCharacter()
        {
            // With no fixed choice stored, picks uniformly among the unlocked characters. At least
            // one must be unlocked: Random.Range(0, 0) returns 0, and indexing an empty list
            // throws.
            if (DataManager.GetNumCharacter() == -1)
            {
                var chances = new System.Collections.Generic.List<int>();

                int i = 0;
                foreach (var s in game.resourcesManager.charactersSprite)
                {
                    if (DataManager.IsUnlockNumCharacter(i))
                    {
                        chances.Add(i);
                    }
                    ++i;
                }
                return chances[UnityEngine.Random.Range(0, chances.Count)];
            }
            return DataManager.GetNumCharacter();
        }

        public static int GetRandomCharactersIndex()
        {
            // Any value other than -1 in Utils.DEFAULT_IA_CHARACTER forces every pick to that
            // index.
            if (Utils.DEFAULT_IA_CHARACTER != -1)
            {
                return Utils.DEFAULT_IA_CHARACTER;
            }

            if (CHARACTERS_CHANCE == null)
            {
                CHARACTERS_CHANCE = new System.Collections.Generic.List<int>();

                for (int i = 0; i < infos.Length; ++i)
                {
                    // The weight is (1050 − price) / 50 in integer steps: 0 diamonds give 21
                    // copies, 500 give 11 and 1000 give 1. The whole table makes 342 entries, so
                    // the free character is drawn 21 times as often as a 1000-diamond one.
                    int nb = (1050 - infos[i].diamonds) / 50;
                    for (int j = 0; j < nb; ++j)
                    {
                        CHARACTERS_CHANCE.Add(i);
                    }
                }
            }

            // Random.Range with ints excludes the upper bound, so every list index can be drawn.
            return CHARACTERS_CHANCE[UnityEngine.Random.Range(0, CHARACTERS_CHANCE.Count)];
        }

        public static int GetRandomUnlockCharactersIndex()
        {
            if (Utils.DEFAULT_IA_CHARACTER != -1)
            {
                return Utils.DEFAULT_IA_CHARACTER;
            }

            // Built again at each call, so characters unlocked since the last one join it.
            CHARACTERS_UNLOCK_CHANCE = new System.Collections.Generic.List<int>();

            for (int i = 0; i < infos.Length; ++i)
            {
                // Uses the same weights as GetRandomCharactersIndex, but only for unlocked
                // indices. The list must hold at least one entry before the draw below.
                if (DataManager.IsUnlockNumCharacter(i))
                {
                    int nb = (1050 - infos[i].diamonds) / 50;
                    for (int j = 0; j < nb; ++j)
                    {
                        CHARACTERS_UNLOCK_CHANCE.Add(i);
                    }
                }
            }
            return CHARACTERS_UNLOCK_CHANCE[UnityEngine.Random.Range(0, CHARACTERS_UNLOCK_CHANCE.Count)];
        }
    }

    /// <summary>
    /// Tab controller for the two lists. _index holds NUM_CHARACTERS or NUM_THEMES and decides
    /// which list slides in.
    /// </summary>
    public class MenuCustom : MonoBehaviour
    {
        public Game    game;
        public Button  bBack;
        public Button  bCharacters;
        public Button  bThemes;
        public Characters  characters;
        public Themes  themes;

        public static float CELL_WIDTH      = 300f;
        public static float CELL_HEIGHT     = 380f;
        public static float CELL_SPACE      = 14f;
        public static int   CELL_NB_BY_LINE = 4;

        private int  _index  = 0;
        private bool _isShow = false;
        private static int NUM_CHARACTERS = 0;
        private static int NUM_THEMES     = 1;

        public static Vector3 GetScale(bool max1 = false)
        {
            // Width-to-height ratio relative to 9:16 (0.5625). 1080×1920 gives 1, 1080×2340 about
            // 0.82, and 1536×2048 about 1.33, which max1 caps at 1.
            var scale = (float)Screen.width / Screen.height / 0.5625f;
            if (max1 && scale > 1f)
            {
                scale = 1f;
            }
            return Vector3.one * scale;
        }
        public static Vector3 GetPosByNum(int num)
        {
            int x = num % CELL_NB_BY_LINE;
            int y = num / CELL_NB_BY_LINE;

            float posX = (CELL_WIDTH + CELL_SPACE) * x;
            float posY = (CELL_HEIGHT + CELL_SPACE) * y;

            // Row-major, four per row. num 5 gives x = 1 and y = 1, so (314, -394, 0) before
            // scaling.
            return new Vector3(posX, -posY, 0f) * GetScale().x;
        }
        public static Vector2 GetHeightContent(int num)
        {
            // Integer division happens before the float conversion. Adding CELL_NB_BY_LINE instead
            // of 3 counts the extra slot-0 cell. For example, 23 characters fill 24 slots, (23 +
            // 4) / 4 = 6 lines, and the height is 380 × 6 + 14 × 5 = 2350 before scaling.
            float nbLines = ((num + CELL_NB_BY_LINE) / CELL_NB_BY_LINE);
            
            float height = (CELL_HEIGHT * nbLines) + (CELL_SPACE * (nbLines - 1));
            return new Vector2(Utils.WIDTH, height) * GetScale().x;
        }

        void Awake()
        {
            bBack.onClick.AddListener(() =>
            {
                // Reloads the diamond count into game before going back, since unlocks on this
                // page may have spent some.
                game.nbDiamonds = DataManager.GetDiamonds();
                game.status = Game.Status.Menu;
            });
            bCharacters.onClick.AddListener(() =>
            {
                _index = NUM_CHARACTERS;
                UpdateUI();
            });
            bThemes.onClick.AddListener(() =>
            {
                _index = NUM_THEMES;
                UpdateUI();
            });

            // Sets the initial tab state. _isShow is still false, so both lists take the slide-in
            // branch of AppearList.
            UpdateUI();
        }
        
        private void AppearList(GameObject g, int index)
        {
            var rectTransform = g.GetComponent<RectTransform>();
            rectTransform.DOKill();

            // Slides in from the right when this list is the selected tab or _isShow is false;
            // otherwise slides out to the left. Offsets use Utils.WIDTH times the screen scale,
            // matching the scaled content.
            if (_index == index || _isShow == false)
            {
                var a             = rectTransform.anchoredPosition;
                a.x               = Utils.WIDTH * GetScale().x;
                rectTransform.anchoredPosition = a;
                rectTransform.DOAnchorPosX(0f, Menu.ANIMATION_TIME);
            }
            else
            {
                var a             = rectTransform.anchoredPosition;
                a.x               = 0;
                rectTransform.anchoredPosition = a;
                rectTransform.DOAnchorPosX(-Utils.WIDTH * GetScale().x, Menu.ANIMATION_TIME);
            }
        }

        public void UpdateUI()
        {
            // The button of the tab already shown is disabled, so only the other tab can be
            // chosen.
            bCharacters.interactable = !(_index == NUM_CHARACTERS);
            bThemes.interactable     = !(_index == NUM_THEMES);

            AppearList(characters.gameObject, NUM_CHARACTERS);
            AppearList(themes.gameObject, NUM_THEMES);
        }

        public void SelectCharactersList()
        {
            _index = NUM_CHARACTERS;
            UpdateUI();
        }

        /// <summary>
        /// With animation false, the page is switched off at once and no tweens start.
        /// </summary>
        public void Hide(bool animation = true)
        {
            if (_isShow == true)
            {
                _isShow = false;
                KillAll();
                if (animation == true)
                {
                    // Deactivation waits for the bCharacters shrink tween. The other two buttons
                    // use the same time and ease.
                    bCharacters.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE).OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                    });
                    bThemes.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE);
                    bBack.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE);

                    AppearList(characters.gameObject, -1);
                    AppearList(themes.gameObject, -1);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        public void Display()
        {
            if (_isShow == false)
            {
                _isShow = true;
                KillAll();
                ScaleAll(Vector3.zero);
                gameObject.SetActive(true);
                // Tab buttons grow to the capped scale, so they never go past 1. The back button
                // grows to 1 after half of ANIMATION_TIME.
                bCharacters.transform.DOScale(GetScale(true).x, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT);
                bThemes.transform.DOScale(GetScale(true).x, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT);
                bBack.transform.DOScale(1f, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT).SetDelay(Menu.ANIMATION_TIME / 2f);
                UpdateUI();
                SoundManager.PlayEffect(SoundManager.e_Effects.PageChange, transform);
            }
        }

        private void ScaleAll(Vector3 scale)
        {
            bBack.transform.localScale        = scale;
            bThemes.transform.localScale      = scale;
            bCharacters.transform.localScale  = scale;
        }

        private void KillAll()
        {
            // Stops without completing, and also covers tweens on the two list objects, so later
            // tweens start from where each object currently is.
            var complete = false;
            bBack.transform.DOKill(complete);
            bThemes.transform.DOKill(complete);
            bCharacters.transform.DOKill(complete);
            themes.transform.DOKill(complete);
            characters.transform.DOKill(complete);
        }
    }

    public class ThemeInfo
    {
        /// <summary>
        /// Player level needed to use the theme.
        /// </summary>
        public int level;
    }
    public class Theme : MonoBehaviour
    {
        public Game   game;
        public Button button;
        public Image  iSky;
        public Text   tLevels;
        public Image  iLocked;
        public Image  iSelected;

        /// <summary>
        /// -1 for a cell not set up by Themes.Start. Such a cell may have no info, and Start and
        /// UpdateUI read info only when num &gt;= 0.
        /// </summary>
        public int       num { get; set; } = -1;
        public ThemeInfo info { get; set; }

        void Start()
        {
            transform.localScale = MenuCustom.GetScale();
            // num + 1 keeps slot 0 for the -1 cell.
            GetComponent<RectTransform>().localPosition = MenuCustom.GetPosByNum(num + 1);
            button.onClick.AddListener(() =>
            {
                // No lock check here. UpdateUI disables the button until the required level is
                // reached.
                DataManager.SetNumTheme(num);
                game.background.Reset(true);
            });
            if (num >= 0)
            {
                // Tints the button with the sky's water colour, with alpha forced to 1 so the
                // button is fully opaque.
                var color = Background.GetColorWater(iSky.sprite);
                color.a = 1f;
                button.image.color = color;
                tLevels.text = "Level " + info.level;
            }
            InvokeRepeating("UpdateUI", 0f, MenuGame.UPDATE_UI_TIME);
        }

        void UpdateUI()
        {
            if (num >= 0)
            {
                // Enabled from the required level on: at level 10, a theme with info.level 10 is
                // usable.
                button.interactable = DataManager.GetLevel() >= info.level;
                iLocked.gameObject.SetActive(DataManager.GetLevel() < info.level);
            }
            iSelected.gameObject.SetActive(DataManager.GetNumTheme() == num);
        }
    }

    public class Themes : MonoBehaviour
    {
        public GameObject contentScroll;
        public Game       game;
        /// <summary>
        /// Required level per sky index. skies must not have more entries than this table (26).
        /// </summary>
        public static ThemeInfo[] infos = new ThemeInfo[]
        {
            new ThemeInfo() { level = 1   },
            new ThemeInfo() { level = 2   },
            new ThemeInfo() { level = 5   },
            new ThemeInfo() { level = 10  },
            new ThemeInfo() { level = 20  },
            new ThemeInfo() { level = 30  },
            new ThemeInfo() { level = 40  },
            new ThemeInfo() { level = 50  },
            new ThemeInfo() { level = 60  },
            new ThemeInfo() { level = 80  },
            new ThemeInfo() { level = 100 },
            new ThemeInfo() { level = 120 },
            new ThemeInfo() { level = 140 },
            new ThemeInfo() { level = 160 },
            new ThemeInfo() { level = 180 },
            new ThemeInfo() { level = 200 },
            new ThemeInfo() { level = 220 },
            new ThemeInfo() { level = 240 },
            new ThemeInfo() { level = 260 },
            new ThemeInfo() { level = 280 },
            new ThemeInfo() { level = 300 },
            new ThemeInfo() { level = 320 },
            new ThemeInfo() { level = 340 },
            new ThemeInfo() { level = 360 },
            new ThemeInfo() { level = 380 },
            new ThemeInfo() { level = 400 },
        };

        private void Start()
        {
            int i = 0;
            foreach (var s in game.resourcesManager.skies)
            {
                var cScript  = Instantiate(game.resourcesManager.MCTheme, contentScroll.transform).GetComponent<Theme>();
                cScript.game = game;
                cScript.iSky.sprite = s;
                cScript.info        = infos[i];
                cScript.num         = i;
                i++;
            }
            contentScroll.GetComponent<RectTransform>().sizeDelta = MenuCustom.GetHeightContent(i);
        }

        public int GetNumTheme()
        {
            // Any value other than -1 in Utils.DEFAULT_BACKGROUND forces that theme.
            if (Utils.DEFAULT_BACKGROUND != -1)
            {
                return Utils.DEFAULT_BACKGROUND;
            }

            var chances = new System.Collections.Generic.List<int>();
            var level   = DataManager.GetLevel();
            int i       = 0;
            foreach (var s in game.resourcesManager.skies)
            {
                // A level equal to a theme's required level returns that theme at once, whatever
                // is stored; at level 5 the result is index 2. Themes whose level is strictly
                // below are collected as candidates, so at level 7 they are indices 0, 1 and 2.
                if (level == infos[i].level)
                {
                    return i;
                }
                else if (level > infos[i].level)
                {
                    chances.Add(i);
                }
                ++i;
            }
            // A stored -1 means no fixed choice, so one of the candidates is picked at random. Any
            // other stored theme is returned as is.
            if (DataManager.GetNumTheme() == -1)
            {
                return chances[UnityEngine.Random.Range(0, chances.Count)];
            }
            else
            {
                return DataManager.GetNumTheme();
            }
        }
    }
}
