/*
 * Keeps the park scene. It loads saved park data on Start, rebuilds map elements and characters
 * from it in InitElements, and saves the active elements back every second. Map elements,
 * characters and activities are all found as child components, so anything destroyed or parented
 * elsewhere drops out of these queries. Characters spawn on a circle around a map element, and the
 * per-type lookups share one nearest-not-full search.
 */
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SytaVex
{
	public class Park : MonoBehaviour
	{
		private static float RADIUS_SPAWN = 3.5f;

		public GameObject sceneGame;
		public GameObject scenePark;
		public ResourcesManager resourcesManager;
		public ParkCam cam;
		public ParkCharacterController characterController;
		public ParkMenu parkMenu;
		public AdsManager adsManager;

		public DynamicNavMeshBaker navMeshBaker;

		public ParkJson infos;

		public ParkItemManager parkItemManager;

		private void Awake()
		{
		}

		private void Start()
		{
			infos = DataManager.GetPark();
			InvokeRepeating("SavePark", 1f, 1f);
		}

		public ParkMapElement GetClosestMapElement()
		{
			// This is the distance along a view ray tilted 45 degrees down to ground level. For
			// example, a height of 10 gives about 14.1, so the screen centre is projected onto y =
			// 0.
			float depth = cam.cam.transform.position.y / Mathf.Cos(45 / Mathf.Rad2Deg);
			Vector3 centre = cam.cam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, depth));
			centre.y = 0f;
			float closestDistance = float.PositiveInfinity;
			ParkMapElement closestPme = null;
			foreach (ParkMapElement pme in GetParkMapElements())
			{
				float distance = Vector3.Distance(pme.transform.position, centre);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestPme = pme;
				}
			}
			// Returns null when the park has no map elements.
			return closestPme;
		}

		public Vector3 CharacterSpawnPosition(ParkMapElement pme)
		{
			Vector3 pos = Vector3.zero;
			// Integer Random.Range yields whole degrees from 0 to 359. The point lies RADIUS_SPAWN
			// from the element's centre in the horizontal plane with y left at 0; an angle of 90
			// gives x plus 3.5 and z unchanged.
			float angle = Random.Range(0, 360);

			pos.x = pme.transform.position.x + Mathf.Sin(Mathf.Deg2Rad * angle) * RADIUS_SPAWN;
			pos.z = pme.transform.position.z + Mathf.Cos(Mathf.Deg2Rad * angle) * RADIUS_SPAWN;

			return pos;
		}

		public void AddCharacter()
		{
			ParkMapElement pme = GetClosestMapElement();

			// The count is raised here, so the next periodic save stores it along with the map.
			infos.nbCharacters++;
			ParkCharacter pc = CreateCharacter();
			pc.transform.position = CharacterSpawnPosition(pme);
		}

		private void SavePark()
		{
			ParkMapElement[] elements = GetParkMapElements();
			// With no map elements the save is skipped, so the stored park is not overwritten with
			// an empty map.
			if (elements.Length > 0)
			{
				List<ParkMapElementJson> pmes = new List<ParkMapElementJson>();
				foreach (ParkMapElement pme in elements)
				{
					if (pme.IsActive())
						pmes.Add(pme.info);
				}
				infos.map = pmes.ToArray();
				DataManager.SetPark(infos);
			}
		}

		private Vector3 GetPosition()
		{
			int tries = 0;
			Vector3 pos;
			bool isOk = true;

			// Retries up to 100 random destinations until none is closer than the minimum spacing
			// to an existing character. After 100 failures, the last candidate is used anyway.
			do
			{
				isOk = true;
				pos = GetDestination();
				tries++;

				foreach (ParkCharacter parkCharacter in GetParkCharacters())
				{
					if (Vector3.Distance(pos, parkCharacter.transform.position) < ParkCharacter.CHARACTERS_MINIMUM_DISTANCE)
						isOk = false;
				}
			} while (!isOk && tries < 100);

			return pos;
		}

		private ParkCharacter CreateCharacter()
		{
			// Each new character gets a back reference to this park and a random unlocked
			// character index.
			ParkCharacter character = Instantiate(resourcesManager.ParkCharacter, transform).GetComponent<ParkCharacter>();
			character.park = this;
			character.num = Characters.GetRandomUnlockCharactersIndex();
			return character;
		}

		public void InitElements()
		{
			foreach (ParkMapElementJson a in infos.map)
			{
				ParkMapElement pme = ParkMapElement.InstantiateParkMapElement(a, this);
				navMeshBaker.AddMapElement(pme);
			}

			foreach (ParkMapElement pme in GetParkMapElements())
			{
				pme.Init();
				pme.Active();
			}

			// Characters are placed apart via GetPosition, and the first one receives the
			// controller's focus.
			for (int j = 0; j < infos.nbCharacters; j++)
			{
				ParkCharacter character = CreateCharacter();
				character.transform.position = GetPosition();
				character.name = "Character" + (j + 1);
				if (j == 0)
					characterController.SetFocus(character);
			}

			// The bake runs through DelayCallback rather than inline, after every element has been
			// initialised and activated.
			Utils.DelayCallback(0f, this, navMeshBaker.BuildMap);
		}

		public void DestroyElements()
		{
			foreach (Transform child in transform)
				Destroy(child.gameObject);

			// Destroy takes effect at frame end, but the baker's list is cleared at once, so this
			// BuildMap has no elements to bake.
			navMeshBaker.mapElements.Clear();
			navMeshBaker.BuildMap();
		}

		public void MapElementsRefresh()
		{
			foreach (ParkMapElement pme in GetParkMapElements())
			{
				pme.Refresh();
			}
		}

		public Vector3 GetDestination()
		{
			ParkMapElement[] pmes = GetActiveParkMapElements();
			// Picks a uniformly random active element; integer Random.Range excludes the upper
			// bound.
			return CharacterSpawnPosition(pmes[Random.Range(0, pmes.Length)]);
		}

		public ParkCharacter[] GetParkCharacters()
		{
			return GetComponentsInChildren<ParkCharacter>();
		}

		public ParkToboggan[] GetParkToboggans()
		{
			return GetComponentsInChildren<ParkToboggan>();
		}

		public ParkSwing[] GetParkSwings()
		{
			return GetComponentsInChildren<ParkSwing>();
		}

		public ParkTree[] GetParkTrees()
		{
			return GetComponentsInChildren<ParkTree>();
		}

		public ParkSandbox[] GetParkSandboxes()
		{
			return GetComponentsInChildren<ParkSandbox>();
		}

		public ParkBadcule[] GetParkBadcules()
		{
			return GetComponentsInChildren<ParkBadcule>();
		}

		public ParkTurnstile[] GetParkTurnstiles()
		{
			return GetComponentsInChildren<ParkTurnstile>();
		}

		public ParkMapElement[] GetParkMapElements()
		{
			return GetComponentsInChildren<ParkMapElement>();
		}

		public ParkMapElement[] GetActiveParkMapElements()
		{
			List<ParkMapElement> pmes = new List<ParkMapElement>(GetParkMapElements());
			// The index advances only when nothing is removed, since a removal shifts the next
			// item into the current slot.
			for (int i = 0; i < pmes.Count;)
			{
				if (!pmes[i].IsActive())
					pmes.Remove(pmes[i]);
				else
					i++;

			}
			return pmes.ToArray();
		}

		public ParkMapElement[] GetInactiveParkMapElements()
		{
			List<ParkMapElement> pmes = new List<ParkMapElement>(GetParkMapElements());
			for (int i = 0; i < pmes.Count;)
			{
				if (pmes[i].IsActive())
					pmes.Remove(pmes[i]);
				else
					i++;
			}
			return pmes.ToArray();
		}

		public ParkActivity GetClosestParkActivityNotFull(ParkActivity[] activities, Vector3 pos)
		{
			ParkActivity closest = null;
			float distance = float.MaxValue;
			foreach (ParkActivity activity in activities)
			{
				float tmpDistance = Vector3.Distance(activity.transform.position, pos);
				// Full activities are skipped. The result is null when the array is empty or every
				// entry is full, and the callers pass that on through the null-conditional.
				if (tmpDistance < distance && !activity.IsFull())
				{
					closest = activity;
					distance = tmpDistance;
				}
			}

			return closest;
		}

		public ParkToboggan GetClosestParkTobogganNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkToboggans();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkToboggan>();
		}

		public ParkTree GetClosestParkTreeNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkTrees();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkTree>();
		}

		public ParkSwing GetClosestParkSwingNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkSwings();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkSwing>();
		}

		public ParkSandbox GetClosestParkSandboxNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkSandboxes();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkSandbox>();
		}

		public ParkBadcule GetClosestParkBadculeNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkBadcules();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkBadcule>();
		}
		public ParkTurnstile GetClosestParkTurnstileNotFull(Vector3 pos)
		{
			ParkActivity[] parkActivities = GetParkTurnstiles();
			return GetClosestParkActivityNotFull(parkActivities, pos)?.GetComponent<ParkTurnstile>();
		}
	}
}
