// Stand-in for TextMesh Pro: the text that the game sets (there is no renderer).
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
