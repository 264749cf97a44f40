/*
 * Turns taps into actions. Taps over UI are ignored. RayCastTarget tries characters, then tiles to
 * buy, then tiles that take an activity. A tap that hits none of these sends the focused character
 * walking to the point hit.
 */
using DigitalRubyShared;
using UnityEngine;



namespace SytaVex
{
    public class ParkCharacterController : MonoBehaviour
    {
        public Park park;
        public ParkCharacter characterFocus { get; set; }

        // Update is called once per frame
        void Update()
        {
            UpdateTouchPlayer();
        }

        void UpdateTouchPlayer() {
            Vector3? touch = Utils.GetInputTap();
            if (touch != null) {
                Vector3 mouse = touch.Value;
                // ScreenToWorldPoint needs a depth; a point 10 units ahead fixes the ray's
                // direction from the camera.
                mouse.z = 10;
                if (Utils.IsInputOverUI() == false) {
                    if (RayCastTarget(mouse) == false) {
                        PlayerMove(touch.Value);
                    }
                }
            }
        }


        bool RayCastTarget(Vector3 screenSpace) {
            Vector3 origin = park.cam.cam.transform.position;
            Vector3 direction = park.cam.cam.ScreenToWorldPoint(screenSpace) - origin;
            RaycastHit hit;

            // Hits on layer 10 are read as characters, 11 as tiles to buy and 13 as tiles to add
            // an activity to; the first layer hit wins and the rest are not tried.
            if(Physics.Raycast(origin, direction.normalized, out hit, 100f, 1 << 10)) {
                ParkCharacter pc = hit.collider.gameObject.GetComponent<ParkCharacter>();
                SetFocus(pc);
                return true;
            }

            if(Physics.Raycast(origin, direction.normalized, out hit, 100f, 1 << 11)) {
                // The collider sits on a child; its parent carries the ParkMapElement.
                hit.collider.gameObject.transform.parent.gameObject.GetComponent<ParkMapElement>().Buy();
                return true;
            }

            if(Physics.Raycast(origin, direction.normalized, out hit, 100f, 1 << 13)) {
                ParkMapElement mapElement = hit.collider.gameObject.transform.parent.gameObject.GetComponent<ParkMapElement>();
                // The popup is created with no parent and given the tile and the park to work on.
                GameObject cp = Instantiate(park.resourcesManager.PopupAddActivity);
                PopupAddActivity ptc = cp.GetComponent<PopupAddActivity>();
                ptc.mapElement = mapElement;
                ptc.park = park;

                return true;
            }

            return false;
        }

        void PlayerMove(Vector3 pos) {
            RaycastHit hit;
            // Raycasts against every layer up to 100 units; with no focused character nothing
            // happens.
            if (characterFocus && Physics.Raycast(park.cam.cam.ScreenPointToRay(pos), out hit, 100f)) {
                characterFocus.Move(hit.point);
            }
        }

        public void SetFocus(ParkCharacter character) {
            characterFocus = character;
            // Menu focus makes ParkCam follow this character; Select collects its diamond if it
            // has one.
            park.parkMenu.SetFocus(true);
            character.Select();
        }
    }
}
