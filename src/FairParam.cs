/*
 * Serializable holders for beauty settings. AllFairPram field names are the JSON keys that
 * JsonUtility matches when UnityAPIHandler parses a full settings string, and keys left out keep
 * their default values.
 */
using System;

/// <summary>
/// Fair parameter.
/// </summary>
[System.Serializable]
public class FairParam
{
    public string Name;
    public float Value;
    public bool IsCanChangeFairFilter;
    public string FilterName;
}

/// <summary>
/// Fair parameter.
/// </summary>
[System.Serializable]
public class AllFairPram
{
    public int face_shape;
    public float face_shape_level;
    public float eye_enlarging;
    public float cheek_thinning;
    public float color_level;
    public float blur_level;
    public float red_level;
    public string filter_name;
}
