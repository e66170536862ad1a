// Stand-in for the NatCam camera and recorder plugin (a device, not rebuilt). The device side is
// NatCamDevice, derived from src's INatCamBase, so its native events reach the scripts through
// INatCamBase's own entry points, dispatched to the next frame as the plugin's main-thread
// dispatch does. Play starts the preview of the chosen camera; a recording, when stopped, creates
// its file at the path (or hands null when it cannot) and reports it.
using System;
using System.Collections.Generic;
using System.IO;
using NatCamU.Core.Platforms;
using NatCamU.Core.Utilities;
using UnityEngine;

namespace NatCamU.Core
{
    public static class NatCam
    {
        public static DeviceCamera Camera { get; set; }
        public static event PreviewCallback OnStart;
        public static bool IsRecording { get; private set; }

        // What the device was handed, for a host or test to read.
        public static int TextureId;
        public static string RecordingPath;

        private static NatCamDevice _device;

        static NatCam()
        {
            Player.Cleared += () =>
            {
                Camera = null;
                OnStart = null;
                IsRecording = false;
                TextureId = 0;
                RecordingPath = null;
                _device = null;
                DeviceCamera.Reset();
            };
        }

        private static NatCamDevice Device { get { return _device ?? (_device = new NatCamDevice()); } }

        public static INatCamBase Implementation { get { return Device; } }

        public static Texture Preview { get { return Device.PreviewTexture; } }

        public static void Play()
        {
            if (Camera) Device.Play(Camera);
        }

        public static void InitRecording(int width, int height)
        {
        }

        public static void StartRecording(int textureId, int width, int height, string path, SaveCallback callback, int flag)
        {
            IsRecording = true;
            TextureId = textureId;
            RecordingPath = path;
            Device.StartRecording(callback);
        }

        public static void StopRecording()
        {
            if (!IsRecording) return;
            IsRecording = false;
            Device.StopRecording(RecordingPath);
        }

        public static void SetActiveFaceUnity(int flag)
        {
        }

        public static void SetTextureId(int textureId)
        {
            TextureId = textureId;
        }

        internal static void RaiseStart()
        {
            if (OnStart != null) OnStart();
        }
    }

    public sealed class DeviceCamera
    {
        public static DeviceCamera RearCamera { get; private set; }
        public static DeviceCamera FrontCamera { get; private set; }

        public readonly Facing Facing;
        public Switch TorchMode { get; set; }
        public FocusMode FocusMode { get; set; }
        public ResolutionPreset PreviewResolution { get; private set; }

        static DeviceCamera()
        {
            Reset();
        }

        private DeviceCamera(Facing facing)
        {
            Facing = facing;
        }

        internal static void Reset()
        {
            RearCamera = new DeviceCamera(Facing.Rear);
            FrontCamera = new DeviceCamera(Facing.Front);
        }

        /// <summary>
        /// Empty in this stub, so focusing does nothing; NatCam's DeviceCamera.SetFocus focuses the
        /// physical camera at the viewport point.
        /// </summary>
        public void SetFocus(Vector2 viewportPoint)
        {
        }

        public void SetPreviewResolution(ResolutionPreset preset)
        {
            PreviewResolution = preset;
        }

        public static implicit operator bool(DeviceCamera camera)
        {
            return camera != null;
        }
    }

    public class NatCamBehaviour : MonoBehaviour
    {
        public ResolutionPreset previewResolution = ResolutionPreset.HD;

        public virtual void Start()
        {
            NatCam.Camera = DeviceCamera.FrontCamera;
            NatCam.OnStart += OnPreviewStart;
        }

        public virtual void OnPreviewStart()
        {
        }

        /// <summary>-1 takes the other camera; its preview then starts again.</summary>
        public virtual void SwitchCamera(int camera = -1)
        {
            NatCam.Camera = NatCam.Camera == DeviceCamera.FrontCamera ? DeviceCamera.RearCamera : DeviceCamera.FrontCamera;
            NatCam.Play();
        }

        private void OnDestroy()
        {
            NatCam.OnStart -= OnPreviewStart;
        }
    }
}

namespace NatCamU.Core.UI
{
    public class NatCamPreview : MonoBehaviour
    {
        public Texture Texture { get; private set; }
        public Orientation Orientation { get; private set; }

        /// <summary>
        /// This stub only stores the texture and orientation and ignores scaleMode, whereas
        /// NatCam's NatCamPreview displays the preview on its UI graphic, scaled by that mode.
        /// </summary>
        public void Apply(Texture preview, Orientation orientation, ScaleMode scaleMode)
        {
            Texture = preview;
            Orientation = orientation;
        }
    }
}

namespace NatCamU.Core.Platforms
{
    public static class NatCamNative
    {
        public delegate void StartCallback(IntPtr texPtr, int width, int height);
        public delegate void PreviewCallback(IntPtr texPtr);
        public delegate void PhotoCallback(UIntPtr imgPtr, int width, int height, int size, byte orientation);
        public delegate void SaveCallback(string path);

        public static void ReleasePhoto()
        {
        }
    }

    /// <summary>The camera device, whose events come in through INatCamBase.</summary>
    public sealed class NatCamDevice : INatCamBase
    {
        public NatCamDevice()
        {
            dispatch = new MainDispatch();
            onPreviewStart = NatCam.RaiseStart;
        }

        // Width and height of each ResolutionPreset, by its code.
        private static readonly int[,] PreviewSizes = { { 1280, 720 }, { 1920, 1080 }, { 1920, 1080 }, { 640, 480 }, { 320, 240 } };

        public Texture2D PreviewTexture { get { return preview; } }

        public void Play(DeviceCamera camera)
        {
            // The preview has the size of the camera's preview resolution.
            int preset = (int)camera.PreviewResolution;
            OnPreviewStart(new IntPtr(camera.Facing == Facing.Front ? 2 : 1), PreviewSizes[preset, 0], PreviewSizes[preset, 1]);
        }

        public void StartRecording(SaveCallback callback)
        {
            recordingCallback = callback;
        }

        public void StopRecording(string path)
        {
            string saved = null;
            try
            {
                File.WriteAllBytes(path, new byte[0]);
                saved = path;
            }
            catch (Exception)
            {
            }
            OnVideo(saved);
        }
    }

    /// <summary>Runs what the device dispatches at the next frame, on the scripts' thread.</summary>
    internal sealed class MainDispatch : IDispatch
    {
        private readonly Queue<Action> _pending = new Queue<Action>();
        private MainDispatchRunner _runner;

        public void Dispatch(Action action, bool repeating = false)
        {
            _pending.Enqueue(action);
            if (!_runner)
            {
                _runner = new GameObject("NatCamDispatch").AddComponent<MainDispatchRunner>();
                _runner.Dispatch = this;
            }
        }

        internal void Run()
        {
            while (_pending.Count > 0) _pending.Dequeue()();
        }
    }

    internal sealed class MainDispatchRunner : MonoBehaviour
    {
        internal MainDispatch Dispatch;

        void Update()
        {
            Dispatch.Run();
        }
    }
}

namespace NatCamU.Core.Utilities
{
    public interface IDispatch
    {
        void Dispatch(Action action, bool repeating = false);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class CoreDoc : Attribute
    {
        public CoreDoc(int id, int example = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExtDoc : Attribute
    {
        public ExtDoc(int id, int example = 0)
        {
        }
    }
}
