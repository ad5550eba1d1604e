/*
 * Unless the system language is Japanese, replaces the Text content with englishText and applies
 * englishFontSize when it is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
	[SerializeField]
	[TextArea(3,10)]
	private string englishText;
	[SerializeField]
	private int englishFontSize;

	void Start()
	{
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			var text = GetComponent<Text>();
			text.text = englishText;

			if (englishFontSize != 0) {
				text.fontSize = englishFontSize;
			}
		}
	}
}
