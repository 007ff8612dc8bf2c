/*
 * Serializable per-slot record holding a fixed slot index and the kind of object assigned there.
 * Create is the only constructor path and starts it as None.
 */
using System;
using UnityEngine;

[Serializable]
public class LobbyGenData {
    [SerializeField]
    int arrayIndex;
    public LobbyGenType genType;

    LobbyGenData() {
    }

    public int ArrayIndex {
        get {
            return arrayIndex;
        }
    }

    public static LobbyGenData Create(int _array_index) {
        LobbyGenData _data = new LobbyGenData();
        _data.arrayIndex = _array_index;
        _data.genType = LobbyGenType.None;
        return _data;
    }
}
