using System;
using System.Drawing;

namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// How a highlight token matches: as a word, at the start or end of the text, or as a regular
    /// expression.
    /// </summary>
    public enum RegularExpressionTemplate
    {
        None,
        StartsWith,
        EndsWith,
        RegularExpression
    }

    /// <summary>
    /// A searched word that the previews show highlighted in its colour. Kept with saved results.
    /// </summary>
    [Serializable]
    public class HighlightTokens
    {
        public string value;

        public Color color;

        public RegularExpressionTemplate objRegexTemplate;

        public HighlightTokens(string p_strValue, Color p_objColor) : this(p_strValue, p_objColor, RegularExpressionTemplate.None)
        {
        }

        public HighlightTokens(string p_strValue, Color p_objColor, RegularExpressionTemplate p_objRegexTemplate)
        {
            value = p_strValue;
            color = p_objColor;
            objRegexTemplate = p_objRegexTemplate;
        }
    }
}
