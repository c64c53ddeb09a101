/*
 * Asks for one line of text in a borderless, full-screen modal form. GetId fills in the caption,
 * label and default text, blocks on ShowDialog, then returns the typed text only if OK was chosen;
 * otherwise it returns null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalsaLix
{
	public class InputWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label InputLabel;
		private System.Windows.Forms.TextBox InputText;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Set only by the OK and Cancel menu handlers; closing the form any other way leaves it
		/// false.
		/// </summary>
		private bool GResult;

		public InputWnd()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.InputLabel = new System.Windows.Forms.Label();
			this.InputText = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// InputLabel
			// 
			this.InputLabel.Location = new System.Drawing.Point(8, 8);
			this.InputLabel.Name = "InputLabel";
			this.InputLabel.Size = new System.Drawing.Size(100, 20);
			this.InputLabel.Text = "label1";
			// 
			// InputText
			// 
			this.InputText.Location = new System.Drawing.Point(16, 40);
			this.InputText.Name = "InputText";
			this.InputText.Size = new System.Drawing.Size(136, 21);
			this.InputText.TabIndex = 0;
			this.InputText.Text = "textBox1";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.bttOK_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.bttCancel_Click);
			// 
			// InputWnd
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(190, 203);
			this.Controls.Add(this.InputText);
			this.Controls.Add(this.InputLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "InputWnd";
			this.Text = "Cap";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.InputWnd_Load);
			this.ResumeLayout(false);

		}

		public static string GetId(string WndCaption, string Caption, string defaultText)
		{
			string Result = null;
			InputWnd inputDlg = new InputWnd();
			inputDlg.Text = WndCaption;
			inputDlg.InputLabel.Text = Caption;
			inputDlg.InputText.Text = defaultText;
			inputDlg.ShowDialog();
			if (inputDlg.GResult)
				Result = inputDlg.InputText.Text;
			// The text is read before Dispose, since the controls are gone afterwards.
			inputDlg.Dispose();
			return Result;
		}

		private void bttOK_Click(object sender, System.EventArgs e)
		{
			this.GResult = true;	
			this.Close();
		}

		private void bttCancel_Click(object sender, System.EventArgs e)
		{
			this.GResult = false;	
			this.Close();
		}

		private void InputWnd_Load(object sender, System.EventArgs e)
		{
			// Sizes the form to cover the whole primary screen, including the taskbar area.
			Rectangle ScreenRect = Screen.PrimaryScreen.Bounds;
			this.Width = ScreenRect.Width;
			this.Top = 0;
			this.Left = 0;
			this.Height = ScreenRect.Height;
		}

	}
}
