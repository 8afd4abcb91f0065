using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MazeApp {
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form {
		public static int startY = 1;
		private WalkerManager m_Manager;
		private string m_LastName;
		private bool m_Auto;
		private int m_AutoLoops;	// Auto loops running: Stop, then Auto within one step, nests one
		private bool m_Closing;
		private System.Drawing.Size m_DefaultCellSize;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button autoButton;
		private System.Windows.Forms.Button resetButton;
		private System.Windows.Forms.TextBox delayTextBox;
		private System.Windows.Forms.Button loadButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// startY may be set by DebugMain before Run; each WalkerManager starts its Compas with it.
		/// </summary>
		public Form1() {
			InitializeComponent();
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
			}		
			base.Dispose(disposing);
		}
	
		private void InitializeComponent() {
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.nextButton = new System.Windows.Forms.Button();
			this.autoButton = new System.Windows.Forms.Button();
			this.resetButton = new System.Windows.Forms.Button();
			this.delayTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.loadButton = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(321, 321);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// nextButton
			// 
			this.nextButton.Enabled = false;
			this.nextButton.Location = new System.Drawing.Point(344, 8);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(96, 23);
			this.nextButton.TabIndex = 1;
			this.nextButton.Text = "Следующий";
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// autoButton
			// 
			this.autoButton.Enabled = false;
			this.autoButton.Location = new System.Drawing.Point(344, 40);
			this.autoButton.Name = "autoButton";
			this.autoButton.Size = new System.Drawing.Size(96, 23);
			this.autoButton.TabIndex = 2;
			this.autoButton.Text = "Авто";
			this.autoButton.Click += new System.EventHandler(this.autoButton_Click);
			// 
			// resetButton
			// 
			this.resetButton.Location = new System.Drawing.Point(344, 72);
			this.resetButton.Name = "resetButton";
			this.resetButton.Size = new System.Drawing.Size(96, 23);
			this.resetButton.TabIndex = 3;
			this.resetButton.Text = "Сброс";
			this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
			// 
			// delayTextBox
			// 
			this.delayTextBox.Location = new System.Drawing.Point(344, 128);
			this.delayTextBox.Name = "delayTextBox";
			this.delayTextBox.Size = new System.Drawing.Size(96, 20);
			this.delayTextBox.TabIndex = 4;
			this.delayTextBox.Text = "300";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(344, 104);
			this.label1.Name = "label1";
			this.label1.TabIndex = 5;
			this.label1.Text = "Задержка, мсек";
			// 
			// loadButton
			// 
			this.loadButton.Location = new System.Drawing.Point(344, 312);
			this.loadButton.Name = "loadButton";
			this.loadButton.Size = new System.Drawing.Size(96, 23);
			this.loadButton.TabIndex = 6;
			this.loadButton.Text = "Прочитать";
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Text files|*.txt";
			this.openFileDialog1.InitialDirectory = ".";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 343);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
this.loadButton,
this.label1,
this.delayTextBox,
this.resetButton,
this.autoButton,
this.nextButton,
this.pictureBox1});
			this.MaximumSize = new System.Drawing.Size(550, 500);
			this.MinimumSize = new System.Drawing.Size(450, 370);
			this.Name = "Form1";
			this.Text = "Демонстрационное приложение \"Лабиринт\"";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);
		}
		
		[STAThread]
		static public void Main() {
			Application.Run(new Form1());
		}

		// Method for debug startup 
		static public void DebugMain(string[] param) {
			MessageBox.Show("Запуск в режиме отладки с параметрами ["+
			string.Join(" ", param)+"]");
			// param[0] must hold an integer, otherwise Convert throws before the form is opened.
			startY = Convert.ToInt32(param[0]);
			Main();
		}

		// Refresh the image
		private void Draw() {
			if (m_Manager != null)
				m_Manager.Draw();
			// Manager draws into the picture box image; Invalidate makes the control repaint it.
			pictureBox1.Invalidate();
		}

		// Processing of pressture on the [Auto] button
		private void autoButton_Click(object sender, System.EventArgs e) {
			// A second press clears m_Auto, which makes the loop below stop after its current
			// step.
			m_Auto = !m_Auto;
			if (m_Auto == false) {	// Automatic mode disabled
				autoButton.Text = "Авто";
			}
			else {	// Check the delay timeout value
				// Delay must be a positive integer of milliseconds; non-numeric text or overflow
				// lands in the catch and leaves -1.
				int delay = -1;
				try {
					delay = Convert.ToInt32(delayTextBox.Text);
				}
				catch {
				}
				if (delay <= 0) {	// Automatic mode stays off, so the next press checks again
					m_Auto = false;
					MessageBox.Show("Некорректное значение задержки");
				}
				else {	// Then start automatic mode
					autoButton.Text = "Стоп";
					m_AutoLoops++;
						// The loop runs inside this click handler; DoEvents around Sleep keeps the
						// form responsive so Stop, Reset or closing can be handled while it runs;
						// a close only stops the loops, and the outermost one closes the window.
						for (;m_Auto;Application.DoEvents(),
						System.Threading.Thread.Sleep(delay),
						Application.DoEvents())
					nextButton_Click(null, null);
					m_AutoLoops--;
					if (m_Closing && m_AutoLoops == 0)
						Close();
				}
			}
		}

		// Click in the [Reset] button
		private void resetButton_Click(object sender, System.EventArgs e) {
			// Reset reloads the last file read; before any load m_LastName is null and the
			// constructor is expected to throw WalkerManagerException.
			try {
				// The old manager must be disposed before a new one draws into the same image.
				if (m_Manager != null) 
					m_Manager.Dispose();
				// A failed load must not leave the disposed manager to be disposed again
				m_Manager = null;
				m_Manager = new WalkerManager(m_DefaultCellSize, 
				Graphics.FromImage(pictureBox1.Image), m_LastName);
				Draw();
				nextButton.Enabled = true;
				autoButton.Enabled = true;
			}
			catch(WalkerManagerException exc) {
					// No manager is left to step
					StopStepping();
					MessageBox.Show(exc.Message);
			}
		}

		// Click in [Read] button
		private void loadButton_Click(object sender, System.EventArgs e) {
			if (openFileDialog1.ShowDialog() == DialogResult.OK) {
				try {
					if (m_Manager != null) 
					m_Manager.Dispose();
					// A failed load must not leave the disposed manager to be disposed again
					m_Manager = null;
					m_Manager = new WalkerManager(m_DefaultCellSize, 
					Graphics.FromImage(pictureBox1.Image), openFileDialog1.FileName);
					// File name is kept only after the maze loaded, so Reset never repeats a
					// failed file.
					m_LastName = openFileDialog1.FileName;
					Draw();
					nextButton.Enabled = true;
					autoButton.Enabled = true;
				}
				catch(WalkerManagerException exc) {
					// No manager is left to step
					StopStepping();
					MessageBox.Show(exc.Message);
				}
			}
		}

		// Click in [Next] button
		private void nextButton_Click(object sender, System.EventArgs e) {
			if (m_Manager != null) {
				m_Manager.Next();
				Draw();
				if (m_Manager.Finished)	// All completed
					StopStepping();
			}
		}

		// Auto stops, Next and Auto are off as before any maze was loaded
		private void StopStepping() {
			// Calling the Auto handler again toggles m_Auto off and restores the button
			// text.
			if (m_Auto)	// Disable button [Auto]
				autoButton_Click(null, null);
			nextButton.Enabled = false;
			autoButton.Enabled = false;
		}

		// The image the manager draws into, and the cell size that fits a 20 x 20 maze in it
		private void Form1_Load(object sender, System.EventArgs e) {
			pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
			m_DefaultCellSize = new System.Drawing.Size(16, 16);
		}

		private void Form1_Closing(object sender, CancelEventArgs e) {
			// Under Mono a close handled inside the Auto loop's DoEvents leaves Application.Run
			// running, so while a loop runs the close only stops it and the loop closes the window.
			if (m_AutoLoops > 0) {
				e.Cancel = true;
				m_Auto = false;
				m_Closing = true;
			}
			else if (m_Manager != null) 
				m_Manager.Dispose();
		}
	}
}
