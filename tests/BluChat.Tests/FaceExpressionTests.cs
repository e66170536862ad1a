/*
 * Tests the face-expression controllers, and the effects they drive, in a simulated scene.
 * FaceSceneTest supplies the shared helpers. Expression returns a tracked face's expression array,
 * Set and Pulse write into it and advance frames, Face builds an object carrying both face
 * components, and Events records which EventHandler events fire. The first tests call InsertData
 * on controllers directly and compare the Open/Close actions their TriggerEvent reports. The later
 * tests build a tracker and a face, step one frame, then write expression values and check
 * objects, clips and colours as frames advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    /// <summary>What the face effect tests share.</summary>
    public abstract class FaceSceneTest : SceneTest
    {
        /// <summary>
        /// Face 0 reads the first tracked-face slot and any other value reads the second. The
        /// returned array is written in place, so the next frame reads whatever a test stores in
        /// it.
        /// </summary>
        protected static float[] Expression(FaceunityWorker tracker, int face = 0)
        {
            return (face == 0 ? tracker.m_MutiPeopleFaceInfo_0 : tracker.m_MutiPeopleFaceInfo_1).MExpression.m_data;
        }

        /// <summary>Writes the value at those indices, then runs a frame.</summary>
        protected static void Set(float[] data, float value, params int[] at)
        {
            // Every index is written before the single frame, so expressions raised together in
            // one call are seen in the same frame.
            foreach (int i in at) data[i] = value;
            Player.Step();
        }

        /// <summary>Raises the expressions at those indices for a frame, then drops them for a frame.</summary>
        protected static void Pulse(float[] data, params int[] at)
        {
            // One frame at 0.8 and one at 0 give a controller a rise and then a fall; the
            // basic-event test expects one start and one end event from each pulse.
            Set(data, 0.8f, at);
            Set(data, 0f, at);
        }

        /// <summary>A face object as effect prefabs have it.</summary>
        protected static GameObject Face(Action<GameObject> setUp)
        {
            // setUp runs after both components exist, so it can fetch them with GetComponent, as
            // several tests do.
            return Build("Face", go =>
            {
                go.AddComponent<GetMutilPeopleFaceIdBehaviour>();
                go.AddComponent<BasicExpressionEventController>();
                setUp(go);
            });
        }

        /// <summary>The EventHandler events the source raises, by name without "On" and "Statused".</summary>
        protected static List<string> Events(object source)
        {
            // Only events whose delegate type is exactly EventHandler are hooked. Each name loses
            // its first two characters and every "Statused", so an event called OnSneerStart is
            // recorded as "SneerStart". The list is returned while still subscribed, so later
            // raises keep landing in it.
            var seen = new List<string>();
            foreach (EventInfo e in source.GetType().GetEvents().Where(e => e.EventHandlerType == typeof(EventHandler)))
                e.AddEventHandler(source, new EventHandler((s, a) => seen.Add(e.Name.Substring(2).Replace("Statused", ""))));
            return seen;
        }

        /// <summary>
        /// An Animation component with no setup; tests only ask which named clip it is playing.
        /// </summary>
        protected static Animation Clips(string name)
        {
            return new GameObject(name).AddComponent<Animation>();
        }

        /// <summary>
        /// Starts inactive, so a later activeSelf of true can only come from an effect showing it.
        /// </summary>
        protected static GameObject Hidden(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Compares with the Vector3 == operator and puts both values in the failure message.
        /// </summary>
        protected static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(expected == actual, expected + " != " + actual);
        }
    }

    public class FaceExpressionTests : FaceSceneTest
    {
        /// <summary>
        /// Builds each entry from the sender's type name, with "EventController" replaced by a
        /// space, followed by the action: MouthsEventController raising Open gives "Mouths Open".
        /// Reading Action through dynamic lets one handler serve controllers whose event-argument
        /// types differ.
        /// </summary>
        private sealed class Recorder
        {
            public readonly List<string> Seen = new List<string>();

            public void Add(object sender, object e)
            {
                Seen.Add(sender.GetType().Name.Replace("EventController", " ") + ((dynamic)e).Action);
            }
        }

        /// <summary>The actions the controllers' TriggerEvents carry, as "Mouths Open".</summary>
        private static List<string> Actions(Component[] controllers)
        {
            var recorder = new Recorder();
            foreach (Component c in controllers)
            {
                EventInfo e = c.GetType().GetEvent("TriggerEvent");
                // CreateDelegate binds Add to each event's own handler type. This works because
                // Add takes plain object parameters, which can receive any reference-typed sender
                // and arguments.
                e.AddEventHandler(c, Delegate.CreateDelegate(e.EventHandlerType, recorder, typeof(Recorder).GetMethod("Add")));
            }
            return recorder.Seen;
        }

        /// <summary>Steps of values, each digit one value in tenths, 0 standing for 0.05.</summary>
        private static IEnumerable<float[]> Steps(string steps)
        {
            // Each space-separated group becomes one array of values: "38" gives {0.3, 0.8} and
            // "03" gives {0.05, 0.3}. The digit 0 maps to 0.05 rather than to zero.
            return steps.Split(' ').Select(step => step.Select(c => c == '0' ? 0.05f : (c - '0') / 10f).ToArray());
        }

        /// <summary>
        /// Expected entries are grouped by controller: all actions of the first controller, then
        /// all of the next. This matches the tests, which feed each controller completely before
        /// moving to the next.
        /// </summary>
        private static IEnumerable<string> Each(Component[] controllers, params string[] actions)
        {
            return controllers.SelectMany(c => actions.Select(a => c.GetType().Name.Replace("EventController", " ") + a));
        }

        /// <summary>
        /// With MinLimit 0.2 and Maxlimit 0.6, the eight values must yield exactly Close, Open,
        /// Close per controller, so several inputs, such as the leading 0.8, must raise nothing.
        /// </summary>
        [Fact]
        public void OneValueControllersCloseUnderMinLimitThenOpenPastMaxlimitOncePerChange()
        {
            var go = new GameObject("Face");
            Component[] all = { go.AddComponent<MouthsEventController>(), go.AddComponent<SneerEventController>(), go.AddComponent<LipsPuckerEventController>() };
            List<string> seen = Actions(all);

            foreach (dynamic c in all)
            {
                // dynamic lets the same limit and InsertData calls reach all three controller
                // types.
                c.MinLimit = 0.2f;
                c.Maxlimit = 0.6f;
                foreach (float v in new[] { 0.8f, 0.15f, 0.1f, 0.55f, 0.7f, 0.9f, 0.3f, 0.15f }) c.InsertData(v);
            }

            Assert.Equal(Each(all, "Close", "Open", "Close"), seen);
        }

        [Fact]
        public void TwoValueControllersOpenWhenEitherPassesMaxlimitAndCloseWhenEitherIsUnderMinLimit()
        {
            var go = new GameObject("Face");
            Component[] all = { go.AddComponent<BrowsEventController>(), go.AddComponent<LipsPuckerAllEventController>(), go.AddComponent<MouthDimpleEventController>() };
            List<string> seen = Actions(all);

            foreach (dynamic c in all)
                foreach (float[] v in Steps("03 38 80 38 30 83")) c.InsertData(v[0], v[1]);

            Assert.Equal(Each(all, "Close", "Open", "Close", "Open"), seen);
        }

        [Fact]
        public void FourValueControllersFollowTheirPairRules()
        {
            var go = new GameObject("Face");
            Component[] withBrows = { go.AddComponent<LipsPuckerAndBrowsEventController>(), go.AddComponent<MouthDimpleAndBrowsEventController>() };
            Component[] all = { go.AddComponent<MouthDimpleAllEventController>() };
            List<string> seen = Actions(withBrows.Concat(all).ToArray());

            // The brows pair controllers and the all-dimple controller get different step strings
            // and expect different sequences. The expected list concatenates them in the order
            // Actions subscribed them.
            foreach (dynamic c in withBrows)
                foreach (float[] v in Steps("0033 8333 3838 3300 8383 0333 0033")) c.InsertData(v[0], v[1], v[2], v[3]);
            foreach (dynamic c in all)
                foreach (float[] v in Steps("0033 8383 0033 3388 0303 8833 3300")) c.InsertData(v[0], v[1], v[2], v[3]);

            Assert.Equal(Each(withBrows, "Close", "Open", "Close", "Open", "Close").Concat(Each(all, "Close", "Open", "Close")), seen);
        }

        [Fact]
        public void WryneckOpensInItsTiltBandsAndClosesNearUpright()
        {
            var wryneck = new GameObject("Face").AddComponent<WryneckEventController>();
            var seen = new List<string>();
            wryneck.TriggerEvent += (s, e) => seen.Add(e.Action + " " + e.Value);

            // Each recorded entry carries the angle that fired it. So 5, 355 and 3 must close and
            // 45 and 200 must open, while 15, 100, 60, 350 and 10 raise nothing.
            foreach (float angle in new[] { 5f, 15f, 100f, 45f, 60f, 355f, 350f, 200f, 10f, 3f })
                wryneck.InsertData(angle);

            Assert.Equal(new[] { "Close 5", "Open 45", "Close 355", "Open 200", "Close 3" }, seen);
        }

        [Fact]
        public void EachTrackedExpressionRaisesItsBasicEventsOnlyWhileAFaceIsTracked()
        {
            FaceunityWorker tracker = Tracker(1);
            BasicExpressionEventController basic = null;
            Face(go => basic = go.GetComponent<BasicExpressionEventController>());
            List<string> seen = Events(basic);
            float[] data = Expression(tracker);
            // The frame before seen.Clear drops any events raised while the face settles, so only
            // the pulses below are compared.
            Player.Step();
            seen.Clear();

            // Indices are pulsed one at a time. By the expected list, 21 drives the mouth, 42
            // sneer, 17 and 18 brows, 38 and 39 lips pucker, and 27 and 28 dimple.
            foreach (int i in new[] { 21, 42, 17, 18, 38, 39, 27, 28 }) Pulse(data, i);
            // With no face in view, raising index 21 again must add nothing to the list.
            tracker.FacesInView = 0;
            Set(data, 0.8f, 21);

            Assert.Equal(new[]
            {
                "OpenMouth", "CloseMouth", "SneerStart", "SneerEnd", "BrowsStart", "BrowsEnd", "BrowsStart", "BrowsEnd",
                "LipsPuckerSatrt", "LipsPuckerEnd", "LipsPuckerSatrt", "LipsPuckerEnd",
                "MouthDimpleStart", "MouthDimpleEnd", "MouthDimpleStart", "MouthDimpleEnd",
            }, seen);
        }

        [Fact]
        public void EffectsShowOnTheirExpressionForTheirTimeOrUntilTheirEndEventAndTheTimeAfter()
        {
            FaceunityWorker tracker = Tracker(1);
            GameObject mouth = Hidden("MouthEffect"), dimple = Hidden("DimpleEffect"), glassesDimple = Hidden("GlassesDimpleEffect");
            AttachBasicExpressionEffectBehaviour attach = null;
            Face(go =>
            {
                attach = go.AddComponent<AttachBasicExpressionEffectBehaviour>();
                // Both behaviours get a fresh list of five false flags before the frame that reads
                // them.
                attach.EffectFlagSet = new List<bool>(new bool[5]);
                attach.MouthEffectObj = mouth;
                attach.MouthDimpleEffectObj = dimple;
                // The mouth and dimple effects on attach last one second. The extension's mouth
                // time is 3 and its dimple time is 1, and its dimple object is the one expected to
                // hide after about a second.
                attach.MouthEffectTime = attach.MouthDimpleEffectTime = 1f;
                attach.IsOneTimeMouthDimple = false;
                var ext = go.AddComponent<AttachBasicExpressionEffectExt_0_Behaviour>();
                ext.EffectFlagSet = new List<bool>(new bool[5]);
                ext.MouthDimpleEffectObj = glassesDimple;
                ext.MouthEffectTime = 3f;
                ext.MouthDimpleEffectTime = 1f;
            });
            int delayed = 0;
            attach.OnDelayDisableed += (s, e) => delayed++;
            float[] data = Expression(tracker);

            Player.Step();
            // Mouth (21) and dimple (27) rise together, so their timers start in the same frame.
            Set(data, 0.8f, 21, 27);
            Player.Run(0.9f);
            Assert.True(mouth.activeSelf);
            Assert.True(glassesDimple.activeSelf);
            Player.Run(0.2f);
            // After 1.1 seconds the timed mouth and glasses-dimple objects are hidden. The attach
            // dimple stays shown because IsOneTimeMouthDimple is false and index 27 is still held.
            Assert.False(mouth.activeSelf);
            Assert.False(glassesDimple.activeSelf);
            Assert.True(dimple.activeSelf);
            Set(data, 0f, 21);
            // A fresh rise of index 21 must show the mouth effect again in the same frame.
            Set(data, 0.8f, 21);
            Assert.True(mouth.activeSelf);

            Set(data, 0f, 27);
            // Dropping index 27 raises OnDelayDisableed once. The dimple then stays for about one
            // more second before hiding.
            Assert.Equal(1, delayed);
            Player.Run(0.9f);
            Assert.True(dimple.activeSelf);
            Player.Run(0.2f);
            Assert.False(dimple.activeSelf);
        }

        [Fact]
        public void GlassesClipsPlayWhenTheBrowsRiseAndWhenTheyDrop()
        {
            FaceunityWorker tracker = Tracker(1);
            Animation down = Clips("GlassesDown"), open = null;
            GameObject face = Face(go =>
            {
                var ext = go.AddComponent<AttachBasicExpressionEffectExt_0_Behaviour>();
                ext.EffectFlagSet = new List<bool>(new bool[5]);
                // The extension on the face plays the glasses-down clip at speed 2, while the
                // child Glass object plays Open at 1.5. A single rise of index 18 must start both.
                ext.Animation = down;
                ext.AnimSpeed = 2f;
                ext.IsOneTimeBrows = false;
            });
            Build("Glass", go =>
            {
                var play = go.AddComponent<SunGlassPlayAnimationBehaviour>();
                play.Anim = open = go.AddComponent<Animation>();
                play.AnimSpeed = 1.5f;
            }, face.transform);
            float[] data = Expression(tracker);

            Player.Step();
            Set(data, 0.8f, 18);
            Assert.True(down.IsPlaying("Action_glassdown"));
            Assert.Equal(2f, down["Action_glassdown"].speed);
            Assert.True(open.IsPlaying("Open"));
            Assert.Equal(1.5f, open["Open"].speed);
            // Dropping index 18 switches both to their reverse clips: glassup and Close.
            Set(data, 0f, 18);
            Assert.True(down.IsPlaying("Action_glassup"));
            Assert.True(open.IsPlaying("Close"));
        }

        [Fact]
        public void AnimatedEffectsPlayOnExpressionsAndUndoAfterTheirTimeOrEnd()
        {
            FaceunityWorker tracker = Tracker(1);
            Animation brows = Clips("Brows");
            Animation dimple = Clips("Dimple");
            Animation sneer = Clips("Sneer");
            Face(go =>
            {
                var ext = go.AddComponent<AttachBasicExpressionEffectExt_1_Behaviour>();
                ext.EffectFlagSet = new List<bool>(new bool[5]);
                ext.AnimationBrows = brows;
                ext.AnimationMouthDimple = dimple;
                ext.AnimationSneer = sneer;
                ext.MouthDimpleEffectTime = 1f;
                ext.IsOneTimeSneer = false;
            });
            float[] data = Expression(tracker);

            Player.Step();
            // Brows (17), dimple (27) and sneer (42) rise in one frame, so all three clips start
            // together.
            Set(data, 0.8f, 17, 27, 42);
            Assert.True(brows.IsPlaying("Open"));
            Assert.True(dimple.IsPlaying("Action_dissolve"));
            Assert.True(sneer.IsPlaying("Open"));
            Set(data, 0f, 42);
            // After one second the dimple undissolves because its effect time has run out, even
            // though index 27 is still held. Sneer has already closed on its end, since
            // IsOneTimeSneer is false.
            Player.Run(1f);
            Assert.True(dimple.IsPlaying("Action_undissolve"));
            Assert.True(sneer.IsPlaying("Close"));
        }

        [Fact]
        public void FullScreenEffectsPickTheCrossOrVerticalObjectByTheFacesRotationMode()
        {
            FaceunityWorker tracker = Tracker(1);
            var mouthSet = new List<GameObject> { Hidden("MouthCross"), Hidden("MouthVertical") };
            var sneerSet = new List<GameObject> { Hidden("SneerCross"), Hidden("SneerVertical") };
            Animation dimple = Clips("Dimple");
            Face(go =>
            {
                var ext2 = go.AddComponent<AttachBasicExpressionEffectExt_2_Behaviour>();
                ext2.EffectFlagSet = new List<bool>(new bool[5]);
                // Both extensions share the face's id behaviour, which is how they read that
                // face's rotation mode.
                ext2._getMutilPeopleFaceIdBehaviour = go.GetComponent<GetMutilPeopleFaceIdBehaviour>();
                ext2.MouthEffectObjSet = mouthSet;
                var ext3 = go.AddComponent<AttachBasicExpressionEffectExt_3_Behaviour>();
                ext3.EffectFlagSet = new List<bool>(new bool[5]);
                ext3._getMutilPeopleFaceIdBehaviour = ext2._getMutilPeopleFaceIdBehaviour;
                ext3.SneerEffectObjSet = sneerSet;
                ext3.AnimationMouthDimple = dimple;
            });
            float[] data = Expression(tracker), mode = tracker.m_MutiPeopleFaceInfo_0.MRotation_mode.m_data;

            Player.Step();
            Set(data, 0.8f, 21);
            // With the mode value as the tracker first reports it, the first object of each set,
            // the Cross one, is shown.
            Assert.Equal(new[] { true, false }, mouthSet.Select(o => o.activeSelf));
            // Setting the rotation mode to 2 makes the next effects pick the second, Vertical,
            // object.
            mode[0] = 2f;
            Set(data, 0.8f, 42, 27);
            Assert.Equal(new[] { false, true }, sneerSet.Select(o => o.activeSelf));
            Assert.True(dimple.IsPlaying("Open"));
            // 2.1 seconds later every full-screen object is hidden again.
            Player.Run(2.1f);
            Assert.DoesNotContain(mouthSet.Concat(sneerSet), o => o.activeSelf);
            Set(data, 0f, 27);
            dimple.Stop();
            // After a drop, a manual Stop and a new rise, the dimple clip must play Open again, so
            // each rise restarts it.
            Set(data, 0.8f, 27);
            Assert.True(dimple.IsPlaying("Open"));
        }

        [Fact]
        public void SunGlassesFadeToTheTargetColourWhenShownAndBackWhenTheEffectEnds()
        {
            FaceunityWorker tracker = Tracker(1);
            AttachBasicExpressionEffectBehaviour attach = null;
            GameObject face = Face(go =>
            {
                attach = go.AddComponent<AttachBasicExpressionEffectBehaviour>();
                attach.EffectFlagSet = new List<bool>(new bool[5]);
                attach.IsOneTimeMouthDimple = false;
            });
            SpriteRenderer sprite = null;
            Build("Glass", go =>
            {
                var fade = go.AddComponent<SunGlassesItweenChangeColorBehaviour>();
                fade.Sprite = sprite = go.AddComponent<SpriteRenderer>();
                fade.AttachBasicExpressionEffectBehaviour = attach;
                fade.TargetColor = Color.red;
                fade.OriColor = Color.blue;
            }, face.transform);

            Player.Run(0.5f);
            // Half a second in, the sprite is neither the default white nor the target red, so the
            // colour is fading rather than jumping.
            Assert.NotEqual(Color.white, sprite.color);
            Assert.NotEqual(Color.red, sprite.color);
            Player.Run(0.6f);
            Assert.Equal(Color.red, sprite.color);
            // Pulsing index 27 ends the dimple effect, and after a further 1.1 seconds the sprite
            // is back at OriColor.
            Pulse(Expression(tracker), 27);
            Player.Run(1.1f);
            Assert.Equal(Color.blue, sprite.color);
        }
    }
}
