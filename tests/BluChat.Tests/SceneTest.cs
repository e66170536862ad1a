// What every test starts from: a cleared player and the scripts' static state as a fresh app has it.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BluChat.Tests
{
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<string> Logs = new List<string>();

        protected SceneTest()
        {
            Clear();
            Application.logMessageReceived += (message, stackTrace, type) => Logs.Add(message);
        }

        public void Dispose()
        {
            Clear();
        }

        private static void Clear()
        {
            Player.Reset();
            UtilHelper.IsSwitchCameraFlag = false;
            UtilHelper.IsSwitchCameraFlagInvert = false;
            UtilHelper.DicAssetBundleSet.Clear();
            OnFrameEndHandler.g_RenderTexture = null;
            Debuger.EnableLog = false;
        }

        /// <summary>The tracker, as the Main scene has it, seeing this many faces.</summary>
        protected static FaceunityWorker Tracker(int faces)
        {
            var worker = new GameObject("FaceunityWorker").AddComponent<FaceunityWorker>();
            worker.FacesInView = faces;
            return worker;
        }

        /// <summary>
        /// An object set up as a designer would: its components added and their fields set while it
        /// is inactive, then activated, as a scene loads it.
        /// </summary>
        protected static GameObject Build(string name, Action<GameObject> setUp, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            setUp(go);
            go.SetActive(true);
            return go;
        }
    }
}
