/*
 * Keeps this object alive across scene loads from Awake on.
 */
namespace SytaVex
{
    using UnityEngine;

    public class DontDestroy : MonoBehaviour
    {

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

    }
}
