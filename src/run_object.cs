/*
 * Moves a level object along local z by adding to an offset, off, each frame, scaled by movement
 * and the game's speed factor; build_frame writes the result into localPosition. initialize must
 * run before Update, because it caches the runner on the "game" object and its parameters_run.
 * Start calls it with 0, and the initialized flag turns any later call into a no-op. Once the
 * object comes within activation_distance of the game offset, its Animation plays once, and an
 * effect or camera tremble can fire partway through. A positive collect_time switches the object
 * into a collect flight that ends in its destruction.
 */
using UnityEngine;

public class run_object : MonoBehaviour
{
    public bool undestroyable;
    public bool dont_stop_anim;
    private float pattern_start;
    public float movement;
    public float activation_distance;
    public int slot;
    public int pattern;
    public int type;
    public int sub_type;
    public bool on_sky;
    public float collect_time;
    private Transform cam;
    private float frame;
    private Animation anim;
    private bool anim_done;
    private Vector3 spd;
    public Vector3 _pos;
    public Vector3 _start;
    public float off;
    public float efx_frame;
    public Transform efx_prefab;
    public Transform efx_parent;
    public bool efx_tremble;
    private bool initialized;
    private bool efx_done;
    private bool idle;

    private float frame_speed = 1.0f;

    private runner _game;
    parameters_run parms;

    
    /// <summary>
    /// pattern_start is the game offset at which a moving object stops idling.
    /// </summary>
    public void initialize(float off_start)
    {
        if (!initialized)
        {
            pattern_start = off_start;
            _game = GameObject.Find("game").GetComponent<runner>();
            parms = _game.prefab_parameters.gameObject.GetComponent<parameters_run>();

            off = 0.0f;
            _pos = _start = transform.localPosition;

            anim = GetComponent<Animation>();

            if (anim && activation_distance != 0.0f)
            {
                anim.wrapMode = WrapMode.Once;
                anim_done = false;
            }

            // Moving objects start idle, and off does not advance until Update sees the game
            // offset reach pattern_start.
            if (movement > 0.0f)
            {
                idle = true;
            }

            collect_time = 0.0f;

            _pos.z = _start.z - off;

            initialized = true;
            frame = 0;

            // Sky objects start parked at height 100 and come down only while the game reports
            // flying time.
            if (on_sky)
            {
                _pos.y = 100.0f;
            }

            build_frame();
        }
    }

    void Start()
    {
        initialize(0.0f);
    }

    /// <summary>
    /// localPosition is written only for objects that move, are being collected, sit in the sky or
    /// are magnets; all others keep their scene placement.
    /// </summary>
    public void build_frame()
    {
        if (collect_time <= 0.0f)
        {
            _pos.z = _start.z - off;
        }

        if (movement > 0.0f || collect_time > 0.0f || on_sky || type == (int)e_run_type.magnet)
        {
            transform.localPosition = _pos;
        }
    }

    /// <summary>
    /// The second Stop uses a fresh component lookup, so it still runs when anim_done is set or
    /// anim was never cached; dont_stop_anim suppresses both calls.
    /// </summary>
    public void stop()
    {
        if (anim && !anim_done && !dont_stop_anim)
        {
            anim.Stop();
        }

        Animation a = GetComponent<Animation>();
        if (a && !dont_stop_anim)
        {
            a.Stop();
        }
    }

