// Stand-in for the Unity engine (not Unity's code): cameras, canvases, audio, video, particles,
// animators and renderers. They render and play nothing and keep the state the code reads.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera mainCamera;
        /// <summary>
        /// The one camera, orthographic at the origin. The game's canvases render through it, so a
        /// screen canvas spans its view: a canvas unit (a screen pixel) is 2 * orthographicSize /
        /// Screen.height world units, and the screen's centre is the world's origin.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (!mainCamera)
                {
                    var go = new GameObject("Main Camera", true);
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }
        public float orthographicSize { get; set; } = 9.6f;
        internal float UnitsPerPixel => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) =>
            new Vector3(position.x / UnitsPerPixel + Screen.width / 2f, position.y / UnitsPerPixel + Screen.height / 2f, position.z);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] p) { for (int i = 0; i < Math.Min(p.Length, positions.Length); i++) positions[i] = p[i]; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        /// <summary>Nothing is decoded: preparing completes on the next frame.</summary>
        public void Prepare()
        {
            Engine.Post(() =>
            {
                if (!this) return;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            });
        }
        public void Play() { isPlaying = true; started?.Invoke(this); }
    }
}
