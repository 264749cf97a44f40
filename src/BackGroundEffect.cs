/*
 * Flashes a full-screen image in a given color: it fades in to half opacity over 0.1 s, fades back
 * out over 0.5 s, then hides the image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class BackGroundEffect : MonoBehaviour {
        public static Color FASTER_COLOR = new Color(0, 246f / 255, 1, 1);
        public static Color DIE_COLOR = new Color(1, 0, 0, 1);

        public Image bkgColor;

        public void DisplayBackGroundColor(Color color) {
            // Alpha starts at zero so the fade rises from transparent, and DOKill stops any flash
            // already running.
            color.a = 0;
            bkgColor.DOKill();
            bkgColor.gameObject.SetActive(true);
            bkgColor.color = color;
            bkgColor.DOFade (0.5f, 0.1f).OnComplete (delegate {
				bkgColor.DOFade(0f, 0.5f).OnComplete (delegate {
					bkgColor.gameObject.SetActive(false);
				});
			});
        }
    }
}
