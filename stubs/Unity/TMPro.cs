// Stand-in for TextMeshPro: a label is a component that holds its text. The labels are the screen.
namespace TMPro
{
	public class TMP_Text : UnityEngine.MonoBehaviour
	{
		public string text = "";
	}
}