    void Update()
    {
        // The smoothing time is 0.25 s while flying, so sky objects drop quickly, and 2.5 s
        // otherwise, so they drift slowly back up to 100.
        if (on_sky && collect_time <= 0.0f)
        {
            if (_game.get_flying_time() > 0.0f)
            {
                _pos.y = Mathf.SmoothDamp(_pos.y, _start.y, ref spd.y, 0.25f, 500.0f);
            }
            else
            {
                _pos.y = Mathf.SmoothDamp(_pos.y, 100.0f, ref spd.y, 2.5f, 500.0f);
            }
        }

        if (_game.get_state() == (int)e_st.start && idle)
        {
            if (_game.get_offset() >= pattern_start)
            {
                idle = false;
            }
        }

        // off advances only in live states, with no pause, no collection and no idling. For
        // example, movement 2, speed factor 1.5 and deltaTime 0.02 add 0.06 to off, lowering z by
        // 0.06.
        if (_game.get_state() != (int)e_st.dead_wait && _game.get_state() != (int)e_st.fake_dead_wait && _game.get_state() != (int)e_st.end && _game.get_pause_time() <= 0.0f &&
            collect_time <= 0.0f && !idle)
        {
            float spd_factor = movement * _game.get_speed_factor();
            off += Time.deltaTime * spd_factor;
        }


        if (efx_prefab != null || efx_tremble)
        {
            if (!efx_done && activation_distance != 0.0f)
            {
                if (anim && anim.isPlaying)
                {
                    frame += Time.deltaTime * frame_speed;

                    // efx_frame counts 30 fps frames, while frame counts seconds scaled by
                    // frame_speed; efx_frame 15 at frame_speed 1 fires after 0.5 s of playback.
                    if (frame >= (efx_frame / 30.0f))
                    {
                        if (efx_prefab != null)
                        {
                            Transform efx = Instantiate(efx_prefab, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
                            efx.transform.parent = efx_parent;
                            efx.transform.localPosition = new Vector3(0, 0, 0);
                            efx.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        }

                        if (efx_tremble)
                        {
                            _game.tremble_cam();
                        }

                        // Set so the effect fires at most once per object.
                        efx_done = true;
                    }
                }
            }
        }

        if (collect_time <= 0.0f)
        {
            _pos.z = _start.z - off;
            
            if (type == (int)e_run_type.magnet)
            {
                Transform p = _game.get_player();

                if (_game.get_state() == (int)e_st.start)
                {
                    if (_game.get_magnet_time() > 0.0f)
                    {
                        // A magnet object is pulled only when its sky or ground placement matches
                        // the player's flying state and it is within 3 units of the player in
                        // world z.
                        bool pull = true;

                        if (_game.get_flying_time() > 0.0f && !on_sky)
                        {
                            pull = false;
                        }

                        if (_game.get_flying_time() <= 0.0f && on_sky)
                        {
                            pull = false;
                        }

                        if (Mathf.Abs(transform.position.z - p.transform.position.z) > 3.0f)
                        {
                            pull = false;
                        }
                        
                        if (pull)
                        {
                            _pos.x = Mathf.SmoothDamp(_pos.x, p.transform.position.x, ref spd.x, 0.25f, 500.0f);
                            _pos.y = Mathf.SmoothDamp(_pos.y, p.transform.position.y, ref spd.y, 0.25f, 500.0f);
                        }
                    }
                }
            }

            if (_game.get_pause_time() <= 0.0f && activation_distance != 0.0f && anim && !anim_done)
            {
                // dz is how far the object lies ahead of the game offset; anim_done makes this
                // trigger happen only once.
                float dz = _pos.z - _game.get_offset();

                if (dz < activation_distance)
                {
                    if (!anim.isPlaying)
                    {
                        // For example, player_anim_speed_min 1.2 and speed factor 1.5 give 1.8,
                        // which sets both the playback speed and the effect frame counter.
                        frame_speed = parms.player_anim_speed_min * _game.get_speed_factor();

                        foreach (AnimationState state in anim)
                        {
                            state.speed = frame_speed;
                        }

                        anim.Play();

                        anim_done = true;
                        frame = 0;
                    }
                }
            }
        } else
        {
            // During collection the object eases toward local point (0 for apples and 1 otherwise,
            // 1, 0.1) and is destroyed when collect_time runs out.
            _pos.x = Mathf.SmoothDamp(_pos.x, (type == (int)e_run_type.apple ? 0.0f : 1.0f), ref spd.x, 0.1f, 500.0f);
            _pos.y = Mathf.SmoothDamp(_pos.y, 1.0f, ref spd.y, 0.1f, 500.0f);
            _pos.z = Mathf.SmoothDamp(_pos.z, 0.1f, ref spd.z, 0.1f, 500.0f);

            collect_time -= Time.deltaTime;

            if (collect_time <= 0.0f)
            {
                Destroy(gameObject);
            }
        }

        build_frame();
    }

    /// <summary>
    /// Touching a player_run calls die(true); the animation is stopped whatever the object hits.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        player_run p = col.collider.gameObject.GetComponent<player_run>();
        if (p != null)
        {
            p.die(true);
        }
        stop();
    }   
}
