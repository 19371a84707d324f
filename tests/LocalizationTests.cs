using System.Resources;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Util;
using Xunit;

namespace Tests
{
    public class LocalizationTests
    {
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

        [Fact]
        public void UpdateControlPutsResourceTextsOntoFormAndFields()
        {
            LocalizationManager.Resource = new ResourceManager("Tests.Texts", typeof(LocalizationTests).Assembly);
            using (var form = new MainForm())
            {
                LocalizationManager.UpdateControl(form);
                Assert.Equal(new[] { "Main window", "Hello", "File", "Name", "Save" }, form.Texts);
            }
        }
    }
}
