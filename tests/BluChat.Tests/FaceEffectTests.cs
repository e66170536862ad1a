/*
 * Checks the face-effect behaviours against a tracker whose face count, expression arrays,
 * translations, rotations and face identifiers each test sets directly. Frames are advanced with
 * Player.Step and Player.Run. Each scene is built object by object with Build. Local helpers add
 * the shared tip Text with a boot behaviour, change the face count and step, create the tagged
 * effect camera, simulate one tap, and read which objects are active. The assertions cover
 * positions, raised events, playing clips, tip text and which props show as faces come and go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BluChat.Tests
{
    /// <summary>
    /// Each test builds only the objects it needs on top of a Tracker with the given number of
    /// faces in view.
    /// </summary>
    public class FaceEffectTests : FaceSceneTest
    {
        /// <summary>
        /// Index 0 shows while no face is tracked and index 1 once one is, as the boot tests
        /// assert.
        /// </summary>
        private static readonly List<string> Tips = new List<string> { "Show your face", "Open your mouth" };

        /// <summary>
        /// Tagged as the main camera so code that looks the camera up by that tag finds it; several
        /// tests then check its enabled flag against the face count.
        /// </summary>
        private static Camera FaceUnityCamera()
        {
            var go = new GameObject("FaceUnityCamera") { tag = Constants.MainCameraTag };
            return go.AddComponent<Camera>();
        }

        /// <summary>The shared tip Text and a tip behaviour showing these tips after one second.</summary>
        private static Text Boot<T>(List<string> tips, Action<T> setUp = null) where T : MonoBehaviour
        {
            Text text = null;
            Build("BootMark", go =>
            {
                // The returned Text sits on the BootMark object next to BootMarkBehaviour, so the
                // boot behaviour writes its tips there.
                text = go.AddComponent<Text>();
                go.AddComponent<BootMarkBehaviour>();
            });
            Build("Boot", go =>
            {
                T boot = go.AddComponent<T>();
                ((dynamic)boot).TipText = tips;
                ((dynamic)boot).DelayTime = 1f;
                // Runs after TipText and DelayTime are set, so a test can add RandomTipText or
                // keep the component.
                setUp?.Invoke(boot);
            });
            return text;
        }

        private static void Faces(FaceunityWorker tracker, int count)
        {
            // One step is enough for behaviours to read the new count; tests assert right after
            // it.
            tracker.FacesInView = count;
            Player.Step();
        }

        private static (FrogEventController, BeautyEventController) FrogAndBeauty()
        {
            FrogEventController frog = null;
            BeautyEventController beauty = null;
            Build("Frog", go => frog = go.AddComponent<FrogEventController>());
            Build("Beauty", go =>
            {
                beauty = go.AddComponent<BeautyEventController>();
                // Beauty is pointed at face 1, while the frog keeps the id it starts with (0, per
                // the identifier test).
                go.GetComponent<GetMutilPeopleFaceIdBehaviour>().FaceId = 1;
            });
            return (frog, beauty);
        }

        /// <summary>A GetFaceIsTrackingBehaviour that shows the two objects and hands them their faces.</summary>
        private static void Tracking(GameObject frogObj, GameObject beautyObj)
        {
            Build("Tracking", go =>
            {
                var tracking = go.AddComponent<GetFaceIsTrackingBehaviour>();
                tracking.FrogObj = frogObj;
                tracking.BeautyObj = beautyObj;
                tracking.FrogGetMutilPeopleFaceIdBehaviour = frogObj.GetComponent<GetMutilPeopleFaceIdBehaviour>();
                tracking.BeautyGetMutilPeopleFaceIdBehaviour = beautyObj.GetComponent<GetMutilPeopleFaceIdBehaviour>();
            });
        }

        private static void Tap()
        {
            // A single Began touch lasts exactly one frame and is then cleared, so two calls are
            // two separate taps.
            Player.Touches = new[] { new Touch { phase = TouchPhase.Began } };
            Player.Step();
            Player.Touches = new Touch[0];
        }

        private static bool[] Shown(IEnumerable<GameObject> objects)
        {
            // activeSelf ignores the parents' state, so only each object's own flag is compared.
            return objects.Select(o => o.activeSelf).ToArray();
        }

        [Fact]
        public void MobDogFollowsItsFaceSetsTheCameraFovAndRaisesItsEvents()
        {
            FaceunityWorker tracker = Tracker(1);
            Camera cam = FaceUnityCamera();
            tracker.m_MutiPeopleFaceInfo_0.MTranslation.m_data[0] = 100f;
            MobDogEventController dog = null;
            GameObject obj = Build("MobDog", go => (dog = go.AddComponent<MobDogEventController>()).FocalLengthScale = 1.2f);
            GameObject smoke = Build("Smoke", go => go.AddComponent<SeparateObjBehaviour>(), obj.transform);
            List<string> seen = Events(dog);

            Player.Step();
            // The controller's FocalLengthScale is handed to the worker, and the camera's field of
            // view becomes 67.71 (checked to two decimals).
            Assert.Equal(1.2f, FaceunityWorker.FocalLengthScaleSet);
            Assert.Equal(67.71f, cam.fieldOfView, 2);
            Player.Run(0.3f);
            // A face translation of 100 on m_data[0] settles the dog at y 0.1 within 0.3 s, and
            // the separate smoke child matches the dog's position.
            Near(new Vector3(0f, 0.1f, 0f), obj.transform.position);
            Near(obj.transform.position, smoke.transform.position);

            seen.Clear();
            // Each index is pulsed in turn; the expected list gives each expression's start and
            // end events in pulse order.
            foreach (int i in new[] { 21, 42, 17, 38, 39, 27 }) Pulse(Expression(tracker), i);
            Assert.Equal(new[]
            {
                "OpenMouth", "CloseMouth", "DoubtStart", "DoubtEnd", "LikeStart", "LikeEnd",
                "SadStart", "SadEnd", "MouthDimpleStart", "MouthDimpleEnd",
            }, seen);

            // The effect camera is disabled while no face is tracked and enabled again when one
            // returns.
            Faces(tracker, 0);
            Assert.False(cam.enabled);
            Faces(tracker, 1);
            Assert.True(cam.enabled);
        }

        [Fact]
        public void MobDogExtrasLightTheCigarOnAnOpenMouthAndPlayTheGlassesAndCigarClips()
        {
            FaceunityWorker tracker = Tracker(1);
            FaceUnityCamera();
            GameObject cigar = Hidden("Cigar");
            var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            sparks.transform.SetParent(cigar.transform);
            Animation glasses = Clips("Glasses");
            Animation cigarClips = Clips("CigarClips");
            Build("MobDog", go =>
            {
                go.AddComponent<MobDogEventController>();
                var extra = go.AddComponent<MobDogExtraBehaviour>();
                extra.MobDog_CigarParticleSystem = cigar;
                extra.MobDog_CigarStopTime = 1f;
                extra.GlassesAnimation = glasses;
                extra.CigarAnimation = cigarClips;
            });
            float[] data = Expression(tracker);

            Player.Step();
            // Opening the mouth (index 21) shows the cigar and starts its child particle system.
            Set(data, 0.8f, 21);
            Assert.True(cigar.activeSelf);
            Assert.True(sparks.isPlaying);
            // With 17 and 39 held, the glasses drop at half speed and the cigar fire-on clip
            // starts, giving way to a looping hold clip by 0.3 s.
            Set(data, 0.8f, 17, 39);
            Assert.True(glasses.IsPlaying("Action_glassdown"));
            Assert.Equal(0.5f, glasses["Action_glassdown"].speed);
            Assert.True(cigarClips.IsPlaying("Action_CigarFireOn"));
            Player.Run(0.3f);
            Assert.True(cigarClips.IsPlaying("Action_CigarFireHold"));
            Assert.Equal(WrapMode.Loop, cigarClips["Action_CigarFireHold"].wrapMode);

            // Releasing plays glasses-up and fire-off, but the cigar stays shown right away.
            Set(data, 0f, 17, 39);
            Assert.True(glasses.IsPlaying("Action_glassup"));
            Assert.True(cigarClips.IsPlaying("Action_CigarFireOff"));
            Assert.True(cigar.activeSelf);
            // After 0.7 s more, the time since the cigar was lit reaches the 1 s
            // MobDog_CigarStopTime, and the cigar is hidden.
            Player.Run(0.7f);
            Assert.False(cigar.activeSelf);
        }

        [Fact]
        public void MobDogTipsAskForAFaceThenAnOpenMouthThenOneRandomExpressionUntilItIsSeen()
        {
            FaceunityWorker tracker = Tracker(0);
            FaceUnityCamera();
            Build("MobDog", go => go.AddComponent<MobDogEventController>());
            var random = new List<string> { "Raise your brows", "Smile", "Sneer", "Pout" };
            Text text = Boot<MobDogBootBehaviour>(Tips, boot => boot.RandomTipText = random);
            float[] data = Expression(tracker);
            // asked[i] is the expression that answers random[i]. If tip is 3 ("Pout"), (3+1)%4 =
            // 0, so index 17 is set first and the tip stays; then 39 clears it.
            int[] asked = { 17, 27, 42, 39 };

            // 1.1 s passes the 1 s DelayTime that Boot sets.
            Player.Run(1.1f);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            Assert.Equal("Open your mouth", text.text);
            Set(data, 0.8f, 21);
            int tip = random.IndexOf(text.text);
            Set(data, 0.8f, asked[(tip + 1) % 4]);
            Assert.Equal(random[tip], text.text);
            Set(data, 0.8f, asked[tip]);
            Assert.Equal("", text.text);
        }

        [Fact]
        public void CatEarFollowsItsFaceAndTurnsExpressionsAndHeadTiltIntoItsEvents()
        {
            FaceunityWorker tracker = Tracker(1);
            Camera cam = FaceUnityCamera();
            tracker.m_MutiPeopleFaceInfo_0.MTranslation.m_data[1] = 100f;
            CatEarEventController cat = null;
            GameObject obj = Build("CatEar", go => cat = go.AddComponent<CatEarEventController>());
            List<string> seen = Events(cat);

            Player.Run(0.3f);
            // A translation of 100 on m_data[1] settles the ear at x 0.1, where the dog's
            // m_data[0] gave y 0.1.
            Near(new Vector3(0.1f, 0f, 0f), obj.transform.position);
            seen.Clear();
            // Two indices held together raise combined events, e.g. 27 with 17 adds HappyLikeStart
            // and HappyLikeEnd to each one's own pair.
            foreach (int[] at in new[] { new[] { 21 }, new[] { 42 }, new[] { 17 }, new[] { 39 }, new[] { 27 }, new[] { 27, 17 }, new[] { 39, 17 } })
                Pulse(Expression(tracker), at);
            float[] rotation = tracker.m_MutiPeopleFaceInfo_0.MRotation.m_data;
            rotation[2] = 0.3826834f;
            rotation[3] = 0.9238795f;
            // A head tilt set through the rotation data raises AngryStart, the last event before
            // the face is lost.
            Player.Step();
            Faces(tracker, 0);

            Assert.Equal(new[]
            {
                "OpenMouth", "DoubtStart", "LikeStart", "LikeEnd", "SadStart", "SadEnd", "HappyStart", "HappyEnd",
                "LikeStart", "HappyStart", "HappyLikeStart", "LikeEnd", "HappyEnd", "HappyLikeEnd",
                "LikeStart", "SadStart", "SadLike", "LikeEnd", "SadEnd", "SadLikeEnd", "AngryStart",
            }, seen);
            Assert.False(cam.enabled);
        }

        [Fact]
        public void WhiskersPlayTheHappyAndSadClipsAndGoIdleAfterwards()
        {
            FaceunityWorker tracker = Tracker(1);
            FaceUnityCamera();
            Build("CatEar", go => go.AddComponent<CatEarEventController>());
            Animation anim = null;
            Build("Whiskers", go =>
            {
                anim = go.AddComponent<Animation>();
                go.AddComponent<WhiskersAnimationController>().StopAnimTime = 0.5f;
            });
            float[] data = Expression(tracker);

            // Idle plays once 0.6 s have run. A smile (27) plays a looping Happy clip, which
            // outlasts the release by 0.4 s and is idle by 0.6 s, past StopAnimTime 0.5.
            Player.Run(0.6f);
            Assert.True(anim.IsPlaying("Action_Idle"));
            Set(data, 0.8f, 27);
            Assert.True(anim.IsPlaying("Action_Happy"));
            Assert.Equal(WrapMode.Loop, anim["Action_Happy"].wrapMode);
            Set(data, 0f, 27);
            Player.Run(0.4f);
            Assert.True(anim.IsPlaying("Action_Happy"));
            Player.Run(0.2f);
            Assert.True(anim.IsPlaying("Action_Idle"));

            // Holding 39 plays SadLike, and releasing it plays SadEnd.
            Set(data, 0.8f, 39);
            Assert.True(anim.IsPlaying("Action_SadLike"));
            Set(data, 0f, 39);
            Assert.True(anim.IsPlaying("Action_SadEnd"));
        }

        [Fact]
        public void CatEarTipsAskForAFaceAnOpenMouthAndARandomExpressionAndBlankDuringACameraSwitch()
        {
            FaceunityWorker tracker = Tracker(0);
            FaceUnityCamera();
            Build("CatEar", go => go.AddComponent<CatEarEventController>());
            var random = new List<string> { "Like", "Happy", "Doubt", "Sad", "Angry" };
            Text text = Boot<CatEarBootBehaviour>(Tips, boot => boot.RandomTipText = random);
            float[] data = Expression(tracker);

            Player.Run(1.1f);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            Assert.Equal("Open your mouth", text.text);
            // The tip is blank while a camera switch is in progress and returns within 0.1 s after
            // it ends.
            UtilHelper.IsSwitchCameraFlag = true;
            Player.Step();
            Assert.Equal("", text.text);
            UtilHelper.IsSwitchCameraFlag = false;
            Player.Run(0.1f);
            Assert.Equal("Open your mouth", text.text);

            Set(data, 0.8f, 21);
            int tip = random.IndexOf(text.text);
            // Another expression, then the face goes and comes back: an expression is asked for again.
            Pulse(data, tip == 0 ? 27 : 17);
            Faces(tracker, 0);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            tip = random.IndexOf(text.text);
            Assert.InRange(tip, 0, 4);
            // The Angry tip (index 4) is answered by a head tilt in the rotation data; the others
            // by expressions 17, 27, 42 and 39, matching Like, Happy, Doubt and Sad.
            if (tip == 4) Set(tracker.m_MutiPeopleFaceInfo_0.MRotation.m_data, 0.5f, 2);
            else Set(data, 0.8f, new[] { 17, 27, 42, 39 }[tip]);
            Assert.Equal("", text.text);
        }

        [Fact]
        public void FrogAndBeautyFollowTheirFacesAndTurnToSecondWhileTheirMouthIsOpen()
        {
            FaceunityWorker tracker = Tracker(2);
            tracker.TotalTrackPeople = 2;
            // Face 0 at 100 puts the frog at y 0.1, and face 1 at 400 puts the beauty at y 0.4;
            // the bubbles are a frog child with flag 1, yet they follow the beauty.
            tracker.m_MutiPeopleFaceInfo_0.MTranslation.m_data[0] = 100f;
            tracker.m_MutiPeopleFaceInfo_1.MTranslation.m_data[0] = 400f;
            var (frog, beauty) = FrogAndBeauty();
            GameObject bubbles = Build("Bubbles", go =>
            {
                var effect = go.AddComponent<SeparateObjEffectBehaviour>();
                effect.LoadEventControllerFlag = 1;
                effect.DestroyTime = 1f;
            }, frog.transform);

            Player.Run(0.3f);
            Near(new Vector3(0f, 0.1f, 0f), frog.transform.position);
            Near(new Vector3(0f, 0.4f, 0f), beauty.transform.position);
            Near(beauty.transform.position, bubbles.transform.position);

            // Face 1's open mouth turns only the beauty to Second; face 0's turns the frog to
            // Second and the beauty back to First.
            Set(Expression(tracker, 1), 0.8f, 21);
            Assert.Equal(BeautyStatus.BeautySecond, beauty.BeautyStatus);
            Assert.Equal(FrogStatus.FrogFirst, frog.FrogStatus);
            Expression(tracker, 1)[21] = 0f;
            Set(Expression(tracker), 0.8f, 21);
            Assert.Equal(BeautyStatus.BeautyFirst, beauty.BeautyStatus);
            Assert.Equal(FrogStatus.FrogSecond, frog.FrogStatus);

            Assert.True(bubbles != null);
            // The bubbles are destroyed once the run since start covers DestroyTime 1 s (0.3 s
            // plus 0.7 s).
            Player.Run(0.7f);
            Assert.True(bubbles == null);
        }

        [Fact]
        public void ABeautyHandedTheRemainingFaceReadsThatFacesMouth()
        {
            FaceunityWorker tracker = Tracker(2);
            tracker.TotalTrackPeople = 2;
            var (frog, beauty) = FrogAndBeauty();
            Tracking(frog.gameObject, beauty.gameObject);
            Player.Run(0.1f);
            // The one face left has identifier 2, so Tracking gives it to the beauty, and face 0's
            // mouth now drives the beauty.
            tracker.FaceIdentifiers[0] = 2;
            Faces(tracker, 1);

            Set(Expression(tracker), 0.8f, 21);
            Assert.Equal(BeautyStatus.BeautySecond, beauty.BeautyStatus);
            Set(Expression(tracker), 0f, 21);
            Assert.Equal(BeautyStatus.BeautyFirst, beauty.BeautyStatus);
        }

        [Fact]
        public void FrogBeautyTipsFollowTheFaceCountAndBlankWhileAMouthIsOpenOrTheCameraSwitches()
        {
            FaceunityWorker tracker = Tracker(0);
            tracker.TotalTrackPeople = 2;
            FrogAndBeauty();
            Text text = Boot<FrogBeautyBootBehaviour>(new List<string> { "Show your face", "Bring a friend", "Open your mouths" });

            Player.Run(1.1f);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            Assert.Equal("Bring a friend", text.text);
            Faces(tracker, 2);
            Assert.Equal("Open your mouths", text.text);
            Set(Expression(tracker, 1), 0.8f, 21);
            Assert.Equal("", text.text);
            Set(Expression(tracker, 1), 0f, 21);
            Assert.Equal("Open your mouths", text.text);
            UtilHelper.IsSwitchCameraFlagInvert = true;
            Player.Step();
            Assert.Equal("", text.text);
        }

        [Fact]
        public void FrogAndBeautyShowForTheFacesTrackedAndTakeTheirFacesByIdentifier()
        {
            FaceunityWorker tracker = Tracker(1);
            tracker.TotalTrackPeople = 2;
            GetMutilPeopleFaceIdBehaviour frog = null, beauty = null;
            GameObject frogObj = Build("Frog", go => frog = go.AddComponent<GetMutilPeopleFaceIdBehaviour>());
            GameObject beautyObj = Build("Beauty", go => beauty = go.AddComponent<GetMutilPeopleFaceIdBehaviour>());
            Tracking(frogObj, beautyObj);
            // Boxed as object so Assert.Equal compares the tuples by value.
            Func<object> state = () => (frogObj.activeSelf, beautyObj.activeSelf, frog.FaceId, beauty.FaceId);

            Player.Run(0.1f);
            // Each step shows (frog shown, beauty shown, frog face, beauty face): one face gives
            // frog only; none hides both; identifier 2 gives beauty face 0 and frog 1; two faces
            // restore 0 and 1.
            Assert.Equal((true, false, 0, 1), state());
            Faces(tracker, 0);
            Assert.Equal((false, false, 0, 1), state());
            tracker.FaceIdentifiers[0] = 2;
            Faces(tracker, 1);
            Assert.Equal((false, true, 1, 0), state());
            Faces(tracker, 2);
            Assert.Equal((true, true, 0, 1), state());
        }

        [Fact]
        public void FrogBrowsAnimatorBoolTurnsOnAfterItsStartTimeAndOffAfterItsStopTimeOverAndOver()
        {
            Animator animator = null;
            Build("Frog", go =>
            {
                var frog = go.AddComponent<FrogSetAnimBehaviour>();
                frog.CurrentAnimator = animator = go.AddComponent<Animator>();
                frog.ToPlayEyeBrowsStartTime = 1f;
                frog.ToPlayEyeBrowsStopTime = 0.5f;
            });
            var states = new List<bool>();
            // Off for 1 s, then on for 0.5 s, in a repeating 1.5 s cycle. At 0.75 s it is off; at
            // 1.25 s on; at 1.75 s off (it turned off at 1.5 s); at 2.75 s on again (it turned on
            // at 2.5 s).
            foreach (float wait in new[] { 0.75f, 0.5f, 0.5f, 1f })
            {
                Player.Run(wait);
                states.Add(animator.GetBool("CanPlayEyeBrows"));
            }

            Assert.Equal(new[] { false, true, false, true }, states);
        }

        [Fact]
        public void PropsShowForEachFaceTrackedUpToTheMostFacesSet()
        {
            FaceunityWorker tracker = Tracker(0);
            GameObject max = Build("Max", go => go.AddComponent<SetMaxFacePeopleCountBehaviour>().TotalTrackPeople = 2);
            GameObject[] props = Enumerable.Range(0, 6).Select(i => new GameObject("Prop" + i)).ToArray();
            Build("Props", go =>
            {
                var frogBeauty = go.AddComponent<SetActiveFrogBeautyBehaviour>();
                frogBeauty.FrogObj = props[0];
                frogBeauty.BeautyObj = props[1];
                var faceUnity = go.AddComponent<SetActiveFaceUnityObjBehaviour>();
                faceUnity.Obj_01 = props[2];
                faceUnity.Obj_02 = props[3];
                go.AddComponent<SetDoubleModeBehaviour>().ObjectSet = new List<GameObject> { props[4], props[5] };
            });

            // With no faces every prop is hidden, and with two faces every prop is shown.
            Player.Run(0.1f);
            Assert.DoesNotContain(true, Shown(props));
            tracker.FacesInView = 2;
            Player.Run(0.1f);
            Assert.DoesNotContain(false, Shown(props));
            // Disabling the max-count behaviour leaves only the first of each pair shown, though
            // two faces are in view; enabling it restores all six.
            max.SetActive(false);
            Player.Run(0.1f);
            Assert.Equal(new[] { true, false, true, false, true, false }, Shown(props));
            max.SetActive(true);
            Player.Run(0.1f);
            Assert.DoesNotContain(false, Shown(props));
        }

        [Fact]
        public void AFaceObjectIsPlacedFromItsFacesDataInEachRotationModeAndCamera()
        {
            FaceunityWorker tracker = Tracker(1);
            float[] t = tracker.m_MutiPeopleFaceInfo_0.MTranslation.m_data;
            float[] mode = tracker.m_MutiPeopleFaceInfo_0.MRotation_mode.m_data;
            t[0] = 100f;
            t[1] = 200f;
            t[2] = 300f;
            Transform frog = Build("Frog", go => go.AddComponent<FrogEventController>()).transform;
            // After 0.1 s the frog is still at the origin; the next 0.2 s let it settle before
            // exact placements are checked.
            Player.Run(0.1f);
            Near(Vector3.zero, frog.position);
            Player.Run(0.2f);

            DeviceCamera front = DeviceCamera.FrontCamera, rear = DeviceCamera.RearCamera;
            // Each row is camera, rotation mode, then expected x, y and z roll; z is always 0.3
            // from the 300 translation, and one step per row reaches the exact placement.
            foreach (var (camera, m, x, y, roll) in new[]
            {
                (front, 0, 0.2f, -0.1f, 90f), (front, 1, 0.1f, 0.2f, 0f), (front, 2, -0.2f, 0.1f, 270f), (front, 3, -0.1f, -0.2f, 180f),
                (rear, 0, 0.2f, 0.1f, 90f), (rear, 1, 0.1f, -0.2f, 180f), (rear, 2, -0.2f, -0.1f, 270f), (rear, 3, -0.1f, 0.2f, 0f),
            })
            {
                NatCam.Camera = camera;
                mode[0] = m;
                Player.Step();
                Near(new Vector3(x, y, 0.3f), frog.position);
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, roll), frog.rotation) < 0.01f, camera.Facing + " " + m);
            }

            // For this model the front camera gives the unrotated placement (0.1, 0.2, 0.3).
            Player.DeviceModel = "Nexus 5x";
            NatCam.Camera = front;
            Player.Step();
            Near(new Vector3(0.1f, 0.2f, 0.3f), frog.position);
            // While a camera switch is flagged, the object is parked at z -100.
            UtilHelper.IsSwitchCameraFlag = true;
            Player.Step();
            Near(new Vector3(0f, 0f, -100f), frog.position);
        }

        [Fact]
        public void BlendShapesFollowTheirFacesExpressionWhileThatFaceIsTracked()
        {
            FaceunityWorker tracker = Tracker(1);
            tracker.TotalTrackPeople = 2;
            SkinnedMeshRenderer skin = null;
            GameObject face = Build("Face", go => go.AddComponent<GetMutilPeopleFaceIdBehaviour>().FaceId = 1);
            Build("Head", go =>
            {
                skin = go.AddComponent<SkinnedMeshRenderer>();
                skin.sharedMesh = new Mesh { blendShapeCount = 46 };
                go.AddComponent<SetBlendShapeWeightBehaviour>();
            }, face.transform);
            Expression(tracker, 1)[21] = 0.8f;
            Expression(tracker, 1)[45] = 0.5f;

            Player.Step();
            // With only one face tracked, face 1 is absent and the weight stays 0. Once two are,
            // face 1's 0.8 and 0.5 become weights 80 and 50.
            Assert.Equal(0f, skin.GetBlendShapeWeight(21));
            Faces(tracker, 2);
            Assert.Equal(80f, skin.GetBlendShapeWeight(21), 3);
            Assert.Equal(50f, skin.GetBlendShapeWeight(45), 3);
        }

        [Fact]
        public void EyesTurnByThePupilDataFromTheirRestingPoseEachFrame()
        {
            FaceunityWorker tracker = Tracker(1);
            GameObject face = Build("Face", go => go.AddComponent<GetMutilPeopleFaceIdBehaviour>());
            Transform eye = Build("Eye", go =>
            {
                go.AddComponent<Renderer>();
                go.AddComponent<SetEyesController>();
            }, face.transform).transform;
            tracker.m_MutiPeopleFaceInfo_0.MPupil_pos.m_data[0] = 0.5f;

            // Pupil x 0.5 turns the eye to a yaw of 338.2 degrees (checked to one decimal) after
            // 0.2 s.
            Player.Run(0.2f);
            Assert.Equal(338.2f, eye.localEulerAngles.y, 1);
        }

        [Fact]
        public void CoNanTipAsksForAFaceAfterItsDelayAndClearsWhileOneIsTracked()
        {
            FaceunityWorker tracker = Tracker(0);
            CoNanBootBehaviour boot = null;
            Text text = Boot<CoNanBootBehaviour>(Tips, b => boot = b);

            // Nothing shows before the 1 s delay; afterwards the tip follows the face count, and
            // disabling the boot behaviour clears it.
            Player.Run(0.9f);
            Assert.Equal("", text.text);
            Player.Run(0.2f);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            Assert.Equal("", text.text);
            Faces(tracker, 0);
            Assert.Equal("Show your face", text.text);
            boot.enabled = false;
            Assert.Equal("", text.text);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SunGlassesTipsAskForAFaceThenForATapUntilTheFirstSwitch(bool pair)
        {
            FaceunityWorker tracker = Tracker(0);
            // The first prop is shown and the second hidden, so a tap has something to switch to.
            var props = new List<GameObject> { new GameObject("A"), Hidden("B") };
            Build("Switch", go =>
            {
                if (!pair) go.AddComponent<SunGlassesSwitchBehaviour>().SunGlassesObj = props;
                else
                {
                    var sw = go.AddComponent<DoubleSunGlassesSwitchBehaviour>();
                    sw.SunGlassesObj_0 = sw.SunGlassesObj_1 = props;
                }
            });
            var tips = new List<string> { "Show your face", "Tap to switch" };
            Text text = pair ? Boot<SunGlassesDoubleBootBehaviour>(tips) : Boot<SunGlassesBootBehaviour>(tips);

            Player.Run(1.1f);
            Assert.Equal("Show your face", text.text);
            Faces(tracker, 1);
            Assert.Equal("Tap to switch", text.text);
            // During a camera switch the single variant keeps its tap tip, while the pair variant
            // blanks it.
            UtilHelper.IsSwitchCameraFlag = true;
            Player.Step();
            Assert.Equal(pair ? "" : "Tap to switch", text.text);
            UtilHelper.IsSwitchCameraFlag = false;
            // The tap switches props, and after one more step the tip is cleared.
            Tap();
            Player.Step();
            Assert.Equal("", text.text);
            // Losing the face brings the face tip back even after the first switch.
            Faces(tracker, 0);
            Assert.Equal("Show your face", text.text);
        }

        [Fact]
        public void TheTipHidesDuringAPhotoAndAVideo()
        {
            GameObject tip = new GameObject("Tip");
            CameraController camera = null;
            Build("FaceUnityCamera", go =>
            {
                go.AddComponent<Camera>();
                camera = go.AddComponent<CameraController>();
                go.AddComponent<OnFrameEndHandler>();
            });
            Build("Boot", go => go.AddComponent<SetActiveBootTextBehaviour>().NoviceBootTextCameraObj = tip);
            string path = Path.GetTempFileName();

            Player.Step();
            // The tip hides as the photo starts and shows again within 0.1 s; during recording it
            // stays hidden until the stop.
            camera.PhotoButton(path);
            Assert.False(tip.activeSelf);
            Player.Run(0.1f);
            Assert.True(tip.activeSelf);
            camera.StartRecordVideoButton(path);
            Player.Step();
            Assert.False(tip.activeSelf);
            camera.StopRecordVideoButton();
            Player.Step();
            Assert.True(tip.activeSelf);
            File.Delete(path);
        }

        [Fact]
        public void ATapCyclesThePropsBackToTheFirstAndRaisesTheFirstSwitchOnce()
        {
            // Each set starts with its first prop shown and the rest hidden; A's position is set
            // to check that the next prop takes it.
            var single = new[] { new GameObject("A"), Hidden("B"), Hidden("C") };
            var left = new[] { new GameObject("L0"), Hidden("L1") };
            var right = new[] { new GameObject("R0"), Hidden("R1") };
            single[0].transform.position = new Vector3(1f, 2f, 3f);
            SunGlassesSwitchBehaviour one = null;
            DoubleSunGlassesSwitchBehaviour two = null;
            Build("Switch", go =>
            {
                one = go.AddComponent<SunGlassesSwitchBehaviour>();
                one.SunGlassesObj = single.ToList();
                two = go.AddComponent<DoubleSunGlassesSwitchBehaviour>();
                two.SunGlassesObj_0 = left.ToList();
                two.SunGlassesObj_1 = right.ToList();
            });
            int firsts = 0;
            one.OnFirstSwitchSunGlassed += (s, e) => firsts++;
            two.OnFirstSwitchSunGlassed += (s, e) => firsts++;
            var seen = new List<string>();

            Player.Step();
            // Each round taps twice but advances every set by one, as the strings show: the
            // three-prop set goes A, B, C, A and each pair alternates.
            for (int i = 0; i < 3; i++)
            {
                Tap();
                Tap();
                Player.Run(0.2f);
                seen.Add(string.Join("", Shown(single.Concat(left).Concat(right)).Select(b => b ? 1 : 0)));
            }

            Assert.Equal(new[] { "0100101", "0011010", "1000101" }, seen);
            // B, newly shown, was moved to where A stood.
            Near(new Vector3(1f, 2f, 3f), single[1].transform.position);
            // The first-switch event fires once per behaviour, so two in total across three
            // rounds.
            Assert.Equal(2, firsts);
        }
    }
}
