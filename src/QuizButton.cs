using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Fires its callback on a double press: two left-button presses less than 0.5 seconds apart.
/// </summary>
public class QuizButton : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Image image;
    private Action _callBackMethod;
    
    private void Reset()
    {
        image = GetComponent<Image>();
    }


    private float lastClickTime=0; //lastClickTime in float
    private int clickCount=0; //ClickCount

    /// <summary>
    /// Event on the pointer the button is pressed 
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // The first press sets the time so the gap check below measures zero.
            if (lastClickTime <= 0)
            {
                lastClickTime = Time.realtimeSinceStartup;
            }
                
            if (Time.realtimeSinceStartup - lastClickTime < 0.5f)
            {
                clickCount++;
                // The count resets after firing, so a third quick press starts a new pair.
                if (clickCount >= 2)
                {
                    clickCount = 0;
                    _callBackMethod?.Invoke();
                }
            }
            else
            {
                // A slow press counts as the first of a new pair.
                clickCount = 1;
            }
            // The time updates on every left press, so the gap is measured between the last two
            // presses.
            lastClickTime = Time.realtimeSinceStartup;
        }
    }


    /// <summary>
    /// Set Call Back for when the button is clicked
    /// </summary>
    /// <param name="callBack">Unity Action that is passed as function call back</param>
    public void SetCallBack(Action callBack)
    {
        _callBackMethod = callBack;
    }

    /// <summary>
    /// Initialize the sprite for the  button
    /// </summary>
    /// <param name="m_sprite">Sprite that needs to be assigned to the button</param>
    public void SetSprite(Sprite m_sprite)
    {
        image.sprite = m_sprite;
    }

}
