/*
 * Holds a box string and an integer id, both set by the constructor.
 */
using UnityEngine;

public class BoxAnimData
{
    public string box;
    public int id;
    public BoxAnimData(string box, int id)
    {
        this.box = box;
        this.id = id;
    }
}
