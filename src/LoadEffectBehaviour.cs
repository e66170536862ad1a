/*
 * Loads and clears effect content through the shared LoadAssetBundle instance. The three Start
 * methods share its IsloadingRes flag: each starts a load only when the flag is false and sets it
 * first, so a request made during a load does nothing. Local paths are rooted under the
 * streaming-assets Android folder, and server paths are passed on unchanged. Clearing destroys
 * every object carrying a MarkBehaviour, and it also runs whenever LoadAssetBundle raises
 * OnReClearEffected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadEffectBehaviour : MonoBehaviour
{
    private MarkBehaviour[] _markBehaviour;

    private void Start()
    {
        _markBehaviour = FindObjectsOfType<MarkBehaviour>();

        LoadAssetBundle.GetInStance().OnReClearEffected += (s, t) =>
        {
            ClearLastEffect();
        };
    }

    public void StartEffectThread(string path, EffctType effectType = EffctType.Normal)
    {
        if (!LoadAssetBundle.GetInStance().IsloadingRes)
        {
            LoadAssetBundle.GetInStance().IsloadingRes = true;
            LoadLocalEffectObj(path, EffctType.Normal);
        }
    }

    public void StartLoadServerEffect(string path)
    {
        if (!LoadAssetBundle.GetInStance().IsloadingRes)
        {
            LoadAssetBundle.GetInStance().IsloadingRes = true;
            LoadServerEffectObj(path, EffctType.Normal);
        }
    }

    public void StartLoadLocalEffect(string path)
    {
        if (!LoadAssetBundle.GetInStance().IsloadingRes)
        {
            LoadAssetBundle.GetInStance().IsloadingRes = true;
            LoadLocalEffectObj(path, EffctType.Normal);
        }
    }

    public void LoadServerEffectObj(string path, EffctType effectType = EffctType.Normal)
    {
        LoadAssetBundle.GetInStance().StartEffectLoadFileCor(path);
    }

    /// <summary>
    /// Clears the shown effect and frees memory before asking the loader to stop the load for the
    /// given flag.
    /// </summary>
    public void StopEffectCor(string flag)
    {
        ClearLastEffect();
        ClearGC();
        LoadAssetBundle.GetInStance().StopEffectLoadFileCor(flag);
    }

    public void LoadLocalEffectObj(string path, EffctType effectType = EffctType.Normal)
    {
        string Android_Path = Application.streamingAssetsPath + "/Android";
        // For example, "fx/a" becomes the streaming-assets path followed by "/Android/fx/a".
        string localEffectPath = System.IO.Path.Combine(Android_Path, path);

        LoadAssetBundle.GetInStance().StartEffectLoadFileCor(localEffectPath);
    }

    public void LoadEffectObj(string path, EffctType effectType = EffctType.Normal)
    {
        LoadAssetBundle.GetInStance().GetAllGameObjectSync(path);
    }

    public void ClearLastEffect()
    {
        // The marks are searched again because some may have been added or destroyed since Start.
        // The bundle dictionary is cleared only when at least one mark exists.
        _markBehaviour = FindObjectsOfType<MarkBehaviour>();

        if (_markBehaviour.Length > 0)
        {
            UtilHelper.DicAssetBundleSet.Clear();

            for (int i = 0; i < _markBehaviour.Length; i++)
            {
                Destroy(_markBehaviour[i].gameObject);
            }
        }
    }

    public void ClearGC()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

}
