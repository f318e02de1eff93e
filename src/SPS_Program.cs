/*
 * Compiles a text program for a small PLC into hex opcode strings and builds a listing with error
 * messages. Generate feeds the predefinitions and then the source line by line to SPSLine2Hex. The
 * first source pass, with SaveLabels on, records label addresses and symbols. The second pass,
 * after Init resets the address, resolves jumps, reports every negative return code and writes
 * each instruction's tokens to the hex program. SPSLine2Hex wraps SPSLine2Hex2, which tries a
 * fixed sequence of regular expressions on one lowercased, blank-free line and leaves the tokens
 * in SPSTokens, then advances the code address by the token length. The running address, the
 * network-start flag and the per-line results are fields, so lines must be fed in program order
 * after Init.
 */
using System;
using System.IO;

using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace MySPS
{
    /// <summary>
    /// Callback that SPSLine2Hex2 calls for each bit operand on inputs or outputs, with the kind
    /// "e" or "a", the byte number and the bit number as written; a false result fails the line
    /// with SPS_ReturnCode_ErrorEAnotDefined.
    /// </summary>
    public delegate bool D_Check_SPS_EA(string EA, int ByteAdr, int BitPos);

    public class SPS_Program
    {

        // Tokenliste der SPS:
        // ===================
        //
        // -- Returncodes, nicht Ausführungscodes
        private const int SPS_ReturnCode_NormalCommand = 0x01;      // normaler Befehl bzw. Programmcode
        /// <summary>
        /// Return codes 1 to 5 tell Generate what kind of line was read; only
        /// SPS_ReturnCode_NormalCommand lines produce tokens, advance the code address and appear
        /// in the listing.
        /// </summary>
        private const int SPS_ReturnCode_EndNetwork = 0x02;         // Programmzeile ist Ende Netzwerk
        private const int SPS_ReturnCode_Label = 0x03;              // Programmzeile ist Label
        private const int SPS_ReturnCode_Symbol = 0x04;             // Programmzeile ist Symbol
        private const int SPS_ReturnCode_LemptyLine = 0x05;         // Programmzeile ist Leerzeile, bzw. Kommentar
        // Returncodes für Fehler
        private const int SPS_ReturnCode_ErrorUnspecived = -0x01;  // nicht näher spezifizierter Fehler ("zur Sicherheit") ;-)
        /// <summary>
        /// Error codes are negative; Generate negates them to index SPS_ErrorText, so -0x14 selects
        /// text 20. A new code needs a matching text in Init, and the array holds 24 entries.
        /// </summary>
        private const int SPS_ReturnCode_ErrorUnknownCommand = -0x2; // kein oder unbekannter Befehl
        private const int SPS_ReturnCode_ErrorRange = -0x3;        // Parameter nicht im gültigen Bereich
        private const int SPS_ReturnCode_ErrorWrongPAAdress = -0x4;// Falsche Adressierung PA
        private const int SPS_ReturnCode_ErrorWrongBitNumber18 = -0x5; // Bitnummer weder 1 ... 8
        private const int SPS_ReturnCode_ErrorWrongCounterOrTimerNumber = -0x6; // keine gültige Zähler oder Timernummer
        private const int SPS_ReturnCode_ErrorUnknownJumpDestination = -0x7;
        private const int SPS_ReturnCode_ErrorWrongRange255 = -0x8;
        private const int SPS_ReturnCode_ErrorWrongRange65535 = -0x9;
        private const int SPS_ReturnCode_ErrorWrongTimeFactor = -0xA;
        private const int SPS_ReturnCode_ErrorNotImplemented = -0xB;
        private const int SPS_ReturnCode_ErrorWrongRange8 = -0xC;
        private const int SPS_ReturnCode_ErrorWrongRange16 = -0xD;
        private const int SPS_ReturnCode_ErrorWrongJumpDestination = -0xE;
        private const int SPS_ReturnCode_ErrorAddLabelOrSymbol = -0xF;
        private const int SPS_ReturnCode_ErrorWrongBitNumber07 = -0x10;
        private const int SPS_ReturnCode_ErrorEAnotDefined = -0x11;
        private const int SPS_ReturnCode_ErrorCannotSetE = -0x12;
        private const int SPS_ReturnCode_ErrorRangeM = -0x13;
        private const int SPS_ReturnCode_ErrorCannotWriteSM = -0x14;
        // -- Ausführungscodes
        private const int SPS_Nop = 0x01;
        /// <summary>
        /// Each constant is the first byte of an instruction's token string. The bit opcodes from
        /// SPS_ErstLade to SPS_R are even, so the negated form is the next value: SPSLine2Hex2 adds
        /// one for an 'n', turning SPS_U 0x12 into 0x13.
        /// </summary>
        private const int SPS_Goto = 0x08;
        private const int SPS_Goto_Bedingt = 0x09;
        private const int SPS_Hlt = 0x0A;
        private const int SPS_ErstLade = 0x10;
        private const int SPS_U = 0x12;
        private const int SPS_O = 0x14;
        private const int SPS_X = 0x16;
        private const int SPS_Ist = 0x18;
        private const int SPS_S = 0x1A;
        private const int SPS_R = 0x1C;
        private const int SPS_NegVKE = 0x1E;
        private const int SPS_U_Klammer = 0x20;
        private const int SPS_O_Klammer = 0x21;
        private const int SPS_Klammer_zu = 0x22;
        private const int SPS_Gleich = 0x28;
        private const int SPS_Ungleich = 0x29;
        private const int SPS_Groesser = 0x2A;
        private const int SPS_Kleiner = 0x2B;
        /// <summary>
        /// The operand byte of these load and transfer opcodes is an address in the image laid out
        /// by the base addresses below, e.g. leb12 becomes 32 0B.
        /// </summary>
        private const int SPS_LadeByteAccuAbs = 0x30;
        private const int SPS_LadeBytePAAbs = 0x31;
        private const int SPS_LadeByteAccuPA = 0x32;
        private const int SPS_TransferByteAccuPA = 0x33;
        private const int SPS_LadeWortAccuAbs = 0x34;
        private const int SPS_LadeWortAccuPA = 0x35;
        private const int SPS_TransferWortAccuPA = 0x36;
        private const int SPS_TransferByteAccuPAVKE = 0x37;
        private const int SPS_UW = 0x38;
        private const int SPS_OW = 0x39;
        private const int SPS_XW = 0x3A;
        private const int SPS_Add = 0x3B;
        private const int SPS_Sub = 0x3C;
        /// <summary>
        /// Counter and timer commands name the first byte of a two-byte word: counter n sits at
        /// 0x60 + 2(n-1), timer n at 0x80 + 2(n-1), so 16 of each fill 0x60–0x7F and 0x80–0x9F.
        /// </summary>
        private const int SPS_ZV = 0x40;
        private const int SPS_ZR = 0x41;
        private const int SPS_RZ = 0x42;
        private const int SPS_SE = 0x48;
        private const int SPS_SA = 0x49;
        private const int SPS_SI = 0x4A;
        private const int SPS_SV = 0x4B;
        private const int SPS_SS = 0x4C;
        private const int SPS_RT = 0x4F;
        private const int SPS_V24_TX_PA = 0x50;
        private const int SPS_SendStatus = 0x54;
        private const int SPS_SwapByte = 0x58;
        private const int SPS_SwapNibble = 0x59;
        private const int SPS_SAL = 0x5A;
        private const int SPS_SAR = 0x5B;

        // Speicheroffsets der SPS
        private const int SPS_I_BaseAddr = 0x0;
        /// <summary>
        /// Image map: inputs take bytes 0x00–0x0F, outputs 0x10–0x17 and flags start at 0x18, flag
        /// byte n at 0x18 + n - 1. The 72 flag bytes end at 0x5F, just below the counter words, so
        /// the status bytes 0x50–0x53 fall on flag bytes 57 to 60.
        /// </summary>
        private const int SPS_O_BaseAddr = 0x10;
        private const int SPS_M_BaseAddr = 0x18;
        private const int SPS_Z_BaseAddr = 0x60;
        private const int SPS_T_BaseAddr = 0x80;
        /// <summary>
        /// Status bits of the 16 counters and 16 timers, eight per byte: counter n uses bit (n-1)%8
        /// of byte 0x50 + (n-1)/8, timers the same from 0x52.
        /// </summary>
        private const int SPS_Z_BaseAddrFlags = 0x50;
        private const int SPS_T_BaseAddrFlags = 0x52;
        /// <summary>
        /// True: bit numbers in operands run 0..7; false: they run 1..8 and GetBinOptBit subtracts
        /// one. The bit pattern accepts the digits 0..8, and SPSLine2Hex2 rejects the one digit
        /// outside the chosen range.
        /// </summary>
        private bool SPS_BitAbNull = true;
        /// <summary>
        /// Code address of the first instruction; Init copies it into SPSActBefAddr, so labels and
        /// jump targets are absolute addresses counted from here.
        /// </summary>
        private int SPS_StartAddress = 0x10;

        /// <summary>
        /// Highest byte numbers accepted for inputs and outputs; byte numbers start at 1.
        /// </summary>
        private const int SPS_I_Anzahl = 16;
        private const int SPS_O_Anzahl = 8;
        private const int SPS_M_Anzahl = 48;
        /// <summary>
        /// Flag bytes 1..48 can be read and written, bytes 49..72 only read.
        /// </summary>
        private const int SPS_MSonderM_Anzahl = SPS_M_Anzahl + 24;

        /// <summary>
        /// Hex tokens of the last line, two characters per byte; SPSLine2Hex takes their length
        /// over two as the instruction size.
        /// </summary>
        private string SPSTokens;
        /// <summary>
        /// Last line as given, the part before ';', that part before symbol substitution, the text
        /// after ';', and the line with its symbol reference replaced, which stays empty when the
        /// line has none.
        /// </summary>
        private string SPSOrgLine;
        private string SPSBefehlsteil;
        private string OrgSPSBefehlsteil;
        private string SPSKommentar;
        private string SPSZeileOhneLabels;
        /// <summary>
        /// Hex tokens of every instruction line from the second pass, each followed by a space;
        /// created anew in each Generate.
        /// </summary>
        private StringWriter SPSHexProgramm;

        /// <summary>
        /// Indexed by the negated error code; Init fills entries 1 to 20 and entry 0 stays unused.
        /// </summary>
        private string[] SPS_ErrorText = new string[24];

        /// <summary>
        /// Labels map to code addresses and symbols to replacement text; both are filled only while
        /// SPSSaveLabels is true and are cleared at the start of Generate.
        /// </summary>
        private SPS_LabelListe Labellist = new SPS_LabelListe();
        private SPS_SymbolListe Symbollist = new SPS_SymbolListe();

        /// <summary>
        /// True in the first pass, so label and symbol lines add entries; false in the second pass,
        /// where the same lines are only recognised.
        /// </summary>
        private bool SPSSaveLabels;

        /// <summary>
        /// Line number, counted from 1, of the first error found by Generate, or 0 when there was
        /// none.
        /// </summary>
        private int HasErrors;
        /// <summary>
        /// True after Init, '***', 'u(' or 'o(': the next u/o/x bit instruction or timer/counter
        /// check is encoded as a first load (SPS_ErstLade) and clears the flag.
        /// </summary>
        private bool NewNetwork;
        /// <summary>
        /// Size in bytes of the last instruction and the running code address; SPSLine2Hex adds the
        /// size after each instruction, so after a line the address points behind it.
        /// </summary>
        private int SPSActBefLen;
        private int SPSActBefAddr;

        /// <summary>
        /// Parts of the operand being decoded; GetBinOptByte and GetBinOptBit read ActPAArt,
        /// ActByteAdr and ActBitMsk from these fields instead of taking parameters.
        /// </summary>
        private short ActBefNr;
        /// <summary>
        /// Holds the command letter in the bit path, but in most other paths the opcode already
        /// formatted as two hex digits.
        /// </summary>
        private string ActBef = "";
        private string ActPAArt = "";
        private bool ActBefNeg;
        private bool DebugFlag;

        private short ActPAOffset;
        private short ActByteAdr;
        /// <summary>
        /// Holds the bit number as written in the bit path, but the finished mask in the
        /// timer/counter check path.
        /// </summary>
        private short ActBitMsk;

        /// <summary>
        /// Reused for each pattern in turn; only the first match of each pattern is read.
        /// </summary>
        private Regex MyRegex;
        private MatchCollection MyMatches;

        private int Compiled_For_Version = 2;     //Version mit der der Compiler erstellt wurde

        // Hängt die Prüfung der E/A auf "definiert" von den aktuell im Hauptprogramm anliegenden Werten der Sensoren
        // und Aktoren ab.
        // Dazu wird eine Delegate verwendet.
        private D_Check_SPS_EA fp_Check_SPS_EA;
        /// <summary>
        /// Passing null switches the input/output check off, since SPSLine2Hex2 calls the delegate
        /// only when it is set.
        /// </summary>
        public void Set_D_Check_SPS_EA(D_Check_SPS_EA fp)
        {
            fp_Check_SPS_EA = fp;
        }

        /// <summary>
        /// With the flag on, Generate adds the label and symbol lists, the hex and size/address
        /// columns and the whole hex program to its output.
        /// </summary>
        public void SetDebug(bool Flag)
        {
            DebugFlag = Flag;
        }

        // Übersetzt eine Quelldatei in den Quelltext plus Debug| plus generiertem Object-Code
        // Die Vordefinitionen werden vorab ausgewertet

        public string Generate(string Quelltext, string PreDefs)
        {
            // 55 spaces, used to pad the source column to 35 characters and the hex column to 12.
            string Padding = "                                                       ";
            string SourceLine;
            string HexLine = "";
            string OutStr = "";
            int LineNumberOffset;
            int ReturnCode;

            // Resetting all state here makes each call independent of the one before; Init sets
            // the address to the start address and raises the network flag.
            HasErrors = 0;
            SPSHexProgramm = new StringWriter();
            Init();
            Labellist.Clear();
            Symbollist.Clear();
            // Labels and symbols are stored during the predefinitions and the first source pass
            // only.
            SPSSaveLabels = true;

            // Vordefinitionen bearbeiten (z.B. "SENSOR 2 = P1.2")

            int LineNumber2 = 0;
            // Predefinitions such as symbol lines are read first so that the source can use their
            // names. Only duplicate definitions are reported here, and they do not set HasErrors.
            System.IO.StringReader tr2 = new System.IO.StringReader(PreDefs);
            while ((SourceLine = tr2.ReadLine()) != null)
            {
                LineNumber2++;
                // akt Codezeile lesen
                ReturnCode = SPSLine2Hex(SourceLine);

                if (ReturnCode == SPS_ReturnCode_ErrorAddLabelOrSymbol) // hier tritt der Fehler nur bei Redefinition auf
                {
                    OutStr += "\r\n" + LineNumber2.ToString("d4") + ": Fehler! " + SPS_ErrorText[-(ReturnCode)] + ": " + SPSOrgLine;
                }

                HexLine = Tokens;
            }


            // Debug: Ausgabe, Seite 1 (Sprunglabels + Symbole)
            // ================================================

            // Zeilennummer von Programmzeilen initialisieren

            LineNumberOffset = 0;


            // Quelltext zeilenweise an SPS übergeben und
            // Tokens aus Ergebnisstring übernehmen.

            System.IO.StringReader tr = new System.IO.StringReader(Quelltext);
            // First pass: collects all labels with their code addresses. Jumps to labels further
            // down cannot be resolved yet, but SPSLine2Hex still counts them as three bytes so
            // that later labels get the right address. Other errors are left to the second pass.
            while ((SourceLine = tr.ReadLine()) != null)
            {
                LineNumberOffset++;

                // akt Codezeile lesen
                ReturnCode = SPSLine2Hex(SourceLine);

                if (ReturnCode == SPS_ReturnCode_ErrorAddLabelOrSymbol)  // hier tritt der Fehler nur bei Redefinition auf
                {
                    // A repeated label is an error like any in the code pass below.
                    if (HasErrors == 0)
                    {
                        HasErrors = LineNumberOffset;
                    }
                    OutStr += "\r\n" + LineNumberOffset.ToString("d4") + ": Fehler! " + SPS_ErrorText[-(ReturnCode)] + ": " + SPSOrgLine;

                }



                // akt Opcode übernehmen
                HexLine = Tokens;

            }

            // Liste der Label und Symbole anzeigen
            if (DebugFlag)
            {
                // Listed before the instruction lines, after any redefinition errors.
                OutStr = OutStr + "\r\n" + "\r\nSprunglabels:" + "\r\n" + this.GetLabels();
                OutStr = OutStr + "\r\n" + "\r\nSymbolische Namen:" + "\r\n" + this.GetSymbols();
            }


            // Symbol list warnings are appended even without debug output.
            OutStr = OutStr + "\r\n" + Symbollist.GetWarnings;


            // Debug: Ausgabe, Seite 2 (Hex-Programm)
            // ==========================================
            Init();


            // Zeilennummer von Programmzeilen initialisieren

            LineNumberOffset = 0;
            // Second pass from the start address again, with label and symbol storage off so the
            // same definitions are not added a second time.
            SPSSaveLabels = false;

            // Programm auf Fehler pruefen (bereits nach allen Labels)

            tr = new System.IO.StringReader(Quelltext);

            while ((SourceLine = tr.ReadLine()) != null)
            {

                LineNumberOffset++;

                // akt Codezeile lesen

                ReturnCode = SPSLine2Hex(SourceLine);

                // Any negative code is an error. An unknown jump target now really is unknown,
                // because all labels were collected in the first pass. A repeated label counted
                // there may stand below this line; the first error line is kept.
                if (ReturnCode < 0)
                {
                    if (HasErrors == 0 || LineNumberOffset < HasErrors)
                    {
                        HasErrors = LineNumberOffset;
                    }

                    OutStr += "\r\n" + LineNumberOffset.ToString("d4") + ": Fehler! " + SPS_ErrorText[-(ReturnCode)] + ": " + SPSOrgLine;
                }

                // Opcode übernehmen
                HexLine = Tokens;


                // Darf nur bei Befehl nicht bei leerzeilen ausgeführt werden
                if (ReturnCode == SPS_ReturnCode_NormalCommand)
                {
                    // Only instruction lines are written; labels, symbols, '***', empty lines and
                    // error lines add no bytes to the hex program.
                    SPSHexProgramm.Write(HexLine + " ");



                    // Tabs in vier Leerzeichen umwandeln und Zeile ggf. kürzen

                    SourceLine = SourceLine.Replace("\t", "    ");

                    // Lines longer than 35 characters are cut to 32 plus '..', 34 in all, so 35
                    // minus the length below stays non-negative.
                    if (SourceLine.Length > 35)
                    {
                        SourceLine = SourceLine.Substring(0, 32) + "..";
                    }

                    OutStr += "\r\n" + LineNumberOffset.ToString("d4") + ": " + SourceLine + Padding.Substring(0, 35 - SourceLine.Length);
                    // SPSActBefAddr was already advanced by SPSLine2Hex, so the address shown is
                    // the one after this instruction: with start 0x10, a first line ue1.3 gives
                    // 100008, a first load since Init raised the network flag, and (3/0013).
                    if (DebugFlag) { OutStr += (HexLine) + Padding.Substring(1, 12 - HexLine.Length) + "(" + SPSActBefLen + "/" + SPSActBefAddr.ToString("X4") + ")"; }

                    // Befehlsteil ausgeben, bei Symbolen mit aufgelöstem Namen
                    if (SPSZeileOhneLabels == "")
                    {
                        // Without a symbol reference the instruction part is shown as written,
                        // otherwise the line with the symbol replaced.
                        OutStr += "  " + OrgSPSBefehlsteil;
                    }
                    else
                    {
                        OutStr += "  " + SPSZeileOhneLabels;
                    }
                }

            }



            // The start address is printed in decimal, e.g. [16] for the default 0x10.
            if (DebugFlag) { OutStr += ("\r\n" + "\r\nSPS Hex:" + "\r\n[") + SPS_StartAddress + "] " + SPSHexProgramm; }

            return OutStr;
        }


        /// <summary>
        /// Lets the caller mark a network start, so the next u/o/x bit instruction or timer/counter
        /// check is compiled as a first load.
        /// </summary>
        public bool NewProgramOrNetwork
        {
            set
            {
                NewNetwork = value;
            }
        }




        /// <summary>
        /// Compiles one line and keeps the code address counting. For example, 'lkb' with no digits
        /// gives SPS_ReturnCode_ErrorUnknownCommand, and 'leb99999' overflows Int16 and gives
        /// SPS_ReturnCode_ErrorRange.
        /// </summary>
        public int SPSLine2Hex(string line)
        {
            int ReturnCode;
            // A missing number makes Convert throw a FormatException, a too large one an
            // OverflowException; both are line errors, not the end of the compile.
            try
            {
                ReturnCode = SPSLine2Hex2(line);
            }
            catch (FormatException)
            {
                ReturnCode = SPS_ReturnCode_ErrorUnknownCommand;
            }
            catch (OverflowException)
            {
                ReturnCode = SPS_ReturnCode_ErrorRange;
            }

            if (ReturnCode == SPS_ReturnCode_NormalCommand)
            {
                // Tokens hold two hex characters per byte, so 100008 is a three-byte instruction.
                SPSActBefLen = SPSTokens.Length / 2;
                SPSActBefAddr = SPSActBefAddr + SPSActBefLen;
            }

            // An unresolved forward jump still takes an opcode plus two address bytes, so the
            // address advances by three and later label addresses stay right in the first pass.
            if (ReturnCode == SPS_ReturnCode_ErrorUnknownJumpDestination)
            {
                SPSActBefLen = 3;
                SPSActBefAddr = SPSActBefAddr + SPSActBefLen;
            }


            return ReturnCode;
        }

        // Gibt die Länge des gerade Compilerten Codes zurück.
        // Wichtig für die Bildschirmausgabe.
        public int SPSProgLen
        {
            // Returns the running address, which starts at the start address rather than 0; after
            // Generate it is the address behind the last instruction.
            get
            {
                return SPSActBefAddr;
            }
        }


        // Setzt die Programmstartadresse
        public int Set_StartAddress
        {
            set
            {
                if (SPS_StartAddress != value)   // Definitionen im Editor verändert bzw. neu geschrieben.
                {
                    HasErrors = 1;
                }
                SPS_StartAddress = value;
            }
        }


        // Compiliert eine Zeile und gibt SPS-Hexcode zurück
        private int SPSLine2Hex2(string line)
        {
            // Clears the per-line results of the previous line, so tokens are empty unless this
            // line sets them.
            InitBefehl();
            SPSOrgLine = line;

            // In Programmzeile "Befehlsanteil" und Kommentar ";..." trennen

            int pHexCommentStart = SPSOrgLine.IndexOf(';');
            // Everything after the first ';' is comment, so an instruction cannot contain ';'.
            if (pHexCommentStart >= 0)
            {
                SPSBefehlsteil = SPSOrgLine.Substring(0, pHexCommentStart);
                SPSKommentar = SPSOrgLine.Substring(pHexCommentStart + 1);
            }
            else
            {
                SPSBefehlsteil = SPSOrgLine;
            }

            // Kept before symbol substitution, for the listing.
            OrgSPSBefehlsteil = SPSBefehlsteil;


            // An instruction part made only of blanks or tabs counts as empty too.
            if (SPSBefehlsteil.Trim().Length == 0)
            {
                //Leerzeile
                return SPS_ReturnCode_LemptyLine;
            }


            // Label und Symbole im Befehlsteil bearbeiten
            // Am Anfang Label/Symbol im Programm
            MyRegex = new Regex("^([0-9,a-z,A-Z,=,_,\\s,\\.]+)\\s*:([0-9,a-z,A-Z,_,\\.]+)"); // 15.9.09 + Zahlen + Punkt in Symbolnamen
            // A symbol reference is text, a colon and a name, e.g. 'U :Sensor2'. The text before
            // the colon is kept, and the name, lowercased, is replaced by Symbollist.Find's result
            // before blanks are removed. A line beginning with ':' has nothing before the colon,
            // so it does not match and stays a label definition.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);

            if (MyMatches.Count > 0)
            {
                SPSBefehlsteil = MyMatches[0].Groups[1].Value + Symbollist.Find(MyMatches[0].Groups[2].Value.ToLower());
                SPSZeileOhneLabels = SPSBefehlsteil;
            }


            // Alle Leerzeichen entfernen
            SPSBefehlsteil = Regex.Replace(SPSBefehlsteil, "\\s", String.Empty);

            // From here all matching runs on lowercase text without blanks, so 'U E 1.3' and
            // 'ue1.3' compile alike, and label and symbol names are stored lowercased.
            SPSBefehlsteil = SPSBefehlsteil.ToLower();


            // Bitbefehle, z.B. ue1.3, sm1.1, =a8.7
            // l = Lade / u = Und / o = Oder / x = Exklusiv-Oder / = = Zuweisung / s = Setze / r = Rücksetze


            // DIE REGULAREN AUSDRÜCKE SIND SO DAMIT DER GRÖßTMGLICHE "MATCH" GEFUNDEN WIRD!!

            MyRegex = new Regex("^([luoxsr=])(n?)([eam])([0-9]+).([0-8])");

            // Form: command letter, optional n, area e/a/m, byte number, one separator character,
            // bit digit 0..8. Later patterns are tried in order and the first match decides; for
            // example, 'lz3' is taken by the lz pattern before the timer/counter check pattern can
            // see it.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);


            if (MyMatches.Count > 0)
            {
                ActBef = MyMatches[0].Groups[1].Value;
                if ((MyMatches[0].Groups[2].Value == "n")) { ActBefNeg = true; }
                else { ActBefNeg = false; }
                ActPAArt = MyMatches[0].Groups[3].Value;
                // A byte number above 32767 makes this Int16 conversion throw OverflowException,
                // which SPSLine2Hex reports as a range error.
                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[4].Value);
                ActBitMsk = Convert.ToInt16(MyMatches[0].Groups[5].Value);

                // akt Operanden prüfen

                if (ActByteAdr <= 0)
                {
                    // Byte numbers start at 1, so e0.1 is out of range.
                    return SPS_ReturnCode_ErrorRange;
                }

                // Eingänge dürfen nicht mit "=", "s" oder "r" beschrieben werden

                if (ActPAArt == "e")
                {
                    if (ActByteAdr > SPS_I_Anzahl)
                    {
                        return SPS_ReturnCode_ErrorWrongRange16;
                    }
                    if (ActBef == "=" | ActBef == "s" | ActBef == "r")
                    {
                        return SPS_ReturnCode_ErrorCannotSetE;
                    }
                }


                // Output bytes run 1..8.
                if (ActPAArt == "a" && ActByteAdr > SPS_O_Anzahl)
                {
                    return SPS_ReturnCode_ErrorWrongRange8;
                }

                if (ActPAArt == "m")
                {
                    // Reading allows flag bytes up to 72, writing with =, s or r only up to 48.
                    if (ActByteAdr > SPS_MSonderM_Anzahl)
                    {
                        return SPS_ReturnCode_ErrorRangeM;
                    }

                    if (ActBef == "=" | ActBef == "s" | ActBef == "r")
                    {
                        if (ActByteAdr > SPS_M_Anzahl)
                        {
                            return SPS_ReturnCode_ErrorCannotWriteSM;  // dürfen Sondermerker nicht schreiben
                        }
                    }
                }

                if ((ActPAArt == "e") | (ActPAArt == "a"))
                {
                    if (fp_Check_SPS_EA != null)
                    {   // Die Prüfung auf E/A-Zustände aus dem Hauptprogramm gestattet
                        if (fp_Check_SPS_EA(ActPAArt, ActByteAdr, ActBitMsk) == false)
                        {  // E/A nicht definiert
                            return SPS_ReturnCode_ErrorEAnotDefined;
                        }
                    }
                }

                // Prüft ob Bit-Nummer im gültigen Bereich
                if (SPS_BitAbNull == true)
                { // Bitnummer von 0...7
                    if (ActBitMsk == 8)
                    {
                        return SPS_ReturnCode_ErrorWrongBitNumber07;
                    }
                }
                else
                { // Bitnummer von 1...8
                    if (ActBitMsk == 0)
                    {
                        return SPS_ReturnCode_ErrorWrongBitNumber18;
                    }
                }



                // The pattern admits only the seven letters handled below, so one case always sets
                // a nonzero opcode.
                ActBefNr = 0;

                switch (ActBef)
                {
                    case "l":  // lade, z.b. le1.2
                        ActBefNr = SPS_ErstLade;
                        // A load always starts a new logic chain and ends the network-start state.
                        NewNetwork = false;

                        break;
                    case "u":  // und
                        // At a network start u, o and x are encoded as a first load instead: after
                        // '***', 'une1.0' becomes 11 00 01.
                        if (NewNetwork == true)
                        {
                            ActBefNr = SPS_ErstLade;
                            NewNetwork = false;
                        }
                        else
                        {
                            ActBefNr = SPS_U;
                        }
                        break;
                    case "o":  // oder
                        if (NewNetwork == true)
                        {
                            ActBefNr = SPS_ErstLade;
                            NewNetwork = false;
                        }
                        else
                        {
                            ActBefNr = SPS_O;
                        }

                        break;
                    case "x":  // exklusiv oder, z.b. xa2.2
                        if (NewNetwork == true)
                        {
                            ActBefNr = SPS_ErstLade;
                            NewNetwork = false;
                        }
                        else
                        {
                            ActBefNr = SPS_X;
                        }
                        break;
                    // Assign, set and reset leave the network flag unchanged.
                    case "=": // zuweisen, z.b. =a8.7
                        ActBefNr = SPS_Ist; // das Gleichheitszeichen ist nach Siemenslogik :-)
                        break;
                    case "s":  // setze, z.b. sm1.1
                        ActBefNr = SPS_S;
                        break;
                    case "r": // rücksetze, z.b. rm1.3
                        ActBefNr = SPS_R;
                        break;
                }


                // Prüfe auf Negation

                if (ActBefNeg)
                {
                    // Negated opcodes are the even base opcode plus one.
                    ActBefNr++;
                }


                // hat die Prüfung funktioniert und ist ein Token zur Rückgabe vorhanden?
                if (ActBefNr > 0)
                {
                    // Opcode, image address and bit mask; e.g. =a8.7 gives 18 17 80, because
                    // output byte 8 is at 0x10 + 8 - 1 = 0x17 and bit 7 is mask 0x80.
                    SPSTokens = ActBefNr.ToString("X2") + GetBinOptByte().ToString("X2") + GetBinOptBit().ToString("X2");
                    return SPS_ReturnCode_NormalCommand;
                }
                else
                {
                    return SPS_ReturnCode_ErrorUnspecived;
                }

            }


            // Festwert Byte eingeben: LKBXXX  mit XXX als 0...255
            MyRegex = new Regex("^lkb([0-9]*)");
            // lkb200 gives 30 C8.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                // An empty number makes Convert.ToInt32 throw, which SPSLine2Hex reports. Values
                // up to 255 fit the two hex digits.
                int Wert = Convert.ToInt32(MyMatches[0].Groups[1].Value);

                //wenn > 255 dann "Error"
                if (Wert > 255)
                {
                    return SPS_ReturnCode_ErrorWrongRange255;
                }

                SPSTokens = SPS_LadeByteAccuAbs.ToString("X2") + Wert.ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }


            // Festwert Wort eingeben: LKWXXXXX mit XXXX als 0...65535
            MyRegex = new Regex("^lkw([0-9]*)");
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                // lkw1000 gives 34 03E8, the value as four hex digits.
                int Wert = Convert.ToInt32(MyMatches[0].Groups[1].Value);

                //wenn > 65535 dann "Error"
                if (Wert > 65535)
                {
                    return SPS_ReturnCode_ErrorWrongRange65535;
                }

                SPSTokens = SPS_LadeWortAccuAbs.ToString("X2") + Wert.ToString("X4");
                return SPS_ReturnCode_NormalCommand;
            }


            // Festwert Zeitwort eingeben: LKTXXX.Z mit XXX als 0...255 bzw Z als 1...4
            MyRegex = new Regex("^lkt([0-9]*).([1-4])");
            // lkt100.2 gives 34 20 64: the lkw opcode, with the time factor as one set bit in the
            // high byte (1→0x10, 2→0x20, 3→0x40, 4→0x80) and the value in the low byte.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                int DatenWert, Zeitfaktor;


                DatenWert = Convert.ToInt32(MyMatches[0].Groups[1].Value);
                Zeitfaktor = GetBinOptHighNibble(Convert.ToInt16(MyMatches[0].Groups[2].Value));

                //wenn > 255 oder faktor >4 dann "Error"
                if (DatenWert > 255)
                {
                    return SPS_ReturnCode_ErrorWrongRange255;
                }
                if (Convert.ToInt16(MyMatches[0].Groups[2].Value) > 4)
                {
                    return SPS_ReturnCode_ErrorWrongTimeFactor;
                }

                SPSTokens = SPS_LadeWortAccuAbs.ToString("X2") + Zeitfaktor.ToString("X2") + DatenWert.ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }


            // Lade Zähler in den Akku
            MyRegex = new Regex("^lz([0-9]*)");
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                int ByteAdr;
                // lz3 gives 32 65: counter 3's word starts at 0x60 + 2·2 = 0x64, and the load
                // reads the byte after it, 0x65.
                ByteAdr = Convert.ToInt32(MyMatches[0].Groups[1].Value);
                //wenn "n" nicht im Bereich von 1 .. 16 dann "Error"
                if (ByteAdr < 1 || ByteAdr > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }
                SPSTokens = SPS_LadeByteAccuPA.ToString("X2") + ((ByteAdr - 1) * 2 + SPS_Z_BaseAddr + 1).ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }


            // Sende nach Zähler
            MyRegex = new Regex("^sz([0-9]*)");
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                int ByteAdr;
                // sz3 gives 37 65, the same counter byte as lz3, with the transfer opcode
                // SPS_TransferByteAccuPAVKE.
                ByteAdr = Convert.ToInt32(MyMatches[0].Groups[1].Value);
                //wenn "n" nicht im Bereich von 1 .. 16 dann "Error"
                if (ByteAdr < 1 || ByteAdr > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }
                SPSTokens = SPS_TransferByteAccuPAVKE.ToString("X2") + ((ByteAdr - 1) * 2 + SPS_Z_BaseAddr + 1).ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }



            // Lade Byte/Wort aus dem Prozessabbild, z.B. leb12
            MyRegex = new Regex("^l([eam])([bw])([0-9]*)");
            // Byte or word load from the image; byte numbers are checked per area below, and
            // GetBinOptByte turns them into addresses: leb12 gives 32 0B, lmw5 gives 35 1C.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {

                ActPAArt = MyMatches[0].Groups[1].Value;
                ActBef = MyMatches[0].Groups[2].Value;

                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[3].Value);

                switch (ActBef)
                {
                    case "b":
                        ActBefNr = SPS_LadeByteAccuPA;
                        break;
                    case "w":
                        ActBefNr = SPS_LadeWortAccuPA;
                        break;
                    default:
                        return SPS_ReturnCode_ErrorUnknownCommand;
                }

                switch (ActPAArt)
                {
                    case "m":
                        if (ActByteAdr < 1 || ActByteAdr > SPS_MSonderM_Anzahl) { return SPS_ReturnCode_ErrorRangeM; }
                        break;
                    case "e":
                        if (ActByteAdr < 1 || ActByteAdr > SPS_I_Anzahl) { return SPS_ReturnCode_ErrorWrongRange16; }
                        break;
                    case "a":
                        if (ActByteAdr < 1 || ActByteAdr > SPS_O_Anzahl) { return SPS_ReturnCode_ErrorWrongRange8; }
                        break;
                }

                SPSTokens = ActBefNr.ToString("X2") + GetBinOptByte().ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }







            // neu, 8.10.2009
            //rz7 - ResetCntr, rt14 - ResetTimer
            MyRegex = new Regex("^r(z|t)([0-9]*)");
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                // rz3 gives 42 64 and rt3 gives 4F 84: the reset names the first byte of the
                // counter or timer word.
                int Wert = Convert.ToInt32(MyMatches[0].Groups[2].Value);

                if (Wert < 1 || Wert > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }

                if (MyMatches[0].Groups[1].Value == "z")
                {
                    SPSTokens = SPS_RZ.ToString("X2") + ((Wert - 1) * 2 + SPS_Z_BaseAddr).ToString("X2");
                    return SPS_ReturnCode_NormalCommand;
                }
                else if (MyMatches[0].Groups[1].Value == "t")
                {
                    SPSTokens = SPS_RT.ToString("X2") + ((Wert - 1) * 2 + SPS_T_BaseAddr).ToString("X2");
                    return SPS_ReturnCode_NormalCommand;
                }
            }






            // Transfer Byte/Wort - tab / taw / tmb / tmw
            MyRegex = new Regex("^t([am])([bw])([0-9]*)");
            // Transfer to outputs or flags: the base 15 or 23 plus the byte number equals the
            // address GetBinOptByte would give, e.g. tab3 gives 33 12 and tmw10 gives 36 21.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[2].Value == "b") { ActBef = SPS_TransferByteAccuPA.ToString("X2"); }
                if (MyMatches[0].Groups[2].Value == "w") { ActBef = SPS_TransferWortAccuPA.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "a") { ActByteAdr = 15; }
                if (MyMatches[0].Groups[1].Value == "m") { ActByteAdr = 23; }
                ActPAOffset = Convert.ToInt16(MyMatches[0].Groups[3].Value);
                // Outputs are bytes 1..8; of the flags only bytes 1..48 may be written.
                if (MyMatches[0].Groups[1].Value == "a" && (ActPAOffset < 1 || ActPAOffset > SPS_O_Anzahl)) { return SPS_ReturnCode_ErrorWrongRange8; }
                if (MyMatches[0].Groups[1].Value == "m" && (ActPAOffset < 1 || ActPAOffset > SPS_MSonderM_Anzahl)) { return SPS_ReturnCode_ErrorRangeM; }
                if (MyMatches[0].Groups[1].Value == "m" && ActPAOffset > SPS_M_Anzahl) { return SPS_ReturnCode_ErrorCannotWriteSM; }
                ActByteAdr += ActPAOffset;

                SPSTokens = ActBef + ActByteAdr.ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }

            // Klammeroperatoren
            MyRegex = new Regex("^(u\\(|o\\(|\\))");
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                // Opening a bracket starts a new chain inside it, so its first u/o/x is compiled
                // as a first load; ')' leaves the flag as it is.
                if (MyMatches[0].Groups[1].Value == "u(") { SPSTokens = SPS_U_Klammer.ToString("X2"); NewNetwork = true; }
                if (MyMatches[0].Groups[1].Value == "o(") { SPSTokens = SPS_O_Klammer.ToString("X2"); NewNetwork = true; }
                if (MyMatches[0].Groups[1].Value == ")") { SPSTokens = SPS_Klammer_zu.ToString("X2"); }

                return SPS_ReturnCode_NormalCommand;
            }


            // nummerische Zählerbefehle
            MyRegex = new Regex("^z([vr])z([0-9]*)"); // z.B. zvz1
            // zvz1 gives 40 60, zrz16 gives 41 7E.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[1].Value == "v") { ActBef = SPS_ZV.ToString("X2"); } // Zähler vorwärts
                if (MyMatches[0].Groups[1].Value == "r") { ActBef = SPS_ZR.ToString("X2"); } // Zähler rückwärts

                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[2].Value);

                if (ActByteAdr < 1 || ActByteAdr > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }

                ActByteAdr = Convert.ToInt16((ActByteAdr - 1) * 2);    // Byte in Wort!
                ActByteAdr += SPS_Z_BaseAddr;

                SPSTokens = ActBef + ActByteAdr.ToString("X2");
                return SPS_ReturnCode_NormalCommand;


            }
            // Timerbefehle
            // z.B. sit1 - Impulsstart Timer 1
            MyRegex = new Regex("^s([eaivs])t([0-9]*)");
            // sit1 gives 4A 80, sst16 gives 4C 9E; timer words start at 0x80.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[1].Value == "e") { ActBef = SPS_SE.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "a") { ActBef = SPS_SA.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "i") { ActBef = SPS_SI.ToString("X2"); } // Impulsstart
                if (MyMatches[0].Groups[1].Value == "v") { ActBef = SPS_SV.ToString("X2"); } // Verlängerungs
                if (MyMatches[0].Groups[1].Value == "s") { ActBef = SPS_SS.ToString("X2"); } // Speicherstart

                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[2].Value);

                if (ActByteAdr < 1 || ActByteAdr > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }

                ActByteAdr = Convert.ToInt16((ActByteAdr - 1) * 2);      // Byte in Wort!

                ActByteAdr += SPS_T_BaseAddr;

                SPSTokens = ActBef + ActByteAdr.ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }


            // Lade Timer/Zählerwert u/o/l[t,z]ZWert - ut1
            MyRegex = new Regex("^([luo])(n?)([tz])([0-9]*)");
            // Checks a timer or counter status bit. Timer 10 is bit 1 of byte 0x53, so ut10 gives
            // 12 53 02 (10 53 02 at a network start), and uz10 uses byte 0x51.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                // 'l' is always a first load; an 'n' raises any of the three opcodes by one.
                if (MyMatches[0].Groups[1].Value == "l") { ActBefNr = SPS_ErstLade; }   // Lade
                if (MyMatches[0].Groups[1].Value == "u") { ActBefNr = SPS_U; }   // Und
                if (MyMatches[0].Groups[1].Value == "o") { ActBefNr = SPS_O; } // Oder

                if (NewNetwork == true)
                {
                    ActBefNr = SPS_ErstLade;
                    NewNetwork = false;
                }


                if (MyMatches[0].Groups[2].Value == "n") { ActBefNr++; }
                ActBef = ActBefNr.ToString("X2");
                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[4].Value);
                if (ActByteAdr < 1 || ActByteAdr > 16)
                {
                    return SPS_ReturnCode_ErrorWrongCounterOrTimerNumber;
                }
                ActByteAdr--; // Nummer in Flag-Byte und Bitmaske zerlegen
                ActBitMsk = Convert.ToInt16(1 << (ActByteAdr % 8));
                ActByteAdr = Convert.ToInt16(ActByteAdr >> 3);

                if (MyMatches[0].Groups[3].Value == "t")
                {
                    ActByteAdr = Convert.ToInt16(ActByteAdr + SPS_T_BaseAddrFlags);
                }
                if (MyMatches[0].Groups[3].Value == "z")
                {
                    ActByteAdr = Convert.ToInt16(ActByteAdr + SPS_Z_BaseAddrFlags);
                }

                SPSTokens = ActBef + ActByteAdr.ToString("X2") + ActBitMsk.ToString("X2");
                return SPS_ReturnCode_NormalCommand;
            }


            // alle sonstigen Befehle
            MyRegex = new Regex("^(\\=\\=i|\\>\\<i|\\<i|\\>i|\\+i|\\-i|neg|hlt|nop|\\*\\*\\*|uw|ow|xw|swb|swn|sar|sal|status)");
            // Commands without operands, one opcode byte each. Like all patterns here it is
            // anchored only at the start, so characters after the keyword are not examined.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[1].Value == "==i") { SPSTokens = SPS_Gleich.ToString("X2"); }   // Compare Funktionen
                if (MyMatches[0].Groups[1].Value == "><i") { SPSTokens = SPS_Ungleich.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "<i") { SPSTokens = SPS_Kleiner.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == ">i") { SPSTokens = SPS_Groesser.ToString("X2"); }

                if (MyMatches[0].Groups[1].Value == "+i") { SPSTokens = SPS_Add.ToString("X2"); }    // Addieren/Subtrahieren
                if (MyMatches[0].Groups[1].Value == "-i") { SPSTokens = SPS_Sub.ToString("X2"); }

                if (MyMatches[0].Groups[1].Value == "neg") { SPSTokens = SPS_NegVKE.ToString("X2"); }    // Negation
                if (MyMatches[0].Groups[1].Value == "hlt") { SPSTokens = SPS_Hlt.ToString("X2"); }    // Halte Programmablauf an
                if (MyMatches[0].Groups[1].Value == "nop") { SPSTokens = SPS_Nop.ToString("X2"); }    // Ganz nix....

                if (MyMatches[0].Groups[1].Value == "uw") { SPSTokens = SPS_UW.ToString("X2"); }    // Logische Wortfunktionen
                if (MyMatches[0].Groups[1].Value == "ow") { SPSTokens = SPS_OW.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "xw") { SPSTokens = SPS_XW.ToString("X2"); }

                if (MyMatches[0].Groups[1].Value == "swb") { SPSTokens = SPS_SwapByte.ToString("X2"); }  // Bytes tauschen
                if (MyMatches[0].Groups[1].Value == "swn") { SPSTokens = SPS_SwapNibble.ToString("X2"); }  // Nibbles tauschen
                if (MyMatches[0].Groups[1].Value == "sal") { SPSTokens = SPS_SAL.ToString("X2"); }  // schiebe akku links
                if (MyMatches[0].Groups[1].Value == "sar") { SPSTokens = SPS_SAR.ToString("X2"); }  // schiebe akku rechts


                if (MyMatches[0].Groups[1].Value == "status") { SPSTokens = SPS_SendStatus.ToString("X2"); }    // akt Statuswort senden

                // '***' ends a network: no tokens and no address change, and the next u/o/x is
                // compiled as a first load.
                if (MyMatches[0].Groups[1].Value == "***")
                {
                    NewNetwork = true;
                    return SPS_ReturnCode_EndNetwork;
                }

                return SPS_ReturnCode_NormalCommand;
            }


            // vtpaNR
            MyRegex = new Regex("^(vtpa)([0-9]*)");
            // vtpa5 gives 50 05; numbers up to 255 are accepted.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[1].Value == "vtpa") { ActBef = SPS_V24_TX_PA.ToString("X2"); }

                ActByteAdr = Convert.ToInt16(MyMatches[0].Groups[2].Value);

                //wenn "n" nicht im Bereich von 0 .. 255 dann "Error"
                if (ActByteAdr < 256)
                {
                    SPSTokens = ActBef + ActByteAdr.ToString("X2");
                    return SPS_ReturnCode_NormalCommand;
                }
                else
                {
                    return SPS_ReturnCode_ErrorWrongRange255;
                }

            }





            // grosse Einschränkung der Regex - keine Leerzeichen
            // Label in Programm definieren, z.B. ":Label"
            MyRegex = new Regex("^:([0-9,a-z,A-Z,_]+)");
            // In the first pass the label gets the current address, which is that of the next
            // instruction, because instructions advance it only after being compiled. In the
            // second pass the line is only recognised.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);

            // Label (Sprung/Jump-Ziele)
            if (MyMatches.Count > 0)
            {
                if (SPSSaveLabels)
                {
                    if (!Labellist.Add(MyMatches[0].Groups[1].Value, SPSActBefAddr))
                    {
                        return SPS_ReturnCode_ErrorAddLabelOrSymbol;
                    }
                }

                return SPS_ReturnCode_Label;
            }


            // Symbole definieren:
            MyRegex = new Regex("^([0-9,a-z,A-Z,_,\\.]+)=([0-9,a-z,A-Z,\\.]+)");
            // Symbol definition name=text, e.g. sensor2=p1.2 once blanks are removed; both sides
            // are stored lowercased.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            // Symbol (für z.B. Eingabe/Ausgabe) "_Symbol = P1_1"
            if (MyMatches.Count > 0)
            {
                if (SPSSaveLabels)
                {
                    if (!Symbollist.Add(MyMatches[0].Groups[1].Value, MyMatches[0].Groups[2].Value))
                    {
                        return SPS_ReturnCode_ErrorAddLabelOrSymbol;
                    }
                }

                return SPS_ReturnCode_Symbol;
            }


            // Sprungbefehle, z.B. spaLabel (absolut) bzw. spbLabel (bedingt)
            // Es darf nur nach vorne gesprungen werden.

            MyRegex = new Regex("^(goa|gob|spa|spb)([0-9,a-z,A-Z,_]+)");
            // goa/spa jump always, gob/spb only conditionally; the token is the opcode followed by
            // a four-digit target address.
            MyMatches = MyRegex.Matches(SPSBefehlsteil);
            if (MyMatches.Count > 0)
            {
                if (MyMatches[0].Groups[1].Value == "goa") { SPSTokens = SPS_Goto.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "gob") { SPSTokens = SPS_Goto_Bedingt.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "spa") { SPSTokens = SPS_Goto.ToString("X2"); }
                if (MyMatches[0].Groups[1].Value == "spb") { SPSTokens = SPS_Goto_Bedingt.ToString("X2"); }

                int i;
                // Find's result is reduced by one; anything below one counts as an unknown label.
                i = Labellist.Find(MyMatches[0].Groups[2].Value) - 1;
                if (i < 0)  // Sprungziel noch unbekannt
                {
                    // An unknown label still yields a three-byte token holding the jump's own
                    // address, so the size stays three bytes; in the second pass this return code
                    // is reported as an error.
                    i = SPSActBefAddr;
                    SPSTokens = SPSTokens + i.ToString("X4");
                    return SPS_ReturnCode_ErrorUnknownJumpDestination;
                }
                else if (i <= SPSActBefAddr)
                { // rückwärtssprung
                    return SPS_ReturnCode_ErrorWrongJumpDestination;
                }
                else
                {  // normaler Weitersprung
                    SPSTokens = SPSTokens + i.ToString("X4");
                    return SPS_ReturnCode_NormalCommand;
                }

            }


            // Befehl nicht implementiert :-))
            return SPS_ReturnCode_ErrorNotImplemented;
        }


        // =========================================================
        //  Befehle die allgemein Variablen in der Klasse SPS setzen
        // =========================================================

        // aktuelle Werte auf Anfangswert zurücksetzen.
        public void Init()
        {
            // Called before each pass: raises the network flag, resets the code address and
            // refills the error texts indexed by the negated return codes.
            NewNetwork = true;
            SPSActBefAddr = SPS_StartAddress;

            SPS_ErrorText[1] = "Allgemeiner Fehler";
            SPS_ErrorText[2] = "Unbekannter Befehl";
            SPS_ErrorText[3] = "Parameter ausserhalb des gültigen Bereichs";
            SPS_ErrorText[4] = "Falsche Byte-Adresse im Prozessabbild";
            SPS_ErrorText[5] = "Falsche Bit-Nummer (1...8)";
            SPS_ErrorText[6] = "Falsche Zähler/Timernummer (1...16)";
            SPS_ErrorText[7] = "Ungültiges Sprungziel";
            SPS_ErrorText[8] = "Parameter ausserhalb des Bereichs (0...255)";
            SPS_ErrorText[9] = "Parameter ausserhalb des Bereichs (0...65535)";
            SPS_ErrorText[10] = "Zeitfaktor ausserhalb des Bereichs (1...4)";
            SPS_ErrorText[11] = "Befehl noch nicht implementiert";
            SPS_ErrorText[12] = "Parameter ausserhalb des Bereichs (1...8)";
            SPS_ErrorText[13] = "Parameter ausserhalb des Bereichs (1...16)";
            SPS_ErrorText[14] = "Falsches Sprungziel: Es darf nur nach vorne gesprungen werden.";
            SPS_ErrorText[15] = "Label/Symbol konnte nicht angelegt werden! Evtl. doppelt definiert?";
            SPS_ErrorText[16] = "Falsche Bit-Nummer (0...7)";
            SPS_ErrorText[17] = "Eingang oder Ausgang nicht als solcher definiert.";
            SPS_ErrorText[18] = "Eingang/Eingangsbyte kann nicht verändert werden.";
            SPS_ErrorText[19] = "Falsche Merkeradresse: Merkerbyte von MB 1-48 bzw. -72 mit Sondermerkern";
            SPS_ErrorText[20] = "Sondermerker MB 49-.. können nur gelesen werden.";
        }


        // =========================================================
        //  Befehle die für ein Kommando die Variablen
        //       SPSBefehlsteil, SPSOrgLine, SPSTokens und SPSKommentar auf Anfangswert setzen
        // =========================================================
        private void InitBefehl()
        {
            // The size is reset too, so only an instruction line leaves a nonzero size.
            SPSTokens = "";
            SPSOrgLine = "";
            SPSBefehlsteil = "";
            SPSKommentar = "";
            SPSZeileOhneLabels = "";
            SPSActBefLen = 0;
        }

        // gibt die Label-Liste mit Adressen zurück
        public string GetLabels()
        {
            // Generate shows this list only with debug on.
            return Labellist.ToString();
        }

        // gibt die Symbol-Liste, Namen und Definitionen zurück
        public string GetSymbols()
        {
            return Symbollist.ToString();
        }

        // gibt die zuletzt zwischengespeicherte Programmzeile zurück
        public string OrgLine
        {
            get
            {
                return SPSOrgLine;
            }
        }


        // gibt den zuletzt zwischengespeicherten reinen Programmteil zurück
        public string Instruction
        {
            get
            {
                // For an instruction line this is the lowercased, blank-free text that was
                // matched.
                return SPSBefehlsteil;
            }
        }


        // gibt den zuletzt zwischengespeicherten Komentarteil zurück
        public string Kommentar // Kom
        {
            get
            {
                return SPSKommentar;
            }
        }


        // gibt den zuletzt zwischengespeicherten Hex-Code aus
        public string Tokens
        {
            get
            {
                // Empty unless the line produced tokens; an unresolved jump also leaves its
                // three-byte token here.
                return SPSTokens;
            }
        }


        // gibt Byte-Opcode der PA-Adresse für den Teilbefehl, 0=Eingänge, 16=Ausgänge, 24=Merker
        private int GetBinOptByte()
        {
            // Turns the 1-based byte number of ActPAArt into an image address: e3 → 0x02, a3 →
            // 0x12, m3 → 0x1A; any other area gives 0.
            int BinOptByte = 0;

            switch (ActPAArt)
            {
                case "e":
                    BinOptByte = ActByteAdr - 1;
                    break;
                case "a":
                    BinOptByte = ActByteAdr + SPS_O_BaseAddr - 1;
                    break;
                case "m":
                    BinOptByte = ActByteAdr + SPS_M_BaseAddr - 1;
                    break;
            }

            return BinOptByte;
        }


        // gibt n Byte Opcode in Hex für den Teilbefehl der Bitmaske
        private int GetBinOptBit()
        {
            // Returns the one-hot mask of the bit: bit 3 gives 8, and with 1-based numbering bit 4
            // gives 8.
            int Bit = ActBitMsk;

            // Prüft ob Bitnummer im gültigen Bereich und kompensiert ggf. Bitnummernbereich von 1...8
            if (SPS_BitAbNull == false)
            { // Bitnummer von 1...8
                Bit--;
            }

            if (Bit < 0 | Bit > 7)
            {
                return SPS_ReturnCode_ErrorUnspecived;
            }

            return Convert.ToInt32(Math.Pow(2, Bit));
        }

        // gibt das High-Nibble für den Zeitfaktor zurück
        private int GetBinOptHighNibble(int aBitMsk)
        {
            // Factor n sets bit n+3, 1→0x10 up to 4→0x80; any other input returns -1.
            switch (aBitMsk)
            {
                case 1:
                    return 0x10;
                case 2:
                    return 0x20;
                case 3:
                    return 0x40;
                case 4:
                    return 0x80;
                default:
                    return SPS_ReturnCode_ErrorUnspecived;
            }
        }


        // Gibt gültigen Opcode als String aus
        public string HexProgramm
        {
            get
            {
                // Only set once Generate has run; before that SPSHexProgramm is null.
                return SPSHexProgramm.ToString();
            }

        }

        // Gibt bei vorhandenen Code die Zeilen-/Programmadresse bei dem der Fehler vorkam aus.
        public int HasError
        {
            get
            {
                // 0 means no error; otherwise this is the line number Generate found first.
                return HasErrors;
            }
            set
            {
                HasErrors = value;
            }
        }

        // Sollen Sprungmarken gespeichert (True) oder ignoriert (False) werden
        public bool SaveLabels
        {
            get
            {
                // Generate sets this itself for each pass; a caller using SPSLine2Hex directly
                // sets it to choose between collecting definitions and only resolving them.
                return SPSSaveLabels;
            }
            set
            {
                SPSSaveLabels = value;
            }
        }



    }

}
