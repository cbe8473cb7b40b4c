/*
 * Stores serialized behaviour-tree bytes for the Behave asset interface through Data; Path returns
 * an empty string.
 */
using Behave.Assets;
using UnityEngine;

[System.Serializable]
public class BehaveAsset : ScriptableObject, IBehaveAsset
{
	[HideInInspector]
    public byte[] data;

    public byte[] Data {
        get {
            return data;
        }
        set {
            data = value;
        }
    }

    public string Path {
        get {
            return string.Empty;
        }
    }
}
