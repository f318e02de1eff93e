/*
 * Main window of an editor for SPS programs: it edits and files the source text, compiles it
 * through SPS_Program, uploads the result over a serial port and shows everything received in
 * Ausgabe. Received characters reach Ausgabe either through the port's DataReceived event, passed
 * to the window's thread, or through timer1 polling every 10 ms; both end in port_DataReceived.
 * Ausgabe doubles as the receive buffer: Get_Version clears it, sends a request, waits, then
 * parses its text. An upload needs a prior compile, because F_Upload reads the program and start
 * address from aSPSProg.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MySPS.Properties;

namespace MySPS
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem beendenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sPSToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem übersetzenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem einstellunenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem FortsetzenToolStripMenuItem;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.RichTextBox SPS_Source;
		private System.Windows.Forms.RichTextBox Ausgabe;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem neuToolStripMenuItem;
		private SerialPort port = new SerialPort();
		private Form2 Settings_Form = new Form2();
		private Form_IOConfig PortConfig_Form = new Form_IOConfig();
        private Form4 Debug_Form = new Form4();
        private Form5 Ueber_Form = new Form5();
		private System.Windows.Forms.ToolStripMenuItem portKonfigurationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
		/// <summary>
		/// Version reply as parsed by Get_Version, with CR and LF removed.
		/// </summary>
		private string ATMega_VResponse="";
		private string SPS_FileName;
		/// <summary>
		/// Set by Get_Version to 1 or 2; left as it was when the reply is not recognized, and
		/// F_Upload picks the start address and the config bytes by it.
		/// </summary>
		private int MySpsKernelVersion;
		private string MySpsController;
		private string MySpsControllerSpeed;
		private string ReceivedDataString = "";
		/// <summary>
		/// True only while F_Upload waits for the controller's answer; port_DataReceived then also
		/// collects into ReceivedDataString.
		/// </summary>
		private Boolean SaveReceivedData;
		private Boolean DebugFlag;
		private string FormBasisText ="MySPS";
		private System.Windows.Forms.ToolStripMenuItem löscheAusgabenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem druckenToolStripMenuItem;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Printing.PrintDocument printDocument1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem überToolStripMenuItem;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private MySPS.Properties.Settings mySettings;

		/// <summary>
		/// Null until the first compile; replaced by a fresh instance on each compile.
		/// </summary>
		SPS_Program aSPSProg;
		D_Check_SPS_EA FP_Check_SPS_EA;
		D_SendSerial FP_Send_V24;

		public Form1()
		{
			InitializeComponent();
			// port_DataReceived is raised on the serial port's own thread and passes itself on to
			// the window's thread before it touches Ausgabe.
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
			this.Text=FormBasisText;
            // The checker delegate is handed to every SPS_Program at compile time, and the send
            // delegate lets Debug_Form write through this window's port.
            FP_Check_SPS_EA = new D_Check_SPS_EA(PortConfig_Form.Check_SPS_EA);
            FP_Send_V24 = new D_SendSerial(Send_V24);
            Debug_Form.Set_D_SendSerial(FP_Send_V24);

			// Debug-Schalter testen
			String[] Arg = System.Environment.GetCommandLineArgs();
			if (Arg.Length >1)
			{
				// Index 0 of GetCommandLineArgs is the program itself, so options start at 1; the
				// match on "/debug" is exact and case-sensitive.
				for (int i = 1; i <Arg.Length; i++)
				{
					if (Arg[i]=="/debug")
					{
						debugToolStripMenuItem.Visible=true;
						DebugFlag=true;
					}
				}
			}

		}
		///<summary>
		///Wenn der Sourcecode geändert wurde, dann wird beim Beenden nachgefragt
		/// ob die Änderungen gesichert werden sollen.
		///</summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Answering No sets Cancel and keeps the window open; with unmodified text no question
			// is asked.
			if (SPS_Source.Modified)
			{
				DialogResult Dresult=MessageBox.Show("Ohne speichern verlassen?", "", MessageBoxButtons.YesNo);
				if (Dresult==DialogResult.No)
				{
					e.Cancel=true;
				}
			}
		}

		private void neuToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			
			// Unmodified text is cleared without asking.
			if (!SPS_Source.Modified)
			{
				SPS_FileName="";
				SPS_Source.Text="";
				this.Text = FormBasisText;
				return;
			}
			DialogResult Dresult=MessageBox.Show("Quelltext ist nicht gespeichert. Fortfahren?", "", MessageBoxButtons.YesNo);
			if (Dresult==DialogResult.Yes)
			{
				SPS_FileName="";
				SPS_Source.Text="";
				// Mono keeps Modified when Text is set; Windows clears it.
				SPS_Source.Modified=false;
				this.Text = FormBasisText;
			}
		}


		
		/// <summary>
		/// Wird von DataReceivedHandler ausgeführt.
		/// Fügt empfangene Zeichen in der Ausgabe ein
		/// </summary>
		private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
            
			// Ausgabe and ReceivedDataString belong to the window's thread, which also reads them.
			if (InvokeRequired)
			{
				// BeginInvoke queues the call and returns at once, so the serial thread never
				// waits for the window.
				BeginInvoke(new SerialDataReceivedEventHandler(port_DataReceived), sender, e);
				return;
			}
            string InString = "";
			try 
			{
				// Any exception leaves InString empty, so nothing is appended for that call; when
				// timer1 calls this, e is null and unused.
				InString = port.ReadExisting();
			}
			catch (Exception) 
			{
			}

            Ausgabe.AppendText(InString);
			// Only the characters of the upload's final answer are kept here.
			if(this.SaveReceivedData)
			{
				this.ReceivedDataString+=InString;
			}
            
		}

		/// <summary>
		/// Mono's SerialPort never raises DataReceived, so the received characters are also
		/// fetched here every 10 ms. The waits in Get_Version and F_Upload run it through
		/// Application.DoEvents.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (port.IsOpen && port.BytesToRead > 0)
			{
				port_DataReceived(sender, null);
			}
		}


		private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			F_Save();
		}

		/// <summary>
		/// A null or empty file name sends the user to F_SaveAs; otherwise the file is overwritten
		/// with the whole source text.
		/// </summary>
		public void F_Save()
		{
			if (SPS_FileName!="" & SPS_FileName!=null)
			{
				Ausgabe.AppendText("\r\nSave: FileName: "+SPS_FileName);
				StreamWriter  objWriter = new StreamWriter(SPS_FileName);
				objWriter.Write(SPS_Source.Text);
				objWriter.Close();
				SPS_Source.Modified=false;
				return;
			}
			F_SaveAs();
		}
		/// <summary>
		/// The dialog result is not checked; a cancelled dialog leaves FileName empty, so nothing
		/// is written and the name and title stay unchanged.
		/// </summary>
		public void F_SaveAs()
		{
			SaveFileDialog dlg1 = new SaveFileDialog();
			dlg1.AddExtension=true;
			dlg1.Filter = "SPS-Programm (.sps)|*.sps|Alle Dateien (*.*)|*.*" ;
			dlg1.ShowDialog();
			if (dlg1.FileName!="")
			{
				Ausgabe.AppendText("\r\nSave: FileName: "+dlg1.FileName);
				StreamWriter  objWriter = new StreamWriter(dlg1.FileName);
				objWriter.Write(SPS_Source.Text);
				objWriter.Close();
				SPS_Source.Modified=false;
				SPS_FileName=dlg1.FileName;
				this.Text = SPS_FileName + " - " + FormBasisText;
			}
		}

		private void saveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			F_SaveAs();
		}

		private void loadToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			F_Load();
		}

		private void F_Load()
		{
			if (!SPS_Source.Modified)
			{
				F_Load2();
				return;
			}
			DialogResult Dresult=MessageBox.Show("Quelltext ist nicht gespeichert. Fortfahren?", "", MessageBoxButtons.YesNo);
			if (Dresult==DialogResult.Yes)
			{
				F_Load2();
			}

		}
		/// <summary>
		/// Name and title are updated before the file is read, and Modified is cleared after the
		/// text is set.
		/// </summary>
		private void F_Load2()
		{
			OpenFileDialog dlg1 = new OpenFileDialog();

			dlg1.AddExtension=true;
			dlg1.Filter = "SPS-Programm (.sps)|*.sps|.awl)|*.awl|Alle Dateien (*.*)|*.*" ;
			
			dlg1.ShowDialog();
			if (dlg1.FileName!="")
			{
				Ausgabe.AppendText("\r\nLoad: FileName: "+dlg1.FileName);
				SPS_FileName=dlg1.FileName;
				this.Text = SPS_FileName + " - " + FormBasisText;
				StreamReader Reader = new StreamReader(dlg1.FileName);
				SPS_Source.Text = Reader.ReadToEnd();
				// Mono keeps Modified when Text is set; Windows clears it.
				SPS_Source.Modified=false;
				Reader.Close();
			}

		}
		/// <summary>
		/// A missing file yields an empty string, so the compiler then gets no predefinitions; the
		/// file is read with the system's default encoding.
		/// </summary>
		public String ReadFile(string sFilename) 
		{
			String  Result="";
			
			if (!System.IO.File.Exists(sFilename))
			{
				return Result;
			}
			System.IO.StreamReader fi = new System.IO.StreamReader(sFilename,  System.Text.Encoding.Default);
			Result = fi.ReadToEnd();
			fi.Close();
			return Result;
		}

		/// <summary>
		/// Each compile starts with a new SPS_Program and an empty Ausgabe, and the compiler's
		/// report is appended to it.
		/// </summary>
		private void übersetzenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			aSPSProg=new SPS_Program();
			aSPSProg.Init();
			aSPSProg.SetDebug(this.DebugFlag);
			aSPSProg.Set_D_Check_SPS_EA(FP_Check_SPS_EA); 
			Ausgabe.Text="";
			Ausgabe.AppendText(aSPSProg.Generate(this.SPS_Source.Text, ReadFile(Settings_Form.PreDefDatei)));
			// Check EEPROM-Size
			if (aSPSProg.HasError==0)
			{
				Ausgabe.AppendText("\r\nDas Programm ist "+Convert.ToString(aSPSProg.SPSProgLen+1)+" Bytes lang.");
				// The size checked is SPSProgLen+1, the same number reported on the line before.
				if(!PortConfig_Form.Check_EEProm(aSPSProg.SPSProgLen+1))
				{
					MessageBox.Show("Das Programm ist zu groß für den EEProm des Controllers!");
					aSPSProg.HasError=1;
					return;
				}
			}
			if (aSPSProg.HasError==0)
			{
				DialogResult Dresult=MessageBox.Show("Soll das SPS-Programm zur SPS übertragen werden?", "", MessageBoxButtons.YesNo);
				if (Dresult==DialogResult.Yes)
				{
					F_Upload();
				}
			}
			// HasError above zero is a 1-based source line: HasError 3 gives line index 2, and the
			// caret moves to the start of the third line; GetFirstCharIndexFromLine returns -1 for
			// a line that does not exist, which is skipped.
			if (aSPSProg.HasError>0)
			{
				MessageBox.Show("Das Programm hat noch Fehler und kann nicht übertragen werden.");
				int ErrorCharIndex;
				ErrorCharIndex=SPS_Source.GetFirstCharIndexFromLine(aSPSProg.HasError-1);
				if (ErrorCharIndex>=0)
				{
					SPS_Source.Focus();
					SPS_Source.SelectionStart= ErrorCharIndex;
				}
			}

		}

		/// <summary>
		/// Uploads the program from the last compile without compiling again.
		/// </summary>
		private void pCSPSToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (aSPSProg.HasError==0)
			{
				F_Upload();
				return;
			}
			MessageBox.Show("Es liegt kein fehlerfrei übersetztes Programm zum Upload vor!");
		}


		/// <summary>
		/// Reopens the port with the current settings, identifies the controller with Get_Version,
		/// sends a fixed prefix, then status byte, config bytes and program as single hex digits,
		/// closes with "FF" and a null byte and waits about 100 ms for the answer.
		/// </summary>
		private void F_Upload()
		{
			String MData ="";
			if (!ReopenCom())
			{
				return;
			}

			//Versionsanfrage absetzen
			MData = Get_Version();
			if (MData=="")
			{
				MessageBox.Show("Die SPS konnte nicht erkannt werden!","",MessageBoxButtons.OK);
				return;
			}
			Ausgabe.AppendText("\r\nIndentifizierte MySPS Version: " + MData );

			// Set SPS-Programm STart-Byte and check Version
			switch(MySpsKernelVersion)
			{
				case 1:
                    // Kernel 1 programs start at address 1, kernel 2 programs at 16.
                    aSPSProg.Set_StartAddress = 01;
                break;
				case 2:
                    aSPSProg.Set_StartAddress = 16;
				break;
				default:
					aSPSProg.HasError=1;
					MessageBox.Show("Es liegt kein fehlerfrei übersetztes Programm zum Upload vor!");
				break;
			    
			}
			// SPS any write any byte to receive EEProm
			port.Write("w0000");
            
			// Send SPS-Daten an den Controller
			Ausgabe.AppendText("\r\nSende: ");

            // Status-Byte-Einstellung an die SPS mitgeben
            MData = Settings_Form.SPSStatus_Byte;
			// Nur bei V0.2 der Kernel-Versio, Config-IO-Bytes mit übergeben
			if( MySpsKernelVersion == 2 )
			{
				// The config bytes go out only for kernel 2, placed between status byte and
				// program.
				MData = MData + PortConfig_Form.get_config_string()+" 00 00     ";
			}
			MData = MData + aSPSProg.HexProgramm;

			// Characters other than hex digits are dropped, so spaces in the data never reach the
			// port: " 00 00     " sends just "0000". DoEvents after each character keeps the
			// window drawing and lets timer1 show echoes.
			foreach (char ch in MData)
			{
				// ch ist '0',.. '9','A'-'F'
				if ((ch>='0' && ch<='9') )
				{
					portWriteSleep(ch.ToString());
				}
				if ((ch >='a' && ch <='f'))
				{
					portWriteSleep(ch.ToString());
				}
				if ((ch >='A' && ch <='F'))
				{
					portWriteSleep(ch.ToString());
				}
				Application.DoEvents();

			}
			// Abschllussbyte anhängen
			portWriteSleep("FF");

            //...und Nullbyte für das letzte DataReceived Event
            this.ReceivedDataString = "";
			SaveReceivedData=true;
			portWriteSleep("\0");

			Ausgabe.AppendText("\r\nSPS-Programm gesendet.");

			// Rückantwort der SPS holen...
			for (int i=0;i<10;i++)
			{
				//port_DataReceived extrahiert die Zeichen...
				System.Threading.Thread.Sleep(10);
				Application.DoEvents();
			}
			SaveReceivedData=false;

			// The length test keeps Substring from throwing on a short answer; "\r\nO.K." has
			// length 6 and Substring(2,4) gives "O.K.", so it passes.
			bool ReceivedOK = ReceivedDataString.Length >= 6 && ReceivedDataString.Substring(2,4)=="O.K.";
			// Wenn MySPS ready zurückliefert, dann Programm starten
			if(ReceivedOK & (Settings_Form.Autostart == true))
			{
				port.Write("x");
				Ausgabe.AppendText("\r\nSPS-Programm gestartet.");
			}
			if(!ReceivedOK)
			{
				MessageBox.Show("Die SPS hat den Empfang nicht bestätigt!","",MessageBoxButtons.OK);
			}

		}

		/// <summary>
		/// Writes and echoes one character at a time with a 10 ms sleep after each, on the window's
		/// thread, so N characters take at least N times 10 ms.
		/// </summary>
		private void portWriteSleep(string aStr)
		{
			foreach (char ch in aStr)
			{
				port.Write(ch.ToString());
				Ausgabe.AppendText(ch.ToString());
				System.Threading.Thread.Sleep(10);
			}
		}


		private bool ReopenCom()
		{
			if (port.IsOpen)
			{
				port.Close();
			}
			// SerialPort refuses a new ReadBufferSize while open, which is why the port is closed
			// first.
			port.ReadBufferSize = 64;
			port.PortName=Settings_Form.Serial_Port;
			// Removing before adding keeps exactly one subscription however often this runs.
			port.DataReceived -= new SerialDataReceivedEventHandler(port_DataReceived);
			port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
			port.BaudRate= Settings_Form.Serial_Speed;
			port.Parity = Parity.None;
			port.StopBits = StopBits.One;
			try
			{
				port.Open();
			}
			catch(Exception)
			{
				MessageBox.Show("Die Serielle Schnittstelle konnte nicht geöffnet werden!");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the version field ("V0.1" or "V0.2") and sets kernel version, controller and
		/// speed, or returns "" for any reply it does not accept.
		/// </summary>
		string Get_Version()
		{

			ATMega_VResponse="";
			Ausgabe.Text="";
			// Send_V24 opens the port if it is closed.
			Send_V24("v");
			// Auf die Antwort warten... 30 * 10ms
			for (int i=0;i<30;i++)
			{
				//port_DataReceived extrahiert die Zeichen...
				System.Threading.Thread.Sleep(10);
				Application.DoEvents();
			}

			// Whatever reached Ausgabe during the 300 ms wait becomes the reply, since Ausgabe was
			// cleared just before.
			ATMega_VResponse=Ausgabe.Text;
			ATMega_VResponse=ATMega_VResponse.Replace("\n","");
			ATMega_VResponse=ATMega_VResponse.Replace("\r","");

            // Response compare
            string[] s1 = ATMega_VResponse.Split(' ');
            // The reply must split on single spaces into exactly nine fields; a double space adds
            // an empty field and fails this test.
            if(s1.Length != 9 )
            {
                return "";
            }
            // Fields 0, 2 and 3 must hold fixed words; fields 6 and 7 are taken as controller and
            // speed.
            if((s1[0] != "MySPS") && (s1[0] != "SPS"))
            {
                return "";
            }
            if(s1[2] != "Max")
            {
                return "";
            }
            if(s1[3] != "Tortefen")
            {
                return "";
            }

            MySpsController = s1[6];
            MySpsControllerSpeed = s1[7];


             switch(s1[1])
            {
                case "V0.1":
                 this.MySpsKernelVersion=1;
                    return s1[1];

                case "V0.2":
                 this.MySpsKernelVersion=2;
                    return s1[1];
            }
            return "";
		}
		
		/// <summary>
		/// Hängt empfangene Zeichen an die Versionsantwort an
		/// </summary>
		private void port_GetVersion(object sender, SerialDataReceivedEventArgs e)
		{
			ATMega_VResponse +=port.ReadExisting();
		}

	    
		/// <summary>
		/// Ports A to D map to indices 0 to 3; the Settings object made here is the one
		/// SaveConfigSettings writes back.
		/// </summary>
		private void LoadConfigSettings()
		{
			mySettings = new MySPS.Properties.Settings();
			Settings_Form.Serial_Speed = mySettings.ComSpeed;
			Settings_Form.Serial_Port = mySettings.COMX;
			PortConfig_Form.set_ddr(0,mySettings.DDRA);
			PortConfig_Form.set_ddr(1,mySettings.DDRB);
			PortConfig_Form.set_ddr(2,mySettings.DDRC);
			PortConfig_Form.set_ddr(3,mySettings.DDRD);
			PortConfig_Form.set_port(0,mySettings.PORTA);
			PortConfig_Form.set_port(1,mySettings.PORTB);
			PortConfig_Form.set_port(2,mySettings.PORTC);
			PortConfig_Form.set_port(3,mySettings.PORTD);
            PortConfig_Form.set_neg(0, mySettings.INVERSA);
            PortConfig_Form.set_neg(1, mySettings.INVERSB);
            PortConfig_Form.set_neg(2, mySettings.INVERSC);
            PortConfig_Form.set_neg(3, mySettings.INVERSD);
            PortConfig_Form.Set_Controller(mySettings.Controller);
			PortConfig_Form.Set_ADC_Config_Value(mySettings.ADC_Config);
			Settings_Form.PreDefDatei = mySettings.PreDefDatei;
		}

		/// <summary>
		/// Settings must be loaded first, because ReopenCom takes port name and speed from
		/// Settings_Form.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			LoadConfigSettings();
			ReopenCom();
		}

		/// <summary>
		/// Writes the same fields LoadConfigSettings reads, with the same 0 to 3 mapping, and
		/// persists them with Save.
		/// </summary>
		private void SaveConfigSettings()
		{
			mySettings.COMX=Settings_Form.Serial_Port;
			mySettings.ComSpeed=Settings_Form.Serial_Speed;
			mySettings.Controller=PortConfig_Form.Get_Controller();
			mySettings.ADC_Config=PortConfig_Form.get_adc_config_value();
			mySettings.DDRA=PortConfig_Form.get_ddr(0);
			mySettings.DDRB=PortConfig_Form.get_ddr(1);
			mySettings.DDRC=PortConfig_Form.get_ddr(2);
			mySettings.DDRD=PortConfig_Form.get_ddr(3);
			mySettings.PORTA=PortConfig_Form.get_port(0);
			mySettings.PORTB=PortConfig_Form.get_port(1);
			mySettings.PORTC=PortConfig_Form.get_port(2);
			mySettings.PORTD=PortConfig_Form.get_port(3);
            mySettings.INVERSA = PortConfig_Form.get_neg(0);
            mySettings.INVERSB = PortConfig_Form.get_neg(1);
            mySettings.INVERSC = PortConfig_Form.get_neg(2);
            mySettings.INVERSD = PortConfig_Form.get_neg(3);
            mySettings.PreDefDatei=Settings_Form.PreDefDatei;
			mySettings.Save();    
        }

		/// <summary>
		/// Settings are saved on every close before the port is closed.
		/// </summary>
		private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			SaveConfigSettings();
			port.Close();
		}


		/// <summary>
		/// Forwards to the port configuration window, the same method the compiler gets through
		/// FP_Check_SPS_EA.
		/// </summary>
		public bool Check_SPS_EA(string EA, int ByteAdr, int BitPos)
		{
            return PortConfig_Form.Check_SPS_EA(EA, ByteAdr, BitPos);

		}

		private void Form1_Unload(object sender, System.EventArgs e)
		{
		}

		private void startToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			F_Start();		
		}
		/// <summary>
		/// F_Start, F_Stop, F_Start_Stop and the Fortsetzen handler each write one fixed character
		/// through Send_V24; "x" is also what F_Upload writes for autostart.
		/// </summary>
		private void F_Start()
		{
			Send_V24("x");
		}



		private void F_Stop()
		{
			Send_V24("h");
		}
		private void F_Start_Stop()
		{
			Send_V24("s");
		}


		private void FortsetzenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Send_V24("f");
		}

		private void stopToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			F_Stop();
		}

		/// <summary>
		/// A new port name or speed only takes effect at the next ReopenCom, since Send_V24 opens
		/// the port with its current settings.
		/// </summary>
		private void einstellunenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Settings_Form.ShowDialog();
        }

		private void infoToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Ausgabe.Text =Settings_Form.Serial_Port;
		}

		private void B_Clear_Ausgabe_Click(object sender, System.EventArgs e)
		{
			Ausgabe.Text="";
		}

		/// <summary>
		/// Opens the port on demand. If the open fails, a message says so and nothing is sent.
		/// </summary>
		private void Send_V24(string s)
		{
			if (!port.IsOpen)
			{
				try
				{
					port.Open();
				}
				catch(Exception)
				{
					MessageBox.Show("Die Serielle Schnittstelle konnte nicht geöffnet werden!");
					return;
				}
			}
			port.Write(s);
		}

		private void beendenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Schaltet bei einem Doppelklick in der Ausgabe in die entsprechende Zeile im Quelltext
		/// 
		/// </summary>
		private void Ausgabe_DoubleClick(object sender, System.EventArgs e)
		{
			Char aChar,EndChar ;
			int LineStart,LineEnd,Length;
			if (Ausgabe.Text.Length == 0)
			{
				return;
			}
			// The caret may sit just past the last character, so it is clamped to the last index.
			int MyPos = Math.Min(Ausgabe.SelectionStart, Ausgabe.Text.Length - 1);
			int ScanPos = MyPos;
			do 
			{
				aChar=Ausgabe.Text[ScanPos];
				ScanPos--;
			} while(ScanPos>=0 && aChar!=(char)0x0a);
			// On the first line no line break is found, and the scan stops one place later.
			LineStart= aChar==(char)0x0a ? ScanPos : ScanPos-1;

			ScanPos = MyPos;
			do 
			{
				EndChar=Ausgabe.Text[ScanPos];
				ScanPos++;
			} while(ScanPos<Ausgabe.Text.Length && EndChar!=(char)0x0a);
			// In the same example the forward scan reads the '\n' at 13 and stops with LineEnd 14.
			LineEnd=ScanPos;

			// 14 - 2 - 3 gives 9, and Substring(4, 9) is "0012: err"; lines under five characters
			// are ignored.
			Length=LineEnd-LineStart-3;
			if (Length<5) 
			{
				return;
			}

			string TestString=Ausgabe.Text.Substring(LineStart+2,Length);

            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^([0-9][0-9][0-9][0-9]):");
			System.Text.RegularExpressions.MatchCollection mc=reg.Matches(TestString);
			if (mc.Count>0)
			{
				// "0012" gives 12, which jumps to the start of the twelfth source line.
				int LineNumber = Convert.ToInt32(mc[0].Groups[1].Value);
				int FoundLine = SPS_Source.GetFirstCharIndexFromLine(LineNumber-1);
				if (FoundLine>=0)
				{
					SPS_Source.Focus();
					SPS_Source.SelectionStart= FoundLine;
				}


			}
		}

		/// <summary>
		/// Shown without blocking; its values are read when compiling, uploading and saving
		/// settings.
		/// </summary>
		private void portKonfigurationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			PortConfig_Form.Show();
		}

		private void debugToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Debug_Form.Show();
		}
		/// <summary>
		/// Writes the direction, port and negation bytes of ports A to D as readable lines to
		/// Ausgabe.
		/// </summary>
		private void ausgabe_io_config()
		{
			String MyOut="";
			MyOut=MyOut + "DDRA=" + PortConfig_Form.get_ddr(0).ToString("X2") + ", ";
			MyOut=MyOut + "PORTA=" + PortConfig_Form.get_port(0).ToString("X2") + ", ";
            MyOut=MyOut + "NEGA=" + PortConfig_Form.get_neg(0).ToString("X2") + "\r\n";

            MyOut=MyOut + "DDRB=" + PortConfig_Form.get_ddr(1).ToString("X2") + ", ";
			MyOut=MyOut + "PORTB=" + PortConfig_Form.get_port(1).ToString("X2") + ", ";
            MyOut = MyOut + "NEGB=" + PortConfig_Form.get_neg(1).ToString("X2") + "\r\n";

			MyOut=MyOut + "DDRC=" + PortConfig_Form.get_ddr(2).ToString("X2") + ", ";
			MyOut=MyOut + "PORTC=" + PortConfig_Form.get_port(2).ToString("X2") + ", ";
            MyOut = MyOut + "NEGC=" + PortConfig_Form.get_neg(2).ToString("X2") + "\r\n";

			MyOut=MyOut + "DDRD=" + PortConfig_Form.get_ddr(3).ToString("X2") + ", ";
			MyOut=MyOut + "PORTD=" + PortConfig_Form.get_port(3).ToString("X2") + ", ";
            MyOut = MyOut + "NEGD=" + PortConfig_Form.get_neg(3).ToString("X2") + "\r\n";

			Ausgabe.AppendText(MyOut);
		}
		/// <summary>
		/// The same twelve bytes as ausgabe_io_config, as 24 hex digits in order A to D with no
		/// separators.
		/// </summary>
		private string get_io_config()
		{
			String MyOut="";
			MyOut=MyOut + PortConfig_Form.get_ddr(0).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_port(0).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_neg(0).ToString("X2");
		

			MyOut=MyOut + PortConfig_Form.get_ddr(1).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_port(1).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_neg(1).ToString("X2");

			MyOut=MyOut + PortConfig_Form.get_ddr(2).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_port(2).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_neg(2).ToString("X2");

			MyOut=MyOut + PortConfig_Form.get_ddr(3).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_port(3).ToString("X2");
			MyOut=MyOut + PortConfig_Form.get_neg(3).ToString("X2");

			return MyOut;
		}

		private void löscheAusgabenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Ausgabe.Text="";
		}

		private void druckenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			printDialog1.Document = printDocument1;
			string PrintText = SPS_Source.Text;
			// A new reader on each print makes every print start at the first line; PrintPage then
			// reads from it page by page.
			Ausleser = new System.IO.StringReader(PrintText);
			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				printDocument1.DocumentName = SPS_FileName;
				printDocument1.Print();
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
		/// Builds menus, editor panes, printing objects and timer1; the timer is enabled with a 10
		/// ms interval here, and the debug menu item starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.neuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.druckenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.einstellunenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.portKonfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sPSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.übersetzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.FortsetzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.löscheAusgabenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.SPS_Source = new System.Windows.Forms.RichTextBox();
			this.Ausgabe = new System.Windows.Forms.RichTextBox();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.überToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.sPSToolStripMenuItem,
            this.löscheAusgabenToolStripMenuItem,
            this.toolStripMenuItem2});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(939, 24);
            this.menuStrip1.TabIndex = 7;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.neuToolStripMenuItem,
            this.loadToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.druckenToolStripMenuItem,
            this.einstellunenToolStripMenuItem,
            this.portKonfigurationToolStripMenuItem,
            this.beendenToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(46, 20);
            this.toolStripMenuItem1.Text = "Datei";
            // 
            // neuToolStripMenuItem
            // 
            this.neuToolStripMenuItem.Name = "neuToolStripMenuItem";
            this.neuToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.neuToolStripMenuItem.Text = "Neu";
            this.neuToolStripMenuItem.Click += new System.EventHandler(this.neuToolStripMenuItem_Click);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.loadToolStripMenuItem.Text = "Öffnen";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.saveToolStripMenuItem.Text = "Speichern";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.saveAsToolStripMenuItem.Text = "Speichern unter";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // druckenToolStripMenuItem
            // 
            this.druckenToolStripMenuItem.Name = "druckenToolStripMenuItem";
            this.druckenToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.druckenToolStripMenuItem.Text = "Drucken";
            this.druckenToolStripMenuItem.Click += new System.EventHandler(this.druckenToolStripMenuItem_Click);
            // 
            // einstellunenToolStripMenuItem
            // 
            this.einstellunenToolStripMenuItem.Name = "einstellunenToolStripMenuItem";
            this.einstellunenToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.einstellunenToolStripMenuItem.Text = "Einstellungen";
            this.einstellunenToolStripMenuItem.Click += new System.EventHandler(this.einstellunenToolStripMenuItem_Click);
            // 
            // portKonfigurationToolStripMenuItem
            // 
            this.portKonfigurationToolStripMenuItem.Name = "portKonfigurationToolStripMenuItem";
            this.portKonfigurationToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.portKonfigurationToolStripMenuItem.Text = "Port Konfiguration";
            this.portKonfigurationToolStripMenuItem.Click += new System.EventHandler(this.portKonfigurationToolStripMenuItem_Click);
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // sPSToolStripMenuItem
            // 
            this.sPSToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.übersetzenToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.FortsetzenToolStripMenuItem,
            this.startToolStripMenuItem,
            this.debugToolStripMenuItem});
            this.sPSToolStripMenuItem.Name = "sPSToolStripMenuItem";
            this.sPSToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.sPSToolStripMenuItem.Text = "SPS";
            // 
            // übersetzenToolStripMenuItem
            // 
            this.übersetzenToolStripMenuItem.Name = "übersetzenToolStripMenuItem";
            this.übersetzenToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.übersetzenToolStripMenuItem.Text = "Übersetzen";
            this.übersetzenToolStripMenuItem.Click += new System.EventHandler(this.übersetzenToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // FortsetzenToolStripMenuItem
            // 
            this.FortsetzenToolStripMenuItem.Name = "FortsetzenToolStripMenuItem";
            this.FortsetzenToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.FortsetzenToolStripMenuItem.Text = "Fortsetzen";
            this.FortsetzenToolStripMenuItem.Click += new System.EventHandler(this.FortsetzenToolStripMenuItem_Click);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.startToolStripMenuItem.Text = "Neustart";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            this.debugToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.debugToolStripMenuItem.Text = "Debug Fenster";
            this.debugToolStripMenuItem.Visible = false;
            this.debugToolStripMenuItem.Click += new System.EventHandler(this.debugToolStripMenuItem_Click);
            // 
            // löscheAusgabenToolStripMenuItem
            // 
            this.löscheAusgabenToolStripMenuItem.Name = "löscheAusgabenToolStripMenuItem";
            this.löscheAusgabenToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.löscheAusgabenToolStripMenuItem.Text = "Clear";
            this.löscheAusgabenToolStripMenuItem.Click += new System.EventHandler(this.löscheAusgabenToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 27);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.SPS_Source);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.Ausgabe);
            this.splitContainer1.Size = new System.Drawing.Size(939, 645);
            this.splitContainer1.SplitterDistance = 421;
            this.splitContainer1.TabIndex = 25;
            // 
            // SPS_Source
            // 
            this.SPS_Source.AcceptsTab = true;
            this.SPS_Source.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SPS_Source.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SPS_Source.Location = new System.Drawing.Point(0, 0);
            this.SPS_Source.Name = "SPS_Source";
            this.SPS_Source.Size = new System.Drawing.Size(939, 421);
            this.SPS_Source.TabIndex = 22;
            this.SPS_Source.Text = "";
            // 
            // Ausgabe
            // 
            this.Ausgabe.AcceptsTab = true;
            this.Ausgabe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Ausgabe.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Ausgabe.Location = new System.Drawing.Point(0, 0);
            this.Ausgabe.Name = "Ausgabe";
            this.Ausgabe.Size = new System.Drawing.Size(939, 220);
            this.Ausgabe.TabIndex = 19;
            this.Ausgabe.Text = "";
            this.Ausgabe.WordWrap = false;
            this.Ausgabe.DoubleClick += new System.EventHandler(this.Ausgabe_DoubleClick);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.überToolStripMenuItem});
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(24, 20);
            this.toolStripMenuItem2.Text = "?";
            // 
            // überToolStripMenuItem
            // 
            this.überToolStripMenuItem.Name = "überToolStripMenuItem";
            this.überToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.überToolStripMenuItem.Text = "Über";
            this.überToolStripMenuItem.Click += new System.EventHandler(this.überToolStripMenuItem_Click);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 10;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(939, 672);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "MySPS";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Prints up to one page of lines from Ausleser per call, in the editor's font, starting at
		/// the top-left margin.
		/// </summary>
		void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			string line=null;

			System.Drawing.SolidBrush myBrush=new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			float linesPerPage=0;
			float yPos=0; 
			int count=0; 
			float leftMargin=0;
			float topMargin=0; 

			leftMargin=e.MarginBounds.Left; 
			topMargin=e.MarginBounds.Top;
			System.Drawing.Font printFont = this.SPS_Source.Font;
			// Calculate the number of lines per page. 
			linesPerPage=e.MarginBounds.Height/ printFont.GetHeight(e.Graphics); 
			// Mono's printing surface takes one unit as a point (1/72 inch) where Windows takes
			// 1/100 inch, so the page is scaled to fit the margins and lines computed above.
			// Mono hands every page the same Graphics, so the scale is set, not multiplied.
			if (Type.GetType("Mono.Runtime") != null)
			{
				e.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0);
			}

			// Print each line of the file. 

			while (count<linesPerPage &&
				((line=Ausleser.ReadLine()) !=null)) 
			{ 
				// Each line goes one font height below the previous one.
				yPos=topMargin + (count *printFont.GetHeight(e.Graphics)); 
				e.Graphics.DrawString(line,printFont,myBrush, leftMargin, yPos, 
					new StringFormat()); 
				count++; 
			} 

			// A non-null line means the loop stopped on the page limit rather than at the end of
			// the text, so another page is requested.
			if (line !=null) 
				e.HasMorePages=true; 
			else 
				e.HasMorePages=false; 

			myBrush.Dispose();
		}

		/// <summary>
		/// Reader over the text being printed; it keeps its position between PrintPage calls.
		/// </summary>
		System.IO.StringReader Ausleser;
        private void überToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Ueber_Form.ShowDialog();
        }

	}
}
