/*
 * Starts the program with Form1 as its main window and defines Form4, a panel whose buttons each
 * pass a fixed one-letter string, or the text box contents, to a D_SendSerial delegate supplied
 * from outside. The delegate must be set through Set_D_SendSerial before any button is clicked, as
 * every handler invokes it without a check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MySPS
{
	public delegate void D_SendSerial(string s);

	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			// Run shows Form1 and blocks in its message loop until that form closes, which ends
			// Main.
			Application.Run(new Form1());
		}
	}

	public class Form4 : Form
	{
		private D_SendSerial fp_SendSerial;

		private IContainer components;

		private Button B_Send;

		private TextBox tb_Send;

		private Button B_Neustart;

		private Button B_Stop;

		private Button F_Continue;

		private Button B_PA;

		private Button B_Eingaenge;

		private Button B_Ausgaenge;

		private Button B_Debug;

		private Button B_Zyklus;

		private Button B_Merker;

		private Button B_Register;

		private Button B_EEprom;

		private Button B_Version;

		public Form4()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces any earlier delegate, so only the latest one receives commands.
		/// </summary>
		public void Set_D_SendSerial(D_SendSerial fp)
		{
			fp_SendSerial = fp;
		}

		private void B_Version_Click(object sender, EventArgs e)
		{
			fp_SendSerial("v");
		}

		private void B_Neustart_Click(object sender, EventArgs e)
		{
			fp_SendSerial("x");
		}

		private void B_Stop_Click(object sender, EventArgs e)
		{
			fp_SendSerial("h");
		}

		private void F_Continue_Click(object sender, EventArgs e)
		{
			fp_SendSerial("f");
		}

		private void B_Debug_Click(object sender, EventArgs e)
		{
			fp_SendSerial("d");
		}

		private void B_Zyklus_Click(object sender, EventArgs e)
		{
			fp_SendSerial("z");
		}

		private void B_PA_Click(object sender, EventArgs e)
		{
			fp_SendSerial("p");
		}

		private void B_Eingaenge_Click(object sender, EventArgs e)
		{
			fp_SendSerial("i");
		}

		private void B_Ausgaenge_Click(object sender, EventArgs e)
		{
			fp_SendSerial("o");
		}

		private void B_Merker_Click(object sender, EventArgs e)
		{
			fp_SendSerial("m");
		}

		private void B_Register_Click(object sender, EventArgs e)
		{
			fp_SendSerial("r");
		}

		private void B_EEprom_Click(object sender, EventArgs e)
		{
			fp_SendSerial("e");
		}

		private void B_Send_Click(object sender, EventArgs e)
		{
			// Sends the text exactly as typed, an empty string included; nothing is trimmed or
			// appended here.
			fp_SendSerial(tb_Send.Text);
		}

		private void Form4_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A close by the user is turned into a hide, so the form and its delegate survive and
			// the same instance can be shown again; an application exit or a system shutdown lets
			// it close for real.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				Hide();
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended while all controls are sized and placed, then resumed once at the
		/// end, so the form lays out a single time.
		/// </summary>
		private void InitializeComponent()
		{
			B_Send = new Button();
			tb_Send = new TextBox();
			B_Neustart = new Button();
			B_Stop = new Button();
			F_Continue = new Button();
			B_PA = new Button();
			B_Eingaenge = new Button();
			B_Ausgaenge = new Button();
			B_Debug = new Button();
			B_Zyklus = new Button();
			B_Merker = new Button();
			B_Register = new Button();
			B_EEprom = new Button();
			B_Version = new Button();
			SuspendLayout();
			B_Send.Location = new Point(202, 16);
			B_Send.Name = "B_Send";
			B_Send.Size = new Size(80, 23);
			B_Send.TabIndex = 0;
			B_Send.Text = "Sende";
			B_Send.UseVisualStyleBackColor = true;
			B_Send.Click += new EventHandler(B_Send_Click);
			tb_Send.Location = new Point(13, 18);
			tb_Send.Name = "tb_Send";
			tb_Send.Size = new Size(175, 20);
			tb_Send.TabIndex = 1;
			B_Neustart.Location = new Point(13, 51);
			B_Neustart.Name = "B_Neustart";
			B_Neustart.Size = new Size(80, 23);
			B_Neustart.TabIndex = 2;
			B_Neustart.Text = "Neustart";
			B_Neustart.UseVisualStyleBackColor = true;
			B_Neustart.Click += new EventHandler(B_Neustart_Click);
			B_Stop.Location = new Point(108, 51);
			B_Stop.Name = "B_Stop";
			B_Stop.Size = new Size(80, 23);
			B_Stop.TabIndex = 3;
			B_Stop.Text = "Stop";
			B_Stop.UseVisualStyleBackColor = true;
			B_Stop.Click += new EventHandler(B_Stop_Click);
			F_Continue.Location = new Point(202, 51);
			F_Continue.Name = "F_Continue";
			F_Continue.Size = new Size(80, 23);
			F_Continue.TabIndex = 4;
			F_Continue.Text = "Fortsetzen";
			F_Continue.UseVisualStyleBackColor = true;
			F_Continue.Click += new EventHandler(F_Continue_Click);
			B_PA.Location = new Point(13, 87);
			B_PA.Name = "B_PA";
			B_PA.Size = new Size(80, 23);
			B_PA.TabIndex = 5;
			B_PA.Text = "Prozessabbild";
			B_PA.UseVisualStyleBackColor = true;
			B_PA.Click += new EventHandler(B_PA_Click);
			B_Eingaenge.Location = new Point(108, 87);
			B_Eingaenge.Name = "B_Eingaenge";
			B_Eingaenge.Size = new Size(80, 23);
			B_Eingaenge.TabIndex = 6;
			B_Eingaenge.Text = "Eingänge";
			B_Eingaenge.UseVisualStyleBackColor = true;
			B_Eingaenge.Click += new EventHandler(B_Eingaenge_Click);
			B_Ausgaenge.Location = new Point(202, 87);
			B_Ausgaenge.Name = "B_Ausgaenge";
			B_Ausgaenge.Size = new Size(80, 23);
			B_Ausgaenge.TabIndex = 7;
			B_Ausgaenge.Text = "Ausgaenge";
			B_Ausgaenge.UseVisualStyleBackColor = true;
			B_Ausgaenge.Click += new EventHandler(B_Ausgaenge_Click);
			B_Debug.Location = new Point(297, 51);
			B_Debug.Name = "B_Debug";
			B_Debug.Size = new Size(80, 23);
			B_Debug.TabIndex = 8;
			B_Debug.Text = "Debug";
			B_Debug.UseVisualStyleBackColor = true;
			B_Debug.Click += new EventHandler(B_Debug_Click);
			B_Zyklus.Location = new Point(394, 51);
			B_Zyklus.Name = "B_Zyklus";
			B_Zyklus.Size = new Size(80, 23);
			B_Zyklus.TabIndex = 9;
			B_Zyklus.Text = "Zyklus";
			B_Zyklus.UseVisualStyleBackColor = true;
			B_Zyklus.Click += new EventHandler(B_Zyklus_Click);
			B_Merker.Location = new Point(297, 87);
			B_Merker.Name = "B_Merker";
			B_Merker.Size = new Size(80, 23);
			B_Merker.TabIndex = 10;
			B_Merker.Text = "Merker";
			B_Merker.UseVisualStyleBackColor = true;
			B_Merker.Click += new EventHandler(B_Merker_Click);
			B_Register.Location = new Point(12, 125);
			B_Register.Name = "B_Register";
			B_Register.Size = new Size(80, 23);
			B_Register.TabIndex = 11;
			B_Register.Text = "Register";
			B_Register.UseVisualStyleBackColor = true;
			B_Register.Click += new EventHandler(B_Register_Click);
			B_EEprom.Location = new Point(108, 125);
			B_EEprom.Name = "B_EEprom";
			B_EEprom.Size = new Size(80, 23);
			B_EEprom.TabIndex = 12;
			B_EEprom.Text = "EEprom";
			B_EEprom.UseVisualStyleBackColor = true;
			B_EEprom.Click += new EventHandler(B_EEprom_Click);
			B_Version.Location = new Point(394, 16);
			B_Version.Name = "B_Version";
			B_Version.Size = new Size(80, 23);
			B_Version.TabIndex = 13;
			B_Version.Text = "Version";
			B_Version.UseVisualStyleBackColor = true;
			B_Version.Click += new EventHandler(B_Version_Click);
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(504, 182);
			Controls.Add(B_Version);
			Controls.Add(B_EEprom);
			Controls.Add(B_Register);
			Controls.Add(B_Merker);
			Controls.Add(B_Zyklus);
			Controls.Add(B_Debug);
			Controls.Add(B_Ausgaenge);
			Controls.Add(B_Eingaenge);
			Controls.Add(B_PA);
			Controls.Add(F_Continue);
			Controls.Add(B_Stop);
			Controls.Add(B_Neustart);
			Controls.Add(tb_Send);
			Controls.Add(B_Send);
			Name = "Form4";
			Text = "Kommunikation";
			FormClosing += new FormClosingEventHandler(Form4_FormClosing);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
