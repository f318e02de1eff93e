/*
 * Keeps the serial connection and compiler settings in a fixed dialog whose controls are their
 * only storage: each property reads or writes a control directly, so a value lives as long as the
 * form does. InitializeComponent sets the defaults, which are 9600 baud within 300 to 115200,
 * status byte "00" and autostart on, and the constructor then fills the port list.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;

namespace MySPS
{
	/// <summary>
	/// Einstellungen: serial port, speed, predefinition file, status byte and autostart. Form1 keeps
	/// one instance and shows it modally, so the values stay between two calls.
	/// </summary>
	public class Form2 : Form
	{
		private IContainer components;

		private Label L_Port;

		private ComboBox cb_Port;

		private Label L_Speed;

		private NumericUpDown nud_Speed;

		private Label L_PreDefDatei;

		private TextBox tb_PreDefDatei;

		private Label L_StatusByte;

		private TextBox tb_StatusByte;

		private CheckBox cb_Autostart;

		private Button B_OK;

		public Form2()
		{
			InitializeComponent();
			// The list is filled once, when the dialog is built; a port that appears later can
			// still be typed into the box.
			cb_Port.Items.AddRange(SerialPort.GetPortNames());
		}

		/// <summary>
		/// The box is editable, so a name that is not in the list, such as a path, is kept as typed.
		/// </summary>
		public string Serial_Port
		{
			get { return cb_Port.Text; }
			set { cb_Port.Text = value; }
		}

		public int Serial_Speed
		{
			get { return (int)nud_Speed.Value; }
			// A value outside 300 to 115200 makes NumericUpDown throw ArgumentOutOfRangeException.
			set { nud_Speed.Value = value; }
		}

		/// <summary>
		/// Path of the file with the predefinitions (symbol lines such as "TASTER = E1.0"), which the
		/// compiler reads before the program.
		/// </summary>
		public string PreDefDatei
		{
			get { return tb_PreDefDatei.Text; }
			set { tb_PreDefDatei.Text = value; }
		}

		/// <summary>
		/// Two hex digits; the upload sends them first.
		/// </summary>
		public string SPSStatus_Byte
		{
			get { return tb_StatusByte.Text; }
		}

		public bool Autostart
		{
			get { return cb_Autostart.Checked; }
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
			L_Port = new Label();
			cb_Port = new ComboBox();
			L_Speed = new Label();
			nud_Speed = new NumericUpDown();
			L_PreDefDatei = new Label();
			tb_PreDefDatei = new TextBox();
			L_StatusByte = new Label();
			tb_StatusByte = new TextBox();
			cb_Autostart = new CheckBox();
			B_OK = new Button();
			((ISupportInitialize)nud_Speed).BeginInit();
			SuspendLayout();
			L_Port.Location = new Point(12, 15);
			L_Port.Name = "L_Port";
			L_Port.Size = new Size(120, 20);
			L_Port.TabIndex = 0;
			L_Port.Text = "Schnittstelle";
			cb_Port.Location = new Point(140, 12);
			cb_Port.Name = "cb_Port";
			cb_Port.Size = new Size(220, 21);
			cb_Port.TabIndex = 1;
			L_Speed.Location = new Point(12, 45);
			L_Speed.Name = "L_Speed";
			L_Speed.Size = new Size(120, 20);
			L_Speed.TabIndex = 2;
			L_Speed.Text = "Baudrate";
			nud_Speed.Location = new Point(140, 42);
			nud_Speed.Maximum = new decimal(115200);
			nud_Speed.Minimum = new decimal(300);
			nud_Speed.Name = "nud_Speed";
			nud_Speed.Size = new Size(100, 20);
			nud_Speed.TabIndex = 3;
			nud_Speed.Value = new decimal(9600);
			L_PreDefDatei.Location = new Point(12, 75);
			L_PreDefDatei.Name = "L_PreDefDatei";
			L_PreDefDatei.Size = new Size(120, 20);
			L_PreDefDatei.TabIndex = 4;
			L_PreDefDatei.Text = "Vordefinitionen";
			tb_PreDefDatei.Location = new Point(140, 72);
			tb_PreDefDatei.Name = "tb_PreDefDatei";
			tb_PreDefDatei.Size = new Size(220, 20);
			tb_PreDefDatei.TabIndex = 5;
			L_StatusByte.Location = new Point(12, 105);
			L_StatusByte.Name = "L_StatusByte";
			L_StatusByte.Size = new Size(120, 20);
			L_StatusByte.TabIndex = 6;
			L_StatusByte.Text = "Status-Byte (Hex)";
			tb_StatusByte.Location = new Point(140, 102);
			tb_StatusByte.MaxLength = 2;
			tb_StatusByte.Name = "tb_StatusByte";
			tb_StatusByte.Size = new Size(40, 20);
			tb_StatusByte.TabIndex = 7;
			tb_StatusByte.Text = "00";
			cb_Autostart.Checked = true;
			cb_Autostart.CheckState = CheckState.Checked;
			cb_Autostart.Location = new Point(140, 130);
			cb_Autostart.Name = "cb_Autostart";
			cb_Autostart.Size = new Size(220, 24);
			cb_Autostart.TabIndex = 8;
			cb_Autostart.Text = "Programm nach dem Upload starten";
			cb_Autostart.UseVisualStyleBackColor = true;
			B_OK.DialogResult = DialogResult.OK;
			B_OK.Location = new Point(280, 165);
			B_OK.Name = "B_OK";
			B_OK.Size = new Size(80, 23);
			B_OK.TabIndex = 9;
			B_OK.Text = "OK";
			B_OK.UseVisualStyleBackColor = true;
			AcceptButton = B_OK;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(374, 200);
			Controls.Add(B_OK);
			Controls.Add(cb_Autostart);
			Controls.Add(tb_StatusByte);
			Controls.Add(L_StatusByte);
			Controls.Add(tb_PreDefDatei);
			Controls.Add(L_PreDefDatei);
			Controls.Add(nud_Speed);
			Controls.Add(L_Speed);
			Controls.Add(cb_Port);
			Controls.Add(L_Port);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form2";
			Text = "Einstellungen";
			((ISupportInitialize)nud_Speed).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
