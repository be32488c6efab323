/*
 * Types a right-to-left string into a TextMeshPro label one character at a time, playing a sound
 * while it types.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Linq;


using RTLTMPro;

public class TextAnimation : MonoBehaviour
{
    #region Script
    [SerializeField]
    public TextMeshProUGUI TextMeshPro;

    [SerializeField]
    private float TypingDelay = 0.1f;

    [SerializeField]
    private AudioSource _audioSource;
	#endregion

    [SerializeField]
    [TextArea]
    private string Text;

    private RTLSupport _support;
    // Use this for initialization
    void Start()
    {
        // Replaces any AudioSource set in the Inspector with the one on this object.
        _audioSource = GetComponent<AudioSource>();

        StartCoroutine(TypingText());
    }

    protected virtual string GetFixedText(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }
        if (_support == null)
        {
            _support = new RTLSupport();
        }
        input = _support.FixRTL(input);
        // After FixRTL the characters are reversed, so "abc" becomes "cba".
        input = input.Reverse().ToArray().ArrayToString();
        return input;
    }

    IEnumerator TypingText()
    {
        string fixedText = GetFixedText(Text);

        TextMeshPro.text = "";
        foreach (var LetterTyped in fixedText)
        {
            // Each character waits TypingDelay first, so 20 characters take about 2 seconds at a
            // delay of 0.1.
            yield return new WaitForSeconds(TypingDelay);
            if (!_audioSource.isPlaying)
                _audioSource.Play();

            TextMeshPro.text += LetterTyped;
        }
        // Pausing keeps the clip's position for the next Play.
        _audioSource.Pause();
    }
}
