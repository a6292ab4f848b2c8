// Stand-in for GUI Animator's GUIAnimSystem: MoveIn shows a panel, MoveOut hides it, at once.
using UnityEngine;

public class GUIAnimSystem
{
	public static readonly GUIAnimSystem Instance = new GUIAnimSystem();
	public void MoveIn(Transform trans, bool isRecursive) { trans.gameObject.SetActive(true); }
	public void MoveOut(Transform trans, bool isRecursive) { trans.gameObject.SetActive(false); }
}
