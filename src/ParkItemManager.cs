/*
 * Handles the park's edit mode and the buying and placing of activities on map tiles. The edit
 * button switches every tile between edit and normal display. Each Buy method passes its config
 * entry and a placement callback to BuyActivity. BuyActivity checks the level and challenge
 * requirements, checks the balance and asks for confirmation, then charges, places the item and
 * refreshes the tile. The Add methods only place and record an item, so they also serve to rebuild
 * saved tiles without charging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class ParkItemManager : MonoBehaviour {

		public Park park;

		public Button bEdit;

		private static float UPDATE_FOCUS = 0.1f;

		/// <summary>
		/// Tiles read this flag in their Refresh, so tiles created after a toggle still get the
		/// right overlay.
		/// </summary>
		public bool editModeOn { get; private set; }

		private List<GameObject> listMenuItems;

		private void Awake() {
			listMenuItems = new List<GameObject>();
			// A single button toggles both ways, choosing the direction from the current
			// editModeOn.
			bEdit.onClick.AddListener(() => {
				if(!editModeOn) {
					EditModeOn();
				} else {
					EditModeOff();
				}
			});
		}

		// Start is called before the first frame update
		void Start() {

		}

		private void EditModeOn() {
			// Only the tiles that exist at this moment are switched; each one clears its overlays
			// and then shows whichever one fits its state.
			foreach (ParkMapElement pme in park.GetParkMapElements()) {
				pme.EditModeOn();
			}
			editModeOn = true;
			bEdit.image.sprite = park.resourcesManager.EditButtonSpriteOn;
		}

		private void EditModeOff() {
			foreach (ParkMapElement pme in park.GetParkMapElements()) {
				pme.EditModeOff();
			}
			editModeOn = false;
			bEdit.image.sprite = park.resourcesManager.EditButtonSpriteOff;
		}

		/// <summary>
		/// Each Add method places the item as a child of the park at the tile's position and
		/// records it in the tile's info. That record is what keeps the tile's add-activity buttons
		/// hidden from then on. Every call triggers one nav map rebuild.
		/// </summary>
		public void AddToboggan(ParkMapElement pme) {
			ParkToboggan toboggan = Instantiate(park.resourcesManager.Toboggan, park.transform).GetComponent<ParkToboggan>();
			toboggan.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Toboggan;
			park.navMeshBaker.BuildMap();
		}

		/// <summary>
		/// The checks run in a fixed order. Level and challenge come first, and both must be met:
		/// level 4 against a min_level of 5 fails even with enough diamonds. The balance comes
		/// next, and an exact balance is enough. Nothing is charged until the player confirms.
		/// </summary>
		private void BuyActivity(ParkMapElement pme, ActivityJson info, System.Action action) {
			if (DataManager.GetLevel() < info.min_level || DataManager.GetNumChallenge() < info.min_challenge) {
				PopUp.DisplayPopUpAlert(park.resourcesManager, "Buy activity", "You need to be at\nlevel " + info.min_level + " and challenge " + info.min_challenge + "\n minimum to buy it");
				return;
			}
			if (DataManager.GetDiamonds() >= info.price) {
				PopUp.DisplayPopUpConfirm(park.resourcesManager, "Buy activity", "Buy it for " + info.price + " diamonds.",
				() => {
					// The charge comes first, then the placement and the caller's callback, then
					// the refresh. The refresh must follow placement so the tile sees its new
					// activity and hides its add buttons.
					DataManager.AddDiamonds(-info.price);
					action();
					pme.Refresh();
				});
			}
			else {
				PopUp.DisplayPopUpAlert(park.resourcesManager, "Buy activity", "You don't have enough diamonds.\nPrice: " + info.price + " diamonds.");
			}
		}

		/// <summary>
		/// The done callback runs only after a confirmed purchase, never when an alert is shown
		/// instead.
		/// </summary>
		public void BuyToboggan(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().toboggan, () => {
				AddToboggan(pme);
				done();
			});
		}

		public void AddTree(ParkMapElement pme) {
			ParkTree tree = Instantiate(park.resourcesManager.Tree, park.transform).GetComponent<ParkTree>();
			tree.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Tree;
			park.navMeshBaker.BuildMap();
		}

		public void BuyTree(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().tree, () => {
				AddTree(pme);
				done();
			});
		}

		public void AddSwing(ParkMapElement pme) {
			ParkSwing swing = Instantiate(park.resourcesManager.Swing, park.transform).GetComponent<ParkSwing>();
			swing.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Swing;
			park.navMeshBaker.BuildMap();
		}

		public void BuySwing(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().swing, () => {
				AddSwing(pme);
				done();
			});
		}

		public void AddTurnstile(ParkMapElement pme) {
			ParkTurnstile turnstile = Instantiate(park.resourcesManager.TurnStile, park.transform).GetComponent<ParkTurnstile>();
			turnstile.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Turnstile;
			park.navMeshBaker.BuildMap();
		}

		public void BuyTurnstile(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().turnstile, () => {
				AddTurnstile(pme);
				done();
			});
		}

		public void AddBadcule(ParkMapElement pme) {
			ParkBadcule badcule = Instantiate(park.resourcesManager.Badcule, park.transform).GetComponent<ParkBadcule>();
			badcule.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Badcule;
			park.navMeshBaker.BuildMap();
		}

		public void BuyBadcule(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().badcule, () => {
				AddBadcule(pme);
				done();
			});
		}

		public void AddBench(ParkMapElement pme) {
			ParkBench bench = Instantiate(park.resourcesManager.Bench, park.transform).GetComponent<ParkBench>();
			bench.transform.position = pme.transform.position;
			pme.info.hasActivity = ParkMapElement.Activity.Bench;
			park.navMeshBaker.BuildMap();
		}

		public void BuyBench(ParkMapElement pme, System.Action done) {
			BuyActivity(pme, DataManager.GetConfig().bench, () => {
				AddBench(pme);
				done();
			});
		}
    }
}
