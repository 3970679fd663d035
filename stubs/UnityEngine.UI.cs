// Stand-in for Unity's UI (UnityEngine.UI): Text and Image hold what would be drawn.
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
		public int fontSize = 14;
		public int resizeTextMinSize;
	}

	public class Image : Behaviour {
		public float fillAmount = 1f;
	}
}
