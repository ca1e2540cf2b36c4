/*
 * Captures the screen to shareimage.png and opens the native share view with a score.
 * CaptureScaled saves a cropped portrait PNG under persistentDataPath, while CaptureInGame uses
 * Unity's screenshot call at the end of the next frame. Both share methods first store the image
 * path and the share text in PlayerPrefs.
 */
using System.Collections;
using System.IO;
using Telrolin.Game.Utils;
using Telrolin.Plugins.ExternalServices;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Telrolin.ArcadeMachine
{
	public class ScreenCapture : SingletonInstance<ScreenCapture>
	{
		public void CaptureScaled()
		{
			// Crops a centred 9:16 portrait strip at full screen height. For example, a screen
			// 1920 high gives a strip 1080 wide starting at (screen width - 1080) / 2. A screen
			// narrower than 9:16 gives a full-width strip, centred in height.
			int width = Mathf.Min((int)(Screen.height*9f/16f), Screen.width);
			int height = (int)(width*16f/9f);
			Texture2D tex = new Texture2D(width, height);
			// ReadPixels copies from the currently active render target, so this must run after
			// the frame has been drawn.
			tex.ReadPixels(new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height), 0, 0);
			tex.Apply();
			byte[] bytes = tex.EncodeToPNG();
			Destroy(tex);
            var path = Application.persistentDataPath + "/shareimage.png";
            Debug.Log(path);
			File.WriteAllBytes(path, bytes);
		}

		public IEnumerator CaptureInGameRoutine()
		{
			// Waiting for the end of the frame lets rendering finish before the screenshot is
			// taken.
			yield return new WaitForEndOfFrame();

			UnityEngine.ScreenCapture.CaptureScreenshot("shareimage.png");
			yield return new WaitForSeconds(1f);
		}

		public void CaptureInGame()
		{
			StartCoroutine(CaptureInGameRoutine());
		}

		public void OpenShareViewNative(bool fromMenu)
		{
			// From the menu the saved high score is shared; otherwise the score of the current
			// game is shared.
			int score = fromMenu ? SingletonInstance<AppData>.Instance.Highscore : SingletonInstance<AppData>.Instance.Score;

			SaveDataInPrefs(score);

			SingletonInstance<ExternalServiceController>.Instance.OpenShareView(score.ToString(), null);
		}

		public void OpenShareViewNativeWithImage(bool fromMenu)
		{
			int score = fromMenu ? SingletonInstance<AppData>.Instance.Highscore : SingletonInstance<AppData>.Instance.Score;

            SaveDataInPrefs(score);

			SingletonInstance<ExternalServiceController>.Instance.OpenShareView(score.ToString(), PlayerPrefs.GetString("shareimage"));
		}

		private void SaveDataInPrefs(int score)
		{
			string path = Application.persistentDataPath + "/shareimage.png";

            PlayerPrefs.SetString("shareimage", path);

            PlayerPrefs.SetString("sharetext", string.Format("My score is {0} in Basketball Arcade Machine!", score));
		}
	}
}
