/*
 * Stores player progress, settings and downloaded JSON in PlayerPrefs through static helpers that
 * add a version suffix to every key they read or write. Level, diamonds, lives, unlock flags and
 * daily counters are read and written per call with no in-memory copy. The one exception is the
 * config, which is parsed once and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex
{
    public class DataManager : MonoBehaviour
    {

        public enum CustomItem
        {
            Gun,
            Accessory,
            Spoiler,
            Wing,
            Color
        }


        /// <summary>
        /// Appended to every key by the wrappers below, so LEVEL is stored as "LEVEL1"; a different
        /// value reads a separate set of keys that all start at their defaults.
        /// </summary>
        private static string VERSION = "1";

        public static int DEFAULT_LEVEL = 1;
        public static int DEFAULT_KILLCOUNT = 0;
        public static int DEFAULT_DIAMONDS = 0;
        public static int DEFAULT_LIFES = 0;


        private static string LEVEL = "LEVEL";

        private static string ADSSHOW = "ADSSHOW";
        private static string DAYSTART = "DAYSTART";
        private static string DAYLAST = "DAYLAST";
        private static string PSEUDO = "PSEUDO";

        private static string VIBRATION = "VIBRATION";
        private static string SOUNDMUSIC = "SOUNDMUSIC";
        private static string SOUNDEFFECT = "SOUNDEFFECT";

        private static string UNLOCKITEM = "UNLOCKITEM";
        private static string LASTUNLOCKITEM = "LASTUNLOCKITEM";

        private static string DIAMOND = "DIAMOND";

        private static string NUMTHEME = "NUMTHEME";
        private static string NUMCHARACTER = "NUMCHARACTER";
        private static string NUMCHALLENGE = "NUMCHALLENGE";

        private static string LIFES = "LIFES";
        /// <summary>
        /// Null until the first GetConfig or SetConfig, which fills it; GetConfig returns this same
        /// object afterwards.
        /// </summary>
        public static ConfigJson _configJson = null;

        private static string CONFIG = "CONFIG";
        private static string PARK = "PARK";

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key + VERSION, value);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key + VERSION, value);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key + VERSION, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key + VERSION, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(key + VERSION, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key + VERSION, defaultValue);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key + VERSION);
        }

        /// <summary>
        /// Unlike the wrappers above, this clears every PlayerPrefs key, whatever its suffix.
        /// </summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void ForceSave()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Grows with the square of nb: coins = 5 and nb = 3 gives 5 * 3 * 3 = 45.
        /// </summary>
        public static int GetCoins(int coins, int nb)
        {
            return (coins * nb * nb);
        }

        public static int GetLevel()
        {
            return GetInt(LEVEL, DEFAULT_LEVEL);
        }

        /// <summary>
        /// Reads, adds one and stores, returning the new value: on a fresh save level 1 becomes 2.
        /// </summary>
        public static int NextLevel()
        {
            int lvl = GetLevel() + 1;
            SetInt(LEVEL, lvl);
            return lvl;
        }

        public static bool GetAdsShow()
        {
            // Defaults to 1, so ads count as shown until BuyAdsShow stores 0.
            return GetInt(ADSSHOW, 1) == 1;
        }

        public static void BuyAdsShow()
        {
            SetInt(ADSSHOW, 0);
        }

        public static int NbDaysRun()
        {
            // The first call stores today as the start date and so returns 0; a start stored three
            // days earlier returns 3. The stored string and Parse both follow the current
            // culture's short date format.
            string last = GetString(DAYSTART, "");
            if (last == "")
            {
                last = System.DateTime.Today.ToShortDateString();
                SetString(DAYSTART, last);
            }
            System.DateTime date = System.DateTime.Parse(last);
            return (int)(System.DateTime.Today - date).TotalDays;
        }

        public static bool IsNewDayRun()
        {
            // True only once per calendar day and never on the very first run: the first call
            // stores today and returns false, later calls the same day find an equal date, and the
            // first call on a new day overwrites the date and returns true.
            string last = GetString(DAYLAST, "");
            string now = System.DateTime.Today.ToShortDateString();
            if (last == "" || last != now)
            {
                SetString(DAYLAST, now);
                return last != "";
            }
            return false;
        }

        public static int GetDiamonds()
        {
            return GetInt(DIAMOND, DEFAULT_DIAMONDS);
        }

        public static void AddDiamonds(int diamonds)
        {
            // Adds to the stored total; a negative argument subtracts.
            SetInt(DIAMOND, GetDiamonds() + diamonds);
        }

        public static int GetCustomPlayerItem(CustomItem item)
        {
            // The key is built from the enum name, such as "NUM_Gun", and reads 0 until set.
            return GetInt("NUM_" + item);
        }

        public static void SetCustomPlayerItem(CustomItem item, int value)
        {
            SetInt("NUM_" + item, value);
        }

        public static string GetPseudo(string defaultValue)
        {
            return GetString(PSEUDO, defaultValue);
        }

        public static void SetPseudo(string pseudo)
        {
            SetString(PSEUDO, pseudo);
        }

        /// <summary>
        /// Vibration and sound effects default to on (1), whereas music at GetSoundMusic defaults
        /// to off (0).
        /// </summary>
        public static void ToggleVibration()
        {
            if (DataManager.GetVibration())
            {
                DataManager.SetInt(VIBRATION, 0);
            }
            else {
                DataManager.SetInt(VIBRATION, 1);
            }
        }

        public static bool GetVibration()
        {
            return DataManager.GetInt(VIBRATION, 1) == 1;
        }

        public static bool GetSoundEffect()
        {
            return DataManager.GetInt(SOUNDEFFECT, 1) == 1;
        }

        public static void ToggleSoundEffect()
        {
            if (DataManager.GetSoundEffect())
            {
                DataManager.SetInt(SOUNDEFFECT, 0);
            }
            else {
                DataManager.SetInt(SOUNDEFFECT, 1);
            }
        }

        public static int GetNumTheme()
        {
            // -1 is returned while nothing has been chosen.
            return GetInt(NUMTHEME, -1);
        }

        public static void SetNumTheme(int num)
        {
            SetInt(NUMTHEME, num);
        }

        public static int GetNumCharacter()
        {
            return GetInt(NUMCHARACTER, -1);
        }

        public static void SetNumCharacter(int num)
        {
            SetInt(NUMCHARACTER, num);
        }

        public static void UnlockNumCharacter(int num)
        {
            // The character number is appended to the base key, so character 3 is stored under
            // "NUMCHARACTER3" plus the version suffix.
            SetInt(NUMCHARACTER + num, 1);
        }

        public static bool IsUnlockNumCharacter(int num)
        {
            // Writing character 0 as unlocked first means character 0 always reports unlocked.
            UnlockNumCharacter(0);
            return GetInt(NUMCHARACTER + num, 0) == 1;
        }

        public static int GetNumChallenge()
        {
            return GetInt(NUMCHALLENGE, 0);
        }

        public static void SetNumChallenge(int num)
        {
            // Only raises the stored value, so it keeps the highest challenge reached.
            if (num > GetNumChallenge())
            {
                SetInt(NUMCHALLENGE, num);
            }
        }

        public static bool GetSoundMusic()
        {
            return GetInt(SOUNDMUSIC, 0) == 1;
        }

        public static void ToggleSoundMusic()
        {
            if (DataManager.GetSoundMusic())
            {
                DataManager.SetInt(SOUNDMUSIC, 0);
            }
            else {
                DataManager.SetInt(SOUNDMUSIC, 1);
            }
        }

        /// <summary>
        /// A pending flag set by UnlockItem and cleared by UnlockItemDisplayed.
        /// </summary>
        public static bool GetUnlockItem()
        {
            return GetInt(UNLOCKITEM, 0) == 1;
        }

        public static void SetUnlockItem(bool unlock)
        {
            SetInt(UNLOCKITEM, unlock ? 1 : 0);
        }

        public static void UnlockItem()
        {
            SetUnlockItem(true);
        }

        public static void UnlockItemDisplayed()
        {
            SetUnlockItem(false);
        }

        public static void SetLastUnlockItem(int lvl)
        {
            SetInt(LASTUNLOCKITEM, lvl);
        }

        public static int GetLastUnlockItem()
        {
            return GetInt(LASTUNLOCKITEM, 0);
        }

        public static int GetLifes()
        {
            return GetInt(LIFES, DEFAULT_LIFES);
        }

        public static void AddLifes(int lifes)
        {
            // No lower bound is applied, so ConsumeLife subtracts one from whatever is stored.
            lifes += GetLifes();
            SetInt(LIFES, lifes);
        }

        public static void ConsumeLife()
        {
            AddLifes(-1);
        }

        public static ConfigJson GetConfig()
        {
            if (_configJson == null)
            {
                // Parsed once and cached. Later reads return the same object until SetConfig
                // replaces it. revive is forced as in SetConfig.
                _configJson = Utils.JsonToObjectWithData<ConfigJson>(GetString(CONFIG, "{}"));
                _configJson.revive = true;
            }
            return _configJson;
        }

        public static void SetConfig(string json)
        {
            // Stores the raw text, then reparses it from storage and replaces the cache, so later
            // GetConfig calls return the new object; objects obtained earlier keep their old
            // values.
            SetString(CONFIG, json);
            _configJson = Utils.JsonToObjectWithData<ConfigJson>(GetString(CONFIG, "{}"));
            _configJson.revive = true;
        }

        public static ParkJson GetPark() {
            // Parsed from storage on every call, with no cache, so edits reach storage only
            // through SetPark.
            return Utils.JsonToObject<ParkJson>(GetString(PARK, "{}"));
        }

        public static void SetPark(ParkJson json)
        {
            SetString(PARK, JsonUtility.ToJson(json));
        }
    }
}
