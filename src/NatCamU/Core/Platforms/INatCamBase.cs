/*
 * Native camera events arrive at static entry points. Each one looks up the active implementation
 * and queues its work on that implementation's dispatch, so textures and app callbacks are only
 * touched inside the queued action. Preview start creates or resizes a single external texture
 * that wraps the native pointer. Preview updates repoint that texture and are ignored until start
 * has created it. Photo and video callbacks fire once and are then cleared. The dispatch must be
 * set before any native event arrives, since every entry point calls it without a null check.
 */
using System;
using UnityEngine;
using NatCamU.Core.Utilities;

namespace NatCamU.Core.Platforms 
{
    public abstract class INatCamBase
    {

        #region --Callbacks--

        protected PreviewCallback onPreviewStart;
        protected PreviewCallback onPreviewUpdate;
		protected SaveCallback recordingCallback;
        protected Texture2D preview;
        protected IDispatch dispatch;
        protected PhotoCallback photoCallback;

        /// <summary>
        /// The "as" cast yields null when the implementation is not an INatCamBase, and every entry
        /// point would then throw.
        /// </summary>
        private static INatCamBase instance { get { return NatCam.Implementation as INatCamBase; } }

        /// <summary>
        /// Native code can only call static methods, so the attribute registers this one for AOT
        /// builds.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NatCamNative.StartCallback))]
        protected static void OnPreviewStart(IntPtr texPtr, Int32 width, Int32 height) 
        {
            instance.dispatch.Dispatch(() => {
                // The texture is created on the first start only. Later starts reuse it and resize
                // only on a size change, for example 1280x720 to 1920x1080.
                instance.preview = instance.preview ?? Texture2D.CreateExternalTexture(width, height, TextureFormat.RGBA32, false, false, texPtr);
                if (instance.preview.width != width || instance.preview.height != height)
                    instance.preview.Resize(width, height, instance.preview.format, false);
                if (instance.onPreviewStart != null)
                    instance.onPreviewStart();
            }, false);
        }

        [AOT.MonoPInvokeCallback(typeof(NatCamNative.PreviewCallback))]
        protected static void OnPreviewUpdate(IntPtr texPtr) 
        {
            instance.dispatch.Dispatch(() => {
                // A Unity object tests false until it exists, so updates that arrive before any
                // start are dropped.
                if (!instance.preview)
                    return;
                instance.preview.UpdateExternalTexture(texPtr);
                if (instance.onPreviewUpdate != null)
                    instance.onPreviewUpdate();
            }, false);
        }

        [AOT.MonoPInvokeCallback(typeof(NatCamNative.PhotoCallback))]
        protected static void OnPhotoCapture(UIntPtr imgPtr, Int32 width, Int32 height, Int32 size, byte orientation) 
        {
            instance.dispatch.Dispatch(() => {
                if (imgPtr == UIntPtr.Zero)
                    return;
                if (instance.photoCallback == null)
                    return;
                var tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
                // The UIntPtr goes through ulong to long to build an IntPtr. For RGBA32, size
                // should be width*height*4, for example 640x480 gives 1,228,800 bytes.
                tex.LoadRawTextureData(new IntPtr((long)(ulong)imgPtr), size);
                tex.Apply();
                // Apply has already uploaded the pixels, so the native buffer can be freed before
                // the app sees the texture.
                NatCamNative.ReleasePhoto();
                instance.photoCallback(tex, (Orientation)orientation);
                // Clearing after the call means each request gets exactly one photo.
                instance.photoCallback = null;
            }, false);
        }

        [AOT.MonoPInvokeCallback(typeof(NatCamNative.SaveCallback))]
        protected static void OnVideo (string path) 
        {
            instance.dispatch.Dispatch(() => {
                if (instance.recordingCallback == null)
                    return;
                instance.recordingCallback(path);
                // Like the photo callback, this fires once per request.
                instance.recordingCallback = null;
            }, false);
        }

        #endregion
        #region --Context Creation--

		protected INatCamBase () {}

        #endregion
    }
}
