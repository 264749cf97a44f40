/*
 * Represents one grid cell of the park, placed in the world at its grid coordinates times SIZE. A
 * tile is locked until its element is enabled. A bought tile's Refresh shows a fence on each side
 * that has no bought neighbour, and creates a locked tile in any empty neighbouring cell, so there
 * are always cells to buy. In edit mode a locked tile shows its unlock button, and a bought tile
 * with no activity shows its add-activity buttons. Buy checks the price and a level-based limit on
 * tiles before Active turns the tile on and refreshes the whole park.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SytaVex {
    public class ParkMapElement : MonoBehaviour {

		public enum Activity {
			None, Toboggan, Tree, Swing, Turnstile, Badcule, Bench
		}

		/// <summary>
		/// Grid coordinates are multiplied by this value, so tile (3, -2) sits at world position
		/// (30, 0, -20).
		/// </summary>
		public static float SIZE = 10;

		public GameObject element;
		public GameObject unlock;
		public GameObject enclosureRight;
		public GameObject enclosureBottom;
		public GameObject enclosureLeft;
		public GameObject enclosureTop;
		public GameObject buttonsAddActivities;
		public NavMeshSurface navMeshSurface;

		public Park park { get; set; }
		public ParkMapElementJson info { get; set; }


		private void Awake() {
			// Every tile starts locked and with no overlays. IsActive reads this element, so a
			// tile only counts as bought once Active turns the element on.
			element.SetActive(false);
			unlock.SetActive(false);
			buttonsAddActivities.SetActive(false);
		}

		// Start is called before the first frame update
		void Start() {
			Init();
			Refresh();
		}

		public void Init() {
			transform.position = new Vector3(info.x * SIZE, 0, info.z * SIZE);
		}

		/// <summary>
		/// Creates a locked tile for an empty cell. Its position is applied later, when Start calls
		/// Init.
		/// </summary>
		public static ParkMapElement InstantiateParkMapElement(int x, int z, Park park) {
			ParkMapElement element = Instantiate(park.resourcesManager.ParkMapElement, park.transform).GetComponent<ParkMapElement>();
			element.info = new ParkMapElementJson();
			element.park = park;
			element.info.x = x;
			element.info.z = z;
			return element;
		}

		/// <summary>
		/// Rebuilds a tile from saved data. Init must run before the activity is re-added, because
		/// the Add methods place the item at the tile's current position.
		/// </summary>
		public static ParkMapElement InstantiateParkMapElement(ParkMapElementJson parkMapElementJson, Park park) {
			ParkMapElement element = Instantiate(park.resourcesManager.ParkMapElement, park.transform).GetComponent<ParkMapElement>();
			element.info = parkMapElementJson;
			element.park = park;
			element.Init();
			if(parkMapElementJson.hasActivity == Activity.Toboggan) {
				park.parkItemManager.AddToboggan(element);
			}
			if (parkMapElementJson.hasActivity == Activity.Tree) {
				park.parkItemManager.AddTree(element);
			}
			if (parkMapElementJson.hasActivity == Activity.Swing) {
				park.parkItemManager.AddSwing(element);
			}
			if (parkMapElementJson.hasActivity == Activity.Turnstile) {
				park.parkItemManager.AddTurnstile(element);
			}
			if (parkMapElementJson.hasActivity == Activity.Badcule) {
				park.parkItemManager.AddBadcule(element);
			}
			if (parkMapElementJson.hasActivity == Activity.Bench) {
				park.parkItemManager.AddBench(element);
			}
			return element;
		}

		/// <summary>
		/// Scans every tile in the park for one at this cell whose bought state equals isActive.
		/// </summary>
		private bool PosExist(int x, int z, bool isActive) {
			foreach (ParkMapElement pme in park.GetParkMapElements()) {
				if(pme.IsActive() == isActive && pme.info.x == x && pme.info.z == z) {
					return true;
				}
			}
			return false;
		}

		public void Refresh() {
			// Only bought tiles handle fences and spawn neighbours. A new locked tile therefore
			// never spawns more tiles, and the buyable frontier stays one cell deep.
			if (element.activeSelf) {
				CheckActiveNeighbor(enclosureRight, info.x + 1, info.z);
				CheckActiveNeighbor(enclosureLeft, info.x - 1, info.z);
				CheckActiveNeighbor(enclosureTop, info.x, info.z + 1);
				CheckActiveNeighbor(enclosureBottom, info.x, info.z - 1);
			}
			if(park.parkItemManager.editModeOn) {
				EditModeOn();
			} else {
				EditModeOff();
			}
		}

		/// <summary>
		/// Shows the fence when the neighbouring cell has no bought tile. If that cell holds no
		/// tile at all, a locked tile is created there so it can be bought.
		/// </summary>
		private void CheckActiveNeighbor(GameObject enclosure, int x, int z) {
			enclosure.SetActive(!PosExist(x, z, true));
			if(enclosure.activeSelf && !PosExist(x, z, false)) {
				InstantiateParkMapElement(x, z, park);
			}
		}

		public void Active() {
			element.SetActive(true);
			// Hides the unlock button, refreshes every tile so neighbours drop their shared fences
			// and spawn new frontier tiles, then rebuilds the nav map.
			EditModeOff();
			park.MapElementsRefresh();
			park.navMeshBaker.BuildMap();
		}

		public void EditModeOn() {
			// Both overlays are cleared first, so at most the one that fits this tile is shown.
			EditModeOff();
			if (!IsActive()) {
				unlock.SetActive(true);
			} else {
				if(info.hasActivity == Activity.None) {
					buttonsAddActivities.SetActive(true);
				}
			}
		}

		public void EditModeOff() {
			unlock.SetActive(false);
			buttonsAddActivities.SetActive(false);
		}

		public bool IsActive() {
			return element.activeSelf;
		}

		public void Buy() {
			int park_element_price = DataManager.GetConfig().map_element_price;
			int park_element_level = DataManager.GetConfig().map_element_nb_levels_can_buy;
			// The number of bought tiles allowed is level / map_element_nb_levels_can_buy + 1,
			// using integer division. At level 7 with 3 levels per tile this gives 7 / 3 + 1 = 3,
			// so buying works while fewer than 3 tiles are bought.
			bool canBuy = park.GetActiveParkMapElements().Length < DataManager.GetLevel() / park_element_level + 1;
			if (DataManager.GetDiamonds() >= park_element_price && canBuy) {
				PopUp.DisplayPopUpConfirm(park.resourcesManager, "Increase map", "Increase it for " + park_element_price + " diamonds.",
				() => {
					DataManager.AddDiamonds(-park_element_price);
					Active();
				});
			} else {
				// When both checks fail, the level alert is the one shown.
				if (!canBuy) {
					// This is the level that unlocks the next tile. With 3 bought tiles and 3
					// levels per tile it is level 9, where 9 / 3 + 1 = 4.
					int level = park.GetActiveParkMapElements().Length * park_element_level;
					PopUp.DisplayPopUpAlert(park.resourcesManager, "Increase map", "Your level is to low.\nYou need to reach level " + level);
				}
				else {
					PopUp.DisplayPopUpAlert(park.resourcesManager, "Increase map", "You don't have enough diamonds.\nPrice: " + park_element_price + " diamonds.");
				}
			}
		}
	}
}
