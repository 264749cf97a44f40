/*
 * Shows a popup that grows in with an elastic scale and offers park items to place on one map
 * element. Each buy button asks park.parkItemManager to buy its item for mapElement and passes a
 * callback that destroys the popup. Close destroys it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex {
	public class PopupAddActivity : MonoBehaviour {

		public Button bClose;
        public Button bAddToboggan;
        public Button bAddTree;
        public Button bAddBench;
        public Button bAddSwing;
        public Button bAddTurnstile;
        public Button bAddSandbox;
        public Button bAddbadcule;

		public GameObject content;

        /// <summary>
        /// Set by whoever opens the popup; the click handlers read both properties only when a
        /// button is pressed.
        /// </summary>
        public Park park { get; set; }
        public ParkMapElement mapElement { get; set; }

        private void Awake()
        {

        }

        private void Start()
        {
            RectTransform contentRT = content.GetComponent<RectTransform>();
            contentRT.localScale = Vector3.zero;
            // Grows from zero to full size in 0.3 s, overshooting and settling with amplitude 1
            // and period 0.3.
            contentRT.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutElastic, 1f, 0.3f);

            bClose.onClick.AddListener(() => {
				Destroy (this.gameObject);
			});
            bAddToboggan.onClick.AddListener(() => {
                // The popup stays open until the item manager invokes the callback.
                park.parkItemManager.BuyToboggan(mapElement, () => { Destroy(gameObject); });
			});
			bAddTree.onClick.AddListener(() => {
                park.parkItemManager.BuyTree(mapElement, () => { Destroy(gameObject); });
			});
            bAddSwing.onClick.AddListener(() => {
                park.parkItemManager.BuySwing(mapElement, () => { Destroy(gameObject); });
            });
            bAddTurnstile.onClick.AddListener(() => {
                park.parkItemManager.BuyTurnstile(mapElement, () => { Destroy(gameObject); });
            });
            bAddbadcule.onClick.AddListener(() => {
                park.parkItemManager.BuyBadcule(mapElement, () => { Destroy(gameObject); });
            });
            bAddBench.onClick.AddListener(() => {
                park.parkItemManager.BuyBench(mapElement, () => { Destroy(gameObject); });
            });
        }
		
		private void CloseOnClic()
		{
			Destroy (this.gameObject);
		}
	}
}
