/*
 * Applies a pinch-controlled zoom shader to the camera image and, while recording, also draws the
 * result into a shared render texture that CameraController records. Update turns changes in the
 * distance between two fingers into waveWidth and a center point, and OnRenderImage passes both to
 * the material. Both do nothing unless CameraZoomFlag is set; without it the image passes through.
 */
using System;
using UnityEngine;
using NatCamU.Core;

public class OnFrameEndHandler : MonoBehaviour {

    /// <summary>
    /// Static, so the texture is created once and shared by all instances; GetRenderTexture hands
    /// it to the recorder.
    /// </summary>
    public static RenderTexture g_RenderTexture;

    [Range(0.0f, 0.8f)]
    public float waveWidth = 0.0f;

    public Shader waveShader;
    public float maxZoomRatio = 0.8f;

    private float m_CenterX = 0.5f;
    private float m_CenterY = 0.5f;

    public int ScreenWidth = 720;

    public int ScreenHeight = 1280;

    private Material m_WaveMaterial;

    private Touch _oldTouch0;
    private Touch _oldTouch1;

    public bool CameraZoomFlag;
 
    // Use this for initialization
    void Start ()
    {
        m_WaveMaterial = new Material(waveShader);

        //帧数优化 --> 开启重定向开关
        if (g_RenderTexture == null)
        {
            // Sized by ScreenWidth and ScreenHeight, 720x1280 by default, which matches the
            // recording size set up in CameraController.
            g_RenderTexture = RenderTexture.GetTemporary(ScreenWidth, ScreenHeight, 0, RenderTextureFormat.ARGB32);
        }
    }

 

	// Update is called once per frame
	void Update () {
        if (!this.CameraZoomFlag)
        {
            return;
        }

        //多点触摸, 存放在数组里, 且第二个点开始触摸
        if (Input.touchCount <= 1)
        {
            return;
        }

        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);

        //2个手指触碰的中心点位置
        if (waveWidth == 0)
        {
            // The center is updated only while the effect is off (waveWidth 0), so a zoom stays
            // anchored where the pinch began; e.g. fingers at x 300 and 500 on an 800 px wide
            // screen give CenterX 0.5.
            Vector2 middlePoint = (touch0.position + touch1.position) / 2;
            m_CenterX = middlePoint.x / Screen.width;
            m_CenterY = middlePoint.y / Screen.height;
        }

        // On the second finger's first frame only the baseline is stored, so the first distance
        // change is not measured against old touches.
        if (touch1.phase == TouchPhase.Began)
        {
            //记住最新的触摸点,下次使用
            _oldTouch0 = touch0;
            _oldTouch1 = touch1;
            return;
        }

        //计算老的两点距离和新的两点间距离,变大要放大模型,变小要缩放模型
        float lastDist = Vector2.Distance(_oldTouch0.position, _oldTouch1.position);
        float newDIst = Vector2.Distance(touch0.position, touch1.position);

        //两个距离之差,为正表示放大手势, 为负表示缩小手势
        float offset = newDIst - lastDist;
        //缩放系数----->留着
        float scaleFactor = offset / 1000f;
        //在当前的sclae上进行偏移      
        waveWidth += scaleFactor;


        // Clamped to 0..maxZoomRatio; e.g. spreading the fingers by 200 px adds 0.2, and from 0.7
        // that is capped at 0.8.
        if (waveWidth > maxZoomRatio)
        {
            waveWidth = maxZoomRatio;
        }
        else if (waveWidth < 0)
        {
            waveWidth = 0;
        }

        //记住最新的触摸点,下次使用
        _oldTouch0 = touch0;
        _oldTouch1 = touch1;
	}


    public RenderTexture GetRenderTexture()
    {
        return g_RenderTexture;
    }

    //删除临时纹理 -->  因为是全局单例, 所以, 销毁时释放并置空, 下次 Start 重新创建; 材质同时销毁
    void OnDestroy()
    {
        if (g_RenderTexture != null)
        {
            RenderTexture.ReleaseTemporary(g_RenderTexture);
            g_RenderTexture = null;
        }
        Destroy(m_WaveMaterial);
    }

    //OnRenderImage函数会在所有的不透明和透明的Pass执行完毕后被调用，以此来实现对场景最终的屏幕特效。
    //OnRenderImage函数的实现非常简单：我们使用Graphics.Blit函数使用指定的Shader来对当前图像进行处理，再把返回的渲染纹理显示到屏幕上

    // src：源纹理
    // dest：目标纹理，如果为null则会直接将结果输出到屏幕上
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // With no zoom, the image is passed through unchanged.
        if (waveShader == null || m_WaveMaterial == null)
        {
            Graphics.Blit(src, dest);
            return;
        }

        if (!this.CameraZoomFlag)
        {
            Graphics.Blit(src, dest);
            return;
        }

        // These property names must match _WaveWidth, _CenterX and _CenterY in the shader.
        m_WaveMaterial.SetFloat("_WaveWidth", waveWidth);
        m_WaveMaterial.SetFloat("_CenterX", m_CenterX);
        m_WaveMaterial.SetFloat("_CenterY", m_CenterY);

        //raw Image
        Graphics.Blit(src, dest, m_WaveMaterial);

        //使DX11的纹理能在OpenGL纹理中显示
        if (src != null)
        {
            // The recording gets the zoomed image only while CameraZoomFlag is on, because the
            // method returns before this point when it is off.
            if (NatCam.IsRecording)
            {
                //录像时把处理后的画面重定向到 g_RenderTexture
                Graphics.SetRenderTarget(g_RenderTexture);
                Graphics.Blit(src, g_RenderTexture, m_WaveMaterial);
            }
        }
    }
}
