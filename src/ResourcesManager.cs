/*
 * Central store of prefabs, sprites and animator controllers, with most of them assigned in the
 * inspector. Awake fills the sky, character, platform and beam lists from Resources using names
 * numbered from 1. GetPlatform and GetBeam pick from those lists using the player's current level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SytaVex {
    public class ResourcesManager : MonoBehaviour {
        
        //Characters
        public GameObject PlayerSlot = null;
        public GameObject Player = null;
        public GameObject PlayerName = null;        

        //Game        
        public GameObject Beam = null;
        public GameObject popupSetting = null;
        public GameObject diamond = null;
        public GameObject popUpConfirm = null;
        public GameObject popUpAlert = null;
        public GameObject popUpMenu = null;
        public GameObject popUpCharacters = null;
        public GameObject button = null;
        public GameObject FXWin = null;
        public GameObject FXImpact = null;

        public GameObject FXImpactDouble = null;
        public GameObject FXFloatingText = null;
        public GameObject FXUnlockItem = null;
        public GameObject FXFallInWater = null;

        public RuntimeAnimatorController animatorControllerGame = null;
        public RuntimeAnimatorController animatorControllerPark = null;
        public GameObject MCTheme = null;
        public GameObject MCCharacter = null;
        public GameObject Challenge = null;
        public GameObject ChallengeLine = null;

        public Sprite IcoSimpleJump = null;
        public Sprite IcoDoubleJump = null;
        public Sprite IcoSeconds = null;
        public Sprite IcoPoints = null;


        //Park
        public GameObject ParkCharacter = null;
        public GameObject ParkMapElement = null;
        public GameObject PopupAddActivity = null;
        public GameObject Toboggan = null;
        public GameObject Swing = null;
        public GameObject Tree = null;
        public GameObject TurnStile = null;
        public GameObject Bench = null;
        public GameObject Badcule = null;
        public Sprite EditButtonSpriteOn = null;
        public Sprite EditButtonSpriteOff = null;

        public List<Sprite> skies = new List<Sprite>();
        /// <summary>
        /// Kept index-aligned with charactersSprite, because Awake adds to both lists only when
        /// both assets for the same number exist.
        /// </summary>
        public List<GameObject> characters = new List<GameObject>();
        public List<Sprite> charactersSprite = new List<Sprite>();
        public List<GameObject> platforms = new List<GameObject>();
        public List<GameObject> beams = new List<GameObject>();


        /**
        * Add skies
        **/
        private void Awake() {
            // Each loop loads name1, name2 and so on, and stops at the first missing number. A gap
            // in the numbering therefore hides every asset after it. If even number 1 is missing,
            // the list stays empty.
            int i = 1;
            while (true) {
                Sprite sprite = Resources.Load<Sprite>("Sprites/Skies/sky" + i);
                if (sprite) {
                    skies.Add(sprite);
                    i++;
                } else {
                    break;
                }
            }
            i = 1;
            while (true) {
                GameObject go = Resources.Load<GameObject>("Characters/character" + i);
                Sprite sprite = Resources.Load<Sprite>("Sprites/Characters/character" + i);
                // A character is added only when both its prefab and its sprite load, which keeps
                // the two lists the same length.
                if (go && sprite) {
                    characters.Add(go);
                    charactersSprite.Add(sprite);
                    i++;
                } else {
                    break;
                }
            }
            i = 1;
            while (true) {
                GameObject go = Resources.Load<GameObject>("Platforms/platform" + i);
                if (go) {
                    platforms.Add(go);
                    i++;
                } else {
                    break;
                }
            }
            i = 1;
            while (true) {
                GameObject go = Resources.Load<GameObject>("Beams/beam" + i);
                if (go) {
                    beams.Add(go);
                    i++;
                } else {
                    break;
                }
            }

            Debug.Log("NB SKIES "+skies.Count);
            Debug.Log("NB CHARACTERS "+characters.Count);
            Debug.Log("NB PLATFORMS "+platforms.Count);
            Debug.Log("NB BEAMS "+beams.Count);
        }
        
        /// <summary>
        /// A Utils.DEFAULT_PILLAR value other than -1 forces that index. Otherwise the index is
        /// level % (level / 5 + 1), wrapped by the list size. For example, level 4 gives 0, level
        /// 12 gives 12 % 3 = 0, and level 23 gives 23 % 5 = 3. An empty platforms list makes the
        /// final modulo divide by zero.
        /// </summary>
        public GameObject GetPlatform() {
            if (Utils.DEFAULT_PILLAR != -1) {
                return platforms[Utils.DEFAULT_PILLAR];
            }
            int level = DataManager.GetLevel();
            int nb = level/5;
            if (nb > 0) {
                nb = level % (nb+1);
            }
            return platforms[nb % platforms.Count];
        }

        /// <summary>
        /// Same scheme as GetPlatform with a step of 7. For example, level 20 gives 20 / 7 = 2 and
        /// 20 % 3 = 2. A Utils.DEFAULT_BEAM value other than -1 forces that index instead.
        /// </summary>
        public GameObject GetBeam() {
            if (Utils.DEFAULT_BEAM != -1) {
                return beams[Utils.DEFAULT_BEAM];
            }
            int level = DataManager.GetLevel();
            int nb = level/7;
            if (nb > 0) {
                nb = level % (nb+1);
            }
            return beams[nb % beams.Count];
        }

    }
}
