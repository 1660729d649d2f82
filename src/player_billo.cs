/*
 * Drives the player character hopping between floating ice pieces. Each frame it waits on the
 * game's state, places a ground shadow and checks the minorca for a kill. Then it either reads a
 * jump press, plays out a one-second arc or sinks after death. The player is parented to the floe
 * it stands on and moved under the game object for the hop, so its local coordinates change frame
 * at both ends. respawn clears the state that die sets.
 */
using UnityEngine;

public class player_billo : MonoBehaviour
{
    input input_class;

    /// <summary>
    /// Seconds left in the current hop, counting down from 1 to 0; any value above zero means
    /// airborne.
    /// </summary>
    float jump_time = 0.0f;

    game_billo game;

    /// <summary>
    /// Local position taken at respawn; its z is the rest point the player eases back to while
    /// standing.
    /// </summary>
    Vector3 start_offset;

    /// <summary>
    /// SmoothDamp velocity state; only z is used, and it is cleared on landing.
    /// </summary>
    Vector3 pos_dmp;

    bool dead = false;

    /// <summary>
    /// Forward distance added to start_z during a hop, growing from 0 to 2.
    /// </summary>
    float jump_offset_z = 0.0f;
    float start_z = 0.0f;

    public Transform shadow;

    minorca_float minorca;

    protected Animator animator;

    void Start()
    {
        input_class = gameObject.GetComponent<input>();

        game = GameObject.Find("game").GetComponent<game_billo>();

        animator = GetComponent<Animator>();

        start_offset = transform.localPosition;

        minorca = game.transform.Find("minorca").gameObject.GetComponent<minorca_float>();

        // respawn repeats the animator and position lookups and also clears the jump and death
        // state, so Start relies on it to finish setting up.
        respawn();
    }

    /// <summary>
    /// Resets to a standing pose; whatever local position the player has now becomes the z rest
    /// point.
    /// </summary>
    public void respawn()
    {
        animator = GetComponent<Animator>();

        start_offset = transform.localPosition;

        jump_time = 0.0f;
        dead = false;

        animator.Play("Idle");
    }

