/*
 * Static helpers for the game. They include JSON readers built on Unity's JsonUtility, English
 * plural and ordinal formatting, screen-scale and default constants, and a coroutine-based delayed
 * callback. Also here are haptics gated by a stored setting, a child lookup by name, and
 * first-touch helpers that report a tap position or whether the touch hits UI. The methods keep no
 * state between calls; only the public static fields are shared, and SCALE is derived from WIDTH.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using MoreMountains.NiceVibrations;

namespace SytaVex {
    public sealed class Utils {
        /// <summary>
        /// A public, mutable static array of short name strings; any caller can edit or replace
        /// entries, and every other reader sees the change.
        /// </summary>
        public static string  [] PSEUDOS = new [] { "Yamo", "Eon", "Loka", "Apym", "RoRo95", "Julien", "Raph", "Martin", "Thomas", "Djengo", "NINJA", "Savage", "Panda", "Kill", "Mystic", "Dark", "L3gend", "Queen", "idk", "God", "MYTH", "GOAT", "Ghost", "Crazy", "SkirtZ", "Lmao", "Maddie", "bob", "SKRT", "Kys", "CryzZ", "Ruzzix", "Turtle", "SNIPER", "Ice", "monkey", "badboy", "Yaboi", "DrLuto", "Itz", "angel", "Junior", "Bent", "YTB", "Crowe", "Shadow", "Frosty", "XNXX", "kut", "Blind", "B3AST", "Roblox", "Toxic", "Voltz", "Senpai", "David", "Faze", "tfue", "Ceeday", "venom", "Espen", "Skull", "lost", "R3S7", "Elite", "Bruh", "Llama", "Cool", "Ventz", "Razor", "Faiz", "Turk", "S4V4G3", "Pro", "Black", "RyZe", "potato", "Ex0tic", "akira", "Dezux", "slay", "Onyx", "pito", "Mike", "mythic", "Sky", "nick", "moth", "Lefty", "Tim", "Edu512", "raiso", "Ace", "Dalida", "SyrzZ", "kira", "SMOKE", "Geekto", "Wavyy", "Gary", "Goku", "Creepy", "TSM", "reeses", "alex", "The", "pxsci", "Wolf", "Ghoulz", "Zroll", "Valen", "Tomato", "Miggz", "Scythe", "Faized", "Suga", "YXNGOD", "HYDRA", "Enigma", "kenkei", "oskar", "SERGIO", "kills", "DeWilX", "Shado", "BoSs14", "fito22", "Vxqian", "Skizzy", "SiZzy", "beppe", "yolio", "Baebae", "Hyper", "Paskelo", "Dart", "KING", "Tincho", "Gabs", "Dawg", "Yezy", "Sporty", "Oscar", "Jeff", "Flash", "lucas", "popo", "Boii", "THEBAP", "Godza", "Curse", "Zeke", "dgjrjh", "lau", "cosy", "Redhox", "kCin", "Leart", "YoBro", "Golden", "Edak", "Swipyz", "SnAkE", "Yato", "easy", "Soul", "Kazz", "KryT", "Darkiss", "idek", "Voax", "Fresh", "Bboo", "Gotyoy", "Oof", "Devyno", "Ajju", "N0P3", "aia345", "Arya", "PIKI22", "eric", "Spec", "ZEUS", "Mafiuz", "shot", "Sumo", "kuk", "Twins", "ZULU", "Forks", "Fox88", "Porky", "Joler", "Lori", "dux", "KNTop", "New", "Axon", "Spiky", "tbhidk", "Agent", "Dean42", "Pranky", "love", "Juli", "Marina", "deiack", "ImGood", "ZoRaK", "skyval", "1Tz", "GoDz", "Pump", "Mochi", "Tecnkl", "TTV", "Havoc", "Style", "Funny", "Faz", "Klutzy", "Nacho", "Splitz", "Tac", "aFk", "Alpha", "Kubson", "sda", "Misty", "Xcore", "Hola", "Kecin", "Zebi", "boto", "mptz", "valve", "LockeR", "Iffy", "lewis", "Hazard", "Linus", "Leoxy", "Gsjj", "Zenixs", "Tizon", "HIT", "Santy", "KaneKi", "Lan", "1XICK", "Mexify", "25p", "LANGGA", "Sav", "joe", "Nosde", "Pink", "bognus", "PEndas", "LelzXP", "Kigzy", "Remano", "Geeraf", "PoPse", "doodle", "Blush", "Matrix", "mortem", "Snipez", "Jack", "smash", "danny", "Mellow", "Lemon", "olol", "DooDoo", "ViTALY", "TR4SH", "FaK3eR", "khkl", "Genau", "Ash", "ninine", "Bartu", "byYash", "santi", "Sorry", "Kai", "Rubic", "daquan", "GhosTz", "prince", "Night", "Jeb", "chef", "Appel", "MAD", "Lioly", "ravage", "Shade", "naasyk", "Ztrx", "Jayo", "10K", "FR13ND", "zandre", "M3MES", "akshit", "ghosty", "Daddy", "boyce", "banks", "sad", "Pop", "McGod", "skyy", "Tru", "losten", "Harry", "DrBlue", "KitKat", "Butter", "Marcus", "Donuts", "Sunog", "Satan", "Chirii", "Pelly", "YoMama", "Pelusa", "Joke", "berry", "Mmg", "MrLion", "demon98", "DiveN", "Queef", "yukewo", "Saro", "Light", "KARMA", "Byrony", "CoVaZ", "NBK", "hamza", "bld", "Void", "salami", "dad", "clodde", "Dino", "nik", "Tuz", "BigOt", "Skill", "sacred", "Kari", "Chexxx", "Patan", "Doktor", "Vebj0", "sdw", "Luck", "Wow", "Bigboi", "broken", "YEDAI", "WILLZ", "LORD", "Vandaz", "Skins", "Luydex", "VLad", "xFatix", "yanni", "soxxiz", "Tenpoh", "Flappy", "Kinh", "fox", "Madara", "felipe", "Gunna", "xNed", "Czchkh", "FinraX", "sskk12", "Umii", "JuJbsb", "Brunh", "yeet", "Tai", "Alonzo", "uwe", "R3scue", "6upply", "K3SZU", "whitey", "horus", "Poney", "Lyte", "Blonco", "james", "ExotiX", "xojaq", "Tobago", "sASAD", "Nalu", "Sebba", "LigitL", "DIE", "Ekow", "lit", "los", "MPOW", "holo", "Nifty", "Playz", "Plays", "Woolf", "Hound", "Banta", "imran", "SlyrX", "Lux", "cvs", "poliku", "Greeny", "trixxa", "Storm", "Kev", "Ben", "AJE", "Ronin", "Boyy", "Luurex", "Adam", "alpaca", "pekpek", "Fra", "Thanos", "Jagoda", "Maxo", "YBN", "Wrath", "Opium", "CUZAO", "IAMJAX", "Martin", "Hunter", "Pingu", "katako", "Tezeop", "Goon", "lonyx", "lel", "blade", "shard", "ortiz", "TOREX", "Raven", "WuKong", "RtK", "Megyei", "Sjsj", "Howdy", "MaDBrO", "Kid", "close", "legend", "BEAST", "Haxz", "wine", "Zach", "4tnite", "roki", "Pizza", "Duffel", "NHK", "NKK", "boi", "Rustz", "pika", "KorzeN", "Spark", "sket", "oNeil", "coronz", "stragz", "Cyber", "ebby", "Nigel", "Lxasyc", "Bujee", "METEOR", "NikeJo", "Chaser", "nkls", "Meowhh", "Petkys", "Boxsn", "UHMLOL", "uhmnub", "Blo", "Sho", "Kidd1", "noodle", "Jahss", "PBJ", "Ferni", "SLAYER", "Fan", "Bombel", "Chrono", "Virus", "bmyers", "Khizar", "Spray", "Valde", "urmom", "Kituco", "kar", "Adelxx", "GRIM", "Baller", "smile", "Bac", "smily", "BeMe", "Xhenos", "zAndy", "CcbN", "Girls", "Cool68", "Bcghjk", "Moon69", "Raj", "MAFIA", "sparkz", "ToFy1", "Mudda", "Teqzl", "King12", "Niko", "LibyRO", "jay", "Fatal", "Luuxy", "Ian", "giey", "Heart", "Chaos", "Joseph", "REKt", "dge", "grant", "Lady", "Exe", "Maffio", "Thmss", "Nova", "Boom", "Ashiro", "N50xov", "DRs", "alki", "nana15", "Emily", "Dkill", "DW420", "Fanct", "sikiki", "pedro", "daaq", "pro111", "hehez", "DuyLe", "buho", "Arthas", "znat51", "7ssk7", "BEBE", "Nighty", "iTemxx", "nig", "Aka", "Knight", "Jordan", "leopro", "Rob", "yung", "bambi", "LyRRa", "lol978", "Xuno", "Z3R09", "Saxon", "Happy", "SkareN", "Pandor", "Dalba", "REMI", "Rick29", "HayHay", "NATAN", "Illan", "Vaxin", "Zig", "Marico", "Hexer", "Laasti", "chav", "Kitten", "kalele", "KaRLN", "Lazlum", "ImMyh", "Teddy", "iReds", "Chris", "Ethan", "Bruuzy", "Pratik", "Sup", "Afedia", "nuogat", "YTV", "pigzma", "Boubou", "Teddd", "dico", "Jxukbb", "death", "Xela", "lpm", "LxH", "Edanur", "isa11", "Eddy", "Solooq", "Trrup", "Rand", "wave", "badpik", "bilmer", "Safe", "ADD", "CCR", "Lucie", "andyC", "Danie", "Jkndx", "Victor", "Yayois", "nox", "Zuko", "Hus", "Papich", "djenna", "HvzDev", "JoaoMC", "sebas", "alexis", "Ola", "eli", "furios", "seven", "grenn", "hoi", "boo", "galaxy", "Fun", "Diego", "Joel", "Harun", "Lion06", "Leo", "Koi", "LIL", "kenqn", "Hensil", "hammoc", "Hyber", "anubis", "appolo", "vansh", "Iker", "Gigi", "Steo", "Ewrron", "Emulor", "RULE", "tauren", "MIKRO", "Come", "Royale", "Caa", "Jonas", "Rafita", "huy", "Hahah", "Jewels", "Dalice", "taran", "Dxnny"};

        /// <summary>
        /// JsonUtility cannot parse a top-level JSON array, so the text is wrapped first. For
        /// example, "[1,2]" becomes {"data":[1,2]} and is read through the wrapper's data field.
        /// </summary>
        public static T[] JsonToArray<T>(string str) {
            return JsonUtility.FromJson<ObjectJson<T>>("{\"data\":" + str + "}").data;
        }

        /// <summary>
        /// T must be a serializable class or struct whose field names match the JSON keys;
        /// unmatched keys are ignored.
        /// </summary>
        public static T JsonToObject<T>(string str) {
            return JsonUtility.FromJson<T>(str);
        }

        /// <summary>
        /// For payloads already shaped as {"data":...}; only the inner value is returned.
        /// </summary>
        public static T JsonToObjectWithData<T>(string str) {
            return JsonUtility.FromJson<ObjectJsonObject<T>>(str).data;
        }

        /// <summary>
        /// For example, "party" becomes "parties" and "cat" becomes "cats". An empty string throws,
        /// because index Length - 1 is -1.
        /// </summary>
        public static string ToPlural(string word)
        {
            if (word[word.Length - 1] == 'y')
            {
                return word.Substring(0, word.Length - 1) + "ies";
            }
            return word + "s";
        }
        public static float   WIDTH = 1242;
        /// <summary>
        /// Computed once, when the class is first used, from the screen width at that moment. A
        /// 621-pixel-wide screen gives 0.5; later resolution changes do not update it.
        /// </summary>
        public static float   SCALE = Screen.width / WIDTH;

        public static int DEFAULT_PILLAR = -1;
        public static int DEFAULT_BEAM = -1;
        public static int DEFAULT_IA_CHARACTER = -1;
        public static int DEFAULT_BACKGROUND = -1;

        public static int MAP_SIZE = 11;

        #region Color

        public static Color StringToColor(string str)
        {
            // Accepts HTML-style strings such as "#FF0000" or "red". The boolean result is
            // discarded, so callers get only the out color.
            ColorUtility.TryParseHtmlString(str, out var color);
            return color;
        }

        #endregion

        #region Delay

        /// <summary>
        /// The coroutine belongs to mono, so it stops, and lambda never runs, if mono's GameObject
        /// is destroyed or deactivated first.
        /// </summary>
        public static void DelayCallback(float delay, MonoBehaviour mono, Action lambda)
        {
            mono.StartCoroutine(_DelayPieceOfCode(delay, lambda));
        }

        static System.Collections.IEnumerator _DelayPieceOfCode(float delay, Action lambda)
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the callback until
            // time runs again.
            yield return new WaitForSeconds(delay);
            lambda.Invoke();
        }

        #endregion

        public static void VibrationTrigger(HapticTypes type)
        {
            // The haptic plays only when DataManager.GetVibration() returns true.
            if (DataManager.GetVibration())
            {
                MMVibrationManager.Haptic(type);
            }
        }

        /// <summary>
        /// 11, 12 and 13 (and 111, 112, 113...) take "th" despite their last digit; 1 gives "1st",
        /// 22 gives "22nd", 13 gives "13th".
        /// </summary>
        public static string DisplayRanking(int rank)
        {
            // C# remainders keep the sign, so a negative rank such as -1 gives -1 % 10 == -1,
            // falls to the last branch and becomes "-1th"; 0 becomes "0th".
            var val = rank + "";
            if (rank % 10 == 1 && rank % 100 != 11)
            {
                val += "st";
            }
            else if (rank % 10 == 2 && rank % 100 != 12)
            {
                val += "nd";
            }
            else if (rank % 10 == 3 && rank % 100 != 13)
            {
                val += "rd";
            }
            else
            {
                val += "th";
            }
            return val;
        }

        public static GameObject GetChildGameObjectByName(GameObject parent, string name) 
        {
            // The returned array includes parent's own Transform and, by default, skips inactive
            // children, so the parent itself can match and inactive objects never do. The first
            // match in that order is returned.
            var children = parent.GetComponentsInChildren<Transform>();
            foreach(var child in children) {
                if (child.name == name)
                    return child.gameObject;
            }
            return null;
        }

        #region Inputs
        /// <summary>
        /// Looks only at the first touch, and only in the frame its phase is Began. It returns the
        /// screen position in pixels (z is 0), or null otherwise; mouse input is not read.
        /// </summary>
        public static Vector3? GetInputTap()
        {
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began) {
                    return touch.position;
                }
            }
            return null;
        }
        
        public static bool IsInputOverUI()
        {
            // Checks the same condition as GetInputTap, so both helpers react in the same frame of
            // a new touch.
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began) {
                    // already clicked over UI
                    var pointer = new PointerEventData(EventSystem.current);
                    // The raycast runs at the touch's screen position through every raycaster of
                    // the current EventSystem. Without an EventSystem in the scene,
                    // EventSystem.current is null and the RaycastAll call throws.
                    pointer.position = new Vector2(touch.position.x, touch.position.y);

                    var results = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(pointer, results);

                    if (results.Count > 0)
                    {
                        for (int i = 0; i < results.Count;)
                        {
                            // Layer 5 is Unity's built-in UI layer.
                            if (results[0].gameObject.layer != 5)
                                results.RemoveAt(i);
                            else
                                i++;
                        }
                    }
                    return results.Count > 0;
                }
            }
            return false;
        }
        #endregion
    }
}
