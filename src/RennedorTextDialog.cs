using System.Windows.Forms;

namespace ClassLib
{
    /// <summary>
    /// Shows a text read-only in a rich text box that fills the window.
    /// </summary>
    public class RennedorTextDialog : Form
    {
        private RichTextBox richTextBox;

        public RennedorTextDialog()
        {
            richTextBox = new RichTextBox();
            richTextBox.Dock = DockStyle.Fill;
            richTextBox.ReadOnly = true;
            richTextBox.Name = "richTextBox";
            Controls.Add(richTextBox);
            ClientSize = new System.Drawing.Size(600, 400);
        }

        public void SetRichBoxText(string text)
        {
            richTextBox.Text = text;
        }
    }
}
