/*
 * Appends each given string to the end of the linked UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppendCharacter: MonoBehaviour
{
    public Text text;
    
    public void AppendText(string textToAppend)
    {
        text.text += textToAppend;
    }
}
