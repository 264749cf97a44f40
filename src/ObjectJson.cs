/*
 * Serializable data shapes for JSON data: generic wrappers that carry an array or a single object
 * under a "data" field, plus the game configuration and the park layout. ConfigJson supplies
 * default prices and level thresholds through field initializers. Its single method folds the
 * player's stored lives into the revive rule.
 */
using System;
using UnityEngine;

namespace SytaVex {
    [System.Serializable]
    public class ObjectJson<T> {
        /// <summary>
        /// Wraps an array in an object so the elements sit under one named "data" field.
        /// </summary>
        public T[] data;
    }

    [System.Serializable]
    public class ObjectJsonObject<T> {
        public T data;

        /// <summary>
        /// Stored as a plain int; the code gives it no unit.
        /// </summary>
        public int date;
    }

    [System.Serializable]
    public class ActivityJson {
        /// <summary>
        /// Cost of the activity, followed by the level and challenge thresholds an activity needs
        /// before it can be used.
        /// </summary>
        public int price;
        public int min_level;
        public int min_challenge;
    }

    [System.Serializable]
    public class ConfigJson {
        public bool revive = true;
        public bool park = true;
        public float interstitial_interval = 30;
        /// <summary>
        /// Has no initializer, so it is 0 unless set.
        /// </summary>
        public float revive_delay_display_skip;
        public int map_element_nb_levels_can_buy = 10;
        public int map_element_price = 100;
        public int character_price = 20;
        public int nb_players_by_map_element = 3;
        public int diamonds_by_reward = 50;
        public bool show_pub_on_clic_character_with_diamonds = true;

        /// <summary>
        /// Each activity gets its own default instance, so a new ConfigJson never shares
        /// ActivityJson objects with another one.
        /// </summary>
        public ActivityJson tree = new ActivityJson {
            price = 50,
            min_level = 5,
            min_challenge = 3
        };
        public ActivityJson toboggan = new ActivityJson {
            price = 100,
            min_level = 15,
            min_challenge = 8
        };
        public ActivityJson swing = new ActivityJson {
            price = 200,
            min_level = 30,
            min_challenge = 15
        };
        public ActivityJson turnstile = new ActivityJson {
            price = 150,
            min_level = 60,
            min_challenge = 25
        };
        public ActivityJson sandbox = new ActivityJson {
            price = 80,
            min_level = 100,
            min_challenge = 40
        };
        public ActivityJson badcule = new ActivityJson {
            price = 150,
            min_level = 150,
            min_challenge = 60
        };
        public ActivityJson bench = new ActivityJson {
            price = 150,
            min_level = 40,
            min_challenge = 10
        };

        /// <summary>
        /// Revive is allowed when the config flag is on, or when it is off but the player still has
        /// at least one stored life.
        /// </summary>
        public bool IsConfigRevive() {
            return this.revive || DataManager.GetLifes() > 0;
        }
    }

    [System.Serializable]
    public class ParkMapElementJson {
        public int x;
        public int z;
        public ParkMapElement.Activity hasActivity;
    }

    [System.Serializable]
    public class ParkJson {
        public int zoom;
        /// <summary>
        /// A new park starts with one map element at x 0, z 0 whose activity is the enum's default
        /// value.
        /// </summary>
        public ParkMapElementJson[] map = new ParkMapElementJson[] { new ParkMapElementJson() };
        public int nbCharacters = 1;
    }


}
