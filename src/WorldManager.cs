/*
 * Gives subclasses one shared static WorldController, found in Awake whenever none is cached.
 */
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    protected static WorldController world;
    protected virtual void Awake()
    {
        if (!world)
            world = FindObjectOfType<WorldController>();
    }
    protected virtual void Start()
    {
    }
}
