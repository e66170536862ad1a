/*
 * Plays named sound effects, each on its own child GameObject with an AudioSource that is
 * destroyed once the clip's length has passed, unless it loops. GetInStance gives one shared
 * instance. SoundPlay loads a clip from Resources or from an asset bundle under StreamingAssets.
 * AudioDictionary counts the running plays of each name so repeats can be capped by MaxAudioCount.
 * PlayClip starts a sound, and PlayClipEnd and PlayClipEndDestroy undo the count and the
 * GameObject after the clip's length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AudioManagerController : MonoBehaviour {
    private static AudioManagerController _instance;
    public string ResourcePath = "Audio/";
    public string StreamingAssetPath = string.Empty;
    public int MaxAudioCount = 10;
    /// <summary>
    /// Maps a sound name to its count of running plays, and an entry is removed once PlayClipEnd
    /// brings it to zero or below.
    /// </summary>
    Dictionary<string, int> AudioDictionary = new Dictionary<string, int>();
    /// <summary>
    /// The source most recently started by PlayClip, and the only one SoundPause affects.
    /// </summary>
    AudioSource LastAudioSource;

    /// <summary>
    /// Reuses a manager already in the scene if there is one, and otherwise creates a GameObject
    /// named AudioManager and adds this component. The Unity object check also treats a destroyed
    /// instance as missing, so the lookup runs again.
    /// </summary>
    public static AudioManagerController GetInStance() {
        if (!_instance) {
            _instance = FindObjectOfType(typeof(AudioManagerController)) as AudioManagerController;
            if (!_instance) {
                GameObject containerObject = new GameObject();
                containerObject.name = "AudioManager";
                _instance = containerObject.AddComponent(typeof(AudioManagerController)) as AudioManagerController;
            }

        }
        return _instance;
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="audioName"></param>
    public void SoundPlay(string audioName, float volume = 1f, LoadResourceType loadResourceType = LoadResourceType.AssetBundleLocalRes, bool loop = false) {
        // A name already counted is replayed only while its count is at most MaxAudioCount, and
        // always from Resources, whatever loadResourceType says. Over the cap, the call does
        // nothing.
        if (AudioDictionary.ContainsKey(audioName)) {
            if (AudioDictionary[audioName] <= MaxAudioCount) {
                AudioClip audioClip = GetAudioClip(audioName, 1f, LoadResourceType.LocalRes, false);
                if (audioClip != null) {
                    StartCoroutine(PlayClipEnd(audioClip, audioName));
                    PlayClip(audioClip, volume, audioName, loop);
                    AudioDictionary[audioName]++;
                }

            }
        } else {
            // The entry is added before loading because GetAssetAudioBundleObj raises it later
            // without checking that the key exists.
            AudioDictionary.Add(audioName, 0);
            switch (loadResourceType) {
                case LoadResourceType.LocalRes:
                    AudioClip audioClip = GetAudioClip(audioName, 1f, LoadResourceType.LocalRes, false);
                    if (audioClip != null) {
                        StartCoroutine(PlayClipEnd(audioClip, audioName));
                        PlayClip(audioClip, volume, audioName, loop);
                        AudioDictionary[audioName]++;
                    }
                    break;
                case LoadResourceType.AssetBundleLocalRes:
                    // The bundle load runs in a coroutine, so the returned clip is null here and
                    // the sound starts some frames later, looping only if the caller asked.
                    GetAudioClip(audioName, 1f, LoadResourceType.AssetBundleLocalRes, loop);
                    break;
                case LoadResourceType.AssetBundleServerRes:

                    break;
            }
        }
    }

    public void SoundPause() {
        if (LastAudioSource != null) {
            LastAudioSource.Pause();
        }
    }

    public void SoundAllPause() {
        // Pauses every active AudioSource in the scene, not only the ones this manager created.
        AudioSource[] audioSource = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        if (audioSource != null && audioSource.Length > 0) {
            for (int i = 0; i < audioSource.Length; i++) {
                audioSource[i].Pause();
            }
        }
    }

    public void RePlaySource() {
        // Un-pauses every AudioSource in the scene, the counterpart of SoundAllPause.
        AudioSource[] audioSource = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        if (audioSource != null && audioSource.Length > 0) {
            for (int i = 0; i < audioSource.Length; i++) {
                audioSource[i].UnPause();
            }
        }
    }

    public void SoundStop(string audioName) {
        // Finds the first direct child named audioName, so with several plays of one name only one
        // is stopped. The count in AudioDictionary is left unchanged.
        Transform audioChild = transform.FindChild(audioName);
        if (audioChild != null) {
            Destroy(audioChild.gameObject);
        }
    }

    AudioClip GetAudioClip(string audioName, float volume = 1f, LoadResourceType loadResourceType = LoadResourceType.LocalRes, bool loop = false) {
        AudioClip audioClip = null;
        switch (loadResourceType) {
            case LoadResourceType.LocalRes:
                // With the default path, a name such as "click" loads "Audio/click" from a
                // Resources folder.
                audioClip = Resources.Load(ResourcePath + audioName) as AudioClip;
                break;
            case LoadResourceType.AssetBundleLocalRes:
                // The bundle is expected at StreamingAssets/Android/<audioName>, a file named
                // after the clip it holds, and the public field is overwritten on every call.
                StreamingAssetPath = Application.streamingAssetsPath + @"/Android";
                StreamingAssetPath = Path.Combine(StreamingAssetPath, audioName);
                StartCoroutine(GetAssetAudioBundleObj(audioName, StreamingAssetPath, audioClip, volume, loop));
                break;
            case LoadResourceType.AssetBundleServerRes:

                break;
        }
        return audioClip;
    }

    public IEnumerator GetAssetAudioBundleObj(string objName, string path = "", AudioClip audioClip = null, float volume = 1, bool loop = false) {
        WWW www = new WWW(path);
        // Waits until WWW has finished reading the bundle file.
        yield return www;
        AssetBundle curBundleObj = www.assetBundle;
        AssetBundleRequest assetReq = curBundleObj.LoadAssetAsync<AudioClip>(objName);
        yield return null;
        audioClip = Instantiate(assetReq.asset) as AudioClip;
        StartCoroutine(PlayClipEnd(audioClip, objName));
        PlayClip(audioClip, volume, objName, loop);
        // objName must already be in AudioDictionary, which SoundPlay ensures before starting this
        // coroutine.
        AudioDictionary[objName]++;
        // Unload(false) frees the bundle but keeps the clip already instantiated, and then the
        // WWW, unused assets and managed garbage are released.
        curBundleObj.Unload(false);
        www.Dispose();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void PlayClip(AudioClip audioClip, float volume = 1f, string audioName = null, bool loop = false) {
        if (audioClip == null) return;
        // Naming the GameObject after the sound is what lets SoundStop find it.
        GameObject audioOBJ = new GameObject(audioName);
        audioOBJ.transform.parent = transform;
        AudioSource audio = audioOBJ.AddComponent<AudioSource>();
        // Destruction is timed by one clip length; a looping sound plays on until SoundStop.
        if (!loop)
        {
            StartCoroutine(PlayClipEndDestroy(audioClip, audioOBJ));
        }
        audio.pitch = 1f; // 声波的频率为1s播放1
        audio.volume = volume;
        audio.clip = audioClip;
        audio.loop = loop;
        audio.Play();
        LastAudioSource = audio;
    }

    /// <summary>
    /// 清除播放的音效
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayClipEndDestroy(AudioClip audioClip, GameObject soundObj) {
        if (audioClip == null || soundObj == null) {
            yield break;
        }
        // WaitForSeconds counts scaled time, so multiplying by timeScale waits the clip's real
        // length: a 2 s clip at timeScale 0.5 waits 1 scaled second, which is 2 real seconds.
        yield return new WaitForSeconds(audioClip.length * Time.timeScale);
        Destroy(soundObj);
    }

    IEnumerator PlayClipEnd(AudioClip audioClip, string audioName) {
        if (audioClip != null) {
            yield return new WaitForSeconds(audioClip.length * Time.timeScale);
            // Runs once for each started play, balancing the increment made after PlayClip. A null
            // clip leaves the count unchanged.
            AudioDictionary[audioName]--;
            if (AudioDictionary[audioName] <= 0) {
                AudioDictionary.Remove(audioName);
            }
        }
    }
}
