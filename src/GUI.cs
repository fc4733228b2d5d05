/*
 * Runs a speech-controlled launcher window. A SAPI shared recognizer loads an XML command grammar
 * from the bin folder beside the executable, and each recognised phrase is dispatched by its rule
 * name. The five fixed rules control the window (activate, deactivate, hide, restore, exit), and
 * the Programs rule sends a key sequence or passes the text to Process.Start. The same grammar
 * file is parsed into a three-column table (type, action, phrase) shown in a read-only grid, and
 * the Programs tab text boxes edit that table; each Add, Update or Remove rewrites the file,
 * reloads it into the engine and parses it into a new table. The active flag is the shared switch:
 * while it is false, recognition only reaches the Activate rule and the audio meter stays still.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;

using SpeechLib;


namespace SpokenSoundUnderstander
{
	public partial class GUI : System.Windows.Forms.Form
	{
		/// <summary>
		/// programName is the window title and also builds the Type text "&lt;programName&gt;
		/// behaviour:" that marks the five fixed command rows. fillGrid writes that marker, and
		/// saveData, the grid handler and the text box handler compare against it, so they all
		/// follow this value together. grammarFile is resolved against applicationPath, the bin
		/// folder under the startup path, where the graphics are also loaded from.
		/// </summary>
		private string programName, grammarFile, applicationPath;
		private SpSharedRecoContext objRecoContext;
		private ISpeechRecoGrammar grammar;
		/// <summary>
		/// True while recognised commands are acted on. Apart from the constructor, only activate
		/// and deactivate set it, and they keep the tray icon, the picture and both Activate menu
		/// captions in step with it.
		/// </summary>
		private bool active;
		private Icon activeIcon, deactiveIcon;
		private Bitmap activeImg, deactiveImg;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.TabPage programsTab;
		private System.Windows.Forms.TabPage toolsTab;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label matchLabel;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button newButton;
		private System.Windows.Forms.Button insertButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem menuItemRestore;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemMMActivate;
		private System.Windows.Forms.MenuItem menuItemMMExit;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItemMMTrainSapi;
		private System.Windows.Forms.MenuItem menuItemMMAdjustMic;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemMMHelp;
		private System.Windows.Forms.MenuItem menuItemMMAbout;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button micWizButton;
		private System.Windows.Forms.Button sapiWizButton;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.LinkLabel linkLabelSpeech;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItemActivate;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItemMMHide;
		private System.ComponentModel.IContainer components;

		// Declare the API function.
		[System.Runtime.InteropServices.DllImport("user32.Dll")]
		public static extern int keybd_event(byte ch, byte scan, int flag, int info);

		
		public GUI()
		{
			// Must run first, because the graphics block below writes to label8 and the later
			// steps fill controls created here.
			InitializeComponent();
			
			/***** Do some initialising *****/
			this.programName = "EAR WAX 9";
			this.Text = programName;

			this.grammarFile = "Grammar.xml";
			this.applicationPath = Application.StartupPath + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar;
			this.active = false;
						
			// Load GFX
			try 
			{
				// If a file fails to load, the message is shown and construction carries on; any
				// field not yet loaded stays null, so the icon and picture set at the end may be
				// empty.
				activeIcon = new Icon(applicationPath + "on.ico");
				deactiveIcon = new Icon(applicationPath + "off.ico");
				label8.Text = programName;
				activeImg = new Bitmap(applicationPath + "on.bmp");
				deactiveImg = new Bitmap(applicationPath + "off.bmp");
			}
			catch (Exception) 
			{
				MessageBox.Show("Error loading graphics","SHIT !!");
			}
				
			// Order matters here. initSapi creates the grammar object that loadGrammar fills, and
			// fillGrid reads the same file, so the grid matches what the engine listens for.
			this.initSapi();	// Initialise SAPI and the speech recognition engine
			this.loadGrammar(0);// Load grammar into engine
			this.fillGrid();	// Show grammar in form

			// Set the graphics to the deactivated images
			notifyIcon.Icon = deactiveIcon;
			// The form starts inactive, so the deactivated images are shown.
			pictureBox.Image = deactiveImg;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Windows Forms and the SAPI COM objects need a single-threaded apartment on the UI
		/// thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new GUI());
		}


		#region Initialise objects and parameters, load grammar, drawing of window, registry stuff etc
		private void main_Load(object sender, System.EventArgs e)
		{
			RegistryKey registryKey;
			// Opens a key under HKEY_LOCAL_MACHINE. When the key exists, one of its values is
			// appended to the title; if that value is absent, GetValue returns null and the title
			// just ends in " - ".
			registryKey = Registry.LocalMachine.OpenSubKey("Software\\Evbemex\\Ear Wax 9");

			if (registryKey != null) 
			{
				this.Text = this.Text + " - " + registryKey.GetValue("Sucker");
			}
		}

		/// <summary>
		/// Designer layout. Several controls share handlers: both text boxes use
		/// textBox_TextChanged, the Help and About buttons reuse the main-menu handlers, the tray
		/// and main-menu Hide items share menuItemRestore_Click, and the form's Closed event goes
		/// to exit_Click, so closing the window ends the program. Add and Remove start disabled and
		/// the grid is read-only, so edits go only through the text boxes.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GUI));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.programsTab = new System.Windows.Forms.TabPage();
			this.browseButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.insertButton = new System.Windows.Forms.Button();
			this.newButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.toolsTab = new System.Windows.Forms.TabPage();
			this.label8 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.linkLabelSpeech = new System.Windows.Forms.LinkLabel();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.sapiWizButton = new System.Windows.Forms.Button();
			this.micWizButton = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.matchLabel = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemActivate = new System.Windows.Forms.MenuItem();
			this.menuItemRestore = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemMMActivate = new System.Windows.Forms.MenuItem();
			this.menuItemMMHide = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemMMExit = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemMMAdjustMic = new System.Windows.Forms.MenuItem();
			this.menuItemMMTrainSapi = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemMMHelp = new System.Windows.Forms.MenuItem();
			this.menuItemMMAbout = new System.Windows.Forms.MenuItem();
			this.tabControl1.SuspendLayout();
			this.programsTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.toolsTab.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.programsTab);
			this.tabControl1.Controls.Add(this.toolsTab);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(536, 344);
			this.tabControl1.TabIndex = 1;
			// 
			// programsTab
			// 
			this.programsTab.Controls.Add(this.browseButton);
			this.programsTab.Controls.Add(this.removeButton);
			this.programsTab.Controls.Add(this.insertButton);
			this.programsTab.Controls.Add(this.newButton);
			this.programsTab.Controls.Add(this.label2);
			this.programsTab.Controls.Add(this.label1);
			this.programsTab.Controls.Add(this.textBox2);
			this.programsTab.Controls.Add(this.textBox1);
			this.programsTab.Controls.Add(this.dataGrid);
			this.programsTab.Location = new System.Drawing.Point(4, 22);
			this.programsTab.Name = "programsTab";
			this.programsTab.Size = new System.Drawing.Size(528, 318);
			this.programsTab.TabIndex = 0;
			this.programsTab.Text = "Programs";
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(248, 24);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(24, 23);
			this.browseButton.TabIndex = 8;
			this.browseButton.Text = "...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Enabled = false;
			this.removeButton.Location = new System.Drawing.Point(416, 64);
			this.removeButton.Name = "removeButton";
			this.removeButton.TabIndex = 7;
			this.removeButton.Text = "Remove";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// insertButton
			// 
			this.insertButton.Enabled = false;
			this.insertButton.Location = new System.Drawing.Point(304, 64);
			this.insertButton.Name = "insertButton";
			this.insertButton.TabIndex = 6;
			this.insertButton.Text = "Add";
			this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
			// 
			// newButton
			// 
			this.newButton.Location = new System.Drawing.Point(360, 24);
			this.newButton.Name = "newButton";
			this.newButton.TabIndex = 5;
			this.newButton.Text = "New";
			this.newButton.Click += new System.EventHandler(this.newButton_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Phrase";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "To do";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(8, 64);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(264, 20);
			this.textBox2.TabIndex = 2;
			this.textBox2.Text = "";
			this.textBox2.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(8, 24);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(240, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// dataGrid
			// 
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(0, 96);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.PreferredColumnWidth = 169;
			this.dataGrid.ReadOnly = true;
			this.dataGrid.RowHeadersVisible = false;
			this.dataGrid.Size = new System.Drawing.Size(528, 224);
			this.dataGrid.TabIndex = 0;
			this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGrid_CurrentCellChanged);
			// 
			// toolsTab
			// 
			this.toolsTab.Controls.Add(this.label8);
			this.toolsTab.Controls.Add(this.panel4);
			this.toolsTab.Controls.Add(this.panel3);
			this.toolsTab.Controls.Add(this.label6);
			this.toolsTab.Controls.Add(this.label5);
			this.toolsTab.Controls.Add(this.panel2);
			this.toolsTab.Location = new System.Drawing.Point(4, 22);
			this.toolsTab.Name = "toolsTab";
			this.toolsTab.Size = new System.Drawing.Size(528, 318);
			this.toolsTab.TabIndex = 1;
			this.toolsTab.Text = "Tools";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(400, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(104, 16);
			this.label8.TabIndex = 13;
			// 
			// panel4
			// 
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel4.Controls.Add(this.label10);
			this.panel4.Controls.Add(this.label9);
			this.panel4.Controls.Add(this.button2);
			this.panel4.Controls.Add(this.button1);
			this.panel4.Location = new System.Drawing.Point(400, 32);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(112, 272);
			this.panel4.TabIndex = 12;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 152);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(96, 80);
			this.label10.TabIndex = 13;
			this.label10.Text = "Contact details for questions, threats and other things you might feel the need to" +
				" impose on me.";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 8);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(96, 88);
			this.label9.TabIndex = 12;
			this.label9.Text = "Limited support is currently available in the program\'s help pages. More will, hop" +
				"efully, be added some day.";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(16, 240);
			this.button2.Name = "button2";
			this.button2.TabIndex = 11;
			this.button2.Text = "About";
			this.button2.Click += new System.EventHandler(this.menuItemMMAbout_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(16, 96);
			this.button1.Name = "button1";
			this.button1.TabIndex = 10;
			this.button1.Text = "Help";
			this.button1.Click += new System.EventHandler(this.menuItemMMHelp_Click);
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.Add(this.label7);
			this.panel3.Controls.Add(this.linkLabelSpeech);
			this.panel3.Location = new System.Drawing.Point(8, 32);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(360, 96);
			this.panel3.TabIndex = 9;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 8);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(344, 56);
			this.label7.TabIndex = 8;
			this.label7.Text = "You can see if you have the Speech SDK installed by navigating to the \"Control pan" +
				"el\" folder and if if contains a folder \"Speech\" then it is already installed, i" +
				"f not you can click the link below.";
			// 
			// linkLabelSpeech
			// 
			this.linkLabelSpeech.Location = new System.Drawing.Point(128, 64);
			this.linkLabelSpeech.Name = "linkLabelSpeech";
			this.linkLabelSpeech.Size = new System.Drawing.Size(112, 23);
			this.linkLabelSpeech.TabIndex = 7;
			this.linkLabelSpeech.TabStop = true;
			this.linkLabelSpeech.Text = "MS Speech SDK 5.1";
			this.linkLabelSpeech.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSpeech_LinkClicked);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 16);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(280, 16);
			this.label6.TabIndex = 6;
			this.label6.Text = "1. Download SAPI if you have not already done so.";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 152);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(304, 32);
			this.label5.TabIndex = 5;
			this.label5.Text = "2. Use the following tools to adjust and to enhance the accuracy of the system.";
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.Add(this.sapiWizButton);
			this.panel2.Controls.Add(this.micWizButton);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Controls.Add(this.label4);
			this.panel2.Location = new System.Drawing.Point(8, 184);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(360, 120);
			this.panel2.TabIndex = 4;
			// 
			// sapiWizButton
			// 
			this.sapiWizButton.Location = new System.Drawing.Point(16, 72);
			this.sapiWizButton.Name = "sapiWizButton";
			this.sapiWizButton.Size = new System.Drawing.Size(112, 40);
			this.sapiWizButton.TabIndex = 2;
			this.sapiWizButton.Text = "MS Speech wizard";
			this.sapiWizButton.Click += new System.EventHandler(this.menuItemMMTrainSapi_Click);
			// 
			// micWizButton
			// 
			this.micWizButton.Location = new System.Drawing.Point(16, 8);
			this.micWizButton.Name = "micWizButton";
			this.micWizButton.Size = new System.Drawing.Size(112, 40);
			this.micWizButton.TabIndex = 1;
			this.micWizButton.Text = "Microphone wizard";
			this.micWizButton.Click += new System.EventHandler(this.menuItemMMAdjustMic_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(152, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(200, 40);
			this.label3.TabIndex = 0;
			this.label3.Text = "The MS Microphone training wizard adjusts your microphone for speech recognition." +
				"";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(152, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(176, 40);
			this.label4.TabIndex = 3;
			this.label4.Text = "Trains user profiles to enhance the accuracy of the engine.";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.matchLabel);
			this.panel1.Controls.Add(this.pictureBox);
			this.panel1.Controls.Add(this.progressBar);
			this.panel1.Location = new System.Drawing.Point(8, 360);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(536, 80);
			this.panel1.TabIndex = 2;
			// 
			// matchLabel
			// 
			this.matchLabel.Location = new System.Drawing.Point(8, 8);
			this.matchLabel.Name = "matchLabel";
			this.matchLabel.Size = new System.Drawing.Size(416, 16);
			this.matchLabel.TabIndex = 3;
			// 
			// pictureBox
			// 
			this.pictureBox.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(464, 16);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(50, 50);
			this.pictureBox.TabIndex = 2;
			this.pictureBox.TabStop = false;
			this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(424, 24);
			this.progressBar.TabIndex = 0;
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.contextMenu;
			this.notifyIcon.Text = "";
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDown);
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemActivate,
																						this.menuItemRestore,
																						this.menuItem8,
																						this.menuItemHelp,
																						this.menuItemAbout,
																						this.menuItem5,
																						this.menuItemExit});
			// 
			// menuItemActivate
			// 
			this.menuItemActivate.Index = 0;
			this.menuItemActivate.Text = "Activate";
			this.menuItemActivate.Click += new System.EventHandler(this.menuItemActivate_Click);
			// 
			// menuItemRestore
			// 
			this.menuItemRestore.Index = 1;
			this.menuItemRestore.Text = "Hide";
			this.menuItemRestore.Click += new System.EventHandler(this.menuItemRestore_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "-";
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 3;
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemMMHelp_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 4;
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemMMAbout_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 6;
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.exit_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.InitialDirectory = "C:\\";
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem1,
																					 this.menuItem4,
																					 this.menuItem7});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemMMActivate,
																					  this.menuItemMMHide,
																					  this.menuItem2,
																					  this.menuItemMMExit});
			this.menuItem1.Text = "File";
			// 
			// menuItemMMActivate
			// 
			this.menuItemMMActivate.Index = 0;
			this.menuItemMMActivate.Text = "Activate";
			this.menuItemMMActivate.Click += new System.EventHandler(this.menuItemMMActivate_Click);
			// 
			// menuItemMMHide
			// 
			this.menuItemMMHide.Index = 1;
			this.menuItemMMHide.Text = "Hide";
			this.menuItemMMHide.Click += new System.EventHandler(this.menuItemRestore_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// menuItemMMExit
			// 
			this.menuItemMMExit.Index = 3;
			this.menuItemMMExit.Text = "Exit";
			this.menuItemMMExit.Click += new System.EventHandler(this.exit_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemMMAdjustMic,
																					  this.menuItemMMTrainSapi});
			this.menuItem4.Text = "Tools";
			// 
			// menuItemMMAdjustMic
			// 
			this.menuItemMMAdjustMic.Index = 0;
			this.menuItemMMAdjustMic.Text = "Microphone wizard";
			this.menuItemMMAdjustMic.Click += new System.EventHandler(this.menuItemMMAdjustMic_Click);
			// 
			// menuItemMMTrainSapi
			// 
			this.menuItemMMTrainSapi.Index = 1;
			this.menuItemMMTrainSapi.Text = "MS Speech wizard";
			this.menuItemMMTrainSapi.Click += new System.EventHandler(this.menuItemMMTrainSapi_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemMMHelp,
																					  this.menuItemMMAbout});
			this.menuItem7.Text = "Help";
			// 
			// menuItemMMHelp
			// 
			this.menuItemMMHelp.Index = 0;
			this.menuItemMMHelp.Text = "Help";
			this.menuItemMMHelp.Click += new System.EventHandler(this.menuItemMMHelp_Click);
			// 
			// menuItemMMAbout
			// 
			this.menuItemMMAbout.Index = 1;
			this.menuItemMMAbout.Text = "About";
			this.menuItemMMAbout.Click += new System.EventHandler(this.menuItemMMAbout_Click);
			// 
			// GUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(552, 446);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tabControl1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "GUI";
			this.Text = "GUI";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GUI_MouseDown);
			this.Click += new System.EventHandler(this.GUI_Activated);
			this.Closed += new System.EventHandler(this.exit_Click);
			this.Activated += new System.EventHandler(this.GUI_Activated);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GUI_MouseMove);
			this.Load += new System.EventHandler(this.main_Load);
			this.MinimumSizeChanged += new System.EventHandler(this.GUI_MinimumSizeChanged);
			this.tabControl1.ResumeLayout(false);
			this.programsTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.toolsTab.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion



		
		#region Speech recognition

		/*
		 *  Creates the shared recognition context and its grammar, and joins their events to this form
		 */
		private void initSapi()
		{
			// SpSharedRecoContext attaches to the shared recognizer. Its Recognition and
			// AudioLevel events drive phrase_Recognition and the level meter, and CreateGrammar(0)
			// makes the one grammar object that every later loadGrammar call reuses.
			this.objRecoContext = new SpSharedRecoContext();
			this.objRecoContext.Recognition += new _ISpeechRecoContextEvents_RecognitionEventHandler(this.phrase_Recognition);
			this.objRecoContext.AudioLevel += new _ISpeechRecoContextEvents_AudioLevelEventHandler(this.volumeLevel_changed);
			this.grammar = this.objRecoContext.CreateGrammar(0);
		}

		/*
		 *  sets up the grammar file and loads it into the recognition engine
		 */
		private void loadGrammar(int id)
		{
			try 
			{
				// The file is read from disk on each call, so calling this again after saveData
				// picks up the edited rules. Rule id 0 in CmdSetRuleIdState applies to all
				// top-level rules, which are the six that saveData writes.
				grammar.CmdLoadFromFile((applicationPath + this.grammarFile), SpeechLib.SpeechLoadOption.SLODynamic);
				grammar.CmdSetRuleIdState(0, SpeechLib.SpeechRuleState.SGDSActive);
			}
			catch
			{
				// A failure in either call is caught and only reported, so the constructor and
				// reloadGrammar carry on.
				MessageBox.Show("Error loading file " + this.grammarFile + "\n", "Error - SAPIGrammarFromFile");
			}
		}

		/*
		 * reads the grammar file and shows its rules and phrases in the datagrid
		 */
		private void fillGrid()
		{
			// Builds a new table on each call. Type comes from getActionType or is the behaviour
			// marker, Action is the DISP attribute or the rule name, and Phrase is the spoken
			// text.
			DataTable data = new DataTable();
			data.Columns.Add("Type");
			data.Columns.Add("Action");
			data.Columns.Add("Phrase");
			// Rows.Add(object[]) builds a new row from the array's values, so this one array is
			// refilled for every row.
			Object[] row = new Object[3];
			bool defineFlag = false;
			bool didGetProgs = false;
			string xmlName = "";

			XmlTextReader xmlreader = new XmlTextReader(applicationPath + this.grammarFile);
			xmlreader.XmlResolver = null;
			try
			{
				while (xmlreader.Read())
				{
					// XmlTextReader reports both the start tag and the end tag of DEFINE under
					// that name, so the flag turns on at <DEFINE> and off at </DEFINE>. The ID
					// elements between them also carry NAME attributes and would otherwise be read
					// as rules.
					if (xmlreader.Name == "DEFINE")
					{
						if (!defineFlag)
						{
							defineFlag = true;
						}
						else
						{
							defineFlag = false;
						}
					}
					if (!defineFlag)
					{
						// Outside DEFINE, the only elements saveData writes with a NAME attribute
						// are the RULE elements, so each named rule adds rows here.
						xmlName = xmlreader["NAME"];
						
						if (xmlName != null)
						{
							if (xmlName == "Programs")
							{
								didGetProgs = true;
								// Reads on inside the Programs rule, adding one row per P element,
								// until a node named RULE (this rule's end tag) is reached.
								// Example: <P DISP="notepad.exe">open notepad</P> gives the row
								// Run program, notepad.exe, open notepad.
								while (xmlreader.Read() && didGetProgs != false)
								{
									if (xmlreader.Name == "P")
									{
										row[1] = xmlreader["DISP"];
										row[0] = this.getActionType((string)row[1]);
										row[2] = xmlreader.ReadString();
										data.Rows.Add(row);
									}
									if (xmlreader.Name == "RULE")
									{
										didGetProgs = false;
									}
								}
							}
							else
							{
								// Any other named rule is one of the five behaviour rules. Its row
								// keeps the rule name as the action and takes the phrase from the
								// element read next, which is the rule's single P.
								row[0] = this.programName + " behaviour:";
								row[1] = xmlName;
								xmlreader.Read();
								row[2] = xmlreader.ReadElementString();
							
								data.Rows.Add(row);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// On a parse error the message is shown, and the rows read before the error are
				// still bound below.
				MessageBox.Show("Error loading grammar"+ex, "SHIT !!");
			}
			xmlreader.Close();
			// The edit handlers later cast DataSource back to DataTable, so it must stay a
			// DataTable.
			dataGrid.DataSource = data;
			data.Dispose();
		}
		/*
		 *  Writes the datagrid to the grammar file - should be 'dynamic' enough to change the behaviour of the grammar file
		 */
		private void saveData()
		{
			// Precondition: the grid holds the table from fillGrid with the five behaviour rows
			// first, in the order Activate, Deactivate, Hide, Restore, Exit, as a file written
			// here yields them. The rules below take their phrases from rows 0 to 4 by position.
			// Add appends at the end and Remove is disabled for behaviour rows, which keeps that
			// order.
			DataTable data = (DataTable)dataGrid.DataSource;
			DataRow[] rows = new System.Data.DataRow[data.Rows.Count];
			data.Rows.CopyTo(rows, 0);

			// The grammar is written to memory and put in the file only once it is complete, so a
			// failure leaves the file as it was.
			MemoryStream stream = new MemoryStream();
			XmlTextWriter xmlwriter = new XmlTextWriter(stream, null);
			xmlwriter.Formatting = Formatting.Indented;

			xmlwriter.WriteStartElement("GRAMMAR");
			xmlwriter.WriteAttributeString("", "LANGID", "", "409"); 
			
			// The DEFINE block names the rule ids 0 to 5 that the RULE elements refer to by name.
			xmlwriter.WriteStartElement("DEFINE");
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Activate");
			xmlwriter.WriteAttributeString("", "VAL", "", "0");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Deactivate");
			xmlwriter.WriteAttributeString("", "VAL", "", "1");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Hide");
			xmlwriter.WriteAttributeString("", "VAL", "", "2");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Restore");
			xmlwriter.WriteAttributeString("", "VAL", "", "3");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Exit");
			xmlwriter.WriteAttributeString("", "VAL", "", "4");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("ID");
			xmlwriter.WriteAttributeString("", "NAME", "", "RID_Programs");
			xmlwriter.WriteAttributeString("", "VAL", "", "5");
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			// Each behaviour rule is top-level and active and holds exactly one phrase, taken from
			// the Phrase column; its Action column is not written.
			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Activate");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Activate");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			xmlwriter.WriteStartElement("P");
			xmlwriter.WriteString(((string)rows[0].ItemArray[2]));
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Deactivate");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Deactivate");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			xmlwriter.WriteStartElement("P");
			xmlwriter.WriteString(((string)rows[1].ItemArray[2]));
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Hide");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Hide");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			xmlwriter.WriteStartElement("P");
			xmlwriter.WriteString(((string)rows[2].ItemArray[2]));
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Restore");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Restore");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			xmlwriter.WriteStartElement("P");
			xmlwriter.WriteString(((string)rows[3].ItemArray[2]));
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Exit");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Exit");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			xmlwriter.WriteStartElement("P");
			xmlwriter.WriteString(((string)rows[4].ItemArray[2]));
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();

			xmlwriter.WriteStartElement("RULE");
			xmlwriter.WriteAttributeString("", "NAME", "", "Programs");
			xmlwriter.WriteAttributeString("", "ID", "", "RID_Programs");
			xmlwriter.WriteAttributeString("", "TOPLEVEL", "", "ACTIVE");
			// The Programs rule is an L list of alternatives with one P per editable row: the
			// action goes in DISP and the phrase becomes the text. Rows marked as behaviour are
			// skipped, since they were written above.
			xmlwriter.WriteStartElement("L");
			for (int i = 0; i < data.Rows.Count; i++)
			{
				if (!rows[i].ItemArray[0].Equals(this.programName+" behaviour:"))
				{
					xmlwriter.WriteStartElement("P");
					xmlwriter.WriteAttributeString("", "DISP", "", rows[i].ItemArray[1].ToString());
					xmlwriter.WriteString(rows[i].ItemArray[2].ToString());
					xmlwriter.WriteEndElement();
				}
			}
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();
			
			xmlwriter.WriteEndElement();
			
			// Flush must come before ToArray, or the tail still buffered in the writer would be
			// missing from the bytes written.
			xmlwriter.Flush();
			File.WriteAllBytes(this.applicationPath + this.grammarFile, stream.ToArray());
			xmlwriter.Close();
			data.Dispose();
		}
		
		private void volumeLevel_changed(int i, Object o, int val)
		{
			// The meter only moves while active. The bar keeps its default range of 0 to 100, and
			// the level passed in has to fall within it.
			if (this.active)
			{
				progressBar.Value = val;
			}
		}

		/*
		 *  This function is called when a phrase is recognised
		 */
		private void phrase_Recognition(int i, Object o, SpeechRecognitionType rt, ISpeechRecoResult res)
		{
			// The recognised text, with replacements applied, is lowercased; for a Programs match
			// this string is what executePhrase acts on.
			string phrase = res.PhraseInfo.GetText(0, -1, true);
			phrase = phrase.ToLower();
			// Worked values: a confidence of 0.05 leaves the divisor at 0.1 and scales to 50; 0.6
			// raises the divisor to 0.6 and scales to 100; -0.3 is clamped to 0. The result is
			// never negative, so the check below only turns away an empty phrase.
			float confidence = res.PhraseInfo.Elements.Item(0).EngineConfidence;
			float minConfidence = 0.1f; // min value for confidence level
			
			if (minConfidence < confidence) 
			{
				minConfidence = confidence;
			}
		
			if (confidence < 0) 
			{
				confidence = 0;
			}
			
			confidence = (int)(confidence / minConfidence * 100);
			
			if (phrase != "" && confidence >= 0) 
			{
			}
			else 
			{
				return;
			}
			// Rule names match the NAME attributes that saveData writes. Activate acts only while
			// inactive and every other rule only while active, so an inactive program responds to
			// nothing but the Activate phrase.
			switch (res.PhraseInfo.Rule.Name)
			{
				case "Activate":
					if (!active)
					{
						this.activate();
						return;
					}
					break;
				case "Deactivate":
					if (active)
					{
						this.deactivate();
						return;
					}
					break;
				case "Hide":
					if (active)
					{
						Hide();
						// Both Hide menu captions follow the window state, as they do in
						// menuItemRestore_Click.
						menuItemMMHide.Text = "Restore";
						menuItemRestore.Text = "Restore";
						return;
					}
					break;
				case "Restore":
					if (active)
					{
						Show();
						WindowState = FormWindowState.Normal;
						menuItemMMHide.Text = "Hide";
						menuItemRestore.Text = "Hide";
						return;
					}
					break;
				case "Exit":
					if (active)
					{
						this.quitProgram();
						return;
					}
					break;
				case "Programs":
					if (active)
					{
						matchLabel.Text = "Found match: " + phrase;
						this.executePhrase(phrase);
						return;
					}
					break;
			}
		}

		/*
		 *  This function is called to execute the phrases in the Programs ruleset
		 */
		private void executePhrase(string phrase)
		{
			phrase = phrase.ToLower();
			// A keyboard action must begin with "key" or with one of the tokens. Anything else
			// goes to Process.Start, and a target that cannot be started is reported in a box.
			if (phrase.StartsWith("key") || phrase.StartsWith("f4_") || phrase.StartsWith("f4-") || phrase.StartsWith("tab_") || phrase.StartsWith("tab-") || phrase.StartsWith("alt_") || phrase.StartsWith("alt-") || phrase.StartsWith("enter_") || phrase.StartsWith("enter-"))
			{
				this.matchLabel.Text = "Keyboard command";
				
				// At each position the rest of the phrase is tested against the tokens, so tokens
				// fire in the order they appear. Example: "alt_f4_f4-alt-" presses Alt at 0 and F4
				// at 4, then releases F4 at 7 and Alt at 10, sending Alt+F4. Other characters are
				// ignored, and a key pressed without its "-" token stays down.
				for (int i = 0; i < phrase.Length; i++)
				{
					if	(phrase.Substring(i).StartsWith("f4_"))
					{
						keybd_event(0x73, 0, 0, 0);
					}
					else if (phrase.Substring(i).StartsWith("f4-"))
					{
						keybd_event(0x73, 0, 2, 0);
					}
					else if (phrase.Substring(i).StartsWith("tab_"))
					{
						keybd_event(0x9, 0, 0, 0);
					}
					else if (phrase.Substring(i).StartsWith("tab-"))
					{
						keybd_event(0x9, 0, 2, 0);
					}
					else if (phrase.Substring(i).StartsWith("alt_"))
					{
						keybd_event(0x12, 0, 0, 0);
					}
					else if (phrase.Substring(i).StartsWith("alt-"))
					{
						keybd_event(0x12, 0, 2, 0);
					}
					else if (phrase.Substring(i).StartsWith("enter_"))
					{
						keybd_event(0x0D, 0, 0, 0);
					}
					else if (phrase.Substring(i).StartsWith("enter-"))
					{
						keybd_event(0x0D, 0, 2, 0);
					}
				}
			}
			else
			{
				this.matchLabel.Text = phrase;
				try
				{
					// With the shell, this opens a program path, a document or a URL in its
					// registered handler.
					Process.Start(phrase);
				}
				catch
				{
					MessageBox.Show("Error starting:\n'" + phrase + "'", "SHIT !!");
				}
			}
		}

		/*
		*	Reloads the grammar into the engine ...does not destroy the engine
		*/
		private void reloadGrammar()
		{
			// Saving must come first, because loadGrammar and fillGrid both read the file that
			// saveData writes. fillGrid then rebinds the grid to a fresh table, so a DataTable a
			// caller still holds is no longer the grid's source.
			this.matchLabel.Text = "Updating grammar";
			this.saveData();
			this.loadGrammar(0);
			this.fillGrid();
			this.matchLabel.Text = "Updating grammar ......... done";
		}
		#endregion


		#region GUI

		/*
		 *  Activates the program so that recognised phrases are acted upon
		 */
		private void activate()
		{
			active = true;
			notifyIcon.Icon = activeIcon;
			pictureBox.Image = activeImg;
			menuItemMMActivate.Text = "Deactivate";
			menuItemActivate.Text = "Deactivate";
			pictureBox.Refresh();
		}
		
		/*
		 *  Deactivates the program so that only the 'Activate' phrase is acted upon
		 */
		private void deactivate()
		{
			active = false;
			notifyIcon.Icon = deactiveIcon;
			pictureBox.Image = deactiveImg;
			menuItemMMActivate.Text = "Activate";
			menuItemActivate.Text = "Activate";
			// The meter is zeroed here because volumeLevel_changed stops updating it while
			// inactive.
			progressBar.Value = 0;
			pictureBox.Refresh();
		}

		/*
		 *  This is a cruddy method that guesses the action type from the data in the action 
		 *  section of the datagrid
		 */
		private string getActionType(string str)
		{
			str = str.ToLower();
			if (str.EndsWith(".exe"))
			{
				return "Run program";
			}
			else if (str.StartsWith("c:") || str.StartsWith("d:"))
			{
				return "Open file";
			}
			else if (str.StartsWith("http") || str.StartsWith("www"))
			{
				return "Open website";
			}
			else if (str.StartsWith("mailto"))
			{
				return "Send email";
			}
			else if (str.StartsWith("keys"))
			{
				return "Keyboard";
			}
			else
			{
				return "Run process";
			}
		}

		/*
		 *  Stops the program dead ...sort of
		 */
		private void quitProgram()
		{
			// The tray icon is hidden before exit so it does not stay in the notification area.
			// The menus, the Exit phrase and the form's Closed event all end up here.
			this.notifyIcon.Visible = false;
			Dispose();
			Application.Exit();
		}

		/*
		 *  This is a bit messy, but it acts as the main GUI control routine and responds to the datagrid 
		 *  row selection changes.  The method reformats the datagrid, enabling it or disabling controls as is required
		 */
		private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			// Setting the two Text properties fires textBox_TextChanged, which sets the buttons;
			// the lines after that override the insert button, so a newly selected row starts with
			// Update disabled until a box is edited. Behaviour rows lock the action box because
			// their action is a rule name that saveData never writes from the table.
			int row = dataGrid.CurrentCell.RowNumber;
			dataGrid.Select(row);

			DataTable data = (DataTable)dataGrid.DataSource;
			textBox1.Text = data.Rows[row][1].ToString();
			textBox2.Text = data.Rows[row][2].ToString();

			if (data.Rows[row][0].ToString().Equals(this.programName+" behaviour:"))
			{
				this.textBox1.Enabled = false;
				this.removeButton.Enabled = false;
			}
			else
			{
				this.textBox1.Enabled = true;
				this.removeButton.Enabled = true;
			}
			this.insertButton.Enabled = false;
			this.insertButton.Text = "Update";
			data.Dispose();
		}

		/*
		 *	Exit from ear wax ...if that's what you want
		 */
		private void exit_Click(object sender, System.EventArgs e)
		{
			this.quitProgram();
		}
		
		/*
		 *  Clears the match label when the window is activated
		 */
		private void GUI_Activated(object sender, System.EventArgs e)
		{
			// Runs on both the form's Click and Activated events; together with GUI_MouseDown and
			// GUI_MouseMove, it clears the label whenever the user interacts with the window.
			this.matchLabel.Text = "";		// clears gui after something has been recognised for a period of time
		}

		#endregion


		#region Programs tab buttons
		/*
		 *  Clears the Textfields in the programs tab so that new actions can be added
		 */
		private void newButton_Click(object sender, System.EventArgs e)
		{
			// Clearing the boxes fires textBox_TextChanged, which normally offers Add; the lines
			// after it keep Add disabled until the user types.
			this.textBox1.Text = "";
			this.textBox2.Text = "";
			this.textBox1.Enabled = true;
			this.insertButton.Enabled = false;
			this.insertButton.Text = "Add";
			this.removeButton.Enabled = false;
		}

		/*
		 * Inserts an item into the data visible in the table and reloads the grammar - potential to run for a long time
		 */
		private void insertButton_Click(object sender, System.EventArgs e)
		{
			DataTable data = (DataTable)dataGrid.DataSource;
			bool exists = false;

			// exists acts as a validation flag: once it is set, neither branch runs.
			if (this.textBox1.Text.Equals("") || this.textBox2.Text.Equals(""))
			{
                MessageBox.Show("Both fields must contain values", "SHIT !!");
				exists = true;
			}
			if (!exists)
			{
				if (this.insertButton.Text.Equals("Add"))
				{
					// Duplicates are found by exact, case-sensitive equality, so "Open Mail" and
					// "open mail" are both accepted.
					for (int i = 0; i < data.Rows.Count; i++)
					{
						if (data.Rows[i][2].ToString().Equals(this.textBox2.Text))
						{
							MessageBox.Show("Phrase already exists", "SHIT !!");
							return;
						}
					}
					Object[] row = new Object[3];
					row[1] = this.textBox1.Text.ToString();
					row[0] = this.getActionType((string)row[1]);
					row[2] = this.textBox2.Text.ToString();
					data.Rows.Add(row);
					dataGrid.DataSource = data;
					this.reloadGrammar();
				}
				else
				{
					// The update button displays
					int row = dataGrid.CurrentCell.RowNumber;
					// Example: with row 3 selected, its action changed to that of row 8 and its
					// phrase unchanged, row 3 still matches on phrase and is the row rewritten.
					for (int i = 0; i < data.Rows.Count; i++)
					{
						// Update rewrites one row: the selected row when its action or phrase
						// matches, else the first row that does. A behaviour row is found through
						// its action, because its disabled action box still holds the rule name.
						if (!(data.Rows[row][1].ToString().Equals(this.textBox1.Text.ToString()) || data.Rows[row][2].ToString().Equals(this.textBox2.Text.ToString())) && (data.Rows[i][1].ToString().Equals(this.textBox1.Text.ToString()) || data.Rows[i][2].ToString().Equals(this.textBox2.Text.ToString())))
						{
							row = i;
						}
					}
					// As in Add, a phrase that another row holds is refused.
					for (int i = 0; i < data.Rows.Count; i++)
					{
						if (i != row && data.Rows[i][2].ToString().Equals(this.textBox2.Text))
						{
							MessageBox.Show("Phrase already exists", "SHIT !!");
							return;
						}
					}
					// For a behaviour row only the phrase reaches saveData; the disabled action
					// box writes back the same rule name.
					data.Rows[row][1] = this.textBox1.Text.ToString();
					data.Rows[row][2] = this.textBox2.Text.ToString();
					dataGrid.DataSource = data;
					this.reloadGrammar();
				}
			}
			data.Dispose();
		}

		/*
		 *  Removes a line from the datagrid .....simples
		 */
		private void removeButton_Click(object sender, System.EventArgs e)
		{
			DataTable data = (DataTable)dataGrid.DataSource;

			for (int i = 0; i < data.Rows.Count; i++)
			{
				if (data.Rows[i][1].ToString().Equals(this.textBox1.Text.ToString()) && data.Rows[i][2].ToString().Equals(this.textBox2.Text.ToString()))
				{
					// Every row that matches both fields is removed; stepping i back keeps the
					// loop on the row that moved down into index i.
					data.Rows.RemoveAt(i);
					i--;
				}
			}
			dataGrid.DataSource = data;
			// reloadGrammar rebinds the grid to a table freshly read from the file. Clearing the
			// boxes afterwards fires textBox_TextChanged against that new table, and the last line
			// then keeps Add disabled.
			this.reloadGrammar();
			data.Dispose();
			this.textBox1.Text = "";
			this.textBox2.Text = "";
			this.insertButton.Enabled = false;
		}

		/*
		 *  A file dialog for the user to link a program to an activity
		 */
		private void browseButton_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// The chosen path becomes the action and the phrase is cleared, so
				// textBox_TextChanged offers Add unless the path already belongs to a row.
				textBox1.Text = openFileDialog.FileName;
				textBox2.Text = "";
			}
		}

		/*
		 *  Kind of bizarre, but important if you want to be pretty and powerful
		 */
		private void textBox_TextChanged(object sender, System.EventArgs e)
		{
			// Fires on every keystroke and on every programmatic Text change, so DataSource must
			// already hold the table from fillGrid. Example with the row Run program, notepad.exe,
			// open notepad: notepad.exe with open notepad offers Remove, notepad.exe with start
			// editor offers Update, and calc.exe with calculator offers Add.
			DataTable data = (DataTable)dataGrid.DataSource;
			bool update = false;

			// There are three outcomes. If both fields match a row, nothing has changed, so only
			// Remove is offered, and not for a behaviour row. If only one field matches, that row
			// can be updated. If neither matches, a new row can be added. Later rows in the loop
			// override what earlier ones set.
			for (int i = 0; i < data.Rows.Count; i++)
			{
				// The remove button displays
				if (data.Rows[i][1].ToString().Equals(this.textBox1.Text.ToString()) && data.Rows[i][2].ToString().Equals(this.textBox2.Text.ToString()))
				{
					this.insertButton.Enabled = false;
					this.insertButton.Text = "Update";
					// Remove stays off for behaviour rows, because saveData needs all five.
					this.removeButton.Enabled = !data.Rows[i][0].ToString().Equals(this.programName+" behaviour:");
					update = true;
				}
				// The update button displays
				else if (data.Rows[i][1].ToString().Equals(this.textBox1.Text.ToString()) || data.Rows[i][2].ToString().Equals(this.textBox2.Text.ToString()))
				{
					this.insertButton.Enabled = true;
					this.insertButton.Text = "Update";
					this.removeButton.Enabled = false;
					update = true;
				}
			}
			if (!update)
			{
				this.insertButton.Enabled = true;
				this.insertButton.Text = "Add";
				this.removeButton.Enabled = false;
			}
			data.Dispose();
		}

		#endregion

		#region MenuItems and NotifyIcon


		/*
		 *  Makes the program active/deactive
		 */
		private void menuItemMMActivate_Click(object sender, System.EventArgs e)
		{
			if (active)
				this.deactivate();
			else
				this.activate();
		}

		/*
		 *  Microphone training wizard
		 */
		private void menuItemMMAdjustMic_Click(object sender, System.EventArgs e)
		{
			object missingToken = "";
			// IsUISupported checks that the engine provides this wizard. Deactivating first means
			// that recognitions made while the wizard runs only reach the Activate rule. DisplayUI
			// uses the form as parent and programName as the title.
			if (this.objRecoContext.Recognizer.IsUISupported("MicTraining", ref missingToken)) 
			{
				if (active)
					deactivate();
				this.objRecoContext.Recognizer.DisplayUI(((int)(this.Handle)), this.programName, "MicTraining", ref missingToken);
			}
			else 
			{
				MessageBox.Show("Error loading the wizard\nI thought you might do that and now you recked it! Happy?", "SHIT !!");
			}
		}

		/*
		 *  Sapi training wizard
		 */
		private void menuItemMMTrainSapi_Click(object sender, System.EventArgs e)
		{
			object missingToken = "";
			// Same steps as the microphone wizard, for the user training wizard.
			if (this.objRecoContext.Recognizer.IsUISupported("UserTraining", ref missingToken)) 
			{
				if (active)
					deactivate();
				this.objRecoContext.Recognizer.DisplayUI(((int)(this.Handle)), this.programName, "UserTraining", ref missingToken);
			}
			else 
			{
				MessageBox.Show("Error loading the wizard\nI thought you might do that and now you recked it! Happy?", "SHIT !!");
			}
		}

		/*
		 *  Help dialog
		 */
		private void menuItemMMHelp_Click(object sender, System.EventArgs e)
		{
			// Opens without blocking; each click creates a new window.
			Help help = new Help(this.programName);
			help.Visible = true;
		}

		/*
		 *  About dialog
		 */
		private void menuItemMMAbout_Click(object sender, System.EventArgs e)
		{
			About about = new About(this.programName);
			about.Visible = true;
		}

		/*
		 *  Sapi SDK download
		 */
		private void linkLabelSpeech_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try 
			{
				// Hands the link to the shell's default handler; any failure shows a message
				// instead.
				Process.Start("http://www.microsoft.com/downloads/info.aspx?na=46&p=4&SrcDisplayLang=en&SrcCategoryId=&SrcFamilyId=5e86ec97-40a7-453f-b0ee-6583171b4530&u=http%3a%2f%2fdownload.microsoft.com%2fdownload%2fspeechSDK%2fSDK%2f5.1%2fWXP%2fEN-US%2fSpeechSDK51.exe&oRef=http%3a%2f%2fwww.codeproject.com%2fcs%2fmedia%2ftambiSR.asp%3fdf%3d100%26forumid%3d31248%26exp%3d0%26select%3d732068");
			}
			catch
			{
				MessageBox.Show("Error following link:\n'http://www.microsoft.com/downloads/'", "SHIT !!");
			}
		}

		/*
		 *  Activates program when user clicks on ear symbol
		 */
		private void pictureBox_Click(object sender, System.EventArgs e)
		{
			if (active)
				this.deactivate();
			else
				this.activate();
		}

		private void GUI_MinimumSizeChanged(object sender, System.EventArgs e)
		{
			// Hides the form whenever its MinimumSize property changes.
			Hide();
		}

		/*
		 *  Hides and shows window
		 */
		private void menuItemRestore_Click(object sender, System.EventArgs e)
		{
			// Toggles on Visible, so one handler serves as both Hide and Restore in both menus,
			// and both captions track the state.
			if (Visible)
			{
				Hide();
				menuItemMMHide.Text = "Restore";
				menuItemRestore.Text = "Restore";
			}
			else
			{
				Show();
				WindowState = FormWindowState.Normal;
				Focus();
				menuItemMMHide.Text = "Hide";
				menuItemRestore.Text = "Hide";
			}
		}

		/*
		 *  activate deactivate with a right-click on the icon
		 */
		private void menuItemActivate_Click(object sender, System.EventArgs e)
		{
			if (active)
				this.deactivate();
			else
				this.activate();
		}

		/*
		 *  Sort out the EAR WAX icon in the system tray
		 */
		private void notifyIcon_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			// Only the left button toggles; the right button opens the context menu that
			// InitializeComponent assigns.
			if (e.Button == MouseButtons.Left)
			{
				if (this.active)
					this.deactivate();
				else
					this.activate();
			}
		}

		private void GUI_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.matchLabel.Text = "";
		}

		private void GUI_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.matchLabel.Text = "";		// clears gui after something has been recognised for a period of time
		}
		#endregion

		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// Always shows and restores the window and resets both captions to Hide, whereas
			// menuItemRestore_Click toggles.
			Show();
			WindowState = FormWindowState.Normal;
			Focus();
			menuItemMMHide.Text = "Hide";
			menuItemRestore.Text = "Hide";
		}
	}
}
