using UnityEngine;
using System.Collections;

/// <summary>
/// Small helpers shared by the game's managers.
/// </summary>
public class MxUtils
{
	public static void EndableObject(Transform p_object, bool p_enable)
	{
		p_object.gameObject.SetActive(p_enable);
	}

	public static void ChangeText(TextMesh p_text, string p_string)
	{
		p_text.text = p_string;
	}

	public static void ChangeText(Transform p_object, string p_string)
	{
		ChangeText(p_object.GetComponent<TextMesh>(), p_string);
	}

	/// <summary>
	/// Moves in equal steps, one a frame, then puts the object exactly at the target.
	/// </summary>
	public static IEnumerator MoveTo(Transform p_object, Vector3 p_moveTo, int p_frame)
	{
		Vector3 vecPer = (p_moveTo - p_object.position) / p_frame;
		for (int i = 0; i < p_frame; i++) {
			p_object.position += vecPer;
			yield return null;
		}
		p_object.position = p_moveTo;
	}

	public static void ScaleTo(Transform p_object, float p_scale)
	{
		p_object.localScale = new Vector3(p_scale, p_scale, p_scale);
	}

	public static string MakeScreenShotFilename()
	{
		string name = "screenshot_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png";
		return System.IO.Path.Combine(Application.persistentDataPath, name);
	}
}
