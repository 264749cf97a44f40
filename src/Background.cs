/*
 * Recolors the scene from a theme sprite: pixel column 0 of its texture holds one color per row,
 * and Reset copies rows 0 to 4 onto the water, the player slots, the circle, the pillar and the
 * beams through Game and Center. Start also raises the rect when the screen is wider than a fixed
 * ratio.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class Background : MonoBehaviour
    {
        public Game game;
        public Image image;
        /// <summary>
        /// Row indices into pixel column 0 of the sprite texture, one scene color per row.
        /// </summary>
        private static int COLOR_WATER_Y = 0;
        private static int COLOR_SLOTBOTTOM_Y = 1;
        private static int COLOR_SLOTTOP_Y = 2;
        private static int COLOR_PILLAR_Y = 3;
        private static int COLOR_BEAM_Y = 4;

        public static Color GetColorWater(Sprite sprite)
        {
            return sprite.texture.GetPixel(0, COLOR_WATER_Y);
        }

        void Start()
        {
            UpdatePos();
        }

        void UpdatePos()
        {
            var logAspectRatio = 0.46205357f;
            var aspectRatio = (float)Screen.width / Screen.height;

            var diff = aspectRatio - logAspectRatio;

            RectTransform tf = GetComponent<RectTransform>();
            Vector3 p = tf.anchoredPosition;
            // The offset grows with how much wider the screen is than logAspectRatio and is
            // clamped to 0 on narrower screens; e.g. a 9:16 screen gives 0.5625 − 0.462 ≈ 0.1, so
            // y ≈ 100.
            p.y = Mathf.Max(0f, 1000f * diff);
            tf.anchoredPosition = p;
        }

        Color GetColorY(int y)
        {
            return image.sprite.texture.GetPixel(0, y);
        }

        private void ResetWater()
        {
            game.water.GetComponent<Renderer>().material.color = GetColorWater(image.sprite);
        }

        private void ResetSlots()
        {
            foreach (var slot in game.center.GetPlayerSlot())
            {
                var renderer = slot.GetComponentInChildren<Renderer>();
                renderer.materials[0].color = GetColorY(COLOR_SLOTBOTTOM_Y);
                renderer.materials[1].color = GetColorY(COLOR_SLOTTOP_Y);
            }

            // Treat Circle
            var rendererCircle = game.center.circle.GetComponentInChildren<Renderer>();
            // The circle takes its two colors in the opposite material order to the slots.
            rendererCircle.materials[1].color = GetColorY(COLOR_SLOTBOTTOM_Y);
            rendererCircle.materials[0].color = GetColorY(COLOR_SLOTTOP_Y);
        }

        private void ResetBeams()
        {
            game.center.SetColorPillar(GetColorY(COLOR_PILLAR_Y));
            game.center.SetColorBeams(GetColorY(COLOR_BEAM_Y), true);
        }

        public void Reset(bool changeImage)
        {
            // With changeImage false the current sprite is kept and only the colors are reapplied.
            if(changeImage)
                image.sprite = game.resourcesManager.skies[game.menuCustom.themes.GetNumTheme()];

            ResetWater();
            ResetSlots();
            ResetBeams();
        }
    }
}
