/*
 * Plays a click sound when a button is pressed. It adds an EventTrigger at start, so the sound
 * fires on pointer down rather than on the button's own click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClickSound : MonoBehaviour
{
    [SerializeField] private AudioClip _sound;
    private AudioSource _source;

    // Start is called before the first frame update
    void Start()
    {        
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        
        trigger.triggers.Add(entry);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // Plays at the world origin at a quarter volume through a temporary audio source.
        AudioSource.PlayClipAtPoint(_sound, Vector3.zero, 0.25f);
    }
}
