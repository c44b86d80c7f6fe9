namespace SelriVel.Tools.SearchUI.Classes
{
    /// <summary>
    /// A combo box entry: the text shown (in the selected language) and the name the code uses.
    /// </summary>
    public class ComboBoxItem
    {
        private readonly string m_strDisplayText;

        public string ItemName { get; private set; }

        public ComboBoxItem(string p_strDisplayText, string p_strItemName)
        {
            m_strDisplayText = p_strDisplayText;
            ItemName = p_strItemName;
        }

        public override string ToString()
        {
            return m_strDisplayText;
        }
    }
}
