/*
 * Static helpers that create objects. They either add a component to a new empty GameObject or
 * instantiate a prefab, given as an object or as a Resources path, optionally under a parent, and
 * can return one of its components.
 */
using UnityEngine;

public static class CreationHelper{

    /// <summary>
    /// Returns the script instance of type T, which was created as a new empty GameObject with that script attached
    /// </summary>
    public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
    {
        // The object initializer sets the parent before the component is added, and the new object
        // is named after the component type.
        return new GameObject(typeof(T).ToString()) { transform = { parent = anchor } }.AddComponent<T>();
    }

    /// <summary>
    /// Returns the GameObject of the instantiated prefab
    /// </summary>
    public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos = new Vector3()) {
        // A prefab that is not a GameObject gives null here, and the next line would then throw.
        GameObject result = Object.Instantiate(prefab) as GameObject;
        if (anchor != null) {
            result.transform.parent = anchor;
        }
        // This is set after parenting, so pos is relative to anchor, or in world space when anchor
        // is null.
        result.transform.localPosition = pos;
        return result;
    }

    public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = new Vector3()) {
        // The path is resolved by Resources.Load against Resources folders.
        return SpawnLocal(Resources.Load(prefabPath), anchor, pos);
    }

    public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos = new Vector3()) where T : Component {
        return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
    }

    public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = new Vector3()) where T : Component {
        return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
    }

    public static T Spawn<T>(string prefabPath, Vector3 pos = new Vector3()) where T : Component {
        return Spawn<T>(Resources.Load(prefabPath), pos);
    }

    /// <summary>
    /// No parent is set, so pos is a world position.
    /// </summary>
    public static T Spawn<T>(Object prefab, Vector3 pos = new Vector3()) where T : Component {
        GameObject result = Object.Instantiate(prefab) as GameObject;
        result.transform.position = pos;
        return result.GetComponent<T>();
    }
}
