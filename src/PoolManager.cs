using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A prefab the pool can hand out copies of, requested by the entry's name.
/// </summary>
[Serializable]
public class PooledObjectEntry
{
    public string _objectName = string.Empty;
    public GameObject _prefab = null;
}

/// <summary>
/// Reuses inactive copies of registered prefabs (hit effects, projectiles, skill objects).
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager _current;

    [Header("Pooled Prefabs")]
    public List<PooledObjectEntry> _pooledPrefabs = new List<PooledObjectEntry>();

    private readonly Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        _current = this;
    }

    /// <summary>
    /// Hands out an inactive copy of the named prefab (a new one when none is free) and activates
    /// it. With a time above 0, the copy is deactivated (returned) after that many seconds.
    /// </summary>
    public GameObject RequestObject(string _name, float _time)
    {
        PooledObjectEntry _entry = _pooledPrefabs.Find(e => e._objectName == _name);

        if (!_pools.TryGetValue(_name, out List<GameObject> _pool))
        {
            _pool = new List<GameObject>();
            _pools.Add(_name, _pool);
        }
        GameObject _obj = _pool.Find(o => !o.activeSelf);
        if (!_obj)
        {
            _obj = Instantiate(_entry._prefab);
            _obj.name = _name;
            _pool.Add(_obj);
        }

        _obj.SetActive(true);

        if (_time > 0) { StartCoroutine(Return_Object(_obj, _time)); }

        return _obj;
    }

    private IEnumerator Return_Object(GameObject _obj, float _time)
    {
        yield return new WaitForSeconds(_time);

        if (_obj) { _obj.SetActive(false); }
    }
}
