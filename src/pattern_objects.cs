/*
 * Plain data holders for level patterns. pattern_record starts with ptn at -1 and active false
 * until it is filled in. fruit_pattern preallocates 120 fruit_row entries, each with a six-slot
 * heights array and zeroed counters.
 */
using UnityEngine;

public class pattern_record
{
    public float zlim;
    public int zlen;
    public int ptn;
    public int gnd_set;
    public int env_set;
    public bool active;

    public pattern_record()
    {
        zlim = 0;
        zlen = 0;
        ptn = -1;
        gnd_set = 0;
        env_set = 0;
        active = false;
    }
}

public class fruit_row
{
    public float[] heights;
    public short tiles;
    public short coins;
    public short coins_m;
    public short coins_l;
    public short jumps;
    public short extra;
    public short extra_high;

    public fruit_row()
    {
        coins = 0;
        coins_m = 0;
        coins_l = 0;
        jumps = 0;
        extra = 0;
        tiles = 0;
        extra_high = 0;
        heights = new float[6];
    }
}

public class fruit_pattern
{
    public fruit_row[] fruits;

    public fruit_pattern()
    {
        // Every row is created up front, so indexes 0 to 119 are never null.
        fruits = new fruit_row[120];

        for (int i = 0; i < 120; i++)
        {
            fruits[i] = new fruit_row();
        }
    }
}
