/*
 * Drives a camera preview whose frames pass through a beautification item loaded into the native
 * face library. Start pins an id array whose address the native calls read. Preview start
 * schedules a one-time coroutine that loads the bundle, appends its id, activates it and then
 * raises OnCameraLoaded. The parameter setters write to the first id, and clearing or resetting
 * changes only the item count sent. Camera swaps coordinate with face tracking through shared
 * UtilHelper flags. While recording, each fixed step hands the frame handler's render texture to
 * NatCam.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using NatCamU.Core;
using NatCamU.Core.UI;
using UnityEngine;

namespace NatCamU.Examples
    {

        public class MiniCam : NatCamBehaviour
        {
		    public bool SetActiveFaceUnityFlag = true;
		    public event EventHandler OnCameraLoaded;

		    [Header("UI")]
            public NatCamPreview panel;
            public NatCamFocuser focuser;

            //fair
		    private int[] item_lst;
		    /// <summary>
		    /// Keeps item_lst pinned for the component's lifetime, so p_item_lst stays a valid
		    /// address for every fu_setItemIds call.
		    /// </summary>
		    private GCHandle item_handle;
		    private IntPtr p_item_lst;
		    /// <summary>
		    /// Number of filled slots at the front of item_lst. The array has room for ten ids.
		    /// </summary>
		    private int item_cnt;

		    public Texture2D m_rendered_tex;
		    public bool m_tex_created;
            public IntPtr m_camera_texid;
		    private bool m_cameradata_valid;

            private bool _isLoadFairFile;
            private bool _isCanTrackFace;

		    private int m_fu_texid;

		    private OnFrameEndHandler _onFrameEndHandler;

            private UpdateCanvasBehaviour _updateCanvasBehaviour;

            public override void Start()
            {
                // The null check stops a repeated Start from pinning a second handle over the same
                // array.
                if (item_lst == null)
                {
                    item_lst = new int[10];
                    item_handle = GCHandle.Alloc(item_lst, GCHandleType.Pinned);
                    p_item_lst = item_handle.AddrOfPinnedObject();
                    item_cnt = 0;
                }
                // The inspector value of the flag is sent to NatCam as 1 or 0 before base.Start
                // runs.
                if (SetActiveFaceUnityFlag)
                {
                    NatCam.SetActiveFaceUnity(1);
                }
                else
                {
                    NatCam.SetActiveFaceUnity(0);
                }
                base.Start();

                if (_onFrameEndHandler == null)
                {
                    _onFrameEndHandler = FindObjectOfType<OnFrameEndHandler>();
                }
            }


            /// <summary>
            /// Flips the flag and sends the matching value, so two calls restore the original
            /// state.
            /// </summary>
            public void SetActiveFaceUnity()
            {
                SetActiveFaceUnityFlag = !SetActiveFaceUnityFlag;
                if (SetActiveFaceUnityFlag)
                {
                    NatCam.SetActiveFaceUnity(1);
                }
                else
                {
                    NatCam.SetActiveFaceUnity(0);
                }
            }

            void FixedUpdate()
            {
                if (NatCam.IsRecording && _onFrameEndHandler != null)
                {
                    IntPtr texture = _onFrameEndHandler.GetRenderTexture().GetNativeTexturePtr();

                    long textureId = texture.ToInt64();


                    // A pointer value of zero or less is not passed on.
                    if (textureId > 0)
                    {
                        NatCam.SetTextureId((int) textureId);
                    }
                }
            }

            public void ClearFair()
		    {
                // A count of zero renders no items but leaves them loaded, so ResetSetFair can
                // bring them back by sending item_cnt again.
                FaceunityWorker.fu_setItemIds(p_item_lst, 0, IntPtr.Zero);
            }

		    public void ResetSetFair()
		    {
                FaceunityWorker.fu_setItemIds(p_item_lst, item_cnt, IntPtr.Zero);
            }

            public void SetRuningMode(int fu_RuningMode)
            {
                FaceunityWorker.fu_SetRuningMode(fu_RuningMode);
            }


            /// <summary>
            /// Every call writes to item_lst[0], the first item LoadItemCor loads. Until that load
            /// finishes, the slot still holds 0.
            /// </summary>
            public void SetFairParam(int face_shape,float face_shape_level, 
                                    float eye_enlarging, 
                                    float cheek_thinning,
                                    float color_level,
                                    float blur_level,
                                    float red_level,
                                    string filter_name = "nature")
		    {
                FaceunityWorker.fu_ItemSetParams(item_lst[0], "filter_name", filter_name);//设置美白 滤镜 nature
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "face_shape", face_shape);//设置脸型  4
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "face_shape_level", face_shape_level);//设置变形开启 1
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "eye_enlarging", eye_enlarging);//大眼
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "cheek_thinning", cheek_thinning);//瘦脸
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "color_level", color_level);//美白
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "blur_level", blur_level);// 磨皮
                FaceunityWorker.fu_ItemSetParamd(item_lst[0], "red_level", red_level);//红润
		    }

            public void SetFairParamDetails(string param)
            {
                FairParam fairParam = JsonUtility.FromJson<FairParam>(param);
                // The flag chooses between the string setter with FilterName and the numeric
                // setter with Value. For example, Name "blur_level", Value 3 and the flag false
                // lead to fu_ItemSetParamd(item_lst[0], "blur_level", 3).
                if (fairParam.IsCanChangeFairFilter)
                {
                    FaceunityWorker.fu_ItemSetParams(item_lst[0], fairParam.Name, fairParam.FilterName);
                }
                else
                {
                    FaceunityWorker.fu_ItemSetParamd(item_lst[0], fairParam.Name, fairParam.Value);
                }
            }


            private IEnumerator LoadItemCor()
            {
                string bundlePath = Application.streamingAssetsPath + "/face_beautification.bundle";
                if (bundlePath.Contains("://") == false)   // 针对android的路径做处理
                {
                    bundlePath = "file://" + bundlePath;
                }
                WWW bundledata = new WWW(bundlePath);
                yield return bundledata;

                byte[] bundle_bytes = bundledata.bytes;
                // Pinning keeps the byte array in place while the native side reads the package
                // through pObject; the item made, it is let go.
                GCHandle hObject = GCHandle.Alloc(bundle_bytes, GCHandleType.Pinned);
                IntPtr pObject = hObject.AddrOfPinnedObject();

                yield return FaceunityWorker.fu_CreateItemFromPackage(pObject, bundle_bytes.Length);
                hObject.Free();

                int itemid = FaceunityWorker.fu_getItemIdxFromPackage();
                // The new id goes into the next free slot and the whole filled prefix is sent, so
                // a first load gives item_cnt 1 with the id at index 0.
                item_lst[item_cnt++] = itemid;
                FaceunityWorker.fu_setItemIds(p_item_lst, item_cnt, IntPtr.Zero);

                yield return new WaitForEndOfFrame();

                // Listeners are told only after the item is active and a frame has ended. The
                // sender is this game object.
                if (OnCameraLoaded != null)
                {
                    OnCameraLoaded(gameObject, EventArgs.Empty);
                }
                yield return new WaitForEndOfFrame();
                StopCoroutine("LoadItemCor");
            }

            public override void OnPreviewStart()
            {
                panel.Apply(NatCam.Preview, Orientation.Rotation_270, NatCamU.Core.ScaleMode.FillView);
                focuser.StartTracking();

                if (_updateCanvasBehaviour == null)
                {
                    _updateCanvasBehaviour = FindObjectOfType<UpdateCanvasBehaviour>();
                }

                if (_updateCanvasBehaviour != null)
                {
                    // The preview start applies the positive value, and SwitchCamera applies its
                    // negation.
                    _updateCanvasBehaviour.UpdateCanvas(6.07f);
                }
                UtilHelper.IsSwitchCameraFlagInvert = false;

                // The bundle load is deferred by 0.01 seconds through SetImageFace, and
                // _isLoadFairFile makes it run at most once.
                Invoke("SetImageFace",0.01f);
            }


            private void SetImageFace()
            {
                if (!_isLoadFairFile)
                {
                    _isLoadFairFile = true;
                    StartCoroutine("LoadItemCor");
                }
            }

            public void CapturePhoto()
            {
            }

		    public void SwitchCamera()
		    {
                // A wait starts only when a face is tracked, and the flag blocks further waits
                // until CheckTrackingCor sees tracking lost. With no face tracked, the invert flag
                // is set instead.
                if (UtilHelper.IsSwitchCameraFlag == false && FaceunityWorker.fu_IsTracking() != 0)
                {
                    UtilHelper.IsSwitchCameraFlag = true;
                    StartCoroutine("CheckTrackingCor");
                }
                if (FaceunityWorker.fu_IsTracking() == 0)
                {
                    UtilHelper.IsSwitchCameraFlagInvert = true;
                }
                if (_updateCanvasBehaviour != null)
                {
                    _updateCanvasBehaviour.UpdateCanvas(-6.07f);
                }

                base.SwitchCamera(-1);
                NatCam.Camera.SetPreviewResolution(previewResolution);
            }

		    /// <summary>
		    /// Polls once per frame while the component is enabled. When tracking reads zero, it
		    /// clears the switch flag, calls fu_OnCameraChange and stops. If the component is
		    /// disabled first, the loop ends with the flag still set.
		    /// </summary>
		    IEnumerator CheckTrackingCor()
		    {
		        while (enabled)
		        {
		            yield return 1;
		            if (FaceunityWorker.fu_IsTracking() == 0)
		            {
		                UtilHelper.IsSwitchCameraFlag = false;
                        FaceunityWorker.fu_OnCameraChange();
                        yield break;
		            }
		        }
            }

        }
    }
