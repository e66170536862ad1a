using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    public class ExpressionControllerTests : SceneTest
    {
        [Fact]
        public void OpenMouthOnATrackedFaceIsRaisedOnce()
        {
            FaceunityWorker tracker = Tracker(1);
            BasicExpressionEventController basic = null;
            Build("Face", go =>
            {
                go.AddComponent<GetMutilPeopleFaceIdBehaviour>();
                basic = go.AddComponent<BasicExpressionEventController>();
            });
            int opened = 0;
            basic.OnOpenMouthStatused += (s, e) => opened++;

            Player.Run(0.2f);
            tracker.m_MutiPeopleFaceInfo_0.MExpression.m_data[21] = 0.8f;
            Player.Run(0.5f);

            Assert.Equal(1, opened);
            Assert.Equal(TriggerStatus.Start, basic.GetComponent<MouthsEventController>().CurrentTriggerStatus);
        }
    }
}
