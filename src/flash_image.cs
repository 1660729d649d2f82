/*
 * Blinks the Image on the same object by toggling its enabled flag each frame from unscaled real
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class flash_image : MonoBehaviour
{
    public float offset;
    private Image image;
    public float speed = 1f;

    void Start()
    {
        image = gameObject.GetComponent<Image>();
    }

    void Update()
    {
        // Bit 16 flips every 16 counts: at speed 1, about 0.27 s shown, 0.27 s hidden; offset
        // shifts the phase in seconds.
        if (((int)((Time.realtimeSinceStartup * 60 + offset * 60) * speed) & 16) == 0)
        {
            image.enabled = true;
        }
        else
        {
            image.enabled = false;
        }
    }
}
