using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MySPS
{
    /// <summary>
    /// Klasse zur Erstellung einer Symbol-Liste (verwendet beim Cross-Assembler für die Siemens S5-CPUs) 
    /// - Wird verwendet, um alle im Assemblercode gefundenen Konstanten (Symboltabellen-Eintrag: Name Adresse/Wert) zu speichern.
    /// </summary>
    public class SPS_SymbolListe
    {
        /// <summary>
        /// Each instance has its own symbol table and warnings; Clear empties both.
        /// </summary>
        private SortedList<string, string> SPSSymbols = new SortedList<string, string>();
        String Warnings = "";
        // Methoden
        //--------------------------------------------------

        /// <summary>
        /// Befehl zum aufräumen, also das löschen der aktuell in der Klasse gespeicherten Symboltabellen
        /// </summary>
        public void Clear()
        {
            SPSSymbols.Clear();
            Warnings = "";
        }

        /// <summary>
        /// Methode um ein Symbol+Wert-Paar in der Klasse zu hinterlegen
        /// </summary>
        /// <param name="Label">Konstantenname (String)</param>
        /// <param name="Wert">Konstantenwert (String)</param>
        /// <returns>true/false</returns>
        public bool Add(string Label, string Wert)
        {
            // Ist in der Liste der Symbole das Label schon vorhanden liegt eine Doppeldefinition vor ==> Neue Definition wir eingetragen!
            if (SPSSymbols.ContainsKey(Label))
            {
                // A repeat with the same value is silent; only a differing value is warned about,
                // and in both cases the newest value wins and true is returned.
                if (Wert != SPSSymbols[Label])
                    Warnings += "Warnung: Doppelte Definition von " + Label + " Wert: " + SPSSymbols[Label] + " mit " + Wert + " überschrieben.\r\n";
                SPSSymbols[Label] = Wert;
                return true;
            }

            try
            {
                // Only reached for a new label; a null label makes ContainsKey throw above, before
                // this try, so it is not turned into false.
                SPSSymbols.Add(Label, Wert);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Methode um nach einem Konstantennamen zu suchen
        /// </summary>
        /// <param name="Label">(string):Konstantennamen</param>
        /// <returns>Konstantenwert (string)</returns>
        public string Find(string Label)
        {
            bool ret = false;
            string Wert;

            ret = SPSSymbols.TryGetValue(Label, out Wert);
            if (ret == true)
                return Wert;
            // An unknown name yields an empty string, so a constant defined with an empty value
            // looks the same as a missing one.
            return ("");
        }
        /// <summary>
        /// Methode um eine Liste von Symbolen als String zu bekommen
        /// </summary>
        public override string ToString()
        {
            string SymbolString = "";

            for (int i = 0; i < SPSSymbols.Count; i++)
                SymbolString = SymbolString + SPSSymbols.Keys[i] + "\t" + SPSSymbols.Values[i] + "\r\n";

            return SymbolString;
        }

        public string GetWarnings
        {
            // Warnings build up across Add calls until Clear resets them.
            get 
            {
                return (Warnings);
            }
        }
    }
}
