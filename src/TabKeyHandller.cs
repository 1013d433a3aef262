/*
 * Gives a group of input fields keyboard navigation: Tab moves focus to the next field, wrapping
 * from the last to the first, and Enter or keypad Enter presses the assigned button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TabKeyHandller : MonoBehaviour
{

    [SerializeField] private InputField[] inputField;

    [SerializeField] private Button button;
    IEnumerator Start()
    {
        // Focus goes to the first field 0.1 s after start; inputField needs at least one entry or
        // this indexing fails.
        yield return new WaitForSeconds(0.1f);
        inputField[0].Select();
    }
    // Update is called once per frame
    void Update()
    {

        if(Input.GetKeyDown(KeyCode.Tab))
        {
            SelectNextField();
        }
        else if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnClickOnEnter();
        }
  
    }

    private void OnClickOnEnter()
    {
        if(button!=null)
        {
            // A missing or non-interactable button ignores Enter.
            if(button.interactable)
            {
                button.onClick?.Invoke();
            }
        }
    }

    void SelectNextField()
    {
        for(int i=0; i < inputField.Length;i++)
        {
            if(inputField[i].isFocused)
            {
                if(i<inputField.Length-1)
                {
                    inputField[i+1].Select();
                }
                else
                {
                    inputField[0].Select();
                }
            }
        }
    }
}
