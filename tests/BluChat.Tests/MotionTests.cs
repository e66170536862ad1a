/*
 * Tests motion and presentation behaviours in a simulated scene. These cover spinning in scaled
 * and unscaled time, orbiting, texture scrolling, clips played on enable, a delay or a touch,
 * spring hair under wind and colliders, a gyro-driven camera that effects can hold, marker
 * placement, environment spawning, random mode choice, a detached effect camera, and particle
 * toggling. Each test builds objects with Build, advances time through Player.Step or Player.Run,
 * and checks transforms, active flags, clips or colours. Several tests also set shared inputs such
 * as Time.timeScale, Player.Touches, Player.GyroAttitude or Player.ResourcesPath.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    public class MotionTests : SceneTest
    {
        /// <summary>
        /// Passes when the two points lie within the given distance, 0.001 by default, so float
        /// drift from stepped motion does not fail the test.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f)
        {
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
        }

        private static GameObject Spinner(string name, bool ignoreTimescale)
        {
            return Build(name, go =>
            {
                var spin = go.AddComponent<AutoMoveAndRotate>();
                // 90 degrees per second about Y, so half a second turns a spinner 45 degrees.
                spin.rotateDegreesPerSecond = new AutoMoveAndRotate.Vector3andSpace { value = new Vector3(0, 90, 0) };
                spin.ignoreTimescale = ignoreTimescale;
            });
        }

        [Fact]
        public void AutoMoveAndRotateTurnsInScaledOrInRealTime()
        {
            GameObject scaled = Spinner("Scaled", false);
            GameObject real = Spinner("Real", true);
            // With timeScale at 0, the scaled spinner must stay at 0 while the real-time one
            // reaches 45 (90 × 0.5). Once the scale is back to 1, another 0.5 seconds gives 45 and
            // 90.
            Time.timeScale = 0;
            Player.Step();
            Player.Run(0.5f);
            Assert.Equal(0f, scaled.transform.eulerAngles.y, 3);
            Assert.Equal(45f, real.transform.eulerAngles.y, 3);

            Time.timeScale = 1;
            Player.Run(0.5f);
            Assert.Equal(45f, scaled.transform.eulerAngles.y, 3);
            Assert.Equal(90f, real.transform.eulerAngles.y, 3);
        }

        [Fact]
        public void OrbitCirclesTheOrigin()
        {
            GameObject moon = Build("Moon", go =>
            {
                go.transform.position = new Vector3(10, 1, 0);
                go.AddComponent<Orbit>().degreesPerSecond = 90;
            });
            // A quarter turn at 90 degrees per second about the Y axis through the origin takes
            // (10,1,0) to (0,1,-10). The height of 1 and the radius of 10 are kept.
            Player.Run(1f);
            Near(new Vector3(0, 1, -10), moon.transform.position);
        }

        [Fact]
        public void CircuitTextureScrollsAndWrapsAtMinusOne()
        {
            Material material = null;
            Build("Circuit", go =>
            {
                go.AddComponent<ParticleSystem>();
                material = go.AddComponent<Renderer>().material;
                material.mainTextureOffset = new Vector2(0.3f, -0.5f);
                go.AddComponent<CircuitTextureScroll>();
            });
            // Each 0.25-second frame lowers the y offset by 0.25: from -0.5 to -0.75. The next
            // frame would reach -1, which must wrap to 0, and the one after gives -0.25. The x
            // offset is never touched.
            Player.Step(0.25f);
            Assert.Equal(new Vector2(0.3f, -0.75f), material.mainTextureOffset);
            Player.Step(0.25f);
            Assert.Equal(new Vector2(0.3f, 0f), material.mainTextureOffset);
            Player.Step(0.25f);
            Assert.Equal(new Vector2(0.3f, -0.25f), material.mainTextureOffset);
        }

        [Fact]
        public void EnablingPlaysAlphaHanEachTime()
        {
            Animation anim = null;
            GameObject han = Build("Han", go =>
            {
                anim = go.AddComponent<Animation>();
                go.AddComponent<PlayEnableAnimationBehaviour>().Anim = anim;
            });
            // Building the object enables it, which must start the clip. Re-enabling after a Stop
            // must start it again.
            Assert.True(anim.IsPlaying(Constants.ANIM_AlphaHan));
            anim.Stop();
            han.SetActive(false);
            han.SetActive(true);
            Assert.True(anim.IsPlaying(Constants.ANIM_AlphaHan));
        }

        [Fact]
        public void PaoPaoPlaysItsClipLateAndItsButtonPlaysBothParts()
        {
            Animation anim = null;
            Build("PaoPao", go =>
            {
                anim = go.AddComponent<Animation>();
                var paoPao = go.AddComponent<PlayPaoPaoAnimationBehaviour>();
                paoPao.Anim = anim;
                paoPao.WaitTime = 0.5f;
            });
            // WaitTime is 0.5, so nothing plays at 0.4 seconds and "paopao" plays by 0.6 seconds.
            Player.Run(0.4f);
            Assert.False(anim.isPlaying);
            Player.Run(0.2f);
            Assert.True(anim.IsPlaying("paopao"));

            // Touch y counts from the bottom of the screen, so Screen.height - 150 puts the touch
            // 150 pixels down from the top edge and 150 in from the left. Touches are cleared
            // after one frame, so only a single Began is seen.
            Player.Touches = new[] { new Touch { position = new Vector2(150, Screen.height - 150), phase = TouchPhase.Began } };
            Player.Step();
            Player.Touches = new Touch[0];
            Assert.True(anim.IsPlaying("mojing_chuipaopao_donghua"));
            Player.Run(0.6f);
            Assert.True(anim.IsPlaying("paopao"));
        }

        private static SpringBone Hair(params SpringCollider[] colliders)
        {
            SpringBone bone = null;
            Build("Hair", hair =>
            {
                var boneObject = new GameObject("Bone");
                boneObject.transform.SetParent(hair.transform, false);
                var tip = new GameObject("Tip");
                tip.transform.SetParent(boneObject.transform, false);
                // The tip hangs one unit below the bone, so the spring's rest position is
                // (0,-1,0).
                tip.transform.localPosition = new Vector3(0, -1, 0);
                bone = boneObject.AddComponent<SpringBone>();
                bone.child = tip.transform;
                bone.colliders = colliders;
                hair.AddComponent<SpringManager>().springBones = new[] { bone };
                hair.AddComponent<RandomWind>();
            });
            return bone;
        }

        [Fact]
        public void WindPushesTheSpringAndItSwingsBackToRest()
        {
            SpringBone bone = Hair();
            Player.Run(1f);
            // One second of wind must push the tip sideways by between 0.02 and 0.2 along x.
            Assert.InRange(bone.child.position.x, 0.02f, 0.2f);

            bone.GetComponentInParent<RandomWind>().enabled = false;
            // With the wind off and springForce zeroed, the tip must settle back to its rest point
            // within five seconds.
            bone.springForce = Vector3.zero;
            Player.Run(5f);
            Near(new Vector3(0, -1, 0), bone.child.position);
        }

        [Fact]
        public void SpringColliderKeepsTheTipOut()
        {
            SpringCollider collider = Build("Cheek", go =>
            {
                go.transform.position = new Vector3(0.3f, -1, 0);
                go.AddComponent<SpringCollider>().radius = 0.5f;
            }).GetComponent<SpringCollider>();
            SpringBone bone = Hair(collider);
            Player.Run(1f);
            // The tip must stay at least about the collider's 0.5 radius from its centre, while
            // staying one unit from the origin, the bone's length.
            Assert.InRange(Vector3.Distance(bone.child.position, collider.transform.position), 0.49f, 1f);
            Assert.Equal(1f, bone.child.position.magnitude, 3);
        }

        [Fact]
        public void GyroTurnsTheCameraUntilAnEffectHoldsIt()
        {
            GameObject cam = Build("Main Camera", go => go.AddComponent<GyroController>());
            Player.Step();
            // The first frame must enable the gyro. With the default attitude the camera then
            // faces straight down.
            Assert.True(Input.gyro.enabled);
            Near(Vector3.down, cam.transform.forward);
            // A 90-degree turn about X must swing the camera's forward from down to world forward.
            Player.GyroAttitude = Quaternion.AngleAxis(90, Vector3.right);
            Player.Step();
            Near(Vector3.forward, cam.transform.forward);

            GameObject effect = Build("Effect", go =>
            {
                go.AddComponent<FindGryController>().IsCloseGyroController = true;
                go.AddComponent<LookAtCam>();
            });
            // Once an effect with IsCloseGyroController is present, resetting the attitude to
            // identity must leave the camera still facing forward.
            Player.Step();
            Player.GyroAttitude = Quaternion.identity;
            Player.Step();
            Near(Vector3.forward, cam.transform.forward);

            Object.Destroy(effect);
            // After the effect is destroyed, the camera follows the gyro again and returns to
            // facing down within 0.1 seconds.
            Player.Run(0.1f);
            Near(Vector3.down, cam.transform.forward);
        }

        [Fact]
        public void MarkIsPlacedInFrontOfTheGyroCamera()
        {
            Build("Main Camera", go =>
            {
                go.transform.position = new Vector3(0, 1, 0);
                go.AddComponent<GyroController>();
            });
            Player.GyroAttitude = Quaternion.AngleAxis(90, Vector3.right);
            Player.Step();
            GameObject mark = Build("Mark", go =>
            {
                go.transform.position = new Vector3(0.5f, 0, 0);
                go.AddComponent<MarkBehaviour>().DistanceY = 5;
            });
            // Expected at (0.5, 1, 5): the mark keeps its x, takes the camera's height of 1, and
            // sits 5 along the camera's forward. Re-enabling must place it there again.
            Near(new Vector3(0.5f, 1, 5), mark.transform.position);
            mark.SetActive(false);
            mark.SetActive(true);
            Near(new Vector3(0.5f, 1, 5), mark.transform.position);
        }

        [Fact]
        public void GlassesSpawnTheirEnvironmentOrTheOneInResources()
        {
            // Resources are read from a fresh temporary folder holding one
            // AssetBundle/Environment.prefab file.
            Player.ResourcesPath = Directory.CreateTempSubdirectory("bluchat").FullName;
            Directory.CreateDirectory(Path.Combine(Player.ResourcesPath, "AssetBundle"));
            File.WriteAllText(Path.Combine(Player.ResourcesPath, "AssetBundle", "Environment.prefab"), "Orbit\n");
            GameObject glow = Build("Glow", go => go.transform.position = new Vector3(0, 2, 0));
            Build("Glasses", go => go.AddComponent<GlassessGenerateEnvirmenet>().CurGameObject = glow);
            Build("Plain Glasses", go => go.AddComponent<GlassessGenerateEnvirmenet>());
            Player.Step();
            // Glasses given CurGameObject must clone it at its position of (0,2,0). Plain glasses
            // fall back to the resources environment, whose clone must carry the Orbit component
            // named in the file.
            Near(new Vector3(0, 2, 0), GameObject.Find("Glow(Clone)").transform.position);
            Assert.NotNull(GameObject.Find("Environment(Clone)").GetComponent<Orbit>());
        }

        [Fact]
        public void SwitchRandomModeShowsOneOfItsObjects()
        {
            GameObject[] modes = { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            SwitchRandomModeBehaviour frog = null;
            Build("Frog", go =>
            {
                frog = go.AddComponent<SwitchRandomModeBehaviour>();
                frog.SwitchObjSet.AddRange(modes);
            });
            // All three objects start active, so exactly one staying active, and being the one
            // CurFrogObj reports, shows the others were hidden.
            Assert.Equal(new[] { frog.CurFrogObj }, modes.Where(m => m.activeSelf));
        }

        [Fact]
        public void SeparateCameraSetsTheEffectFovAndLeavesItsParent()
        {
            Tracker(0);
            GameObject head = Build("Head", go => go.transform.position = new Vector3(0, 1, 0));
            Camera effectCamera = null;
            GameObject rig = Build("EffectRig", go =>
            {
                effectCamera = go.AddComponent<Camera>();
                go.AddComponent<SeparateCameraBehaviour>().EffectCamera = effectCamera;
            }, head.transform);
            Player.Step();
            // After one frame the rig has left its parent but kept its world position of (0,1,0).
            // The effect camera's field of view must round to 77.7 at one decimal place.
            Assert.Null(rig.transform.parent);
            Near(new Vector3(0, 1, 0), rig.transform.position);
            Assert.Equal(77.66f, effectCamera.fieldOfView, 1);
        }

        [Fact]
        public void ParticlesPlayWhenEnabledAndStopWhenDisabled()
        {
            SetPlayParticleSystemBehaviour play = null;
            GameObject sparks = Build("Sparks", go =>
            {
                go.AddComponent<ParticleSystem>();
                Build("Glow", child => child.AddComponent<ParticleSystem>(), go.transform);
                play = go.AddComponent<SetPlayParticleSystemBehaviour>();
            });
            Player.Step();
            ParticleSystem[] systems = sparks.GetComponentsInChildren<ParticleSystem>();
            // Both the root and child systems must be playing after a frame. Disabling the
            // behaviour stops them at once, with no frame between, and enabling it or deactivating
            // the object flips them again.
            Assert.All(systems, p => Assert.True(p.isPlaying));
            play.enabled = false;
            Assert.All(systems, p => Assert.False(p.isPlaying));
            play.enabled = true;
            Assert.All(systems, p => Assert.True(p.isPlaying));
            sparks.SetActive(false);
            Assert.All(systems, p => Assert.False(p.isPlaying));
        }
    }
}
