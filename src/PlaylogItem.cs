/*
 * Shows one play-log row by writing a title and a value into two assigned Text fields.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlaylogItem : MonoBehaviour
{
    [SerializeField]
    Text titleText;
    [SerializeField]
    Text numText;

    public void Init(string title , string num)
    {
        titleText.text = title;
        numText.text = num;
    }
}
