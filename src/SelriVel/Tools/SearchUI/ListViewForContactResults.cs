namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Contact results: the rows the contact table gives, without auto preview.
    /// </summary>
    internal class ListViewForContactResults : ListViewForResults
    {
        public ListViewForContactResults(DataTableWithPaging p_objDataTableWithPaging) : base(p_objDataTableWithPaging)
        {
        }
    }
}
