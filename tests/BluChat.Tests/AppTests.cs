// The Android app's calls, through the example host's own scenes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using NatCamU.Core;
using NatCamU.Core.UI;
using NatCamU.Examples;
using SkiaSharp;
using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    /// <summary>
    /// Drives the app through Host commands and direct UnitySendMessage calls, then checks scene
    /// objects, NatCam and FaceunityWorker state, and the lines the host wrote to _output.
    /// </summary>
    public class AppTests : SceneTest
    {
        /// <summary>
        /// Handed to Host.Start; the assertions read what is written here as whole lines such as
        /// "activity: ..." and "log: ...".
        /// </summary>
        private readonly StringWriter _output = new StringWriter();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temporary directory
        /// for photo, video and effect paths.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("bluchat").FullName;

        /// <summary>
        /// Splits on '\n' and trims a trailing '\r', so both line endings match; it is rebuilt on
        /// every read, so it reflects all output so far.
        /// </summary>
        private string[] Lines { get { return _output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray(); } }

        /// <summary>
        /// Counts exact whole-line matches, so "NativeChangeFlashOnStatus 1" does not match a
        /// longer line; tests use it to prove a callback went out exactly once.
        /// </summary>
        private int Count(string line) { return Lines.Count(l => l == line); }

        /// <summary>
        /// The first test shows the main scene (MiniCam) is present between 0.4 s and 0.7 s after
        /// start, so running 1 s leaves the main scene loaded.
        /// </summary>
        private void Boot()
        {
            Host.Start(_output);
            Player.Run(1f);
        }

        /// <summary>
        /// Grants the permissions the way the app does and runs half a second;
        /// CameraStartShowsThePreview... checks the camera state after this same sequence.
        /// </summary>
        private void StartCamera()
        {
            Boot();
            Host.Execute("UnityAPIHandler UnityHasPermissions");
            Player.Run(0.5f);
        }

        /// <summary>
        /// A null argument is passed through for methods that take none, e.g.
        /// UnitySwitchFrontRearCamera.
        /// </summary>
        private static void Send(string method, string argument = null)
        {
            Host.UnitySendMessage("UnityAPIHandler", method, argument);
        }

        /// <summary>
        /// Looked up by the main camera tag, so it is whichever camera in the loaded scene carries
        /// that tag.
        /// </summary>
        private static Camera FaceUnityCamera { get { return GameObject.FindGameObjectWithTag(Constants.MainCameraTag).GetComponent<Camera>(); } }

        [Fact]
        public void BootLoadsMainHalfASecondAfterTheCameraPermission()
        {
            Host.Start(_output);
            // With no MiniCam at 0.4 s and one at 0.7 s, the scene switch happens inside that
            // window; the Boot object is gone afterwards.
            Player.Run(0.4f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MiniCam>());
            Player.Run(0.3f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MiniCam>());
            Assert.Null(GameObject.Find("Boot"));
        }

        [Fact]
        public void BootStaysWithoutTheCameraPermission()
        {
            Host.Start(_output);
            // Set after Start but before any frame runs, so the boot scene sees the permission
            // refused from its first frame and stays for the whole 2 s.
            Player.CameraAuthorized = false;
            Player.Run(2f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MiniCam>());
        }

        [Fact]
        public void CameraStartShowsThePreviewAndLoadsTheBeautificationItem()
        {
            Boot();
            // No loading status goes out before the permission call; afterwards exactly one does.
            Assert.Equal(0, Count("activity: NativeCameraLoadingStatus"));

            Host.Execute("UnityAPIHandler UnityHasPermissions");
            Player.Run(0.5f);

            NatCamPreview panel = UnityEngine.Object.FindObjectOfType<MiniCam>().panel;
            Assert.Same(NatCam.Preview, panel.Texture);
            Assert.Equal(Orientation.Rotation_270, panel.Orientation);
            Assert.Equal(FocusMode.TapToFocus | FocusMode.AutoFocus, NatCam.Camera.FocusMode);
            // 6.07 is the canvas plane distance for the front camera; a switch to the rear camera
            // briefly negates it.
            Assert.Equal(6.07f, UnityEngine.Object.FindObjectOfType<Canvas>().planeDistance);
            Assert.Equal(new[] { 1 }, FaceunityWorker.ActiveItems);
            // Item 1 holds the beautification bundle byte for byte as read from streaming assets.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Player.StreamingAssetsPath, "face_beautification.bundle")), FaceunityWorker.Items[1]);
            Assert.Equal(1, Count("activity: NativeCameraLoadingStatus"));
        }

        [Fact]
        public void PhotoWithAutoFlashLightsTheTorchAndWritesAJpegOfTheScreen()
        {
            StartCamera();
            string path = Path.Combine(_dir, "shot.jpg");

            // Auto flash is on after camera start (one "FlashOnStatus 1" line), so the torch turns
            // on at once and is off again after the 2 s run.
            Host.Execute("UnityAPIHandler UnityPhotograph " + path);
            Assert.Equal(Switch.On, NatCam.Camera.TorchMode);
            Player.Run(2f);

            Assert.Equal(Switch.Off, NatCam.Camera.TorchMode);
            Assert.Equal(1, Count("activity: NativeReturnPhotoPath " + path));
            // The saved JPEG must decode at exactly the screen size, and no output line may
            // mention ReadPixels.
            Assert.DoesNotContain(Lines, l => l.Contains("ReadPixels"));
            using (SKBitmap photo = SKBitmap.Decode(path))
            {
                Assert.Equal(Screen.width, photo.Width);
                Assert.Equal(Screen.height, photo.Height);
            }
        }

        [Fact]
        public void PhotoIgnoresASecondTapAndStillReportsABadPath()
        {
            StartCamera();
            // One UnityFlashOn call turns auto flash off (status 0 in FlashToggles...), so neither
            // photo lights the torch.
            Host.Execute("UnityAPIHandler UnityFlashOn");
            string bad = Path.Combine(_dir, "missing", "shot.jpg");
            string second = Path.Combine(_dir, "second.jpg");

            // Both messages arrive before any frame runs; the second is dropped while the first is
            // pending, so it is neither reported nor written.
            Send("UnityPhotograph", bad);
            Send("UnityPhotograph", second);
            Player.Run(1f);

            Assert.Equal(Switch.Off, NatCam.Camera.TorchMode);
            // The write into a missing directory logs the .NET DirectoryNotFoundException message,
            // yet the bad path is still reported exactly once.
            Assert.Contains(Lines, l => l.StartsWith("log: Could not find a part of the path"));
            Assert.Equal(1, Count("activity: NativeReturnPhotoPath " + bad));
            Assert.DoesNotContain(Lines, l => l.Contains(second));
            Assert.False(File.Exists(second));
        }

        [Fact]
        public void VideoIsSavedAndReportedWithTheFramesHandedToTheRecorder()
        {
            StartCamera();
            string path = Path.Combine(_dir, "clip.mp4");

            Host.Execute("UnityAPIHandler UnityStartRecordVideo " + path);
            Assert.True(NatCam.IsRecording);
            Assert.Equal(Switch.On, NatCam.Camera.TorchMode);
            // Zeroed so the next assertion proves a frame during the 0.5 s handed the recorder the
            // native pointer of OnFrameEndHandler.g_RenderTexture.
            NatCam.TextureId = 0;
            Player.Run(0.5f);
            Assert.Equal(OnFrameEndHandler.g_RenderTexture.GetNativeTexturePtr().ToInt32(), NatCam.TextureId);

            Host.Execute("UnityAPIHandler UnityStopRecordVideo");
            Player.Run(0.2f);

            Assert.Equal(Switch.Off, NatCam.Camera.TorchMode);
            // A saved clip is reported as its path followed by " 1"; the failure case below
            // reports "null 0".
            Assert.Equal(1, Count("activity: NativeReturnVideoPath " + path + " 1"));
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void VideoThatCannotBeSavedIsReportedWithNoPath()
        {
            StartCamera();
            // Start and stop run back to back with no frame between them, into a directory that
            // does not exist.
            Host.Execute("UnityAPIHandler UnityStartRecordVideo " + Path.Combine(_dir, "missing", "clip.mp4"));
            Host.Execute("UnityAPIHandler UnityStopRecordVideo");
            Player.Run(0.2f);

            Assert.Equal(1, Count("activity: NativeReturnVideoPath null 0"));
        }

        [Fact]
        public void FlashTogglesAutoFlashAndTheManualTorch()
        {
            StartCamera();
            Assert.Equal(1, Count("activity: NativeChangeFlashOnStatus 1"));

            // The first toggle reports status 0, and a photo then leaves the torch off.
            Host.Execute("UnityAPIHandler UnityFlashOn");
            Assert.Equal(1, Count("activity: NativeChangeFlashOnStatus 0"));
            Host.Execute("UnityAPIHandler UnityPhotograph " + Path.Combine(_dir, "plain.jpg"));
            Assert.Equal(Switch.Off, NatCam.Camera.TorchMode);
            Player.Run(0.5f);
            Assert.Equal(1, Count("activity: NativeReturnPhotoPath " + Path.Combine(_dir, "plain.jpg")));

            // The manual torch toggles on its own; UnityFlashOn turns auto flash back on, giving
            // the second status 1 line.
            Host.Execute("UnityAPIHandler UnityCameraManualFlashOn");
            Assert.Equal(Switch.On, NatCam.Camera.TorchMode);
            Host.Execute("UnityAPIHandler UnityFlashOn");
            Assert.Equal(2, Count("activity: NativeChangeFlashOnStatus 1"));
            Host.Execute("UnityAPIHandler UnityCameraManualFlashOn");
            Assert.Equal(Switch.Off, NatCam.Camera.TorchMode);
        }

        [Fact]
        public void SwitchCameraSwapsHidesTheEffectCameraAndLocksForHalfASecond()
        {
            StartCamera();
            var controller = UnityEngine.Object.FindObjectOfType<CameraController>();
            // Counting handlers are attached before the first switch, so they see that switch's
            // start and stop events.
            int started = 0, stopped = 0;
            controller.OnStartSwitchCameraed += (s, e) => started++;
            controller.OnStopSwitchCameraed += (s, e) => stopped++;
            Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();

            // During the switch frame the canvas plane is negated, the invert flag is set and the
            // effect camera is disabled; one step later plane and flag are restored.
            Send("UnitySwitchFrontRearCamera");
            Assert.Same(DeviceCamera.RearCamera, NatCam.Camera);
            Assert.Equal(-6.07f, canvas.planeDistance);
            Assert.True(UtilHelper.IsSwitchCameraFlagInvert);
            Assert.False(FaceUnityCamera.enabled);
            Player.Step();
            Assert.Equal(6.07f, canvas.planeDistance);
            Assert.False(UtilHelper.IsSwitchCameraFlagInvert);

            // A second switch inside the half-second lock is ignored: the camera stays rear, and
            // by 0.6 s there is one start and one stop in total.
            Send("UnitySwitchFrontRearCamera");
            Assert.Same(DeviceCamera.RearCamera, NatCam.Camera);
            Player.Run(0.6f);
            Assert.Equal(1, started);
            Assert.Equal(1, stopped);
            Player.Run(1f);
            // The effect camera is enabled again within 1.6 s of the first switch.
            Assert.True(FaceUnityCamera.enabled);

            // Once the lock has passed, a switch goes back to the front camera.
            Send("UnitySwitchFrontRearCamera");
            Assert.Same(DeviceCamera.FrontCamera, NatCam.Camera);
        }

        [Fact]
        public void SwitchCameraWithAFaceWaitsForTrackingToBeLost()
        {
            StartCamera();
            Host.Execute("faces 1");

            // With a face tracked the switch is held: the flag stays set for 0.3 s and the invert
            // flag is never set.
            Send("UnitySwitchFrontRearCamera");
            Assert.True(UtilHelper.IsSwitchCameraFlag);
            Assert.False(UtilHelper.IsSwitchCameraFlagInvert);
            Player.Run(0.3f);
            Assert.True(UtilHelper.IsSwitchCameraFlag);

            Host.Execute("faces 0");
            // Dropping to no faces clears the flag at once, without a frame, and the worker
            // records one camera change.
            Assert.False(UtilHelper.IsSwitchCameraFlag);
            Assert.Equal(1, FaceunityWorker.CameraChanges);
        }

        [Fact]
        public void BeautificationParametersReachTheFaceUnityItem()
        {
            StartCamera();
            // Parameters of item 1, the beautification item loaded at camera start.
            var item = FaceunityWorker.ItemParams[1];

            // A numeric Value is stored as a double (3 becomes 3.0); with IsCanChangeFairFilter
            // true, FilterName goes to filter_name.
            Host.Execute("UnityAPIHandler UnitySetFairParamDetails {\"Name\":\"blur_level\",\"Value\":3,\"IsCanChangeFairFilter\":false}");
            Assert.Equal(3.0, item["blur_level"]);
            Host.Execute("UnityAPIHandler UnitySetFairParamDetails {\"Name\":\"filter_name\",\"IsCanChangeFairFilter\":true,\"FilterName\":\"ziran\"}");
            Assert.Equal("ziran", item["filter_name"]);

            Host.Execute("UnityAPIHandler UnitySetAllFairParamDetails {\"face_shape\":4,\"face_shape_level\":1,\"eye_enlarging\":0.5," +
                         "\"cheek_thinning\":0.25,\"color_level\":0.75,\"blur_level\":6,\"red_level\":0.5,\"filter_name\":\"nature\"}");
            // Eight keys in the JSON give exactly eight entries, so blur_level (3 becomes 6) and
            // filter_name are overwritten, not duplicated.
            Assert.Equal(8, item.Count);
            Assert.Equal(4.0, item["face_shape"]);
            Assert.Equal(0.25, item["cheek_thinning"]);
            Assert.Equal(6.0, item["blur_level"]);
            Assert.Equal("nature", item["filter_name"]);
        }

        [Fact]
        public void ClearResetAndShowFairChangeTheActiveItems()
        {
            StartCamera();

            // Clear empties the active items, Reset restores item 1, and ShowFairEffect toggles
            // between the two states.
            Host.Execute("UnityAPIHandler UnityClearFair");
            Assert.Empty(FaceunityWorker.ActiveItems);
            Host.Execute("UnityAPIHandler UnityResetFair");
            Assert.Equal(new[] { 1 }, FaceunityWorker.ActiveItems);

            Host.Execute("UnityAPIHandler UnityShowFairEffect");
            Assert.Empty(FaceunityWorker.ActiveItems);
            Host.Execute("UnityAPIHandler UnityShowFairEffect");
            Assert.Equal(new[] { 1 }, FaceunityWorker.ActiveItems);
        }

        [Fact]
        public void PauseStopsTimeAndAudioAndStartResumesThem()
        {
            StartCamera();
            // Created before the pause so the audio manager exists when UnityPauseGame runs.
            AudioManagerController.GetInStance();
            var source = new GameObject("music").AddComponent<AudioSource>();
            // 441000 samples at 44100 Hz is a 10-second clip, so it is still playing when the
            // pause arrives.
            source.clip = AudioClip.Create("music", 441000, 1, 44100, false);
            source.Play();

            Host.Execute("UnityAPIHandler UnityFUSetRuningMode 3");
            Assert.Equal(3, FaceunityWorker.RuningMode);

            Host.Execute("UnityAPIHandler UnityPauseGame");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(source.isPlaying);
            Assert.True(AudioListener.pause);
            // Pause sets running mode 2 and start sets 1, whatever value (3 here) was set before.
            Assert.Equal(2, FaceunityWorker.RuningMode);

            Host.Execute("UnityAPIHandler UnityStartGame");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(source.isPlaying);
            Assert.False(AudioListener.pause);
            Assert.Equal(1, FaceunityWorker.RuningMode);
        }

        [Fact]
        public void EffectsAreLoadedReplacedAndCleared()
        {
            StartCamera();
            string local = Path.Combine(Player.StreamingAssetsPath, "Android", "mark_effect");
            string server = Path.Combine(_dir, "server_effect");
            // The server effect is a copy of the local bundle placed outside streaming assets.
            File.Copy(local, server);

            Host.Execute("UnityAPIHandler UnitySelectLocalEffect mark_effect");
            Player.Run(0.2f);
            MarkBehaviour first = UnityEngine.Object.FindObjectOfType<MarkBehaviour>();
            Assert.NotNull(first);
            // The local name resolves to StreamingAssets/Android/<name>, and success is reported
            // as "1 " plus that full path.
            Assert.Equal(1, Count("activity: NativeFilterEffectLoadingStatus 1 " + local));

            // The app stops the older load's coroutine with "0" and asks for another effect while
            // the older one is still loading; the newer one is shown.
            Send("UnitySelectLocalEffect", "mark_effect");
            Player.Step();
            Send("UnityStopEffectCoroutine", "0");
            Send("UnitySelectServerEffect", server);
            Player.Run(0.2f);
            Assert.Equal(1, Count("activity: NativeFilterEffectLoadingStatus 1 " + server));
            // Unity's overloaded == reports a destroyed object as null, so this proves the first
            // effect was destroyed, not just hidden.
            Assert.True(first == null);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MarkBehaviour>());

            Host.Execute("UnityAPIHandler UnityCancelAllEffectList");
            // Cancelling the list removes every loaded effect object.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<MarkBehaviour>());
        }

        [Fact]
        public void MissingOrStoppedEffectsShowNothing()
        {
            StartCamera();
            string missing = Path.Combine(Player.StreamingAssetsPath, "Android", "missing_effect");

            Host.Execute("UnityAPIHandler UnitySelectLocalEffect missing_effect");
            Player.Run(0.2f);
            // A missing local effect is reported as "0 " plus the path it looked for.
            Assert.Equal(1, Count("activity: NativeFilterEffectLoadingStatus 0 " + missing));

            Send("UnitySelectLocalEffect", "mark_effect");
            // The stop is sent in the same frame as the select, so that load never finishes and no
            // success line appears.
            Send("UnityStopEffectCoroutine", "1");
            Player.Run(0.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<MarkBehaviour>());
            Assert.DoesNotContain(Lines, l => l.Contains("NativeFilterEffectLoadingStatus 1"));

            // A load after a stopped one works normally.
            Host.Execute("UnityAPIHandler UnitySelectLocalEffect mark_effect");
            Player.Run(0.2f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MarkBehaviour>());

            // A server effect that failed loads once its file is there.
            string late = Path.Combine(_dir, "late_effect");
            Host.Execute("UnityAPIHandler UnitySelectServerEffect " + late);
            // This first attempt has no file to read; the count of 1 shows only the retry after
            // the copy succeeded.
            Player.Run(0.2f);
            File.Copy(Path.Combine(Player.StreamingAssetsPath, "Android", "mark_effect"), late);
            Host.Execute("UnityAPIHandler UnitySelectServerEffect " + late);
            Player.Run(0.2f);
            Assert.Equal(1, Count("activity: NativeFilterEffectLoadingStatus 1 " + late));
        }

        [Fact]
        public void ADownloadUnderWayCanBeCancelled()
        {
            StartCamera();
            // Port 0 lets the OS pick a free port; nothing accepts or answers, so the download
            // stays pending.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                LoadAssetBundle loader = LoadAssetBundle.GetInStance();
                loader.IsloadingRes = true;
                string url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/mark_effect";
                UnityEngine.Object.FindObjectOfType<LoadEffectBehaviour>().LoadEffectObj(url);
                Player.Step();

                // Cancelled one frame after the request began; nothing may appear even after the
                // next frame.
                loader.CancelCurrentLoadEffectCor();
                Player.Step();
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<MarkBehaviour>());
            }
            finally
            {
                // In finally, so the port is released even when an assertion fails.
                silent.Stop();
            }
        }

        [Fact]
        public void ScreenModesAndResolution()
        {
            Boot();

            // Argument 0 leaves full screen and 1 enters it.
            Host.Execute("UnityAPIHandler UnityFullScreenMode 0");
            Assert.False(Screen.fullScreen);
            Host.Execute("UnityAPIHandler UnityFullScreenMode 1");
            Assert.True(Screen.fullScreen);

            // Resolution option 1 gives 360×640 windowed, and repeating it changes nothing.
            Host.Execute("UnityAPIHandler UnitySetScreenResolution 1");
            Assert.Equal(360, Screen.width);
            Assert.Equal(640, Screen.height);
            Assert.False(Screen.fullScreen);
            Host.Execute("UnityAPIHandler UnitySetScreenResolution 1");
            Assert.Equal(360, Screen.width);

            // With this device model, full screen is turned off on the resolution call, and adding
            // SetFullScreen leaves the width at 360.
            Player.DeviceModel = "ONEPLUS A6000";
            Screen.fullScreen = true;
            Host.Execute("UnityAPIHandler UnitySetScreenResolution 1");
            Assert.Equal(360, Screen.width);
            Assert.False(Screen.fullScreen);
            Build("Screen", go => go.AddComponent<SetFullScreen>());
            Assert.Equal(360, Screen.width);

            // A Pixel model also keeps the 360 width when SetFullScreen is added.
            Player.DeviceModel = "Pixel";
            Build("Screen", go => go.AddComponent<SetFullScreen>());
            Assert.Equal(360, Screen.width);
        }
    }
}
