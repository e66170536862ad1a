// The host's part, done here as Unity's player and the Android app would: it builds the Boot
// scene and, when Main is loaded, the Main scene (scenes are not written, so they are built in
// code), runs frames, hands the app's UnitySendMessage calls to the scripts, and prints each call
// that reaches the Android activity, each Debug log and each change in what the device reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NatCamU.Core;
using NatCamU.Core.UI;
using NatCamU.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// The writer every report goes to; Start sets it before adding the handlers that write to
        /// it.
        /// </summary>
        private static TextWriter _output;
        /// <summary>
        /// The snapshot printed last, keyed by label; ReportState compares the next snapshot
        /// against it and then replaces it.
        /// </summary>
        private static Dictionary<string, string> _state = new Dictionary<string, string>();

        /// <summary>Starts the app afresh: the Boot scene, with Main built when it is loaded.</summary>
        public static void Start(TextWriter output)
        {
            _output = output;
            // The static flags and the asset bundle set below outlive a run, so they are cleared
            // by hand here.
            Player.Reset();
            UtilHelper.IsSwitchCameraFlag = false;
            UtilHelper.IsSwitchCameraFlagInvert = false;
            UtilHelper.DicAssetBundleSet.Clear();
            // A debug build: the scripts' own log switch is on.
            Debuger.EnableLog = true;
            // Each call reaching the activity prints as the method and its arguments, separated by
            // spaces, with nulls written as "null": a method m with arguments 1 and null prints
            // "activity: m 1 null".
            Player.ActivityCall = (method, args) =>
                _output.WriteLine("activity: " + string.Join(" ", new[] { method }.Concat(args.Select(a => a == null ? "null" : a.ToString()))));
            // Plain logs print as "log: message"; any other type is named in brackets, such as
            // "log: [Warning] message".
            Application.logMessageReceived += (message, stackTrace, type) =>
                _output.WriteLine(type == LogType.Log ? "log: " + message : "log: [" + type + "] " + message);
            // A scene named Main gets its objects built as it loads; any other scene adds nothing
            // here.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Main") BuildMain();
            };
            // The snapshot is taken before Boot exists, so the first ReportState prints every
            // entry that differs from the state before booting.
            _state = State();
            BuildBoot();
        }

        public static void BuildBoot()
        {
            new GameObject("Boot").AddComponent<LoadSceneBehaviour>();
        }

        public static void BuildMain()
        {
            var objects = new List<GameObject>();
            // Each object starts inactive and is recorded, so no component's Awake runs until
            // every object has its components, tags and fields set.
            Func<string, GameObject> make = name =>
            {
                var go = new GameObject(name);
                go.SetActive(false);
                objects.Add(go);
                return go;
            };

            make("FaceunityWorker").AddComponent<FaceunityWorker>();

            GameObject faceUnityCamera = make("FaceUnityCamera");
            // The tag is set before activation, so scripts that find the camera by
            // Constants.MainCameraTag, as CatEarEventController.SetFOV does, find this one.
            faceUnityCamera.tag = Constants.MainCameraTag;
            faceUnityCamera.AddComponent<Camera>();
            faceUnityCamera.AddComponent<CameraController>();
            faceUnityCamera.AddComponent<OnFrameEndHandler>();
            faceUnityCamera.AddComponent<SetCameraActiveBehaviour>();

            GameObject miniCamObj = make("MiniCam");
            MiniCam miniCam = miniCamObj.AddComponent<MiniCam>();
            // The panel and focuser fields are filled while the object is still inactive, so
            // MiniCam sees them from its first Awake.
            miniCam.panel = miniCamObj.AddComponent<NatCamPreview>();
            miniCam.focuser = miniCamObj.AddComponent<NatCamFocuser>();

            GameObject canvas = make("Canvas");
            canvas.AddComponent<UpdateCanvasBehaviour>().CurrentCanvas = canvas.AddComponent<Canvas>();

            GameObject bootMark = make("BootMark");
            bootMark.AddComponent<Text>();
            bootMark.AddComponent<BootMarkBehaviour>();
            // With false, the mark keeps its own local position, rotation and scale under the
            // canvas.
            bootMark.transform.SetParent(canvas.transform, false);

            GameObject handler = make("UnityAPIHandler");
            handler.AddComponent<UnityAPIHandler>();
            handler.AddComponent<LoadEffectBehaviour>();
            handler.AddComponent<PauseBehaviour>();
            handler.AddComponent<ShowFairBehaviour>();

            // Objects wake in creation order, so FaceunityWorker's Awake sets its instance before
            // the other objects' components wake.
            foreach (var go in objects) go.SetActive(true);
        }

        /// <summary>
        /// One line of input: "OBJECT METHOD [ARGUMENT]" (UnitySendMessage), "faces N", "wait SECONDS"
        /// or "quit". Returns false on quit.
        /// </summary>
        public static bool Execute(string line)
        {
            // The line splits into at most three parts, so the argument keeps its inner spaces:
            // "Canvas SetText hello world" gives Canvas, SetText and "hello world".
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank line runs nothing and reports nothing.
            if (words.Length == 0) return true;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // "wait 0.5" runs half a second of frames; the invariant culture makes "0.5"
                    // parse the same in every locale.
                    Player.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "faces":
                    // One frame is run so the tracker and the scripts see the new count; tracking
                    // is capped at TotalTrackPeople, so "faces 2" tracks one face while that is 1.
                    FaceunityWorker.instance.FacesInView = int.Parse(words[1]);
                    Player.Step();
                    break;
                default:
                    // A single word other than the commands above is no message: the usage line is
                    // printed, and no frame runs.
                    if (words.Length < 2)
                    {
                        _output.WriteLine("usage: OBJECT METHOD [ARGUMENT] | faces N | wait SECONDS | quit");
                        return true;
                    }
                    // Without a third word the method gets null as its argument.
                    UnitySendMessage(words[0], words[1], words.Length > 2 ? words[2] : null);
                    Player.Step();
                    break;
            }
            ReportState();
            return true;
        }

        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            // GameObject.Find finds only active objects, so an inactive target also gives "no
            // object named".
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                _output.WriteLine("no object named " + objectName);
                return;
            }
            target.SendMessage(methodName, message);
        }

        /// <summary>Prints what the device reports that changed since the last report.</summary>
        public static void ReportState()
        {
            var now = State();
            // Only new or changed entries are printed; an entry gone from the new snapshot prints
            // nothing.
            foreach (var entry in now)
                if (!_state.TryGetValue(entry.Key, out var before) || before != entry.Value)
                    _output.WriteLine("state: " + entry.Key + " = " + entry.Value);
            _state = now;
        }

        /// <summary>
        /// Builds a label-to-text snapshot of what the device shows; a null camera or a missing
        /// canvas reads "none".
        /// </summary>
        private static Dictionary<string, string> State()
        {
            var canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
            var state = new Dictionary<string, string>
            {
                ["screen"] = Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"),
                ["camera"] = NatCam.Camera ? NatCam.Camera.Facing + ", torch " + NatCam.Camera.TorchMode : "none",
                ["recording"] = NatCam.IsRecording ? "on" : "off",
                ["time scale"] = Time.timeScale.ToString(),
                ["audio paused"] = AudioListener.pause.ToString(),
                ["faceunity running mode"] = FaceunityWorker.RuningMode.ToString(),
                ["faceunity active items"] = "[" + string.Join(", ", FaceunityWorker.ActiveItems) + "]",
                ["canvas plane distance"] = canvas ? canvas.planeDistance.ToString() : "none",
                ["effects shown"] = UnityEngine.Object.FindObjectsOfType<MarkBehaviour>().Length.ToString(),
            };
            // Each created item gets an entry whose parameters are sorted by key, so the setting
            // order does not change the text: b=2 then a=1 prints "a=1, b=2".
            foreach (var item in FaceunityWorker.ItemParams)
                state["faceunity item " + item.Key] = string.Join(", ", item.Value.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));
            return state;
        }
    }
}
