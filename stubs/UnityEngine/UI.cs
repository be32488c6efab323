// Stand-in for the Unity engine's UI, event system and timeline types (not Unity's code): each
// keeps the values its callers set; the director plays while its object is active.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1;

        public Sprite sprite;

        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        public double duration;
    }

    /// <summary>
    /// Plays while its object is active and raises stopped once time reaches the asset's duration,
    /// also after a jump there.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        private bool _stopped;

        public double time;
        public PlayableAsset playableAsset;

        public event Action<PlayableDirector> stopped;

        private void Update()
        {
            if (_stopped)
                return;
            time += Time.deltaTime;
            if (time >= playableAsset.duration)
            {
                _stopped = true;
                stopped?.Invoke(this);
            }
        }
    }
}
