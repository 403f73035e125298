/*
 * Holds one achievement's settings as plain public fields, with no behavior of its own.
 */
using UnityEngine;

using System;


using System.Collections.Generic;

/// <summary>
/// Lets Unity serialize these public fields when this class is used inside a component.
/// </summary>
[Serializable]
public class Achievement
{
    public string name;

    public int JumpToAchieve;

    public string Accessories;

    public List<GameObject> Acc;

    public Material MainMat;

    public List<Material> AccMat;

    public bool isAchieved;

    public Animator MyAnim;

    public SkinnedMeshRenderer MyMesh;
}
