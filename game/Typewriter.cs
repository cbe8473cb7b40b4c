/*
 * Reveals a label's text one character at a time. TypeWrite wraps the label's text once, appends a
 * character whenever its delay has passed, and stops after the last one. Typing (also at OnEnable)
 * clears the cached label and offset, so the next run starts over from the label's current text.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Typewriter effect attached to an UI label.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class Typewriter : MonoBehaviour
{
    public bool quest = false;
    public UIDraggablePanel drag;
    public float updateFrequency = 0.05f;

	/// <summary>
	/// Number of characters per second.
	/// </summary>

	public int charsPerSecond = 40;
	UILabel mLabel;
	string mText;
	int mOffset = 0;
	float mNextChar = 0f;

	IEnumerator TypeWrite ()
	{		

		while (true) 
		{
			if (mLabel == null) 
			{
				mLabel = GetComponent<UILabel> ();
				mText = mLabel.font.WrapText(mLabel.text, mLabel.lineWidth / mLabel.cachedTransform.localScale.x, 1, true);
			}

			// At most one character appears per pass, so the rate cannot exceed 1/updateFrequency,
			// which is 20 per second with the default 0.05.
			if (mOffset < mText.Length && mNextChar <= Time.time) 
			{
				charsPerSecond = Mathf.Max (1, charsPerSecond);
				float delay = 1f / charsPerSecond;
				char c = mText [mOffset];
				// At 40 characters per second, the usual 0.025 s delay becomes 0.1 s after these
				// characters.
				if (c == '.' || c == '\n' || c == '!' || c == '?')
					delay *= 4f;
				mNextChar = Time.time + delay;
				mLabel.text = mText.Substring (0, ++mOffset);
			}

			if (mOffset >= mText.Length) 
			{
				StopCoroutine ("TypeWrite");
			}

			yield return new WaitForSeconds(updateFrequency);
		}
	}


    void OnEnable()
    {
        Typing();
        drag.Start();
        StartCoroutine("TypeWrite");
    }

    void Typing()
    {
        mLabel = null;
        mOffset = 0;
    }
}
