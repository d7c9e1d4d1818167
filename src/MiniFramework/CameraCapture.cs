/*
 * Saves a PNG of targetCamera's view when the CAMERA_PICTURE message arrives. The message's string
 * becomes the file name, under MiniFramework/Resources/Map/Picture in the data path. The handler
 * renders into a temporary RenderTexture, reads it into a Texture2D and restores the camera
 * afterwards.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace MiniFramework
{

    public class CameraCapture : MonoBehaviour
    {
        public Camera targetCamera;

        void Start()
        {
            MsgHandle.Instance.Add<string>(Def.Msg.CAMERA_PICTURE, ScreenShot_ReadPixelsWithCamera);
        }

        /// <summary>
        /// use ScreenCapture.CaptureScreenshot 
        /// </summary>
        /// <param name="name"></param>
        void ScreenShot_ScreenCapture(string name)
        {
            ScreenCapture.CaptureScreenshot(string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name));
        }

        IEnumerator ScreenShot_ReadPixels(string name)
        {
            // ReadPixels copies from the current render target, so it waits until the frame has
            // finished rendering.
            yield return new WaitForEndOfFrame();

            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();

            string path = string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name);
            File.WriteAllBytes(path, tex.EncodeToPNG());
        }

        void ScreenShot_ReadPixelsWithCamera(string name)
        {

            Camera camera = targetCamera;
            RenderTexture currentTargetTexture = new RenderTexture(Screen.width, Screen.height, 16);
            camera.targetTexture = currentTargetTexture;

            camera.Render();

            // Layer 11 is taken out of the culling mask for the render that is read back, then put
            // back below.
            camera.cullingMask &= ~(1 << 11);
            camera.Render();

            // ReadPixels reads from RenderTexture.active, so the camera's texture has to be made
            // active first.
            RenderTexture.active = currentTargetTexture;

            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();

            // Clearing the target texture, the restored mask and the null active texture return
            // the camera to normal screen rendering before the temporary texture is destroyed.
            camera.targetTexture = null;
            camera.cullingMask |= 1 << 11;
            RenderTexture.active = null;

            Destroy(currentTargetTexture);

            string path = string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name);
            File.WriteAllBytes(path, tex.EncodeToPNG());
            Destroy(tex);
        }
    }
}
