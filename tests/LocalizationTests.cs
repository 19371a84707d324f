/*
 * Checks that LocalizationManager puts texts from the test assembly's Texts resources onto a form
 * and its members, and that it switches to a culture those resources contain.
 */
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Util;
using Xunit;

namespace Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// Only label is added to Controls, and only it and the form get a Name, yet all five texts
        /// are expected, so UpdateControl has to reach the menu item, column and button through the
        /// form's fields.
        /// </summary>
        class MainForm : Form
        {
            private Label label = new Label { Name = "label" };
            private ToolStripMenuItem fileMenu = new ToolStripMenuItem();
            private DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            private ButtonItem saveButton = new ButtonItem();

            public MainForm()
            {
                Name = "MainForm";
                Controls.Add(label);
            }

            public string[] Texts => new[] { Text, label.Text, fileMenu.Text, nameColumn.HeaderText, saveButton.Text };
        }

        public LocalizationTests()
        {
            // xUnit builds a new instance for each test, so every test starts with this resource
            // manager set.
            LocalizationManager.Resource = new ResourceManager("Tests.Texts", typeof(LocalizationTests).Assembly);
        }

        [Fact]
        public void UpdateControlPutsResourceTextsOntoFormAndFields()
        {
            using (var form = new MainForm())
            {
                LocalizationManager.UpdateControl(form);
                Assert.Equal(new[] { "Main window", "Hello", "File", "Name", "Save" }, form.Texts);
            }
        }

        [Fact]
        public void SelectLanguageSwitchesToACultureThatTheResourcesHold()
        {
            // SelectLanguage changes the thread's UI culture, so the finally block restores it for
            // later tests on the same thread.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Assert.True(LocalizationManager.SelectLanguage("de-DE"));
                Assert.Equal("de-DE", LocalizationManager.SelectedLanguage);
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("Hauptfenster", LocalizationManager.GetString("MainForm_MainForm"));
                Assert.True(LocalizationManager.IsLanguageSupported("de-DE"));
                Assert.False(LocalizationManager.IsLanguageSupported("fr-FR"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
