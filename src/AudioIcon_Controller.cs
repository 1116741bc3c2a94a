/*
 * Each click flips a mute flag, shows the muted or volume sprite on this object to match, and puts
 * the background sprite back on the touch-input object; other code reads the flag through isMuted.
 */
using UnityEngine;

public class AudioIcon_Controller : MonoBehaviour
{
    private bool muted = false;
    public Sprite mutedSprite;
    public Sprite volumeSprite;
    public GameObject touchInput;
    public Sprite backgroundSprite;

    public void OnMouseDown()
    {
        muted = !muted; //negate

        if (muted == true) {
            gameObject.GetComponent<SpriteRenderer>().sprite = mutedSprite;
        } else {
            gameObject.GetComponent<SpriteRenderer>().sprite = volumeSprite;
        }

        touchInput.GetComponent<SpriteRenderer>().sprite = backgroundSprite;
    }

    public bool isMuted() {
        return muted;
    }
}
