/*
 * Exercises the app's smaller scripts one at a time in the simulated player that SceneTest resets
 * before and after each test. Each test builds its object with Build, advances frames with
 * Player.Step or Player.Run, and checks the visible result: text on a Text component,
 * ApplicationChrome's static bar state, HTTP requests caught by a local log receiver, or static
 * flags. The log test swaps HttpClient.DefaultProxy and restores it in a finally block, because
 * that setting is process-wide.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BluChat.Tests
{
    public class OtherTests : SceneTest
    {
        [Fact]
        public void FpsCounterShowsFramesPerRealSecond()
        {
            // Only FPSCounter is added, so the Text read here comes along with it.
            Text text = Build("Fps", go => go.AddComponent<FPSCounter>()).GetComponent<Text>();
            Player.Run(0.5f);
            Assert.Equal("FPS:30", text.text);
            // Halving timeScale while frames are stepped 1/60 s apart must still read 60, so the
            // counter measures unscaled time.
            Time.timeScale = 0.5f;
            Player.Run(1f, 1f / 60f);
            Assert.Equal("FPS:60", text.text);
        }

        [Fact]
        public void StatusBarTestSetsTheBarsAndMutes()
        {
            // Non-default values are set first, so the assertions after one frame show that the
            // component itself cleared the dim flag and both colours.
            ApplicationChrome.dimmed = true;
            ApplicationChrome.statusBarColor = ApplicationChrome.navigationBarColor = 0xff000000;
            StatusBarTest bars = Build("StatusBar", go => go.AddComponent<StatusBarTest>()).GetComponent<StatusBarTest>();
            Player.Step();
            Assert.False(ApplicationChrome.dimmed);
            Assert.Equal((0u, 0u), (ApplicationChrome.statusBarColor, ApplicationChrome.navigationBarColor));
            Assert.Equal(ApplicationChrome.States.TranslucentOverContent, ApplicationChrome.statusBarState);
            // Starting the component also mutes the audio listener.
            Assert.Equal(0f, AudioListener.volume);

            // Modes arrive as strings: "3" hides the status bar and "1" shows the navigation bar
            // over content.
            bars.ShowStatusBarMode("3");
            bars.ShowNavigationBarMode("1");
            Assert.Equal(ApplicationChrome.States.Hidden, ApplicationChrome.statusBarState);
            Assert.Equal(ApplicationChrome.States.VisibleOverContent, ApplicationChrome.navigationBarState);
        }

        [Fact]
        public void EachLogGoesToTheLogServiceWhileTheHandlerIsEnabled()
        {
            // DefaultProxy is static for the whole process, so the previous one is kept and put
            // back in the finally block.
            IWebProxy proxy = HttpClient.DefaultProxy;
            using (var receiver = new LogService.LogReceiver())
            {
                // Routes the handler's outgoing HTTP through the receiver, which queues each
                // request it is asked to fetch.
                HttpClient.DefaultProxy = new WebProxy(receiver.Url);
                try
                {
                    Player.DeviceModel = "Test Phone 9";
                    GameObject handler = Build("Log", go => go.AddComponent<LogOutputHandler>());
                    Exception thrown;
                    // Throwing and catching gives the exception a real StackTrace, which the
                    // handler must forward unchanged as Stack_Trace.
                    try { throw new InvalidOperationException("disk full"); }
                    catch (Exception e) { thrown = e; }
                    Debug.LogException(thrown);

                    Assert.True(receiver.Requests.TryTake(out string request, TimeSpan.FromSeconds(10)));
                    // Resolving against a base URI lets the parse work whether the recorded
                    // request is a full URL or only a path and query.
                    Uri sent = new Uri(new Uri("http://log/"), request);
                    Assert.Equal("/logstores/YOUR_LOGSTORE/track", sent.AbsolutePath);
                    var query = HttpUtility.ParseQueryString(sent.Query);
                    Assert.Equal("Exception", query["Level"]);
                    Assert.Contains("disk full", query["Message"]);
                    Assert.Equal(thrown.StackTrace, query["Stack_Trace"]);
                    Assert.Equal("Test Phone 9", query["Device_Model"]);

                    // Once the handler is deactivated, a log must produce no request within half a
                    // second.
                    handler.SetActive(false);
                    Debug.Log("unsent");
                    Assert.False(receiver.Requests.TryTake(out request, TimeSpan.FromMilliseconds(500)));
                }
                finally
                {
                    HttpClient.DefaultProxy = proxy;
                }
            }
        }

        [Fact]
        public void ShowVoiceMessageWritesAndClearsItsText()
        {
            Text text = null;
            ShowVoiceMessage voice = null;
            Build("Voice", go =>
            {
                text = go.AddComponent<Text>();
                voice = go.AddComponent<ShowVoiceMessage>();
            });
            // Advances one frame before the component is used, as a scene would.
            Player.Step();
            voice.ShowVoiceMessageInfo("正在说话");
            Assert.Equal("正在说话", text.text);
            voice.ClearVoiceMessageInfo();
            Assert.Equal("", text.text);
        }

        [Fact]
        public void BrivenexCoroutineKeepsOneInstanceThatRunsRoutines()
        {
            int ticks = 0;
            // Tick counts each frame on which the routine is resumed; it should reach four over
            // the 0.1 s before StopIE.
            IEnumerator Tick()
            {
                while (true)
                {
                    ticks++;
                    yield return null;
                }
            }
            IEnumerator routine = Tick();
            BrivenexCoroutine.StartIE(routine);
            Player.Run(0.1f);
            BrivenexCoroutine.StopIE(routine);
            Assert.Equal(4, ticks);

            // A second BrivenexCoroutine added by hand must destroy itself by its next frame.
            // Unity's == reports a destroyed object as null, and only the instance StartIE
            // created, named after the class, remains.
            GameObject second = Build("Second", go => go.AddComponent<BrivenexCoroutine>());
            Player.Step();
            Assert.True(second == null);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BrivenexCoroutine>());
            Assert.Equal("BrivenexCoroutine", BrivenexCoroutine.Instance.name);
            // An unchanged count after the extra frame shows that StopIE halted the routine.
            Assert.Equal(4, ticks);
        }

        [Fact]
        public void DebugerWritesOnlyWhenEnabled()
        {
            // EnableLog starts false because SceneTest clears it, so these three calls add nothing
            // to Logs, which gathers every message Unity logs during the test.
            Debuger.Log("hidden");
            Debuger.LogWarning("hidden");
            Debuger.LogError("hidden");
            Debuger.EnableLog = true;
            Debuger.Log("log");
            Debuger.LogWarning("warning");
            Debuger.LogError("error");
            Assert.Equal(new[] { "log", "warning", "error" }, Logs);
        }

        [Fact]
        public void RuningModeIsSetWhenEnabledAndResetWhenDisabled()
        {
            GameObject beauty = Build("Beauty", go => go.AddComponent<SetRuningModeBehaviour>());
            // RuningMode is 1 while the behaviour is active and 2 once it is disabled, switching
            // again on each activation.
            Assert.Equal(1, FaceunityWorker.RuningMode);
            beauty.SetActive(false);
            Assert.Equal(2, FaceunityWorker.RuningMode);
            beauty.SetActive(true);
            Assert.Equal(1, FaceunityWorker.RuningMode);
        }

        [Fact]
        public void LoadEffectThreadRaisesOnStartThreadedFromItsOwnThread()
        {
            var loader = new LoadEffectThread();
            var raised = new ManualResetEventSlim();
            object sender = null;
            int raisedOn = 0;
            // The handler records who raised the event and on which managed thread, and Set lets
            // the test wait up to five seconds for it.
            loader.OnStartThreaded += (s, e) =>
            {
                sender = s;
                raisedOn = Environment.CurrentManagedThreadId;
                raised.Set();
            };
            loader.Start();
            Assert.True(raised.Wait(TimeSpan.FromSeconds(5)));
            Assert.Same(loader, sender);
            // A thread id different from the test's own shows that Start raised the event from a
            // new thread.
            Assert.NotEqual(Environment.CurrentManagedThreadId, raisedOn);
        }
    }
}