    void Update()
    {

        // Logic runs when the game state is 1, or when it is 0 with no inactive time left; in any
        // other case the animator freezes and the frame ends.
        if (game.get_state() != 0 || game.get_inactive_time() > 0.0f)
        {
            if (game.get_state() != 1)
            {

                animator.speed = 0.0f;
                return;
            }
        }

        animator.speed = 1.0f;

        Vector3 pos = transform.position;

        // The probe starts 5 above and 0.125 left of the player and casts 10 down, reaching 5
        // below; its first hit sets the shadow height.
        Vector3 probe_pos = pos;
        probe_pos.y += 5.0f;
        probe_pos.x -= 0.125f;

        Vector3 probe_end = pos;
        probe_end.x = probe_pos.x;

        Transform ground = null;
        Ray ground_ray = new Ray(probe_pos, new Vector3(0.0f, -1.0f, 0.0f));
        RaycastHit[] ground_hits = Physics.RaycastAll(ground_ray, 10.0f);

        if (ground_hits.Length > 0)
        {
            ground = ground_hits[0].collider.transform;
        }

        // While the minorca is mid-jump, coming within 0.5 units in the XZ plane kills the player
        // at any height.
        if (minorca.get_jump_time() > 0.0f)
        {
            if (Vector2.Distance(new Vector2(minorca.transform.position.x, minorca.transform.position.z), new Vector2(transform.position.x, transform.position.z)) < 0.5f)
            {
                die();
                animator.Play("Killed");

            }
        }

        if (ground != null)
        {
            shadow.transform.localPosition = new Vector3(transform.position.x, ground_hits[0].point.y + 0.02f, transform.position.z);
        }
        else
        {
             shadow.transform.localPosition = new Vector3(transform.position.x, 0.02f, transform.position.z);
        }

        shadow.GetComponent<Renderer>().enabled = (dead)?false:true;
        
        if (jump_time<=0.0f)
        {
            if (!dead)
            {

                // A press starts a one-second hop. The game's jump_time is set too, the floe being
                // left is told the player is gone, and the player moves under the game object so
                // the floe no longer carries it.
                if (Input.GetKeyDown(KeyCode.Space) || input_class.get_click(0))
                {
                    game.GetComponent<AudioSource>().PlayOneShot(game.snd_jump);

                    game.jump_time = 1.0f;
                    jump_time = 1.0f;
                    // Read before the parent changes, so it is the z of the floe being left.
                    start_z = transform.parent.transform.localPosition.z;

                    Transform trans = transform.parent;
                    if (trans != null)
                    {
                        ice_float ice = trans.GetComponent<ice_float>();
                        if (ice != null)
                        {
                            ice.player_over = false;
                        }
                    }

                    transform.parent = game.transform;

                    animator.Play("Jump");
                }

                Vector3 cur_pos = transform.localPosition;
                // Eases local z toward the rest z with a smoothing time of 0.125 s and speed
                // capped at 10.
                cur_pos.z = Mathf.SmoothDamp(transform.localPosition.z, start_offset.z, ref pos_dmp.z, 0.125f, 10);

                transform.localPosition = cur_pos;

            }
            else
            {
                // Dead and on the ground: sinks 5 units per second in local y.
                Vector3 cur_pos = transform.localPosition;
                cur_pos.y -= 5.0f * Time.deltaTime;
                transform.localPosition = cur_pos;
            }
            
        }
        else
        {
            // Worked values: jump_time 1 gives 0, 0.5 gives 1 and 0 gives 2, so a hop moves 2
            // units forward with an eased start and end.
            jump_offset_z = (1.0f - Mathf.SmoothStep(0.0f, 1.0f, jump_time)) * 2.0f;


            Vector3 cur_pos = transform.localPosition;
            cur_pos.z = start_z + jump_offset_z;
            // Height follows half a sine wave, about 0.1 at both ends and about 1.1 at jump_time
            // 0.5.
            cur_pos.y = Mathf.Sin(jump_time * 3.14f) * 1.0f + 0.1f;

            transform.localPosition = cur_pos;
            jump_time -= Time.deltaTime * 1.0f;
      
            
            // On landing, two downward probes 0.0625 either side of the player look for a floe;
            // when both hit, the second probe's result is kept.
            if (jump_time <= 0.0f)
            {
                animator.Play("Idle",-1,0.0f);

                Vector3 start_pos = transform.position;
                Vector3 end_pos = start_pos;
                Vector3 start_h_pos = start_pos;
                Vector3 end_h_pos = start_pos;

                start_pos.y += 5.0f;
                end_pos.y += 5.0f;
                start_pos.x -= 0.0625f;
                end_pos.x += 0.0625f;

                start_h_pos.x = start_pos.x;
                end_h_pos.x = end_pos.x;

                Debug.DrawRay(start_pos, start_h_pos, Color.red);
                Debug.DrawRay(end_pos, end_h_pos, Color.red);



                Transform target = null;
                Ray ray = new Ray(start_pos, new Vector3(0.0f, -1.0f, 0.0f));
                RaycastHit[] hits = Physics.RaycastAll(ray,10.0f);

                if (hits.Length>0)
                {
                    target = hits[0].collider.transform;
                }

                ray = new Ray(end_pos, new Vector3(0.0f, -1.0f, 0.0f));
                hits = Physics.RaycastAll(ray, 10.0f);

                if (hits.Length > 0)
                {
                    target = hits[0].collider.transform;
                }

                // Landing reparents the player to the target, sets its local height to 0.125 and a
                // fixed 180-degree facing, then lets the floe react, collects its fruit and
                // records the hop with the game.
                if (target != null )
                {

                    target.GetComponent<ice_float>().touch_timer = 5.0f;

                    this.transform.parent = target;

                    Vector3 start_pos2 = this.transform.localPosition;
                    start_pos2.y = 0.125f;
                    this.transform.localPosition = start_pos2;

                    this.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));

                    target.GetComponent<ice_float>().touch();

                    target.GetComponent<ice_float>().player_over = true;

                    target.GetComponent<ice_float>().collect_fruit();

                    // Clears the easing velocity so settling on the new floe starts from rest.
                    pos_dmp = new Vector2(0.0f, 0.0f);

                    game.add_distance();
                }
                else
                {
                    // No hit under either probe ends the hop in death.
                    die();
                }

                jump_offset_z = 0.0f;
            }

        }
        
        
    }

    /// <summary>
    /// Zeroing jump_time keeps Update in the grounded branch, where dead makes the player sink and
    /// ignores input.
    /// </summary>
    public void die()
    {
        jump_time = 0.0f;
        game.die();
        dead = true;
    }
}
