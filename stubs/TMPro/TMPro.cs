// Stand-in for TextMeshPro: a text graphic with font size, alignment and a count of visible characters
// (rich-text tags left out). Nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left,
        Center
    }

    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] private string textValue = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Left;
        public int maxVisibleCharacters = 99999;

        public string text { get => textValue; set => textValue = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;

        /// <summary>The colour's alpha; the canvas alpha that CrossFadeAlpha moves stays apart.</summary>
        public float alpha
        {
            get => color.a;
            set => color = new Color(color.r, color.g, color.b, value);
        }

        /// <summary>The text as shown: tags left out, cut at maxVisibleCharacters.</summary>
        public string VisibleText
        {
            get
            {
                string plain = Regex.Replace(textValue, "<.*?>", "");
                return plain.Length > maxVisibleCharacters ? plain.Substring(0, maxVisibleCharacters) : plain;
            }
        }

        public TMP_TextInfo textInfo => new TMP_TextInfo { characterCount = Regex.Replace(textValue, "<.*?>", "").Length };
    }

    public class TextMeshProUGUI : TMP_Text { }
}
