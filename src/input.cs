/*
 * Gives callers one click state and position whether input comes from mouse or touch: iPhone and
 * Android builds read touches, other platforms read the mouse.
 */
using UnityEngine;

public class input : MonoBehaviour {
    private Vector2 last_touch;

    private game_data _gamedata;

    // Use this for initialization
    void Start()
    {
        _gamedata = game_data.Instance();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// On iPhone and Android btn is ignored and any touch counts as a click.
    /// </summary>
    public bool get_click(int btn = 0)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            return (Input.touchCount > 0);

        return Input.GetMouseButton(btn);
    }

    /// <summary>
    /// On mobile with no active touch this returns the last remembered position, which starts as
    /// the zero vector.
    /// </summary>
    public Vector2 get_click_pos()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                last_touch.x = Input.touches[0].position.x;
                last_touch.y = Input.touches[0].position.y;
            }
        }
        else
        {
            last_touch.x = Input.mousePosition.x;
            last_touch.y = Input.mousePosition.y;
        }

        return last_touch;
    }
}
