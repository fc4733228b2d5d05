/*
 * Shows a window titled with the given program name, filled by read-only, vertically scrolling
 * usage text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpokenSoundUnderstander
{
	/*
	 *  Shows in plain text how to use the program
	 */
	public class Help : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox helpText;

		public Help(string programName)
		{
			InitializeComponent();
			this.Text = programName + " - Help";
		}

		private void InitializeComponent()
		{
			this.helpText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// helpText
			// 
			this.helpText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.helpText.Multiline = true;
			this.helpText.Name = "helpText";
			this.helpText.ReadOnly = true;
			this.helpText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.helpText.TabIndex = 0;
			this.helpText.Text = "Listening\r\n" +
				"Activate the program from the File menu, the tray icon's menu, a click on the picture or a left click on the tray icon. " +
				"While it is deactivated only the Activate phrase is acted upon.\r\n\r\n" +
				"Spoken behaviour\r\n" +
				"The behaviour rows of the Programs tab hold the phrases for Activate, Deactivate, Hide, Restore and Exit. " +
				"Only their phrase can be changed, and they cannot be removed.\r\n\r\n" +
				"Programs tab\r\n" +
				"Type the action in \"To do\" (or pick a file with \"...\") and the words to speak in \"Phrase\", then press Add. " +
				"Select a row to fill the boxes, then change one box and press Update, or press Remove. New clears the boxes. " +
				"Every change is saved to the grammar file at once.\r\n\r\n" +
				"Actions\r\n" +
				"An action is a program, a file, a web address (http or www) or a mailto address, which is started as it is, " +
				"or keys to press. A keys action starts with \"keys\" and chains the tokens f4_ f4- tab_ tab- alt_ alt- enter_ enter-, " +
				"where \"_\" presses the key and \"-\" releases it. For example \"keys alt_f4_f4-alt-\" presses Alt+F4.\r\n\r\n" +
				"Window\r\n" +
				"Hide and restore the window from the File menu, the tray icon's menu or a double click on the tray icon.\r\n\r\n" +
				"Tools tab\r\n" +
				"The microphone wizard and the speech wizard improve the accuracy of the recogniser.";
			// 
			// Help
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 320);
			this.Controls.Add(this.helpText);
			this.Name = "Help";
			this.ResumeLayout(false);

		}
	}
}
