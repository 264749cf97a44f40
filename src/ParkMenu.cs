/*
 * Drives the park screen's on-screen controls. Awake wires the buttons: leaving the park, focus,
 * zoom within plus or minus ZOOM_LIMIT, paid player creation capped by bought tiles, and activity
 * commands sent to the focused character. Start then polls UpdateIHM at a fixed interval to
 * refresh the player count, along with which activity and zoom buttons are shown or clickable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class ParkMenu : MonoBehaviour {

		public Park park;
		public Button bBack;
		public Button bFocus;
		public Button bZoomPlus;
		public Button bZoomMinus;
		public Button bCharacterAdd;
		public Button bToboggan;
		public Button bSwing;
		public Button bSandbox;
		public Button bBadcule;
		public Button bTurnstile;
		public Text tNb;

		void Awake() {
			// This value is read once here and captured by the add-player handler, so later config
			// changes are not seen.
			int nbPlayersByMapElement = DataManager.GetConfig().nb_players_by_map_element;
			bBack.onClick.AddListener(() => {
				// The park scene is hidden and the game scene shown before the park's elements are
				// destroyed.
				park.scenePark.SetActive(false);
				park.sceneGame.SetActive(true);
				park.DestroyElements();
			});

			bFocus.onClick.AddListener(() => {
				SetFocus(true);
			});

			bZoomPlus.onClick.AddListener(() => {
				// Zoom changes in steps of one and is clamped to the range from -ZOOM_LIMIT to
				// ZOOM_LIMIT.
				if(park.infos.zoom < ParkCam.ZOOM_LIMIT) {
					park.infos.zoom++;
				}
			});

			bZoomMinus.onClick.AddListener(() => {
				if (park.infos.zoom > -ParkCam.ZOOM_LIMIT) {
					park.infos.zoom--;
				}
			});

			bCharacterAdd.onClick.AddListener(() => {
				int price = DataManager.GetConfig().character_price;
				// Capacity grows with the number of bought tiles. With 4 players per tile and 2
				// tiles the cap is 8, so an 8th player is allowed and a 9th gets the park-size
				// alert. That alert takes priority over the diamond alert.
				int maxCharacter = nbPlayersByMapElement * park.GetActiveParkMapElements().Length;
				if (DataManager.GetDiamonds() >= price && maxCharacter >= park.infos.nbCharacters + 1) {
					PopUp.DisplayPopUpConfirm(park.resourcesManager, "Add Player", "Add a player for " + price + " diamonds.",
					() => {
						DataManager.AddDiamonds(-price);
						park.AddCharacter();
					});
				} else if (maxCharacter < park.infos.nbCharacters + 1) {
					PopUp.DisplayPopUpAlert(park.resourcesManager, "Add Player", "You must increase the size of your park, before you can do character.");
				} else {
					PopUp.DisplayPopUpAlert(park.resourcesManager, "Add Player", "You don't have enough diamonds.\nPrice: " + price + " diamonds.");
				}
			});

			InitButtonsActivities();
		}

		// Start is called before the first frame update
		void Start() {
			// Runs first after UPDATE_UI_TIME and then every UPDATE_UI_TIME. The method is found
			// by its name string, so renaming UpdateIHM stops the updates.
			InvokeRepeating("UpdateIHM", MenuGame.UPDATE_UI_TIME, MenuGame.UPDATE_UI_TIME);
		}

		private void InitButtonsActivities() {
			bToboggan.onClick.AddListener(() => {
				park.characterController.characterFocus.DoToboggan();
			});
			bSwing.onClick.AddListener(() => {
				park.characterController.characterFocus.DoSwing();
			});
			bSandbox.onClick.AddListener(() => {
				park.characterController.characterFocus.DoSandbox();
			});
			bBadcule.onClick.AddListener(() => {
				park.characterController.characterFocus.DoBadcule();
			});
			bTurnstile.onClick.AddListener(() => {
				park.characterController.characterFocus.DoTurnStile();
			});
		}

		void UpdateIHM() {
			tNb.text = "" + park.infos.nbCharacters;
			ParkCharacter pc = park.characterController.characterFocus;
			// This test is false when no character is focused or the focused one was destroyed. In
			// that case only the count updates, and the other buttons keep their last state.
			if (pc) {
				bToboggan.gameObject.SetActive(park.GetParkToboggans().Length != 0);
				// The button is clickable only when GetClosestParkTobogganNotFull finds a toboggan
				// from the character's position and the character is not already riding one. The
				// swing button below follows the same rule.
				bToboggan.interactable = park.GetClosestParkTobogganNotFull(pc.transform.position) != null && pc.state != ParkCharacter.State.ActivityToboggan;

				bSwing.gameObject.SetActive(park.GetParkSwings().Length != 0);
				bSwing.interactable = park.GetClosestParkSwingNotFull(pc.transform.position) != null && pc.state != ParkCharacter.State.ActivitySwing;

				bSandbox.gameObject.SetActive(park.GetParkSandboxes().Length != 0);

				bBadcule.gameObject.SetActive(park.GetParkBadcules().Length != 0);

				bTurnstile.gameObject.SetActive(park.GetParkTurnstiles().Length != 0);

				bZoomMinus.interactable = park.infos.zoom > -ParkCam.ZOOM_LIMIT;
				bZoomPlus.interactable = park.infos.zoom < ParkCam.ZOOM_LIMIT;
			}
		}

		/// <summary>
		/// The focus state is stored only as the focus button's interactable flag: a disabled
		/// button means focus is on, which is what IsFocus reads back.
		/// </summary>
		public void SetFocus(bool value) {
			bFocus.interactable = !value;
		}

		public bool IsFocus() {
			return !bFocus.interactable;
		}
    }
}
