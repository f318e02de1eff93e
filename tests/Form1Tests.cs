/*
 * Drives Form1 end to end through reflection: Get, Set and Call reach private fields and handlers
 * by name, so a renamed member fails here only at run time. Tests that need a controller start the
 * Python script through StandIn, which also builds a Form1 opened on its port. Output that arrives
 * asynchronously is awaited with Pump. Compile builds a program with the form's own I/O check, so
 * the port configuration takes part.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MySPS;
using Xunit;

/// <summary>
/// The jobs as Form1 joins its parts. Form1 has no public calls for them, so its private members
/// are reached by reflection. Tests that talk to a controller start stubs/controller.py.
/// </summary>
public class Form1Tests
{
    static T Get<T>(object o, string name)
    {
        // GetField returns null for an unknown name, so a wrong name ends in
        // NullReferenceException rather than a clear message.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Set(object o, string name, object value)
    {
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    static object Call(object o, string name, params object[] args)
    {
        // Public is included as well, so the helper finds a method whatever its access; an
        // overloaded name makes GetMethod throw AmbiguousMatchException.
        return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
    }

    static void Click(object o, string handler)
    {
        Call(o, handler, o, EventArgs.Empty);
    }

    static string Pump(Form1 form, string expected)
    {
        var ausgabe = Get<RichTextBox>(form, "Ausgabe");
        // The loop runs up to 300 rounds of 10 ms, about three seconds, and DoEvents lets queued
        // invokes append their text. On timeout, the text is returned as it is and the caller's
        // assert fails.
        for (int i = 0; i < 300 && !ausgabe.Text.Contains(expected); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return ausgabe.Text;
    }

    static SPS_Program Compile(Form1 form, string source)
    {
        var prog = new SPS_Program();
        prog.Init();
        // With the form's delegate, the DDR values set on its PortConfig_Form decide which
        // operands pass.
        prog.Set_D_Check_SPS_EA(Get<D_Check_SPS_EA>(form, "FP_Check_SPS_EA"));
        prog.Generate(source, "");
        return prog;
    }

    /// <summary>
    /// The stand-in controller on a pseudo-terminal linked as COM1 in a folder of its own.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sps-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public string Port { get { return Path.Combine(Folder, "COM1"); } }

        public string Image { get { return File.ReadAllText(Path.Combine(Folder, "image.hex")).Trim(); } }

        public StandIn(string options = "")
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output until a folder holds stubs/controller.py; TrimEnd
            // drops a trailing slash so that GetDirectoryName yields the parent.
            while (!File.Exists(Path.Combine(dir, "stubs", "controller.py")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            Directory.CreateDirectory(Folder);
            process = Process.Start(new ProcessStartInfo("python3",
                $"{dir}/stubs/controller.py {Port} --image {Folder}/image.hex {options}") { UseShellExecute = false });
            // Waits up to 200 × 25 ms, five seconds, for the script to create the port link; the
            // constructor goes on even if the link never appears.
            for (int i = 0; i < 200 && !File.Exists(Port); i++)
            {
                Thread.Sleep(25);
            }
        }

        public Form1 Form()
        {
            var form = new Form1();
            Get<Form2>(form, "Settings_Form").Serial_Port = Port;
            // The port name is only set on Form2; ReopenCom must then open it and report success.
            Assert.True((bool)Call(form, "ReopenCom"));
            return form;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    [Fact]
    public void Start_ShowsTheWindowAndOpensTheSavedPort_AndQuitSavesTheSettings()
    {
        using (var standIn = new StandIn())
        {
            // The script's folder becomes the working directory; its link is named COM1, the
            // default of the port setting.
            Environment.CurrentDirectory = standIn.Folder;
            var first = new Form1();
            first.Show();
            Assert.Equal("MySPS", first.Text);
            Assert.True(Get<SerialPort>(first, "port").IsOpen);
            Assert.False(Get<ToolStripMenuItem>(first, "debugToolStripMenuItem").Visible);
            Get<Form_IOConfig>(first, "PortConfig_Form").set_ddr(2, 0xF0);
            Get<Form_IOConfig>(first, "PortConfig_Form").Set_Controller("ATMega644");
            Get<Form2>(first, "Settings_Form").PreDefDatei = "vordef.sps";
            // Closing the first form must close its port and persist the settings that the second
            // form reads back.
            first.Close();
            Assert.False(Get<SerialPort>(first, "port").IsOpen);

            var second = new Form1();
            second.Show();
            Assert.Equal(0xF0, Get<Form_IOConfig>(second, "PortConfig_Form").get_ddr(2));
            Assert.Equal("ATMega644", Get<Form_IOConfig>(second, "PortConfig_Form").Get_Controller());
            Assert.Equal("vordef.sps", Get<Form2>(second, "Settings_Form").PreDefDatei);
            Assert.True(Get<SerialPort>(second, "port").IsOpen);
            second.Close();
        }
    }

    /// <summary>
    /// The expected image is the status byte "00", then, with the default kernel, the 13
    /// configuration bytes with port C's DDR at 04, then the program tokens and FF. With --kernel
    /// V0.1, the configuration is left out.
    /// </summary>
    [Theory]
    [InlineData("", "00" + "000000" + "000000" + "040000" + "000000" + "00" + "0000" + "100201" + "181204" + "FF")]
    [InlineData("--kernel V0.1", "00" + "100201" + "181204" + "FF")]
    public void Upload_SendsStatusConfigurationAndProgram(string options, string image)
    {
        using (var standIn = new StandIn(options))
        {
            var form = standIn.Form();
            // A DDR C value of 0x04 makes bit 2 an output and bit 0 an input, so U E3.0 and = A3.2
            // both pass the check and compile to 100201 and 181204.
            Get<Form_IOConfig>(form, "PortConfig_Form").set_ddr(2, 0x04);
            Set(form, "aSPSProg", Compile(form, "U E3.0\n= A3.2"));

            Call(form, "F_Upload");

            // StartsWith lets the image hold more after the asserted bytes.
            Assert.StartsWith(image, standIn.Image);
            string ausgabe = Pump(form, "SPS gestartet");
            Assert.Contains("SPS-Programm gesendet.", ausgabe);
            Assert.Contains("O.K.", ausgabe);
            Assert.Contains("SPS-Programm gestartet.", ausgabe);
            Get<SerialPort>(form, "port").Close();
        }
    }

    [Fact]
    public void Stop_ShowsTheControllersAnswer()
    {
        using (var standIn = new StandIn())
        {
            var form = standIn.Form();
            // The window's handle makes InvokeRequired true on other threads.
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            int appendedOn = 0;
            Get<RichTextBox>(form, "Ausgabe").TextChanged += (s, e) => appendedOn = Thread.CurrentThread.ManagedThreadId;
            Click(form, "stopToolStripMenuItem_Click");
            // Gives the controller time to answer before the timer is stopped.
            Thread.Sleep(200);
            // As Windows raises DataReceived: on a thread of the port's own, with no timer that
            // reads first.
            Get<System.Windows.Forms.Timer>(form, "timer1").Enabled = false;
            // A null sender and null args are passed; the handler runs on this new thread and must
            // hand the append over to the UI thread.
            var receiver = new Thread(() => Call(form, "port_DataReceived", null, null));
            receiver.Start();
            receiver.Join();
            Assert.Contains("SPS angehalten", Pump(form, "SPS angehalten"));
            // TextChanged fired on the test thread, which owns the handle, so the append was
            // marshalled.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, appendedOn);
            Get<SerialPort>(form, "port").Close();
            form.Dispose();
        }
    }

    [Fact]
    public void Stop_WithoutAPort_SaysSoInsteadOfEndingTheProgram()
    {
        var form = new Form1();
        // The path does not exist, so opening the port fails.
        Get<SerialPort>(form, "port").PortName = Path.Combine(Path.GetTempPath(), "fehlt-" + Guid.NewGuid().ToString("N"));
        bool shown = false;
        var answer = new System.Windows.Forms.Timer { Interval = 100 };
        // The WinForms timer ticks inside the modal message loop that Click enters; it finds the
        // modal window and closes it so that Click can return. If nothing modal appears, shown
        // stays false.
        answer.Tick += (s, e) =>
        {
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (box != null)
            {
                shown = true;
                box.Close();
            }
        };
        answer.Start();
        Click(form, "stopToolStripMenuItem_Click");
        answer.Stop();
        Assert.True(shown);
    }

    [Fact]
    public void DebugWindow_SendsItsTextThroughForm1()
    {
        using (var standIn = new StandIn())
        {
            var form = standIn.Form();
            var debug = Get<Form4>(form, "Debug_Form");
            // The text asserted below is the controller's reply, which Form1 reads back into
            // Ausgabe.
            Get<TextBox>(debug, "tb_Send").Text = "hallo";
            Click(debug, "B_Send_Click");
            Assert.Contains("Befehl 'hallo' erhalten", Pump(form, "hallo"));
            Get<SerialPort>(form, "port").Close();
        }
    }

    [Theory]
    [InlineData(typeof(Form4), "Form4_FormClosing")]
    [InlineData(typeof(Form_IOConfig), "Form_IOConfig_FormClosing")]
    public void Windows_HideWhenTheUserClosesThem_ButLetTheApplicationExit(Type type, string handler)
    {
        var window = Activator.CreateInstance(type);
        var byUser = new FormClosingEventArgs(CloseReason.UserClosing, false);
        var byExit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
        // The same handler gets one user close and one exit call; only the first is cancelled.
        Call(window, handler, window, byUser);
        Call(window, handler, window, byExit);
        Assert.True(byUser.Cancel);
        Assert.False(byExit.Cancel);
    }

    [Fact]
    public void PortConfiguration_DefinesInputsAndOutputsForTheCompiler()
    {
        var form = new Form1();
        Get<Form_IOConfig>(form, "PortConfig_Form").set_ddr(2, 0x01);

        var prog = Compile(form, "= A3.0\n= A3.1\nU E3.1\nU E3.0\n= A5.0");

        Assert.Equal(2, prog.HasError);
        Assert.Equal("181201 100202 181401 ", prog.HexProgramm);
    }

    [Theory]
    [InlineData("ATMega16", 512)]
    [InlineData("ATMega32", 1024)]
    [InlineData("ATMega644", 2048)]
    public void PortConfiguration_ChecksTheSizeAgainstTheControllersEEProm(string controller, int size)
    {
        var config = new Form_IOConfig();
        config.Set_Controller(controller);
        // Exactly the EEPROM size passes, and one byte more fails.
        Assert.True(config.Check_EEProm(size));
        Assert.False(config.Check_EEProm(size + 1));
    }

    [Fact]
    public void PortConfiguration_GivesTheThirteenConfigurationBytes()
    {
        var config = new Form_IOConfig();
        for (int i = 0; i < 4; i++)
        {
            config.set_ddr(i, 0x10 + i);
            config.set_port(i, 0x20 + i);
            config.set_neg(i, 0x30 + i);
        }
        config.Set_ADC_Config_Value(0xAB);
        // For each port come DDR, PORT and NEG, then the ADC byte, with two upper-case hex digits
        // each.
        Assert.Equal("102030" + "112131" + "122232" + "132333" + "AB", config.get_config_string());
    }

    [Fact]
    public void Neu_ClearsAnUnmodifiedSource()
    {
        var form = new Form1();
        Get<RichTextBox>(form, "SPS_Source").Text = "U E1.0";
        // With Modified false, the source counts as unchanged when Neu runs.
        Get<RichTextBox>(form, "SPS_Source").Modified = false;
        form.Text = "a.sps - MySPS";
        Click(form, "neuToolStripMenuItem_Click");
        Assert.Equal("", Get<RichTextBox>(form, "SPS_Source").Text);
        Assert.Equal("MySPS", form.Text);
    }

    [Fact]
    public void Speichern_WritesTheSourceUnderItsName()
    {
        var form = new Form1();
        string file = Path.GetTempFileName();
        Set(form, "SPS_FileName", file);
        Get<RichTextBox>(form, "SPS_Source").Text = "U E1.0";
        Get<RichTextBox>(form, "SPS_Source").Modified = true;
        form.F_Save();
        Assert.Equal("U E1.0", File.ReadAllText(file).TrimEnd());
        Assert.False(Get<RichTextBox>(form, "SPS_Source").Modified);
        File.Delete(file);
    }

    [Fact]
    public void Drucken_PrintsTheSourceOnAsManyPagesAsItNeeds()
    {
        var form = new Form1();
        Get<RichTextBox>(form, "SPS_Source").Text = string.Concat(Enumerable.Repeat("NOP\n", 200));
        Set(form, "Ausleser", new StringReader(Get<RichTextBox>(form, "SPS_Source").Text));
        var document = Get<PrintDocument>(form, "printDocument1");
        var preview = new PreviewPrintController();
        // PreviewPrintController renders pages into memory, so no printer is needed; 200 lines
        // must spill onto a second page.
        document.PrintController = preview;
        document.Print();
        Assert.True(preview.GetPreviewPageInfo().Length > 1);
    }

    [Fact]
    public void DoubleClickOnAListingLine_PutsTheCursorOnItsSourceLine()
    {
        var form = new Form1();
        var source = Get<RichTextBox>(form, "SPS_Source");
        var ausgabe = Get<RichTextBox>(form, "Ausgabe");
        source.Text = "U E1.0\nU E1.1\n= M1.0";
        ausgabe.Text = new SPS_Program().Generate(source.Text, "");
        // The caret is placed inside the "0003:" prefix of the listing line.
        ausgabe.SelectionStart = ausgabe.Text.IndexOf("0003:") + 2;
        Click(form, "Ausgabe_DoubleClick");
        Assert.Equal(14, source.SelectionStart);
    }

    [Fact]
    public void Clear_EmptiesTheOutput()
    {
        var form = new Form1();
        Get<RichTextBox>(form, "Ausgabe").Text = "0001: U E1.0";
        Click(form, "löscheAusgabenToolStripMenuItem_Click");
        Assert.Equal("", Get<RichTextBox>(form, "Ausgabe").Text);
    }
}
