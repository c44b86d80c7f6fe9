/*
 * Drives two small search dialogs on a UI thread through Ui.Run, filling their controls by name
 * and clicking their buttons, then checks what each dialog hands back. The name dialog must refuse
 * empty or already saved names and pass on a trimmed name with its note. The keyword dialog must
 * return the typed keywords as one comma list only on OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class SearchDialogTests
    {
        private static T Find<T>(Form p_form, string p_name) where T : Control
        {
            // Searches all nested controls and takes the first match; a missing name throws on the
            // index.
            return (T)p_form.Controls.Find(p_name, true)[0];
        }

        [Fact]
        public void AcceptSearchResultNameRefusesAnEmptyOrSavedName()
        {
            Ui.Run(() =>
            {
                var form = new AcceptSearchResultName(new List<string> { "old" });
                var accepted = new List<string>();
                form.OkButtonClickEvent += (name, note) => accepted.Add(name + "|" + note);
                form.Show();
                // The first click has an empty name and the second a name that is already saved;
                // neither may raise the event.
                Find<Button>(form, "btnOk").PerformClick();
                Find<TextBox>(form, "txtName").Text = "old";
                Find<Button>(form, "btnOk").PerformClick();
                Assert.Empty(accepted);
                // Surrounding spaces are dropped, so " new " is accepted as "new".
                Find<TextBox>(form, "txtName").Text = " new ";
                Find<TextBox>(form, "txtNote").Text = "a note";
                Find<Button>(form, "btnOk").PerformClick();
                Assert.Equal(new[] { "new|a note" }, accepted);
                form.Close();
            });
        }

        [Fact]
        public void KeywordFormHandsBackTypedKeywordsOnlyOnOk()
        {
            Ui.Run(() =>
            {
                foreach (string button in new[] { "btnCancel", "btnOk" })
                {
                    var form = new KeywordForm();
                    // The answer is registered before ShowDialog, which blocks until the handler
                    // has clicked a button.
                    Ui.AnswerNextDialog(null, dialog =>
                    {
                        // Empty lines, spaces and commas are separators, so this text becomes
                        // "invoice,order,refund".
                        Find<TextBox>(dialog, "txtKeywords").Text = "invoice\r\n\r\n order , refund\r\n";
                        Find<Button>(dialog, button).PerformClick();
                    });
                    form.ShowDialog();
                    // Cancel leaves the list empty, and no CSV file is named on either button.
                    Assert.Equal(button == "btnOk" ? "invoice,order,refund" : "", form.KeywordList);
                    Assert.Equal("", form.CSVFileName);
                    form.Dispose();
                }
            });
        }
    }
}
