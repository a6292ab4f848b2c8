/*
 * A chat panel. SendChatMessage sends the typed text, prefixed with the username, through the
 * player's CallCmdChat. AddToLog shows each received line as a pooled Text object under the
 * container, up to messageLimit lines, and ClearLog empties the log 10 seconds after the latest
 * line.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChatScript : MonoBehaviour 
{

	public GameObject messagePrefab;
	public int messagePoolId;
	
	public GameObject container;
	public int messageLimit;

	public InputField input;

	private string username;

	private Transform containerTrans;

	private WaitForSeconds clearWait = new WaitForSeconds(10.0f);

	void Awake()
	{
		containerTrans = container.transform;
	}

	void Start () 
	{
		EnableChat(false);
		// Read from the "username" PlayerPrefs key; SetUsername changes the name only in memory.
		username = PlayerPrefs.GetString("username");
	}

	public void SetUsername(string txt)
	{
		username = txt;
	}

	public string Username
	{
		get {
			return username;
		}
	}

	public void EnableChat(bool enable)
	{
		container.SetActive(enable);
		input.gameObject.SetActive(enable);
	}

	public void SendChatMessage()
	{
		GameController.instance.player.CallCmdChat(username + ": " + input.text);	
		input.text = string.Empty;
	}

	public void AddToLog(string log)
	{
		// Stopping the pending clear restarts the 10-second timer, so the log clears only after 10
		// seconds with no new line.
		StopCoroutine("ClearLog");

		FastPool pool = FastPoolManager.GetPool(messagePoolId, messagePrefab, true);

		// At the limit, the oldest line (the first child) goes back to the pool before the new
		// line is added as the last child.
		if (containerTrans.childCount >= messageLimit) {
			pool.FastDestroy( containerTrans.GetChild(0).gameObject );
		}

		GameObject go = pool.FastInstantiate(null);
		go.GetComponent<Text>().text = log;
		go.transform.SetParent(containerTrans, false);
		go.transform.SetAsLastSibling();

		StartCoroutine("ClearLog");
	}

	IEnumerator ClearLog()
	{
		yield return clearWait;
		
		for (int i = 0; i < containerTrans.childCount; i++) {
			FastPoolManager.GetPool(messagePoolId, messagePrefab, true).FastDestroy( containerTrans.GetChild(i).gameObject );
		}

	}
}
