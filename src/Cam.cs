/*
 * Eases the camera and the back canvas each frame between a menu framing and the gameplay framing
 * captured at Start. While the ad is shown in a menu, the camera moves sideways and the name field
 * switches layout.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class Cam : MonoBehaviour
    {
        private static Vector3 POSITION_MENU_ADS = new Vector3(0.9f, 4, -10);
        private static Vector3 POSITION_MENU = new Vector3(0, 4, -10);
        private static float SPEED = 15;

        public Game game;
        public Camera cam;
        public Vector3 _posStart;
        public float _distanceStart;
        public float _distanceEnd;

        // Start is called before the first frame update
        void Start()
        {
            // Keeps the scene's camera position as the gameplay framing before jumping to the menu
            // framing.
            _posStart = cam.transform.position;
            cam.transform.position = POSITION_MENU;

            _distanceStart = game.canvasBack.planeDistance;
            // In menus the back canvas plane moves to half its starting distance; during play it
            // returns.
            _distanceEnd = _distanceStart / 2;
        }

        // Update is called once per frame
        void Update()
        {
            var tf = cam.transform;
            // A step of deltaTime × SPEED makes MoveTowards frame-rate independent and stops
            // exactly on the target.
            var speed = Time.deltaTime * SPEED;

            if (game.status == Game.Status.Menu || game.status == Game.Status.MenuChallenges || game.status == Game.Status.MenuCustom)
            {
                if (game.ads.IsShow())
                {
                    tf.position = Vector3.MoveTowards(tf.position, POSITION_MENU_ADS, speed);
                    game.menu.nameInputField.InputFieldAds();
                }
                else
                {
                    tf.position = Vector3.MoveTowards(tf.position, POSITION_MENU, speed);
                    game.menu.nameInputField.InputFieldNoAds();
                }

                game.canvasBack.planeDistance = Mathf.MoveTowards(game.canvasBack.planeDistance, _distanceEnd, speed);
            }
            else
            {
                tf.position = Vector3.MoveTowards(tf.position, _posStart, speed);
                game.canvasBack.planeDistance = Mathf.MoveTowards(game.canvasBack.planeDistance, _distanceStart, speed);
            }
        }
    }
}
