/*
 * Places a tracked face's model from FaceunityWorker's per-face data, picked by FaceId (0 or 1).
 * Start copies the tracked-people count and schedules DelayTimeUpdateAction after DelayUpdateTime
 * seconds; until that runs, SetTranAndRotaData does nothing. After that, SetTranAndRotaData reads
 * this face's translation, rotation and rotation mode. It folds in a Nexus front-camera correction
 * and the camera facing, then maps the axes for one of eight modes. The three getters give other
 * scripts, such as SetEyesController, the same face's expression, pupil and mode data, with null
 * or -1 for any other FaceId.
 */
using UnityEngine;

/// <功能>
/// 设置多人脸索引Id
/// </功能>
public class GetMutilPeopleFaceIdBehaviour : MonoBehaviour
{
    /// <summary>
    /// Picks the FaceunityWorker face slot this object reads: 0 uses m_MutiPeopleFaceInfo_0 and 1
    /// uses m_MutiPeopleFaceInfo_1. With any other value, every method here leaves the transform
    /// alone or returns null or -1.
    /// </summary>
    public int FaceId = 0;
    /// <summary>
    /// Stays false until DelayTimeUpdateAction runs, which blocks pose updates for the first
    /// DelayUpdateTime seconds.
    /// </summary>
    public bool DelayUpdateFlag = false;
    /// <summary>
    /// Scales raw translation into scene units; with 0.001, a reading of 500 becomes 0.5.
    /// </summary>
    public float ReducedModelFactor = 0.001f;
    public float DelayUpdateTime = 0.2f;
    /// <summary>
    /// Start overwrites this with the worker's count, so the inspector value only holds until then.
    /// </summary>
    public int TotalTrackPeople = 1;
    void Start()
    {
        // FaceunityWorker.instance must already exist when this Start runs.
        TotalTrackPeople = FaceunityWorker.instance.TotalTrackPeople;
        // Invoke finds the method by its name, so renaming DelayTimeUpdateAction means changing
        // this string as well.
        Invoke("DelayTimeUpdateAction", DelayUpdateTime);
    }

    private void DelayTimeUpdateAction()
    {
        DelayUpdateFlag = true;
    }

