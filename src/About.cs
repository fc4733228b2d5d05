/*
 * Shows a fixed-size dialog titled with the given program name, whose label adds the running
 * assembly's version on a second line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpokenSoundUnderstander
{
	/*
	 *  Shows the program's name and version
	 */
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label nameLabel;

		public About(string programName)
		{
			InitializeComponent();
			this.Text = "About " + programName;
			this.nameLabel.Text = programName + "\r\nVersion " + this.GetType().Assembly.GetName().Version;
		}

		private void InitializeComponent()
		{
			this.nameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(16, 16);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(208, 40);
			this.nameLabel.TabIndex = 0;
			// 
			// About
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 72);
			this.Controls.Add(this.nameLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "About";
			this.ResumeLayout(false);

		}
	}
}
