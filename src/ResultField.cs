/*
 * Shows a result string in a UI Text after stripping every curly brace, so "{a}" is displayed as
 * "a".
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class ResultField : MonoBehaviour
{
    [SerializeField] private Text _text;

    public void SetText(string value)
    {
        _text.text = SetCleanText(value);
    }
    
    public static string SetCleanText(string value)
    {
        var result = Regex.Replace(value, "", string.Empty);
        
        return result.Replace("{","").Replace("}", "");
    }
}