    /// <summary>
    /// The translationSet and rotationSet arguments are replaced by the chosen face's arrays before
    /// use, so the caller's values are never read. Non-empty arrays must hold at least 3
    /// translation entries and 4 rotation entries (x, y, z, w), and the mode array needs at least
    /// one.
    /// </summary>
    public void SetTranAndRotaData(GameObject thisObj, Quaternion thisObjRotation, float[] translationSet, float[] rotationSet, float mainAspect = 1f)
    {
        // While a camera switch is flagged, the object is parked at (0, 0, -100) and no face data
        // is read.
        if (UtilHelper.IsSwitchCameraFlag || UtilHelper.IsSwitchCameraFlagInvert)
        {
            thisObj.transform.position = new Vector3(0f, 0f, -100f);
            return;
        }
        if (!DelayUpdateFlag)
        {
            return;
        }
        // Face 0 and face 1 run the same steps, each on its own data slot.
        switch (FaceId)
        {
            case 0:
                translationSet = FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MTranslation.m_data;
                rotationSet = FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MRotation.m_data;
                // An empty array means there is no data for this face yet, so the previous pose is
                // kept.
                if (translationSet == null || translationSet.Length == 0)
                {//一定要保证数据不为空
                    return;
                }
                if (rotationSet == null || rotationSet.Length == 0)
                {//一定要保证数据不为空
                    return;
                }
                //mode旋转模式8种，iPhone单后为0：0,90,180,270,前摄为4：0,90,180,270;iPhone后为0：0,0,90,90,前摄为4：90,90,270,270;魅族android后为0：0,0,90,90，前摄为4：90,90,270,270
                //PC为0.静止不转1,2.360度摄像头变化90/180/270度;iOS为0.静止不转/后摄/前摄3，Android为0.静止不转，1.后摄90度，2.前摄90度，3.前摄180度(41.25引入)
                int mode = (int)FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MRotation_mode.m_data[0];
                // On Nexus models whose name also contains "5x" or "6", the front camera's mode is
                // shifted by two, swapping 0 with 2 and 1 with 3; for example, a reported 1
                // becomes 3.
                if (SystemInfo.deviceModel.Contains("Nexus"))
                {//Nexus手机详细机型：Nexus 6所有顺序均是90  Nexus 5x 旋转90为2，旋转270为1，6p顺序与默认一致，但是由于其他手机机型平滑也没有问题，故此处不处理
                    if (SystemInfo.deviceModel.Contains("5x") || SystemInfo.deviceModel.Contains("6"))
                    {
                        if (NatCamU.Core.NatCam.Camera == NatCamU.Core.DeviceCamera.FrontCamera)
                        {
                            if (mode < 2)
                            {
                                mode = mode + 2;
                            }
                            else
                            {
                                mode = mode - 2;
                            }
                        }
                    }
                }
                // Any camera other than the front one adds 4, so modes 0–3 are front-camera
                // orientations and 4–7 back-camera ones. A result outside 0–7 falls to default and
                // leaves the transform unchanged.
                mode = mode + (NatCamU.Core.NatCam.Camera == NatCamU.Core.DeviceCamera.FrontCamera ? 0 : 4);
                // Adds a roll of 90 − 90·mode degrees about z on top of thisObjRotation: mode 0
                // gives +90, mode 1 gives 0, mode 2 gives −90 and mode 5 gives −360.
                Quaternion defaultAdditionalRotaVal = thisObjRotation * Quaternion.Euler(new Vector3(0, 0, 90 - 90 * mode));//根据顺时针旋转的规则，此处先减90，后面加90，此处相当于设置旋转轴为从自己指向前方
                // Each case swaps or negates the x and y of translation and rotation to match its
                // orientation. The z translation is always kept as is, and w always passes through
                // unchanged.
                switch (mode)
                {
                    case 0:
                        // Mode 0 example: translation (100, 200, 500) gives position (0.2, −0.1,
                        // 0.5) with the default factor.
                        thisObj.transform.position = new Vector3(translationSet[1] * ReducedModelFactor, -translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[1], -rotationSet[0], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 1:
                        // Mode 1 uses the data unchanged apart from scaling.
                        thisObj.transform.position = new Vector3(translationSet[0] * ReducedModelFactor, translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[0], rotationSet[1], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 2:
                        thisObj.transform.position = new Vector3(-translationSet[1] * ReducedModelFactor, translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[1], rotationSet[0], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 3:
                        thisObj.transform.position = new Vector3(-translationSet[0] * ReducedModelFactor, -translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[0], -rotationSet[1], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 4:
                        thisObj.transform.position = new Vector3(translationSet[1] * ReducedModelFactor, translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        // The back-camera modes 4–7 also negate the rotation's z component.
                        thisObj.transform.rotation = new Quaternion(-rotationSet[1], -rotationSet[0], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 5:
                        thisObj.transform.position = new Vector3(translationSet[0] * ReducedModelFactor, -translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        // Modes 5 and 7 add a further 180° roll about z after the default roll.
                        thisObj.transform.rotation = new Quaternion(-rotationSet[0], rotationSet[1], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal * Quaternion.Euler(new Vector3(0, 0, 180));
                        break;
                    case 6:
                        thisObj.transform.position = new Vector3(-translationSet[1] * ReducedModelFactor, -translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[1], rotationSet[0], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal;
                        break;
                    case 7:
                        thisObj.transform.position = new Vector3(-translationSet[0] * ReducedModelFactor, translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[0], -rotationSet[1], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal * Quaternion.Euler(new Vector3(0, 0, 180));
                        break;
                    default:
                        break;
                }
                break;
            // Same mapping as case 0, applied to the second face's data.
            case 1:
                translationSet = FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MTranslation.m_data;
                rotationSet = FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MRotation.m_data;
                if (translationSet == null || translationSet.Length == 0)
                {//一定要保证数据不为空
                    return;
                }
                if (rotationSet == null || rotationSet.Length == 0)
                {//一定要保证数据不为空
                    return;
                }
                //mode旋转模式8种，iPhone单后为0：0,90,180,270,前摄为4：0,90,180,270;iPhone后为0：0,0,90,90,前摄为4：90,90,270,270;魅族android后为0：0,0,90,90，前摄为4：90,90,270,270
                //PC为0.静止不转1,2.360度摄像头变化90/180/270度;iOS为0.静止不转/后摄/前摄3，Android为0.静止不转，1.后摄90度，2.前摄90度，3.前摄180度(41.25引入)
                int mode_2 = (int)FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MRotation_mode.m_data[0];
                if (SystemInfo.deviceModel.Contains("Nexus"))
                {//Nexus手机详细机型：Nexus 6所有顺序均是90  Nexus 5x 旋转90为2，旋转270为1，6p顺序与默认一致，但是由于其他手机机型平滑也没有问题，故此处不处理
                    if (SystemInfo.deviceModel.Contains("5x") || SystemInfo.deviceModel.Contains("6"))
                    {
                        if (NatCamU.Core.NatCam.Camera == NatCamU.Core.DeviceCamera.FrontCamera)
                        {
                            if (mode_2 < 2)
                            {
                                mode_2 = mode_2 + 2;
                            }
                            else
                            {
                                mode_2 = mode_2 - 2;
                            }
                        }
                    }
                }
                mode_2 = mode_2 + (NatCamU.Core.NatCam.Camera == NatCamU.Core.DeviceCamera.FrontCamera ? 0 : 4);
                Quaternion defaultAdditionalRotaVal_2 = thisObjRotation * Quaternion.Euler(new Vector3(0, 0, 90 - 90 * mode_2));//根据顺时针旋转的规则，此处先减90，后面加90，此处相当于设置旋转轴为从自己指向前方
                switch (mode_2)
                {
                    case 0:
                        thisObj.transform.position = new Vector3(translationSet[1] * ReducedModelFactor, -translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[1], -rotationSet[0], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 1:
                        thisObj.transform.position = new Vector3(translationSet[0] * ReducedModelFactor, translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[0], rotationSet[1], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 2:
                        thisObj.transform.position = new Vector3(-translationSet[1] * ReducedModelFactor, translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[1], rotationSet[0], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 3:
                        thisObj.transform.position = new Vector3(-translationSet[0] * ReducedModelFactor, -translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[0], -rotationSet[1], rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 4:
                        thisObj.transform.position = new Vector3(translationSet[1] * ReducedModelFactor, translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[1], -rotationSet[0], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 5:
                        thisObj.transform.position = new Vector3(translationSet[0] * ReducedModelFactor, -translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(-rotationSet[0], rotationSet[1], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2 * Quaternion.Euler(new Vector3(0, 0, 180));
                        break;
                    case 6:
                        thisObj.transform.position = new Vector3(-translationSet[1] * ReducedModelFactor, -translationSet[0] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[1], rotationSet[0], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2;
                        break;
                    case 7:
                        thisObj.transform.position = new Vector3(-translationSet[0] * ReducedModelFactor, translationSet[1] * ReducedModelFactor, translationSet[2] * ReducedModelFactor);
                        thisObj.transform.rotation = new Quaternion(rotationSet[0], -rotationSet[1], -rotationSet[2], rotationSet[3]) * defaultAdditionalRotaVal_2 * Quaternion.Euler(new Vector3(0, 0, 180));
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the expression coefficient set of the face chosen by FaceId, or null for any FaceId
    /// other than 0 or 1, so callers must check for null.
    /// </summary>
    public CFaceUnityCoefficientSet GetExpressionData()
    {
        CFaceUnityCoefficientSet expressionData = null;
        switch (FaceId)
        {
            case 0:
                expressionData = FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MExpression;
                break;
            case 1:
                expressionData = FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MExpression;
                break;
            default:
                break;
        }
        return expressionData;
    }

    /// <summary>
    /// Same selection for the pupil position set; SetEyesController fetches it once in its Start.
    /// </summary>
    public CFaceUnityCoefficientSet GetMPupilPosData()
    {
        CFaceUnityCoefficientSet mPupilPosData = null;
        switch (FaceId)
        {
            case 0:
                mPupilPosData = FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MPupil_pos;
                break;
            case 1:
                mPupilPosData = FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MPupil_pos;
                break;
            default:
                break;
        }
        return mPupilPosData;
    }

    /// <summary>
    /// Returns the raw rotation mode for this face, before the Nexus and camera-facing changes that
    /// SetTranAndRotaData applies, or -1 when FaceId is not 0 or 1.
    /// </summary>
    public float GetModeIDData()
    {
        float mode = -1f;
        switch (FaceId)
        {
            case 0:
                mode = FaceunityWorker.instance.m_MutiPeopleFaceInfo_0.MRotation_mode.m_data[0];
                break;
            case 1:
                mode = FaceunityWorker.instance.m_MutiPeopleFaceInfo_1.MRotation_mode.m_data[0];
                break;
            default:
                break;
        }
        return mode;
    }
}
