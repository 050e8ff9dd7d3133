/*
 * Renders a sprite or a screen capture into one shared PNG file on disk and hands that file to
 * native share and save calls. Start resolves the shared path once per process through a static
 * flag, so a subclass's Start must run before any capture, share or save. CreateShareImage or
 * CreateScreenShot write the PNG, and Twitter with isImage true or SavePicture then read that same
 * path, so a capture's callback should fire before sharing. A share is treated as complete when
 * the app regains focus while one is marked open, which runs the stored callback once.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.Utility;

namespace UnityGame.Core
{
    public abstract class ShareBase : MonoBehaviour
    {
        private const string PathDirectory = "images";
        private const string Path = "images/share.png";
        private const int ShareImageW = 512;
        private const int ShareImageH = 512;

        [SerializeField] private GameObject _PrefabCanvasShareRender;

        /// <summary>
        /// Static, so it is shared by every subclass instance and the path and directory are set up
        /// only by the first Start.
        /// </summary>
        private static bool _IsInit;

        protected static string _SharePath;
        private UnityAction _CallbackShareComplete;
        private bool _IsOpenShare;


        /// <summary>
        /// Overrides must call base.Start, or _SharePath stays null unless another instance already
        /// set it.
        /// </summary>
        protected virtual void Start()
        {
            if (!_IsInit)
            {
                _IsInit = true;
                _SharePath = Utility.Utility.GetPath(Path);
                Directory.CreateDirectory(Utility.Utility.GetPath(PathDirectory));
            }
        }

        /// <summary>
        /// Only one callback is kept, so a second call before completion replaces the first.
        /// </summary>
        protected void Twitter(string msg, bool isImage = false, UnityAction cb = null)
        {
            _IsOpenShare = true;
            _CallbackShareComplete = cb;

            Plugins.ShareTwitter(msg, isImage ? _SharePath : null);
        }

        private void OnCompleteShare(string activityType)
        {
            Debug.Log("OnCompleteShare " + activityType);
            _IsOpenShare = false;
            if (_CallbackShareComplete != null)
            {
                _CallbackShareComplete();
                _CallbackShareComplete = null;
            }
        }

        /// <summary>
        /// Coming back to the foreground after opening a share counts as completion, whatever the
        /// share's outcome.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (_IsOpenShare == true && focus == true)
            {
                OnCompleteShare("");
            }

            if (focus && _IsOpenShare)
            {
                _IsOpenShare = false;
            }
        }

        protected void CreateShareImage(Sprite sprite, UnityAction cb)
        {
            StartCoroutine(CreateShareImageSub(sprite, cb));
        }

        /// <summary>
        /// The prefab must have direct children named Camera and Item, or Find returns null and the
        /// GetComponent calls throw.
        /// </summary>
        private IEnumerator CreateShareImageSub(Sprite sprite, UnityAction cb)
        {
            var go = Instantiate(_PrefabCanvasShareRender);
            var renderTex = new RenderTexture(ShareImageW, ShareImageH, 24);
            var cam = go.transform.Find("Camera").GetComponent<Camera>();
            cam.targetTexture = renderTex;
            go.transform.Find("Item").GetComponent<Image>().sprite = sprite;
            cam.Render();
            yield return new WaitForEndOfFrame();
            // ReadPixels copies from RenderTexture.active, so the render texture is made active
            // just before reading.
            RenderTexture.active = renderTex;
            Texture2D texture = new Texture2D(ShareImageW, ShareImageH, TextureFormat.ARGB32, false, false);
            texture.ReadPixels(new Rect(0f, 0f, ShareImageW, ShareImageH), 0, 0);
            texture.Apply();

            // Both references are cleared before the render texture is destroyed, so none points
            // at a destroyed texture.
            RenderTexture.active = null;
            cam.targetTexture = null;
            Destroy(renderTex);
            Destroy(go);
            byte[] data = texture.EncodeToPNG();
            Destroy(texture);
            File.WriteAllBytes(_SharePath, data);

            if (cb != null)
                cb();
        }

        protected void CreateScreenShot(UnityAction<Sprite> cb)
        {
            StartCoroutine(CreateScreenShotSub(cb));
        }

        private IEnumerator CreateScreenShotSub(UnityAction<Sprite> cb)
        {
            // Reading the screen is only valid after the frame has finished rendering.
            yield return new WaitForEndOfFrame();
            // Screen reads start at the bottom, so this skips a bottom strip: if ScalingHeight
            // returns 170 on a 1920-pixel-high screen, h is 1750 and rows 170 to 1919 are copied.
            var barHeight = ScreenUtility.ScalingHeight(170);
            var h = Screen.height - barHeight;
            var tex = new Texture2D(Screen.width, h, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, barHeight, Screen.width, h), 0, 0);
            tex.Apply();

            var data = tex.EncodeToPNG();
            File.WriteAllBytes(_SharePath, data);

            // With a callback the texture lives on inside the sprite and the caller must release
            // it; without one it is destroyed here.
            if (cb != null)
            {
                var sprite = Sprite.Create(tex, new Rect(0f, 0f, Screen.width, h), new Vector2(0.5f, 0.5f));
                cb(sprite);
            }
            else
            {
                Destroy(tex);
            }
        }

        protected void SavePicture(UnityAction cb)
        {
            StartCoroutine(SavePictureSub(cb));
        }

        private IEnumerator SavePictureSub(UnityAction cb)
        {
            // Copying to a separate file, overwriting any earlier one, means a later capture
            // writing the share path does not change the saved image; File.Copy throws if no
            // capture has written the share path yet.
            var path = Utility.Utility.GetPath("save.png");
            File.Copy(_SharePath, path, true);

            yield return new WaitForEndOfFrame();
            Plugins.SaveImage(path);

            cb?.Invoke();
        }
    }
}
