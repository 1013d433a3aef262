/*
 * Turns pointer presses on a bet button into either a bet callback or a long-press callback, each
 * given the number name set by Init. A timer started by name with Invoke and the _isLongPressed
 * flag link the press and release handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using Random = UnityEngine.Random;

public class BetButtonScript : EventTrigger
{
    private const float LONG_PRESS_DURATION = 0.5f;

    private bool _isLongPressed;
    private Action<string> _betCallBack;
    private Action<string> _longPressCallBack;
    private string _numberName;

    public void Init(string numberName, Action<string> betCallBack, Action<string> longPressCallBack)
    {
        _numberName = numberName;
        _betCallBack = betCallBack;
        _longPressCallBack = longPressCallBack;
    }

    private void OnLongPressed()
    {
        _isLongPressed = true;
        _longPressCallBack?.Invoke(_numberName);
    }

    public override void OnPointerDown(PointerEventData data)
    {
        CancelInvoke("OnLongPressed");

        // Ids -1 and 0 are the left mouse button and the first touch, and these arm the 0.5 s
        // timer. Id -2, the right mouse button, fires the long press at once.
        if (data.pointerId == -1 || data.pointerId == 0)
        {
            _isLongPressed = false;
            CancelInvoke("OnLongPressed");
            Invoke("OnLongPressed", LONG_PRESS_DURATION);
        }
        else if (data.pointerId == -2)
        {
            OnLongPressed();
        }
    }

    public override void OnPointerUp(PointerEventData data)
    {
        CancelInvoke("OnLongPressed");

        // A release before 0.5 s places the bet. After a long press or a right-click the flag is
        // already set, so no bet is placed.
        if (!_isLongPressed)
        {
            _betCallBack?.Invoke(_numberName);
        }

        _isLongPressed = false;
    }
}
