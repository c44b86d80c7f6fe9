// Stand-in for Contrib.Regex.RegexQuery of the Lucene.Net 3.0.3 contrib library, which is not
// served for Lucene.Net 4.8: a Lucene 4.8 MultiTermQuery for the terms of one field that a .NET
// regular expression matches anywhere in the term (Regex.IsMatch), as the contrib class did.
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace Contrib.Regex
{
    public class RegexQuery : MultiTermQuery
    {
        private readonly Term m_objTerm;

        public RegexQuery(Term p_objTerm) : base(p_objTerm.Field)
        {
            m_objTerm = p_objTerm;
        }

        protected override TermsEnum GetTermsEnum(Terms p_objTerms, AttributeSource p_objAttributes)
        {
            return new RegexTermsEnum(p_objTerms.GetEnumerator(), new System.Text.RegularExpressions.Regex(m_objTerm.Text));
        }

        public override string ToString(string p_strField)
        {
            return m_objTerm.ToString();
        }

        /// <summary>
        /// Walks every term of the field and keeps those that the expression matches.
        /// </summary>
        private class RegexTermsEnum : FilteredTermsEnum
        {
            private readonly System.Text.RegularExpressions.Regex m_objRegex;

            public RegexTermsEnum(TermsEnum p_objTerms, System.Text.RegularExpressions.Regex p_objRegex) : base(p_objTerms, false)
            {
                m_objRegex = p_objRegex;
            }

            protected override AcceptStatus Accept(BytesRef p_objTerm)
            {
                return m_objRegex.IsMatch(p_objTerm.Utf8ToString()) ? AcceptStatus.YES : AcceptStatus.NO;
            }
        }
    }
}
