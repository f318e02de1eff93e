/*
 * Checks SPS_Program.Generate from source text to hex tokens, listing, first error line and symbol
 * tables. Compile makes a fresh, initialised compiler for each call and keeps the listing in the
 * static Last. For that reason, test parallelization is switched off for the whole assembly, which
 * also keeps the Form1 tests from running at the same time.
 */
using MySPS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CompilerTests
{
    static SPS_Program Compile(string source, string preDefs = "")
    {
        var prog = new SPS_Program();
        prog.Init();
        Last = prog.Generate(source, preDefs);
        return prog;
    }

    /// <summary>
    /// Each Compile call overwrites this, so a test must read it before it compiles again.
    /// </summary>
    static string Last;

    [Fact]
    public void Generate_ResolvesPredefinedSymbolAndForwardJump()
    {
        var prog = Compile("; Beispiel\nU :TASTER\nSPB weiter\n= A1.0\n:weiter\n= A1.1\n  \n\t; Ende", "TASTER = E1.0");

        Assert.Equal(0, prog.HasError);
        // U at a network start is a first load; SPB jumps to the label's address less one.
        Assert.Equal("100001 090018 181001 181002 ", prog.HexProgramm);
        // Addresses start at 0x10, as GetLabels shows for a label in an empty program. U, SPB and
        // = A1.0 take three bytes each, so weiter is 0x19 and SPB's field holds 0x18; four tokens
        // end at 0x10 + 12 = 0x1C. Comment, blank and tab-only lines yield no token but keep their
        // line numbers.
        Assert.Equal(0x1C, prog.SPSProgLen);
        Assert.Contains("\r\n0002: U :TASTER", Last);
        Assert.Contains("  U e1.0", Last);
        Assert.Contains("\r\n0006: = A1.1", Last);
        Assert.DoesNotContain("Fehler", Last);
    }

    [Fact]
    public void Generate_GivesTheOneBasedLineOfTheFirstError()
    {
        var prog = Compile("U E1.0\n\n= E1.0\nfoo");

        Assert.Equal(3, prog.HasError);
        Assert.Contains("\r\n0003: Fehler! Eingang/Eingangsbyte kann nicht verändert werden.: = E1.0", Last);
        Assert.Contains("\r\n0004: Fehler! Befehl noch nicht implementiert: foo", Last);
    }

    [Theory]
    [InlineData("= M50.0", "Sondermerker MB 49-.. können nur gelesen werden.")]
    [InlineData("U M73.0", "Falsche Merkeradresse")]
    [InlineData("U E1.8", "Falsche Bit-Nummer (0...7)")]
    [InlineData("LKB 256", "Parameter ausserhalb des Bereichs (0...255)")]
    [InlineData("ZVZ 17", "Falsche Zähler/Timernummer (1...16)")]
    [InlineData(":zurueck\nSPA zurueck", "Falsches Sprungziel: Es darf nur nach vorne gesprungen werden.")]
    [InlineData("SPA nirgends", "Ungültiges Sprungziel")]
    [InlineData("LKB", "Unbekannter Befehl")]
    [InlineData("LEB 99999", "Parameter ausserhalb des gültigen Bereichs")]
    [InlineData("LEB 0", "Parameter ausserhalb des Bereichs (1...16)")]
    [InlineData("LMB 73", "Falsche Merkeradresse")]
    [InlineData("U E17.0", "Parameter ausserhalb des Bereichs (1...16)")]
    [InlineData("= A9.0", "Parameter ausserhalb des Bereichs (1...8)")]
    [InlineData("TAB 0", "Parameter ausserhalb des Bereichs (1...8)")]
    [InlineData("TMB 50", "Sondermerker MB 49-.. können nur gelesen werden.")]
    public void Generate_RejectsOperandsOutsideTheRules(string source, string error)
    {
        var prog = Compile(source);

        Assert.NotEqual(0, prog.HasError);
        // Each source breaks one rule; only the text after "Fehler! " is matched, not the line
        // number.
        Assert.Contains(": Fehler! " + error, Last);
    }

    [Theory]
    [InlineData("U E1.0\nO E1.1\n***\nO E2.7", "100001 140002 100180 ")]
    [InlineData("UN A1.0\nU(\nX M1.3\n)", "111001 20 101808 22 ")]
    [InlineData("LKW 1000\nLKT 100.2\nLKB 7", "3403E8 342064 3007 ")]
    [InlineData("U T10\nSIT 1\nRZ 2\nSZ 1", "105302 4A80 4262 3761 ")]
    [InlineData("LEB 2\nTAB 3\nVTPA 5\n==I", "3201 3312 5005 28 ")]
    public void Generate_EncodesEachKindOfInstruction(string source, string tokens)
    {
        // Tokens are separated by single spaces, including a trailing one, and range from one to
        // three bytes in length.
        Assert.Equal(tokens, Compile(source).HexProgramm);
    }

    [Fact]
    public void Generate_WarnsWhenASymbolIsRedefinedAndTakesTheNewValue()
    {
        var prog = Compile("TASTER = E1.1\nU :TASTER", "TASTER = E1.0");

        Assert.Contains("Warnung: Doppelte Definition von taster Wert: e1.0 mit e1.1 überschrieben.", Last);
        // 100002 is the token for U E1.1, against 100001 for E1.0 in the first test, so the
        // program's definition replaced the predefined one.
        Assert.Equal("100002 ", prog.HexProgramm);
    }

    [Fact]
    public void Generate_ReportsADoubleLabelAndKeepsTheFirstAddress()
    {
        var prog = Compile("SPA ziel\n:ziel\nNOP\n:ziel\nNOP");

        Assert.Contains("\r\n0004: Fehler! Label/Symbol konnte nicht angelegt werden!", Last);
        Assert.Equal(4, prog.HasError);
        Assert.Equal("080012 01 01 ", prog.HexProgramm);
    }

    [Fact]
    public void Generate_KeepsTheLabelsAndSymbolsOfEachProgramApart()
    {
        var first = Compile(":anfang", "TASTER = E1.0");
        // Compiling a second program must leave the first instance's tables untouched.
        Compile(":ende", "LAMPE = A1.0");

        Assert.Equal("anfang\t0010\r\n", first.GetLabels());
        Assert.Equal("taster\te1.0\r\n", first.GetSymbols());
    }

    [Fact]
    public void Generate_WithDebugListsLabelsSymbolsAndHex()
    {
        var prog = new SPS_Program();
        prog.Init();
        prog.SetDebug(true);
        string listing = prog.Generate("U :TASTER\n:ende", "TASTER = E1.0");

        Assert.Contains("Sprunglabels:\r\nende\t0013", listing);
        Assert.Contains("Symbolische Namen:\r\ntaster\te1.0", listing);
        Assert.Contains("SPS Hex:\r\n[16] 100001 ", listing);
    }
}
