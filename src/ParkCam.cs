/*
 * Moves the camera rig over the park. A one-finger pan slides it across the ground and ends
 * character focus, LateUpdate follows the focused character and eases the zoom, and CheckLimit
 * keeps the rig inside the square map after each move.
 */
using DigitalRubyShared;
using UnityEngine;

namespace SytaVex
{
    public class ParkCam : MonoBehaviour
    {
        public static int ZOOM_LIMIT = 10;
        private static int ZOOM_DEFAULT = 14;

        private static float SPEED = 30f;
        private static float SCALE = Screen.width*Screen.height/2;

        public Park park;
        public Camera cam;

        private void Start() {

            PanGestureRecognizer panGesture = new PanGestureRecognizer();
            panGesture.StateUpdated += (gesture) =>
            {
                if (gesture.State == GestureRecognizerState.Executing)
                {
                    park.parkMenu.SetFocus(false);
                    // Deltas are negated and scaled by 0.0075 so the ground follows the finger: a
                    // 100-pixel drag moves the rig 0.75 units.
                    transform.position += new Vector3(-gesture.DeltaX, 0, -gesture.DeltaY) * 0.0075f;
                    CheckLimit();
                    
                }
            };

            FingersScript.Instance.AddGesture(panGesture);

            // The camera sits on a 45-degree diagonal behind the rig: park.infos.zoom 4 gives (0,
            // 10, -10), and higher values bring it closer.
            int zoom = ZOOM_DEFAULT - park.infos.zoom;
            cam.transform.localPosition = new Vector3(0, zoom, -zoom);
        }

        private void LateUpdate() {
            ParkCharacter pc = park.characterController.characterFocus;
            if(pc != null && park.parkMenu.IsFocus() && !pc.stopFocus) {
                // Runs after every Update; the rig moves at most 30 units per second toward the
                // visitor.
                transform.position = Vector3.MoveTowards(transform.position, pc.transform.position, SPEED * Time.deltaTime);
                CheckLimit();
            }

            int zoom = ZOOM_DEFAULT - park.infos.zoom;
            cam.transform.localPosition = Vector3.MoveTowards(cam.transform.localPosition, new Vector3(0, zoom, -zoom), Time.deltaTime * SPEED);
        }


        void CheckLimit() {
            // Half the map's width in world units; x and z are each clamped to plus or minus this.
            float MAP_LIMIT = Utils.MAP_SIZE * ParkMapElement.SIZE / 2;
            Vector3 posLimit = transform.position;
            posLimit.z = Mathf.Clamp(posLimit.z, -MAP_LIMIT, MAP_LIMIT);
            posLimit.x = Mathf.Clamp(posLimit.x, -MAP_LIMIT, MAP_LIMIT);
            transform.position = posLimit;
        }

    }
}
