// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites keep their sprite name and colour (there is no
// art), a UI item sends its click message to its target, a scrollable area keeps its length and value.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	// A tap: the click message goes to the target, with this item as its argument.
	public void SimulateClick() {
		if (sendMessageTarget != null && SendMessageOnClickMethodName != "") {
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
	public float Value;
}
