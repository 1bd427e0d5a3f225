/*
 * Saves a PNG of the screen with the screenshot button hidden. The button is shown again one
 * second after the save.
 */
using UnityEngine;
using System.Collections;

public class MxScreenshot : MonoBehaviour
{
	static MxScreenshot s_instance = null;

	Transform m_btnScreenshot;

	public static MxScreenshot GetInstance()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public void SetScreenshotButton(Transform p_button)
	{
		m_btnScreenshot = p_button;
	}

	public void CaptureScreenshot () {
		StartCoroutine(DoCaptureScreenshot());
	}
	
	public IEnumerator DoCaptureScreenshot() {
		MxUtils.EndableObject(m_btnScreenshot, false);
		// Waits until rendering finishes, so ReadPixels reads the completed frame.
		yield return new WaitForEndOfFrame();
		// Outside the editor, the pixels are copied into an RGB24 texture, encoded, freed and then
		// written; in the editor, Unity's capture call is used instead.
		if (!Application.isEditor) {
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
			tex.Apply();
			byte[] imageByte = tex.EncodeToPNG();
			DestroyImmediate(tex);
			string fileName = MxUtils.MakeScreenShotFilename();
			System.IO.File.WriteAllBytes(fileName, imageByte);
		} else {
			Application.CaptureScreenshot(MxUtils.MakeScreenShotFilename());
		}
		yield return new WaitForSeconds(1.0f);
		MxUtils.EndableObject(m_btnScreenshot, true);
	}
}
