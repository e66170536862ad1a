/*
 * Drives the touch-driven scripts with synthetic touches set on Player.Touches, one frame per
 * gesture step. It covers a drag and pinch that move and scale a prop, an orbit camera that
 * rotates around and zooms toward a target, and the pinch zoom and recording texture of
 * OnFrameEndHandler. Pinch places two fingers symmetrically about (360, 640), so only the gap
 * between them changes.
 */
using System.IO;
using NatCamU.Core;
using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    public class TouchTests : SceneTest
    {
        private static Touch Finger(float x, float y, TouchPhase phase, Vector2 delta = default(Vector2))
        {
            return new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = delta };
        }

        private static void Pinch(float gap, TouchPhase second = TouchPhase.Moved)
        {
            // Tests open each pinch with the second finger in Began, then follow it with Moved
            // frames at new gaps.
            Player.Touches = new[] { Finger(360 - gap / 2, 640, TouchPhase.Moved), Finger(360 + gap / 2, 640, second) };
            Player.Step();
        }

        [Fact]
        public void TouchControllerDragsAndPinchScalesNeverBelowTheMinimum()
        {
            GameObject prop = Build("Prop", go => go.AddComponent<TouchController>().IsScale = true);

            // A one-finger move of (10, 20) pixels shifts the prop to (-0.5, 1, 0), which is 20
            // pixels per unit with x reversed.
            Player.Touches = new[] { Finger(300, 600, TouchPhase.Moved, new Vector2(10, 20)) };
            Player.Step();
            Assert.Equal(new Vector3(-0.5f, 1f, 0f), prop.transform.position);

            // Widening from 200 to 250 sets the scale to 1.5; narrowing to 100 leaves it there,
            // narrowing to 50 brings it to one, and none of this moves the prop.
            Pinch(200, TouchPhase.Began);
            Pinch(250);
            Assert.Equal(1.5f, prop.transform.localScale.x, 4);
            Pinch(100);
            Assert.Equal(1.5f, prop.transform.localScale.x, 4);
            Pinch(50);
            Assert.Equal(Vector3.one, prop.transform.localScale);
            Assert.Equal(new Vector3(-0.5f, 1f, 0f), prop.transform.position);
        }

        [Fact]
        public void TouchControlBehaviourOrbitsItsTargetWithinItsLimits()
        {
            GameObject target = Build("Target", go => go.transform.position = new Vector3(1, 2, 3));
            GameObject cam = Build("Orbiter", go => go.AddComponent<TouchControlBehaviour>().Target = target);
            // After the first frame the orbiter sits 10 units behind the target along -z: (1, 2, 3
            // - 10).
            Player.Step();
            Assert.Equal(new Vector3(1, 2, -7), cam.transform.position);

            // A drag of (100, -500) gives yaw 50 and pitch 80, while the target stays 10 units
            // straight ahead.
            Player.Touches = new[] { Finger(360, 640, TouchPhase.Moved, new Vector2(100, -500)) };
            Player.Step();
            Assert.Equal(50f, cam.transform.eulerAngles.y, 2);
            Assert.Equal(80f, cam.transform.eulerAngles.x, 2);
            Assert.True(target.transform.position == cam.transform.position + cam.transform.forward * 10f);

            // Twenty widening pinches bring the distance down to 3, and forty narrowing ones take
            // it out to 18.5, the two ends of the zoom range.
            for (int i = 1; i <= 20; i++) Pinch(100 + 10 * i);
            Assert.Equal(3f, Vector3.Distance(cam.transform.position, target.transform.position), 3);
            for (int i = 1; i <= 40; i++) Pinch(600 - 10 * i);
            Assert.Equal(18.5f, Vector3.Distance(cam.transform.position, target.transform.position), 3);
        }

        [Fact]
        public void PinchZoomsOnlyWithTheFlagAndStaysWithinItsRange()
        {
            OnFrameEndHandler zoom = null;
            Build("FaceUnityCamera", go =>
            {
                go.AddComponent<Camera>();
                zoom = go.AddComponent<OnFrameEndHandler>();
                zoom.waveShader = Shader.Find("Custom/Wave");
                zoom.maxZoomRatio = 0.5f;
            });
            // Without CameraZoomFlag, a pinch leaves waveWidth at 0.
            Pinch(200, TouchPhase.Began);
            Pinch(400);
            Assert.Equal(0f, zoom.waveWidth);

            zoom.CameraZoomFlag = true;
            // With the flag, doubling the gap from 200 to 400 gives 0.2; a gap of 800 is held at
            // maxZoomRatio 0.5, and closing to 0 returns it to 0.
            Pinch(200, TouchPhase.Began);
            Pinch(400);
            Assert.Equal(0.2f, zoom.waveWidth, 4);
            Pinch(800);
            Assert.Equal(0.5f, zoom.waveWidth);
            Pinch(0);
            Assert.Equal(0f, zoom.waveWidth);
        }

        [Fact]
        public void RecordingTakesTheSharedRenderTextureThatTheZoomDrawsInto()
        {
            CameraController controller = null;
            Build("FaceUnityCamera", go =>
            {
                go.AddComponent<Camera>();
                go.AddComponent<OnFrameEndHandler>().waveShader = Shader.Find("Custom/Wave");
                go.GetComponent<OnFrameEndHandler>().CameraZoomFlag = true;
                controller = go.AddComponent<CameraController>();
            });
            Player.Step();
            string path = Path.Combine(Directory.CreateTempSubdirectory("bluchat").FullName, "clip.mp4");

            // Recording, started after one frame, must use the static g_RenderTexture that the
            // zoom draws into. NatCam's texture id must match its native pointer, the size must be
            // 720 by 1280, nothing may be logged, and stopping must write the file.
            controller.StartRecordVideoButton(path);
            Player.Run(0.2f);

            RenderTexture texture = OnFrameEndHandler.g_RenderTexture;
            Assert.True(NatCam.IsRecording);
            Assert.Equal(texture.GetNativeTexturePtr().ToInt32(), NatCam.TextureId);
            Assert.Equal((720, 1280), (texture.width, texture.height));
            Assert.Empty(Logs);
            controller.StopRecordVideoButton();
            Assert.True(File.Exists(path));
        }
    }
}
