/*
 * Exercises the main window's grid, menus, picture, tabs and spoken commands through its private
 * fields, which are read by reflection. Each test rebuilds the window on a freshly copied
 * Grammar.xml, so edits made by one test do not reach another. Spoken input is fed through the
 * recognition context's Hear and then pumped on the test thread. Modal error boxes are closed by a
 * timer so that a test can check their title and go on.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SpeechLib;
using Xunit;

namespace SpokenSoundUnderstander.Tests
{
	/*
	 *  Drives the main window as Main creates it. GUI reads its data from bin/ under
	 *  Application.StartupPath, which under dotnet test is the test host's folder, so each test
	 *  first copies the built runtime data, with a fresh Grammar.xml, there.
	 */
	public class GUITests : IDisposable
	{
		private GUI gui;
		/// <summary>
		/// Handler exceptions are written to standard error rather than thrown, so hear checks that
		/// this log stays empty.
		/// </summary>
		private StringWriter errors = new StringWriter();
		private string grammarFile = Path.Combine(Application.StartupPath, "bin", "Grammar.xml");

		public GUITests()
		{
			// The copy overwrites files left by an earlier test, so every test starts from the
			// built Grammar.xml.
			Directory.CreateDirectory(Path.GetDirectoryName(this.grammarFile));
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin")))
			{
				File.Copy(file, Path.Combine(Path.GetDirectoryName(this.grammarFile), Path.GetFileName(file)), true);
			}
			// Standard error is redirected before the window is built, so anything written to it
			// from then on lands in errors.
			Console.SetError(this.errors);
			this.gui = new GUI();
			this.gui.Show();
		}

		public void Dispose()
		{
			this.gui.Dispose();
		}

		private T field<T>(string name)
		{
			// GetField returns null for an unknown name, which makes GetValue throw a
			// NullReferenceException. A field of another type fails the cast.
			return (T)typeof(GUI).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.gui);
		}

		private DataTable grid()
		{
			return (DataTable)this.field<DataGrid>("dataGrid").DataSource;
		}

		private void add(string action, string phrase)
		{
			// New is pressed first, then the action and phrase boxes are filled and the insert
			// button is pressed.
			this.field<Button>("newButton").PerformClick();
			this.field<TextBox>("textBox1").Text = action;
			this.field<TextBox>("textBox2").Text = phrase;
			this.field<Button>("insertButton").PerformClick();
		}

		private void hear(string line)
		{
			// Hear only posts the line to the thread that created the context. DoEvents runs the
			// posted work here, before the error log is checked.
			this.field<SpSharedRecoContext>("objRecoContext").Hear(line);
			Application.DoEvents();
			Assert.Equal("", this.errors.ToString());
		}

		/*
		 *  Runs an action that shows a modal box, closes the box, and returns its title
		 */
		private string closeModal(Action action)
		{
			string title = null;
			// A Windows Forms timer ticks on this thread while the modal box's own message loop
			// runs inside action. It takes the first modal form it finds, then stops and closes
			// it. If no box appears, title stays null.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Modal)
					{
						title = form.Text;
						timer.Stop();
						form.Close();
						return;
					}
				}
			};
			timer.Start();
			action();
			timer.Dispose();
			return title;
		}

		[Fact]
		public void StartShowsGrammarRowsDeactivated()
		{
			DataTable data = this.grid();
			// Five behaviour rows come first, then the two program rows of the copied grammar at
			// indexes 5 and 6.
			Assert.Equal(7, data.Rows.Count);
			Assert.Equal("EAR WAX 9 behaviour:", data.Rows[0][0]);
			Assert.Equal("Exit", data.Rows[4][1]);
			Assert.Equal(new object[] { "Open website", "www.example.com", "open web page" }, data.Rows[5].ItemArray);
			// The same bitmap and icon instances show that the window starts deactivated.
			Assert.Same(this.field<System.Drawing.Bitmap>("deactiveImg"), this.field<PictureBox>("pictureBox").Image);
			Assert.Same(this.field<System.Drawing.Icon>("deactiveIcon"), this.field<NotifyIcon>("notifyIcon").Icon);
		}

		[Fact]
		public void AddWritesGrammarAndGrid()
		{
			this.add("notepad.exe", "write notes");
			Assert.Equal(new object[] { "Run program", "notepad.exe", "write notes" }, this.grid().Rows[7].ItemArray);
			// The action is written as the phrase element's DISP attribute, and the spoken words
			// as its text.
			Assert.Contains("<P DISP=\"notepad.exe\">write notes</P>", File.ReadAllText(this.grammarFile));
		}

		[Fact]
		public void AddRefusesEmptyBoxAndExistingPhrase()
		{
			string before = File.ReadAllText(this.grammarFile);
			// An empty phrase brings up the error box and leaves the grid and the file as they
			// were.
			Assert.Equal("SHIT !!", this.closeModal(() => this.add("notepad.exe", "")));
			// A typed phrase that exists turns the button into "Update", so the caption is set back
			// to reach Add's own check.
			Assert.Equal("SHIT !!", this.closeModal(delegate
			{
				this.field<TextBox>("textBox2").Text = "hide";
				this.field<Button>("insertButton").Text = "Add";
				this.field<Button>("insertButton").PerformClick();
			}));
			Assert.Equal(7, this.grid().Rows.Count);
			Assert.Equal(before, File.ReadAllText(this.grammarFile));
		}

		[Fact]
		public void SelectingRowsLocksBehaviourAndUpdateRewritesPhrase()
		{
			// DataGridCell takes the row first, so row 2 here is the Hide behaviour row. Its
			// action box and Remove stay locked.
			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(2, 0);
			Assert.Equal("Hide", this.field<TextBox>("textBox1").Text);
			Assert.False(this.field<TextBox>("textBox1").Enabled);
			Assert.False(this.field<Button>("removeButton").Enabled);
			this.field<TextBox>("textBox2").Text = "hide it";
			// Typing a new phrase and then the old one back still leaves Remove disabled for a
			// behaviour row.
			this.field<TextBox>("textBox2").Text = "hide";
			Assert.False(this.field<Button>("removeButton").Enabled);

			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(5, 0);
			this.field<TextBox>("textBox2").Text = "open the page";
			Assert.True(this.field<TextBox>("textBox1").Enabled);
			// Editing the phrase of the selected row turns the insert button into Update.
			Assert.Equal("Update", this.field<Button>("insertButton").Text);
			this.field<Button>("insertButton").PerformClick();
			Assert.Equal("open the page", this.grid().Rows[5][2]);
			Assert.Contains(">open the page</P>", File.ReadAllText(this.grammarFile));
			// The old phrase is gone from the file, so the update replaces it rather than adding a
			// row.
			Assert.DoesNotContain("open web page", File.ReadAllText(this.grammarFile));

			// Only the selected row changes, though another row then shares its action, and a
			// phrase that another row holds is refused.
			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(6, 0);
			this.field<TextBox>("textBox1").Text = "www.example.com";
			this.field<Button>("insertButton").PerformClick();
			Assert.Equal(new object[] { "www.example.com", "open the page" }, new object[] { this.grid().Rows[5][1], this.grid().Rows[5][2] });
			Assert.Equal(new object[] { "www.example.com", "close that" }, new object[] { this.grid().Rows[6][1], this.grid().Rows[6][2] });
			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(5, 0);
			this.field<TextBox>("textBox2").Text = "hide";
			// "hide" already belongs to a behaviour row, so the update is refused and row 5 keeps
			// its phrase.
			Assert.Equal("SHIT !!", this.closeModal(() => this.field<Button>("insertButton").PerformClick()));
			Assert.Equal("open the page", this.grid().Rows[5][2]);
		}

		[Fact]
		public void RemoveDeletesRowFromGrammarAndGrid()
		{
			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(5, 0);
			this.field<Button>("removeButton").PerformClick();
			Assert.Equal(6, this.grid().Rows.Count);
			Assert.DoesNotContain("open web page", File.ReadAllText(this.grammarFile));

			// A table without its five behaviour rows cannot be written, and the file is kept.
			string before = File.ReadAllText(this.grammarFile);
			this.grid().Rows.RemoveAt(0);
			this.grid().Rows.RemoveAt(0);
			this.field<DataGrid>("dataGrid").CurrentCell = new DataGridCell(4, 0);
			Assert.Throws<IndexOutOfRangeException>(() => this.field<Button>("removeButton").PerformClick());
			Assert.Equal(before, File.ReadAllText(this.grammarFile));
		}

		[Fact]
		public void MenuAndPictureActivateAndDeactivate()
		{
			// Activating from the main menu also changes the caption of the other Activate item,
			// the picture and the tray icon.
			this.field<MenuItem>("menuItemMMActivate").PerformClick();
			Assert.Equal("Deactivate", this.field<MenuItem>("menuItemActivate").Text);
			Assert.Same(this.field<System.Drawing.Bitmap>("activeImg"), this.field<PictureBox>("pictureBox").Image);
			Assert.Same(this.field<System.Drawing.Icon>("activeIcon"), this.field<NotifyIcon>("notifyIcon").Icon);

			// The click handler is invoked directly with a null sender, and it toggles the state
			// back.
			typeof(GUI).GetMethod("pictureBox_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.gui, new object[] { null, EventArgs.Empty });
			Assert.Equal("Activate", this.field<MenuItem>("menuItemMMActivate").Text);
			Assert.Same(this.field<System.Drawing.Bitmap>("deactiveImg"), this.field<PictureBox>("pictureBox").Image);
		}

		[Fact]
		public void MenuHidesAndRestoresWindow()
		{
			// Hiding from one menu and restoring from the other swaps the captions of both items.
			this.field<MenuItem>("menuItemRestore").PerformClick();
			Assert.False(this.gui.Visible);
			Assert.Equal("Restore", this.field<MenuItem>("menuItemMMHide").Text);
			this.field<MenuItem>("menuItemMMHide").PerformClick();
			Assert.True(this.gui.Visible);
			Assert.Equal("Hide", this.field<MenuItem>("menuItemRestore").Text);
		}

		[Fact]
		public void HelpAndAboutOpen()
		{
			this.field<TabControl>("tabControl1").SelectedIndex = 1;
			this.field<Button>("button1").PerformClick();
			this.field<MenuItem>("menuItemAbout").PerformClick();
			// Both forms are found open after PerformClick has returned, so they are shown without
			// blocking.
			Form help = Application.OpenForms["Help"];
			Form about = Application.OpenForms["About"];
			Assert.Equal("EAR WAX 9 - Help", help.Text);
			Assert.Equal("About EAR WAX 9", about.Text);
			help.Close();
			about.Close();
		}

		[Fact]
		public void WizardDeactivatesAndShowsRecogniserUI()
		{
			this.field<MenuItem>("menuItemMMActivate").PerformClick();
			this.field<TabControl>("tabControl1").SelectedIndex = 1;
			// The microphone wizard runs in a modal box titled with the program name, and it
			// leaves the program deactivated.
			Assert.Equal("EAR WAX 9", this.closeModal(() => this.field<Button>("micWizButton").PerformClick()));
			Assert.False(this.field<bool>("active"));
		}

		[Fact]
		public void BehaviourPhrasesActOnlyInTheirState()
		{
			// "hide" is ignored while the program is deactivated, and acted on once "activate" has
			// been heard.
			this.hear("hide");
			Assert.True(this.gui.Visible);
			this.hear("activate");
			Assert.True(this.field<bool>("active"));
			this.hear("hide");
			Assert.False(this.gui.Visible);
			this.hear("restore");
			Assert.True(this.gui.Visible);
			this.hear("deactivate");
			Assert.False(this.field<bool>("active"));
		}

		[Fact]
		public void ProgramsPhraseStartsItsAction()
		{
			string marker = "/tmp/spokensoundunderstander-ran";
			string script = "/tmp/spokensoundunderstander-action.sh";
			File.Delete(marker);
			File.WriteAllText(script, "#!/bin/sh\ntouch " + marker + "\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			this.add(script, "run my script");
			this.hear("activate");
			// "please run script" shares the words run and script with the added phrase, so it is
			// matched although it is not exact.
			this.hear("please run script");
			Assert.Equal(script, this.field<Label>("matchLabel").Text);
			// The script runs in its own process, so the marker is polled for up to 50 × 100 ms,
			// or five seconds.
			for (int i = 0; i < 50 && !File.Exists(marker); i++)
			{
				Thread.Sleep(100);
			}
			Assert.True(File.Exists(marker));

			// A target that cannot be started is reported, not thrown.
			this.add("/tmp/spokensoundunderstander-missing", "start missing program");
			// A target that fails to start ends in the error box.
			Assert.Equal("SHIT !!", this.closeModal(() => this.hear("start missing program")));
		}

		[Fact]
		public void LevelMovesBarOnlyWhileActive()
		{
			// "40" parses as a level from 0 to 100, so it is not an utterance. It is ignored until
			// the program is activated.
			this.hear("40");
			Assert.Equal(0, this.field<ProgressBar>("progressBar").Value);
			this.hear("activate");
			this.hear("40");
			Assert.Equal(40, this.field<ProgressBar>("progressBar").Value);
		}

		[Fact]
		public void KeyboardPhrasePressesKeys()
		{
			this.add("keys tab_tab-", "next field");
			this.hear("activate");
			this.hear("next field");
			// A keys action shows "Keyboard command" in the label instead of its own text.
			Assert.Equal("Keyboard command", this.field<Label>("matchLabel").Text);
		}
	}
}
