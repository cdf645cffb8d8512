// Stand-in for Unity's built-in components and assets: Camera, Canvas, CanvasGroup, Animator, Animation,
// Sprite, AudioClip and AudioSource. They hold the state the scripts set; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Engine.s_liGameObjects
            .Where(_go => _go.activeInHierarchy && _go.CompareTag("MainCamera"))
            .Select(_go => _go.GetComponent<Camera>()).FirstOrDefault(_camera => _camera != null && _camera.enabled);

        /// <summary>
        /// Divides by the full screen size; Unity's uses the camera's own pixel rect, so results
        /// differ when the viewport rect is not the whole screen.
        /// </summary>
        public Vector3 ScreenToViewportPoint(Vector3 _v3Position) =>
            new Vector3(_v3Position.x / Screen.width, _v3Position.y / Screen.height, _v3Position.z);
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private bool m_bInteractable = true;

        [field: SerializeField] public float alpha { get; set; } = 1f;

        public bool interactable
        {
            get => m_bInteractable;
            set
            {
                if (m_bInteractable == value)
                {
                    return;
                }
                m_bInteractable = value;
                foreach (Component component in GetComponentsInChildren<Component>(true))
                {
                    if (component.m_bAwoken)
                    {
                        Engine.SendMessage(component, "OnCanvasGroupChanged");
                    }
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> m_dictBools = new Dictionary<int, bool>();

        /// <summary>
        /// Gives different ids from Unity's, which hashes names with CRC32; here the same name
        /// still always gives the same id.
        /// </summary>
        public static int StringToHash(string _strName)
        {
            int iHash = 17;
            foreach (char c in _strName)
            {
                iHash = iHash * 31 + c;
            }
            return iHash;
        }

        public void SetBool(int _iId, bool _bValue) => m_dictBools[_iId] = _bValue;

        public bool GetBool(int _iId) => m_dictBools.TryGetValue(_iId, out bool bValue) && bValue;
    }

    public class Animation : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string _strName, float _fLength)
        {
            name = _strName;
            length = _fLength;
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_fPlayStartTime;
        private bool m_bPlaying;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => m_bPlaying && clip != null && (loop || Time.unscaledTime - m_fPlayStartTime < clip.length);

        public void Play()
        {
            m_fPlayStartTime = Time.unscaledTime;
            m_bPlaying = true;
        }

        public void Stop() => m_bPlaying = false;
    }
}
