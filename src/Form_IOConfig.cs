/*
 * Holds the AVR port setup in a dialog whose controls are the storage. Three up-down arrays index
 * ports A to D, so callers read and write by number, and the I/O check, the EEPROM check and the
 * config string are computed from the current values. The constructor must build the controls
 * before it fills the arrays. Closing by the user only hides the dialog, so one instance keeps its
 * values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MySPS
{
	/// <summary>
	/// Port Konfiguration: data direction (bit set = output, as on the AVR), port value and inversion
	/// of ports A to D (index 0 to 3), the controller and the ADC byte. The compiler's I/O check,
	/// the EEPROM check and the upload read their values from here.
	/// </summary>
	public class Form_IOConfig : Form
	{
		// EEPROM size in bytes of each controller, in the order of cb_Controller's items.
		private static readonly int[] EEPromGroesse = { 512, 1024, 2048 };

		/// <summary>
		/// DDR, PORT and NEG are filled in the constructor in the order A, B, C, D; a port index
		/// outside 0 to 3 throws IndexOutOfRangeException.
		/// </summary>
		private NumericUpDown[] DDR;

		private NumericUpDown[] PORT;

		private NumericUpDown[] NEG;

		private IContainer components;

		private Label L_DDR;

		private Label L_PORT;

		private Label L_NEG;

		private Label L_PortA;

		private NumericUpDown nud_DDRA;

		private NumericUpDown nud_PORTA;

		private NumericUpDown nud_NEGA;

		private Label L_PortB;

		private NumericUpDown nud_DDRB;

		private NumericUpDown nud_PORTB;

		private NumericUpDown nud_NEGB;

		private Label L_PortC;

		private NumericUpDown nud_DDRC;

		private NumericUpDown nud_PORTC;

		private NumericUpDown nud_NEGC;

		private Label L_PortD;

		private NumericUpDown nud_DDRD;

		private NumericUpDown nud_PORTD;

		private NumericUpDown nud_NEGD;

		private Label L_Controller;

		private ComboBox cb_Controller;

		private Label L_ADC;

		private NumericUpDown nud_ADC;

		public Form_IOConfig()
		{
			InitializeComponent();
			DDR = new NumericUpDown[] { nud_DDRA, nud_DDRB, nud_DDRC, nud_DDRD };
			PORT = new NumericUpDown[] { nud_PORTA, nud_PORTB, nud_PORTC, nud_PORTD };
			NEG = new NumericUpDown[] { nud_NEGA, nud_NEGB, nud_NEGC, nud_NEGD };
			// Index 1 is ATMega32, the same as the Controller setting's default.
			cb_Controller.SelectedIndex = 1;
		}

		public void set_ddr(int Port, int Wert)
		{
			// Each up-down is hexadecimal with a range of 0 to 255; a larger Wert makes the setter
			// throw ArgumentOutOfRangeException.
			DDR[Port].Value = Wert;
		}

		public int get_ddr(int Port)
		{
			return (int)DDR[Port].Value;
		}

		public void set_port(int Port, int Wert)
		{
			PORT[Port].Value = Wert;
		}

		public int get_port(int Port)
		{
			return (int)PORT[Port].Value;
		}

		public void set_neg(int Port, int Wert)
		{
			NEG[Port].Value = Wert;
		}

		public int get_neg(int Port)
		{
			return (int)NEG[Port].Value;
		}

		/// <summary>
		/// A name that is not in the list leaves the selection as it is.
		/// </summary>
		public void Set_Controller(string Controller)
		{
			cb_Controller.SelectedItem = Controller;
		}

		public string Get_Controller()
		{
			return (string)cb_Controller.SelectedItem;
		}

		public void Set_ADC_Config_Value(int Wert)
		{
			nud_ADC.Value = Wert;
		}

		public int get_adc_config_value()
		{
			return (int)nud_ADC.Value;
		}

		/// <summary>
		/// EA is "e" or "a", ByteAdr the operand's byte (1..), BitPos its bit. Bytes 1 to 4 are ports
		/// A to D: an input is defined where the DDR bit is clear, an output where it is set. Bytes
		/// above 4 are not configured here and pass.
		/// </summary>
		public bool Check_SPS_EA(string EA, int ByteAdr, int BitPos)
		{
			if (ByteAdr > 4)
			{
				return true;
			}
			// ByteAdr 1 is index 0. Example: with port C's DDR at 0x04, EA "a", ByteAdr 3 and
			// BitPos 2 give (4 >> 2) & 1 = 1, an output, so the result is true; with "e" it is
			// false. Any EA other than "a" is checked as an input.
			bool Ausgang = ((get_ddr(ByteAdr - 1) >> BitPos) & 1) == 1;
			return (EA == "a") == Ausgang;
		}

		/// <summary>
		/// True when a program of Size bytes fits the EEPROM of the selected controller.
		/// </summary>
		public bool Check_EEProm(int Size)
		{
			// The index follows cb_Controller's items: with ATMega32 (index 1), 1024 bytes pass
			// and 1025 fail.
			return Size <= EEPromGroesse[cb_Controller.SelectedIndex];
		}

		/// <summary>
		/// The 13 configuration bytes of an upload to a V0.2 kernel, two hex digits each: DDR, PORT
		/// and NEG of port A, then B, C and D, then the ADC byte.
		/// </summary>
		public string get_config_string()
		{
			String MyOut = "";
			for (int i = 0; i < 4; i++)
			{
				// X2 gives two upper-case digits because every value is at most 255, so the 13
				// bytes make 26 characters.
				MyOut = MyOut + get_ddr(i).ToString("X2") + get_port(i).ToString("X2") + get_neg(i).ToString("X2");
			}
			return MyOut + get_adc_config_value().ToString("X2");
		}

		private void Form_IOConfig_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing by the user only hides the form, as with Form4, so its values survive and it
			// opens again.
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
		/// The combo box is a DropDownList, so only its three names can be chosen.
		/// </summary>
		private void InitializeComponent()
		{
			L_DDR = new Label();
			L_PORT = new Label();
			L_NEG = new Label();
			L_PortA = new Label();
			nud_DDRA = new NumericUpDown();
			nud_PORTA = new NumericUpDown();
			nud_NEGA = new NumericUpDown();
			L_PortB = new Label();
			nud_DDRB = new NumericUpDown();
			nud_PORTB = new NumericUpDown();
			nud_NEGB = new NumericUpDown();
			L_PortC = new Label();
			nud_DDRC = new NumericUpDown();
			nud_PORTC = new NumericUpDown();
			nud_NEGC = new NumericUpDown();
			L_PortD = new Label();
			nud_DDRD = new NumericUpDown();
			nud_PORTD = new NumericUpDown();
			nud_NEGD = new NumericUpDown();
			L_Controller = new Label();
			cb_Controller = new ComboBox();
			L_ADC = new Label();
			nud_ADC = new NumericUpDown();
			((ISupportInitialize)nud_DDRA).BeginInit();
			((ISupportInitialize)nud_PORTA).BeginInit();
			((ISupportInitialize)nud_NEGA).BeginInit();
			((ISupportInitialize)nud_DDRB).BeginInit();
			((ISupportInitialize)nud_PORTB).BeginInit();
			((ISupportInitialize)nud_NEGB).BeginInit();
			((ISupportInitialize)nud_DDRC).BeginInit();
			((ISupportInitialize)nud_PORTC).BeginInit();
			((ISupportInitialize)nud_NEGC).BeginInit();
			((ISupportInitialize)nud_DDRD).BeginInit();
			((ISupportInitialize)nud_PORTD).BeginInit();
			((ISupportInitialize)nud_NEGD).BeginInit();
			((ISupportInitialize)nud_ADC).BeginInit();
			SuspendLayout();
			L_DDR.Location = new Point(90, 12);
			L_DDR.Name = "L_DDR";
			L_DDR.Size = new Size(60, 20);
			L_DDR.TabIndex = 0;
			L_DDR.Text = "DDR";
			L_PORT.Location = new Point(170, 12);
			L_PORT.Name = "L_PORT";
			L_PORT.Size = new Size(60, 20);
			L_PORT.TabIndex = 1;
			L_PORT.Text = "PORT";
			L_NEG.Location = new Point(250, 12);
			L_NEG.Name = "L_NEG";
			L_NEG.Size = new Size(60, 20);
			L_NEG.TabIndex = 2;
			L_NEG.Text = "NEG";
			L_PortA.Location = new Point(12, 43);
			L_PortA.Name = "L_PortA";
			L_PortA.Size = new Size(70, 20);
			L_PortA.TabIndex = 3;
			L_PortA.Text = "Port A";
			nud_DDRA.Hexadecimal = true;
			nud_DDRA.Location = new Point(90, 40);
			nud_DDRA.Maximum = new decimal(255);
			nud_DDRA.Name = "nud_DDRA";
			nud_DDRA.Size = new Size(60, 20);
			nud_DDRA.TabIndex = 4;
			nud_PORTA.Hexadecimal = true;
			nud_PORTA.Location = new Point(170, 40);
			nud_PORTA.Maximum = new decimal(255);
			nud_PORTA.Name = "nud_PORTA";
			nud_PORTA.Size = new Size(60, 20);
			nud_PORTA.TabIndex = 5;
			nud_NEGA.Hexadecimal = true;
			nud_NEGA.Location = new Point(250, 40);
			nud_NEGA.Maximum = new decimal(255);
			nud_NEGA.Name = "nud_NEGA";
			nud_NEGA.Size = new Size(60, 20);
			nud_NEGA.TabIndex = 6;
			L_PortB.Location = new Point(12, 73);
			L_PortB.Name = "L_PortB";
			L_PortB.Size = new Size(70, 20);
			L_PortB.TabIndex = 7;
			L_PortB.Text = "Port B";
			nud_DDRB.Hexadecimal = true;
			nud_DDRB.Location = new Point(90, 70);
			nud_DDRB.Maximum = new decimal(255);
			nud_DDRB.Name = "nud_DDRB";
			nud_DDRB.Size = new Size(60, 20);
			nud_DDRB.TabIndex = 8;
			nud_PORTB.Hexadecimal = true;
			nud_PORTB.Location = new Point(170, 70);
			nud_PORTB.Maximum = new decimal(255);
			nud_PORTB.Name = "nud_PORTB";
			nud_PORTB.Size = new Size(60, 20);
			nud_PORTB.TabIndex = 9;
			nud_NEGB.Hexadecimal = true;
			nud_NEGB.Location = new Point(250, 70);
			nud_NEGB.Maximum = new decimal(255);
			nud_NEGB.Name = "nud_NEGB";
			nud_NEGB.Size = new Size(60, 20);
			nud_NEGB.TabIndex = 10;
			L_PortC.Location = new Point(12, 103);
			L_PortC.Name = "L_PortC";
			L_PortC.Size = new Size(70, 20);
			L_PortC.TabIndex = 11;
			L_PortC.Text = "Port C";
			nud_DDRC.Hexadecimal = true;
			nud_DDRC.Location = new Point(90, 100);
			nud_DDRC.Maximum = new decimal(255);
			nud_DDRC.Name = "nud_DDRC";
			nud_DDRC.Size = new Size(60, 20);
			nud_DDRC.TabIndex = 12;
			nud_PORTC.Hexadecimal = true;
			nud_PORTC.Location = new Point(170, 100);
			nud_PORTC.Maximum = new decimal(255);
			nud_PORTC.Name = "nud_PORTC";
			nud_PORTC.Size = new Size(60, 20);
			nud_PORTC.TabIndex = 13;
			nud_NEGC.Hexadecimal = true;
			nud_NEGC.Location = new Point(250, 100);
			nud_NEGC.Maximum = new decimal(255);
			nud_NEGC.Name = "nud_NEGC";
			nud_NEGC.Size = new Size(60, 20);
			nud_NEGC.TabIndex = 14;
			L_PortD.Location = new Point(12, 133);
			L_PortD.Name = "L_PortD";
			L_PortD.Size = new Size(70, 20);
			L_PortD.TabIndex = 15;
			L_PortD.Text = "Port D";
			nud_DDRD.Hexadecimal = true;
			nud_DDRD.Location = new Point(90, 130);
			nud_DDRD.Maximum = new decimal(255);
			nud_DDRD.Name = "nud_DDRD";
			nud_DDRD.Size = new Size(60, 20);
			nud_DDRD.TabIndex = 16;
			nud_PORTD.Hexadecimal = true;
			nud_PORTD.Location = new Point(170, 130);
			nud_PORTD.Maximum = new decimal(255);
			nud_PORTD.Name = "nud_PORTD";
			nud_PORTD.Size = new Size(60, 20);
			nud_PORTD.TabIndex = 17;
			nud_NEGD.Hexadecimal = true;
			nud_NEGD.Location = new Point(250, 130);
			nud_NEGD.Maximum = new decimal(255);
			nud_NEGD.Name = "nud_NEGD";
			nud_NEGD.Size = new Size(60, 20);
			nud_NEGD.TabIndex = 18;
			L_Controller.Location = new Point(12, 173);
			L_Controller.Name = "L_Controller";
			L_Controller.Size = new Size(70, 20);
			L_Controller.TabIndex = 19;
			L_Controller.Text = "Controller";
			cb_Controller.DropDownStyle = ComboBoxStyle.DropDownList;
			cb_Controller.Items.AddRange(new object[] { "ATMega16", "ATMega32", "ATMega644" });
			cb_Controller.Location = new Point(90, 170);
			cb_Controller.Name = "cb_Controller";
			cb_Controller.Size = new Size(140, 21);
			cb_Controller.TabIndex = 20;
			L_ADC.Location = new Point(12, 203);
			L_ADC.Name = "L_ADC";
			L_ADC.Size = new Size(70, 20);
			L_ADC.TabIndex = 21;
			L_ADC.Text = "ADC";
			nud_ADC.Hexadecimal = true;
			nud_ADC.Location = new Point(90, 200);
			nud_ADC.Maximum = new decimal(255);
			nud_ADC.Name = "nud_ADC";
			nud_ADC.Size = new Size(60, 20);
			nud_ADC.TabIndex = 22;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(334, 240);
			Controls.Add(nud_ADC);
			Controls.Add(L_ADC);
			Controls.Add(cb_Controller);
			Controls.Add(L_Controller);
			Controls.Add(nud_NEGD);
			Controls.Add(nud_PORTD);
			Controls.Add(nud_DDRD);
			Controls.Add(L_PortD);
			Controls.Add(nud_NEGC);
			Controls.Add(nud_PORTC);
			Controls.Add(nud_DDRC);
			Controls.Add(L_PortC);
			Controls.Add(nud_NEGB);
			Controls.Add(nud_PORTB);
			Controls.Add(nud_DDRB);
			Controls.Add(L_PortB);
			Controls.Add(nud_NEGA);
			Controls.Add(nud_PORTA);
			Controls.Add(nud_DDRA);
			Controls.Add(L_PortA);
			Controls.Add(L_NEG);
			Controls.Add(L_PORT);
			Controls.Add(L_DDR);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			Name = "Form_IOConfig";
			Text = "Port Konfiguration";
			FormClosing += new FormClosingEventHandler(Form_IOConfig_FormClosing);
			((ISupportInitialize)nud_DDRA).EndInit();
			((ISupportInitialize)nud_PORTA).EndInit();
			((ISupportInitialize)nud_NEGA).EndInit();
			((ISupportInitialize)nud_DDRB).EndInit();
			((ISupportInitialize)nud_PORTB).EndInit();
			((ISupportInitialize)nud_NEGB).EndInit();
			((ISupportInitialize)nud_DDRC).EndInit();
			((ISupportInitialize)nud_PORTC).EndInit();
			((ISupportInitialize)nud_NEGC).EndInit();
			((ISupportInitialize)nud_DDRD).EndInit();
			((ISupportInitialize)nud_PORTD).EndInit();
			((ISupportInitialize)nud_NEGD).EndInit();
			((ISupportInitialize)nud_ADC).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
