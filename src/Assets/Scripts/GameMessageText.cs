/*
 * Shows messages from the ShowMessage event in this Text and clears them two seconds later,
 * widening each space to five spaces. A new message stops the previous clearing coroutine and
 * restarts the timer, so only the latest message's timer clears the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMessageText : MonoBehaviour
{
    private Text text;
    private float newMsgTime;
    private static float DisplayMsgTime = 2;

    private IEnumerator msgDisplay;

    void Start()
    {
        text = GetComponent<Text>();
        CommonEvents.ShowMessage += GameMessageHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.ShowMessage -= GameMessageHandler;
    }

    private void GameMessageHandler(string msg)
    {
        msg = msg.Replace(" ", "     ");

        if (msgDisplay != null)
        {
            // Without this, the older coroutine would clear the new message before its two seconds
            // are up.
            StopCoroutine(msgDisplay);
        }

        text.text = msg;
        newMsgTime = Time.timeSinceLevelLoad;
        msgDisplay = MessageDisplay();
        StartCoroutine(msgDisplay);
    }

    private IEnumerator MessageDisplay()
    {
        while (true)
        {
            if (Time.timeSinceLevelLoad > newMsgTime + DisplayMsgTime)
            {
                text.text = string.Empty;
                yield break;
            }

            yield return null;
        }
    }
}
