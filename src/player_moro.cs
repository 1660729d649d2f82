/*
 * Moves a wandering character left and right. A timer alternates between idle pauses of 1 to 3
 * seconds and 1-second runs toward a random local x. Meanwhile, the yaw turns to face the run
 * direction and returns to 0 when idle.
 */
using UnityEngine;

public class player_moro : MonoBehaviour
{
    input input_class;

    float jump_time = 0.0f;

    game_moro game;

    Vector3 start_offset;

    bool dead = false;

    float dest_x;
    float pos_x;
    float angle;

    float pos_dmp;
    float angle_dmp;

    float temp_offset_z = 0.0f;
    float start_z = 0.0f;

    float timer;

    float side;

    bool running;

    protected Animator animator;

    void Start()
    {
        input_class = gameObject.GetComponent<input>();

        game = GameObject.Find("game").GetComponent<game_moro>();

        animator = GetComponent<Animator>();

        start_offset = transform.localPosition;

        respawn();
    }

    public void respawn()
    {
        animator = GetComponent<Animator>();

        start_offset = transform.localPosition;

        jump_time = 0.0f;
        dead = false;

        animator.Play("Idle");

        running = false;

        // The first switch, into running, comes after 1 to 2 seconds.
        timer = 1.0f + Random.value*1.0f;
    }

    void Update()
    {
        if (timer>0.0f)
        {
            timer -= Time.deltaTime;
            if (timer<=0.0f)
            {
                // Each expiry flips running and sets a new positive timer, so the cycle keeps
                // repeating.
                running ^= true;
                if (running)
                {
                    // dest_x lies between -3 and 3; for example, 2 from a current x of -1 gives
                    // side 1 and a target yaw of -90.
                    dest_x = -3.0f + Random.value * 6.0f;
                    if (dest_x > transform.localPosition.x )
                    {
                        side = 1.0f;
                    }
                    else
                    {
                        side = -1.0f;
                    }
                    animator.Play("Run");
                    timer = 1.0f;
                }
                else
                {
                    animator.Play("Idle");
                    timer = 1.0f + Random.value * 2.0f;
                }
            }
        }
            

        if (running)
        {
            
            angle = Mathf.SmoothDamp(angle, (side>0.0f)?-90:90, ref angle_dmp, 0.25f, 500);
            // pos_x only moves while running, so a run that has not reached dest_x within its
            // second stops where it is.
            pos_x = Mathf.SmoothDamp(pos_x, dest_x, ref pos_dmp, 0.5f, 500);

        }
        else
        {

            angle = Mathf.SmoothDamp(angle, 0.0f, ref angle_dmp, 0.25f, 500);

        }


        Vector3 pos = transform.localPosition;

        // Local x is overwritten from pos_x every frame, and pos_x starts at 0, so this script
        // alone sets the character's x.
        pos.x = pos_x;

        transform.localPosition = pos;

        transform.rotation = Quaternion.Euler(new Vector3(0.0f, angle, 0.0f));


    }


    void die()
    {
    }

}
