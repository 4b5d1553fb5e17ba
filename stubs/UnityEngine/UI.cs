// Stand-in for Unity's UI components (UnityEngine.UI: Image, Text, Button) as plain state; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	/// <summary>
	/// no onClick here, unlike Unity's Button
	/// </summary>
	public class Button : Selectable {}
}
