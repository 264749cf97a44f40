// Stand-in for the engine's scene components (UnityEngine): renderers and materials, sprites and
// textures, text meshes, animators, cameras and canvases. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component, ICloneHook
    {
        public Material[] materials = new Material[0];
        /// <summary>
        /// Gives the array's first entry itself, unlike Unity, where reading material first makes a
        /// copy for this renderer alone.
        /// </summary>
        public Material material => materials[0];

        void ICloneHook.OnCloned(Component original) => materials = materials.Select(m => new Material(m)).ToArray();
    }

    public class SpriteRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    /// <summary>A blank placeholder: every pixel is white.</summary>
    public class Texture2D : Object
    {
        public Color GetPixel(int x, int y) => Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; }
        public Sprite(string name, Texture2D texture) { this.name = name; this.texture = texture; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name) { this.name = name; }
    }

    /// <summary>Keeps the parameters the scripts set; no clip is played.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// The trigger stays set, unlike Unity, where a transition that uses it resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    public class Canvas : Behaviour
    {
        public float planeDistance = 100;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>A perspective camera over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            var local = new Vector3(nx * p.z * TanHalf * Aspect, ny * p.z * TanHalf, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (local.z == 0) return new Vector3(0, 0, 0);
            return new Vector3((local.x / (local.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (local.y / (local.z * TanHalf) + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
