using System.Drawing;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// A piece of a result's auto-preview text, drawn in the highlight colour when it is a hit.
    /// </summary>
    public class Tokens
    {
        public string Text;

        public bool IsHighlighted;

        public Color HighlightColor;

        public Tokens(string p_strText, bool p_blnIsHighlighted, Color p_objHighlightColor)
        {
            Text = p_strText;
            IsHighlighted = p_blnIsHighlighted;
            HighlightColor = p_objHighlightColor;
        }
    }
}
