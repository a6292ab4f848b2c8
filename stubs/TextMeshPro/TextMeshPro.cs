// Stand-in for TextMeshPro (TMPro): text components holding their text, font and color (from Graphic).
namespace TMPro
{
	public class TMP_FontAsset : UnityEngine.Object { }

	public class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		public string text = "";
		public TMP_FontAsset font;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }
}
