using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalsaLix
{
	public class ButtonMaker
	{
		/// <summary>
		/// Puts one button for each top-level item of the form's menu on a panel along the
		/// form's bottom, left to right, and takes the menu off the form. A button's click does
		/// what its item's click does.
		/// </summary>
		public static void MakeButtons(Form wnd)
		{
			Panel panel = new Panel();
			panel.Dock = DockStyle.Bottom;
			panel.Height = 26;
			foreach (MenuItem menuItem in wnd.Menu.MenuItems)
			{
				Button button = new Button();
				button.Text = menuItem.Text;
				button.Dock = DockStyle.Left;
				button.Width = Math.Max(80, TextRenderer.MeasureText(button.Text, button.Font).Width + 16);
				button.Click += delegate { menuItem.PerformClick(); };
				panel.Controls.Add(button);
				button.BringToFront();
			}
			wnd.Controls.Add(panel);
			wnd.Menu = null;
		}
	}
}
