/*
 * Shows an about dialog: after InitializeComponent builds the labels, the constructor fills them
 * from Application.ProductName and Application.ProductVersion, and OK closes it with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MySPS
{
	/// <summary>
	/// Über: the program's name and version.
	/// </summary>
	public class Form5 : Form
	{
		private IContainer components;

		private Label L_ProductName;

		private Label L_Version;

		private Button B_OK;

		public Form5()
		{
			InitializeComponent();
			L_ProductName.Text = Application.ProductName;
			L_Version.Text = "Version " + Application.ProductVersion;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			L_ProductName = new Label();
			L_Version = new Label();
			B_OK = new Button();
			SuspendLayout();
			L_ProductName.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold);
			L_ProductName.Location = new Point(12, 15);
			L_ProductName.Name = "L_ProductName";
			L_ProductName.Size = new Size(260, 25);
			L_ProductName.TabIndex = 0;
			L_Version.Location = new Point(12, 45);
			L_Version.Name = "L_Version";
			L_Version.Size = new Size(260, 20);
			L_Version.TabIndex = 1;
			B_OK.DialogResult = DialogResult.OK;
			B_OK.Location = new Point(192, 80);
			B_OK.Name = "B_OK";
			B_OK.Size = new Size(80, 23);
			B_OK.TabIndex = 2;
			B_OK.Text = "OK";
			B_OK.UseVisualStyleBackColor = true;
			AcceptButton = B_OK;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(284, 115);
			Controls.Add(B_OK);
			Controls.Add(L_Version);
			Controls.Add(L_ProductName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form5";
			Text = "Über";
			ResumeLayout(false);
		}
	}
}
