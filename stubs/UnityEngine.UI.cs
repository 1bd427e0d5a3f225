// Stand-in for Unity's UI package (UnityEngine.UI), written for this game's scripts. Not Unity's
// code: a plain object model, nothing is drawn; shown text is printed when it changes.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public Sprite overrideSprite;
	}

	public class Text : Graphic
	{
		string m_text;

		public string text
		{
			get { return m_text; }
			set { m_text = Debug.ShowText(name, m_text, value); }
		}
	}

	/// <summary>
	/// A click is the host's: it calls the button's method. The button shows the Image beside it.
	/// </summary>
	public class Button : MonoBehaviour
	{
		public Image image { get { return GetComponent<Image>(); } }
	}
}
