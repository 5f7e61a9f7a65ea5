/*
 * Scrolls notification messages across the screen from right to left, one at a time, in the order
 * received. ShowNotify appends to _listSentence and starts the first message only when nothing is
 * moving. Update moves the text each frame until it passes desPos. OnCompleteMove then drops the
 * finished message and either starts the next one or hides the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageNotifyView : MonoBehaviour
{
    public Transform TranformTextNotify;
    public Text TextNotify;
    public float desPos;
    private bool _isActiveNotify;
    private List<string> _listSentence;
    private const int Speed = 200;
    private RectTransform _rectTranformTextNotify;

    private void Awake()
    {
        _rectTranformTextNotify = TextNotify.rectTransform;
        _listSentence = new List<string>();
    }

    private void Update()
    {
        if(_isActiveNotify)
        {
            var posX = TranformTextNotify.localPosition.x;
            // Movement is scaled by frame time, so the text travels 200 units per second whatever
            // the frame rate.
            posX -= Time.deltaTime*Speed;
            TranformTextNotify.localPosition = new Vector3(posX, TranformTextNotify.localPosition.y, 0);
            if (posX < desPos)
            {
                _isActiveNotify = false;
                OnCompleteMove();
            }
        }
    }

    public void ShowNotify(string message)
    {
        transform.SetAsLastSibling();

        gameObject.SetActive(true);
        _listSentence.Add(message);
        if (!_isActiveNotify)
        {
            // The message at the head of the list is the one displayed, and it stays there until
            // its scroll ends.
            SetUpSentence(_listSentence[0]);
        }
    }

    public void HideNotify()
    {
        gameObject.SetActive(false);
    }

    private void SetUpSentence(string sentence)
    {
        TextNotify.text = sentence;

        var textWidth = LayoutUtility.GetPreferredWidth(TextNotify.rectTransform);

        _rectTranformTextNotify.sizeDelta = new Vector2(textWidth, 100);

        // E.g. with a 1080-wide screen and 500-wide text, the text starts at x 1080 and stops once
        // x drops below -1580.
        var desX = Screen.width + textWidth;
        TranformTextNotify.localPosition = new Vector3(Screen.width, TranformTextNotify.localPosition.y, 0);
        _isActiveNotify = true;
        desPos = -desX;
    }

    private void OnCompleteMove()
    {
        _listSentence.RemoveAt(0);
        if (_listSentence.Count > 0)
        {
            SetUpSentence(_listSentence[0]);
        }
        else
        {
            HideNotify();
        }
    }
}
