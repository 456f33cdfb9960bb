/*
 * Loads assets under Resources by path and reports the outcome. GetResource wraps the loaded
 * object, or null, in an ItemResponse whose type and message depend only on whether the load found
 * anything.
 */
using UnityEngine;

/// <summary>
/// The level's access to the objects under Resources (prefabs, sounds): a response tells whether
/// the path holds one.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public enum ResponseType
    {
        Ok,
        NotFound
    }

    public class ItemData
    {
        Object item;

        public ItemData(Object _item)
        {
            item = _item;
        }

        public Object GetObject()
        {
            return item;
        }
    }

    public class ItemResponse
    {
        public ResponseType responseType;
        public string errMsg;
        public ItemData data;
    }

    public static ResourceManager instance;
    public bool Initialized;

    void Awake()
    {
        // Each Awake overwrites instance, so the last awakened component wins; Initialized only
        // records that Awake has run.
        instance = this;
        Initialized = true;
    }

    public Object GetResourceItemAsObject(string _path)
    {
        return Resources.Load(_path);
    }

    public ItemResponse GetResource(string _path)
    {
        Object item = GetResourceItemAsObject(_path);
        // data is set even on NotFound, so callers get null from GetObject rather than a null
        // data.
        return new ItemResponse
        {
            responseType = item == null ? ResponseType.NotFound : ResponseType.Ok,
            errMsg = item == null ? "No resource " + _path : string.Empty,
            data = new ItemData(item)
        };
    }
}
