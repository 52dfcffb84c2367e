/*
 * Declares a serializable record of four string fields for a UI node.
 */
using UnityEngine;
using System;

public class JsonAnalysis
{

}

[Serializable]
public class SpreadUINode
{
    public string Name;
    public string GlobalName;
    public string Packname;
    public string Sprite;
}
