/*
 * Full-screen image overlay that the scene loader drives frame by frame, changing its alpha by
 * speed on each call until it reaches 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    public class FadeInOut : MonoBehaviour, ISceneLoadEvent
    {
        [SerializeField]
        private Image image;

        private Color color;

        /// <summary>
        /// Alpha change per call; at 0.001 a full fade takes 1000 calls, one per frame when driven
        /// from SceneLoaderThread's Update.
        /// </summary>
        [SerializeField]
        private float speed = 0.001f;
        public void LoadFirst()
        {
            gameObject.SetActive(true);
            // Kept alive across the scene load so the overlay still covers the screen while the
            // new scene appears.
            DontDestroyOnLoad(gameObject);
            color = image.color;
            color.a = 1f;
            image.color = color;
        }

        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            color = image.color;
            color.a = 0f;
            image.color = color;
        }

        public bool LoadEffectIn()
        {
            // Relies on color having been set first by LoadFirst or LoadStart.
            color.a -= speed;
            if (color.a <= 0f)
            {
                color.a = 0f;
                image.color = color;
                return true;
            }
            image.color = color;
            return false;
        }

        public bool LoadEffectOut()
        {
            color.a += speed;
            if (color.a >= 1f)
            {
                color.a = 1f;
                image.color = color;
                return true;
            }
            image.color = color;
            return false;
        }

        public bool LoadEffectIdle()
        {
            return true;
        }

        public void LoadEnd()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
