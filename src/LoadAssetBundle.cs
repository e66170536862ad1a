/*
 * Loads visual effect prefabs from asset bundles and keeps the newest instance in CurrentObj,
 * telling the host "1" or "0" with the path as the result. Several loaders exist side by side: WWW
 * downloads, async and sync loads from a local file, and a cached download. Most of them fire
 * OnReClearEffected before they instantiate, so listeners can remove the previous effect. Start
 * and stop calls share IsLoadingFilter and IsloadingRes, and the async file loader also compares
 * _lastPath, so a load that finishes after a newer request neither instantiates nor reports.
 * CurrentObj is set to null when a load finishes, so stop calls destroy only an effect from a load
 * that is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class LoadAssetBundle : MonoBehaviour
{
    /// <summary>
    /// Single instance, returned by GetInStance.
    /// </summary>
    private static LoadAssetBundle _instance;
    public GameObject CurrentObj;  //当前所展示的素材
    public bool IsloadingRes = false;       //是否正在加载素材
    public event EventHandler OnReClearEffected;
    public string PathURL = null;
    private WWW _curWWW;        //把上一次请求www取消
    public IEnumerator LoadEffectCor;
    private bool IsLoadingFilter = false;
    private AssetBundle CurAssetBundle;     //保存当前素材的AssetBundle
    /// <summary>
    /// Keyed by file path. It holds the create request, so a repeat request for the same path waits
    /// on the existing load instead of opening the bundle twice; the entry is removed after the
    /// bundle's assets have been instantiated.
    /// </summary>
    private Dictionary<string, AssetBundleCreateRequest> CurAssetBundleSet = new Dictionary<string, AssetBundleCreateRequest>();
    private string _lastPath = null;

    /// <summary>
    /// Returns the cached instance, or else the first one found in the scene, or else a new
    /// GameObject named LoadAssetBundle that carries the component.
    /// </summary>
    public static LoadAssetBundle GetInStance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(LoadAssetBundle)) as LoadAssetBundle;

            if (_instance == null)
            {
                var gameObj = new GameObject();

                gameObj.name = "LoadAssetBundle";

                _instance = gameObj.AddComponent(typeof(LoadAssetBundle)) as LoadAssetBundle;
            }
        }

        return _instance;
    }

    //www加载资源(开始加载协程)
    public void StartEffectCor(string objName, string path = "")
    {
        IsLoadingFilter = true;

        // Builds an enumerator only when none is pending, so the first objName and path are kept
        // until StopEffectCor clears LoadEffectCor.
        if (LoadEffectCor == null)
        {
            LoadEffectCor = GetAssetBundleObjByWWWCor(objName, path);
        }
    }

    //www加载资源(停止加载协程)
    public void StopEffectCor()
    {
        IsLoadingFilter = false;

        if (LoadEffectCor != null)
        {
            // Stopping by the enumerator reference matches a coroutine that was started with that
            // same enumerator.
            StopCoroutine(LoadEffectCor);
            LoadEffectCor = null;
        }
        
        IsloadingRes = false;

        // Unity's overloaded bool test also skips an object that has already been destroyed.
        if (this.CurrentObj)
        {
            Destroy(this.CurrentObj);
        }
    }

    //文件流从本地读取资源(开始加载协成)
    public void StartEffectLoadFileCor(string path = "")
    {
        // Kept so that an older load finishing later can tell it is no longer the current request.
        _lastPath = path;
        IsLoadingFilter = true;
        StartCoroutine("GetAssetBundleObjByLoadFromFileAsycCor", path);
    }

    //文件流从本地读取资源(停止加载协程)
    public void StopEffectLoadFileCor(string flag)
    {
        IsLoadingFilter = false;
        IsloadingRes = false;

        // Only "1" also stops the running coroutine; otherwise the coroutine goes on, but with
        // IsLoadingFilter false it ends at its next check or skips instantiation.
        if (flag == "1")
        {
            StopCoroutine("GetAssetBundleObjByLoadFromFileAsycCor");
        }

        if (this.CurrentObj)
        {
            Destroy(this.CurrentObj);
        }
    }

    //通过AssetBundle获取对象 StreamingAssets
    public IEnumerator GetAssetBundleObjByWWWCor(string objName, string path = "")
    {
        WWW curWWW = new WWW(path);
        yield return curWWW;

        // On a download error the host gets "0" and the request is released.
        if (curWWW.error != null)
        {
            IsloadingRes = false;
            DllImportHelper.FilterEffectLoadingStatus("0", path);
            curWWW.Dispose();
            yield break;
        }

        AssetBundle curBundleObj = curWWW.assetBundle;
        // The asset is looked up by objName, so objName must match a GameObject name inside the
        // bundle.
        AssetBundleRequest obj = curBundleObj.LoadAssetAsync(objName, typeof(GameObject));
        yield return obj;

        OnReClearEffectedEvent();
        this.CurrentObj = Instantiate(obj.asset) as GameObject;

        if (this.CurrentObj != null)
        {
            //filter为ture,再继续执行.
            DllImportHelper.FilterEffectLoadingStatus("1", path);
        }
        else
        {
            DllImportHelper.FilterEffectLoadingStatus("0", path);
        }

        IsloadingRes = false;

        // Waits one frame before unloading; Unload(false) frees the bundle but keeps the
        // instantiated object alive.
        yield return null;

        curBundleObj.Unload(false);
        curWWW.Dispose();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        LoadEffectCor = null;
        this.CurrentObj = null;
    }

    //通过AssetBundle获取对象 Documents
    public IEnumerator GetAssetBundleObjByLoadFromFileAsycCor(string path)
    {
        AssetBundleCreateRequest bundleLoadRequest;

        if (CurAssetBundleSet.ContainsKey(path))
        {
            bundleLoadRequest = CurAssetBundleSet[path];
        }
        else
        {
            bundleLoadRequest = AssetBundle.LoadFromFileAsync(path);
        }

        // A reused request that is already done resumes right away, so two calls for one path
        // share a single load.
        yield return bundleLoadRequest;

        if (!CurAssetBundleSet.ContainsKey(path))
        {
            CurAssetBundleSet.Add(path, bundleLoadRequest);
        }

        //等待加载
        if (bundleLoadRequest.isDone)
        {
            // A stop made while the bundle was loading ends here without instantiating or
            // reporting to the host, and the request stays in CurAssetBundleSet for a later call
            // to reuse.
            if (!IsLoadingFilter)
            {
                IsloadingRes = false;
                IsLoadingFilter = false;
                yield break;
            }
            //从Request中获得AssetBundle对象
            AssetBundle curAssetBundle = bundleLoadRequest.assetBundle;

            if (curAssetBundle == null)
            {
                // A failure is reported, and the flags reset, only when this path is still the
                // newest request; e.g. if A is requested, then B, and A then fails, nothing is sent
                // for A and B's load goes on.
                if (_lastPath == path)
                {
                    IsloadingRes = false;
                    IsLoadingFilter = false;
                    DllImportHelper.FilterEffectLoadingStatus("0", path);
                }

                // The failed request is not kept, so a later call for this path loads it afresh.
                CurAssetBundleSet.Remove(path);
                Debug.Log("Failed to load AssetBundle!");
                yield break;
            }

            //从AssetBundle中加载资源
            string[] assetNameSet = curAssetBundle.GetAllAssetNames();
            // Every asset is loaded as a GameObject; when the bundle holds several prefabs, the
            // clear event fires before each one and CurrentObj ends up holding the last instance.
            foreach (string assetName in assetNameSet)
            {
                AssetBundleRequest assetLoadRequest = curAssetBundle.LoadAssetAsync<GameObject>(assetName);

                yield return assetLoadRequest;

                GameObject prefab = assetLoadRequest.asset as GameObject;

                OnReClearEffectedEvent();

                // Instantiates only when not stopped and still the newest request; otherwise the
                // prefab is loaded and then left unused.
                if (IsLoadingFilter && _lastPath == path)
                {
                    this.CurrentObj = Instantiate<GameObject>(prefab);
                }
            }

            //释放掉assetBundle
            if (CurAssetBundleSet.ContainsKey(path))
            {
                CurAssetBundleSet.Remove(path);
            }

            if (curAssetBundle != null)
            {
                curAssetBundle.Unload(false);
            }
        }

        // As in the null-bundle branch, a load that is no longer the newest request ends here,
        // leaving the report, the flags and the newer load to that request.
        if (_lastPath != path)
        {
            yield break;
        }

        if (this.CurrentObj != null)
        {
            //filter为ture,再继续执行.
            DllImportHelper.FilterEffectLoadingStatus("1", path);
        }
        else
        {
            DllImportHelper.FilterEffectLoadingStatus("0", path);
        }

        IsloadingRes = false;

        IsLoadingFilter = false;
        this.CurrentObj = null;
        StopCoroutine("GetAssetBundleObjByLoadFromFileAsycCor");
    }

    //通过AssetBundle获取对象 Documents
    public IEnumerator GetAssetBundleObjByLoadFromFileCor(string path = "")
    {
        // LoadFromFile blocks the frame until the bundle is open; reading asset before a request
        // is done makes Unity finish that load at once, so each prefab is ready for Instantiate.
        AssetBundle curBundle = AssetBundle.LoadFromFile(path);

        if (curBundle != null)
        {
            //GetAllAssetNames():得到AssetBundle当中所有的资源名称.
            string[] assetNameSet = curBundle.GetAllAssetNames();
            foreach (string assetName in assetNameSet)
            {
                AssetBundleRequest objRequest = curBundle.LoadAssetAsync(assetName, typeof(GameObject));

                this.CurrentObj = Instantiate(objRequest.asset) as GameObject;
            }

            IsloadingRes = false;

            //该函数(true)表示会删除内存里面所有Load出来的模型、图片、文本、bundle等资源，很危险，如果有正在使用的资源，会导致报错.
            //该处应为false.
            yield return 1;
            curBundle.Unload(false);

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        LoadEffectCor = null;
        this.CurrentObj = null;
    }

    /// <summary>
    /// Same synchronous route without yielding, but it fires OnReClearEffected once before
    /// instantiating and reports the result; a bundle that fails to open reports nothing.
    /// </summary>
    public void GetAssetBundleObjByLoadFromFile(string path = "")
    {
        AssetBundle curBundle = AssetBundle.LoadFromFile(path);

        if (curBundle != null)
        {
            string[] assetNameSet = curBundle.GetAllAssetNames();

            OnReClearEffectedEvent();

            foreach (string assetName in assetNameSet)
            {
                AssetBundleRequest objRequest = curBundle.LoadAssetAsync(assetName, typeof(GameObject));

                this.CurrentObj = Instantiate(objRequest.asset) as GameObject;
            }

            if (this.CurrentObj != null)
            {
                DllImportHelper.FilterEffectLoadingStatus("1", path);
            }
            else
            {
                DllImportHelper.FilterEffectLoadingStatus("0", path);
            }

            IsloadingRes = false;

            curBundle.Unload(false);

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        this.CurrentObj = null;
    }

    //LoadFromFile
    public void GetAllGameObjectSync(string path)
    {
        // LoadALLGameObject reads the URL from PathURL, because the by-name StartCoroutine here
        // passes no argument.
        PathURL = path;
        StartCoroutine("LoadALLGameObject");
    }

    //页面关闭时,停止所有下载协程.
    public void CancelCurrentLoadEffectCor()
    {
        // Stops the by-name loader, frees the pending WWW and any bundle it has, and destroys
        // CurrentObj if an instance is still referenced.
        StopCoroutine("LoadALLGameObject");

        if(_curWWW != null)
        {
            // A download still under way has no bundle yet.
            if (_curWWW.isDone && _curWWW.assetBundle != null)
            {
                _curWWW.assetBundle.Unload(false);
            }
            _curWWW.Dispose();
            _curWWW = null;
        }

        if (this.CurrentObj)
        {
            Destroy(this.CurrentObj);
        }
    }

    //新增协程通过WWW.LoadFromCacheOrDownload获取AB包素材
    public IEnumerator GetAssetBundleObj(string path)
    {
        // The prefab must share the file's name; e.g. a path ending in fire.unity3d loads the
        // asset named fire.
        string objName = Path.GetFileNameWithoutExtension(path);

        // Cached under the URL and UtilHelper.AssetbundleVersion, so the same pair reuses the
        // cached bundle instead of downloading it again.
        WWW w = WWW.LoadFromCacheOrDownload(path, UtilHelper.AssetbundleVersion);
        yield return w;

        // A failed download, or one that is not a bundle, is released and ends here.
        if (w.error != null || w.assetBundle == null)
        {
            w.Dispose();
            yield break;
        }

        AssetBundle curBundleObj = w.assetBundle;
        AssetBundleRequest obj = curBundleObj.LoadAssetAsync(objName, typeof(GameObject));
        yield return obj;

        GameObject prefab = obj.asset as GameObject;

        // The instance keeps the prefab's own position and rotation.
        CurrentObj = Instantiate<GameObject>(prefab, prefab.transform.position, prefab.transform.rotation);

        yield return 1;
        curBundleObj.Unload(false);
        w.Dispose();
    }

    public IEnumerator LoadMainGameObject(string path)
    {
        WWW www = WWW.LoadFromCacheOrDownload(path, UtilHelper.AssetbundleVersion);
        yield return www;

        yield return null;
        www.assetBundle.Unload(false);
    }

    /// <summary>
    /// Does work only when IsloadingRes is true on entry; it sets the flag to false while loading
    /// and back to true at the end, so the caller must set it before GetAllGameObjectSync.
    /// </summary>
    private IEnumerator LoadALLGameObject()
    {
        //当用户退出当前页面,停掉协程
        if (IsloadingRes)
        {
            IsloadingRes = false;

            string objName = Path.GetFileNameWithoutExtension(PathURL);
            _curWWW = new WWW(PathURL);

            yield return _curWWW;

            //快速定位模型
            UnityEngine.Object obj = _curWWW.assetBundle.LoadAsset(objName);

            // Every asset is also stored in UtilHelper.DicAssetBundleSet under the keys "0", "1"
            // and so on, in load order.
            AssetBundleRequest allAssetsRequest = _curWWW.assetBundle.LoadAllAssetsAsync();

            yield return allAssetsRequest;

            UnityEngine.Object[] objSet = allAssetsRequest.allAssets;
            for (int k = 0; k < objSet.Length; k++)
            {
                UtilHelper.DicAssetBundleSet.Add(k.ToString(), objSet[k]);
            }

            UnityEngine.Object curObj = Instantiate(obj);

            if (curObj != null)
            {
                DllImportHelper.FilterEffectLoadingStatus("1", PathURL);
            }
            else
            {
                DllImportHelper.FilterEffectLoadingStatus("0", PathURL);
            }

            this.CurrentObj = curObj as GameObject;

            // Here the clear event fires after CurrentObj is assigned, unlike the other loaders,
            // where it fires before Instantiate.
            OnReClearEffectedEvent();

            yield return null;
            IsloadingRes = true;

            _curWWW.assetBundle.Unload(false);
            _curWWW.Dispose();
            _curWWW = null;
        }
    }

    private void OnReClearEffectedEvent()
    {
        if (this.OnReClearEffected != null)
        {
            this.OnReClearEffected(this.gameObject, EventArgs.Empty);
        }
    }
}
