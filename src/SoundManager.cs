/*
 * Plays sound effects through MasterAudio custom events, named in a lookup table built lazily by
 * Init. Each effect can play at most once every DELAY_EFFECT seconds, and only while DataManager
 * has sound effects enabled. Double jumps rotate through numbered event variants.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace SytaVex {

    public class SoundManager : MonoBehaviour {

        public enum e_Effects { Jump, DoubleJump, Win, UnlockItem, ButtonClic, Diamond, Losing, PageChange, Faster, FallingPlayer, CountDown, ChalengeValidation, Plouff, AccelerationBeam,Go, LandingJump, LandingDoubleJump, LosePlayer }
        public enum e_Musics {None, Menu, Game}
        private static float DELAY_EFFECT = 0.05f;
        public static int NUMBER_DOUBLEJUMP = 9;
        /// <summary>
        /// Null until Init runs. Each playing method checks for null first, so Init does not need
        /// to be called up front.
        /// </summary>
        private static Dictionary<e_Effects, string> KEY_NAME = null;
        /// <summary>
        /// Maps each effect to the earliest time it may play again, and is shared by all callers.
        /// </summary>
        private static Dictionary<e_Effects, float> effectTimes = new Dictionary<e_Effects, float>();        

        public static void Init () {
            KEY_NAME = new Dictionary<e_Effects, string>();
            KEY_NAME.Add(e_Effects.Jump, "Jump");
            KEY_NAME.Add(e_Effects.DoubleJump, "DoubleJump");
            KEY_NAME.Add(e_Effects.Win, "Winning");
            KEY_NAME.Add(e_Effects.UnlockItem, "UnlockItem");
            KEY_NAME.Add(e_Effects.ButtonClic, "ButtonClic");
            KEY_NAME.Add(e_Effects.Diamond, "Diamond");
            KEY_NAME.Add(e_Effects.Losing, "Losing");
            KEY_NAME.Add(e_Effects.PageChange, "PageChange");
            KEY_NAME.Add(e_Effects.Faster, "Faster");
            KEY_NAME.Add(e_Effects.FallingPlayer, "FallingPlayer");
            KEY_NAME.Add(e_Effects.CountDown, "CountDown");
            KEY_NAME.Add(e_Effects.ChalengeValidation, "ChalengeValidation");
            KEY_NAME.Add(e_Effects.Plouff, "Plouff");
            KEY_NAME.Add(e_Effects.AccelerationBeam, "AccelerationBeam");
            KEY_NAME.Add(e_Effects.Go, "Go");
            KEY_NAME.Add(e_Effects.LandingJump, "LandingJump");
            KEY_NAME.Add(e_Effects.LandingDoubleJump, "LandingDoubleJump");
            KEY_NAME.Add(e_Effects.LosePlayer, "LosePlayer");
        }

        /// <summary>
        /// Throttles each effect separately. An effect played at time 10.00 may play again only
        /// once Time.time is past 10.05, so calls in that window return false.
        /// </summary>
        static bool CanPlayEffect (e_Effects effect) {
            if (!DataManager.GetSoundEffect()) {
                return false;
            }
            if (!effectTimes.ContainsKey(effect)) {
                effectTimes.Add(effect, Time.time + DELAY_EFFECT);
                return true;
            }
            if (effectTimes[effect] < Time.time) {
                effectTimes[effect] = Time.time + DELAY_EFFECT;
                return true;
            }
            return false;
        }

        public static void PlayEffect (e_Effects effect, Transform originObject) {
            
            if (!CanPlayEffect(effect)) {
                return;
            }
            if (DataManager.GetSoundEffect()) {
                if (KEY_NAME == null) {
                    Init();
                }
                MasterAudio.FireCustomEvent(KEY_NAME[effect], originObject);
            }
            
        }
        
        /// <summary>
        /// Has no throttle. The suffix cycles from 1 to 9, so num 0 fires "DoubleJump1" and num 10
        /// fires "DoubleJump2".
        /// </summary>
        public static void PlayDoubleJump (Transform originObject, int num) {
            if (DataManager.GetSoundEffect()) {
                if (KEY_NAME == null) {
                    Init();
                }
                MasterAudio.FireCustomEvent(KEY_NAME[e_Effects.DoubleJump] + (num%NUMBER_DOUBLEJUMP+1), originObject);
            }
        }

        public static void PlayMusic (e_Musics music) {
            if (DataManager.GetSoundMusic()) {
                if (KEY_NAME == null) {
                    Init();
                }
            }
        }
    }
}
