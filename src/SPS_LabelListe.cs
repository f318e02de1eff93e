using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MySPS
{
    /// <summary>
    /// Klasse zur Erstellung einer Liste von Sprung-Labeln (verwendet beim Cross-Assembler für die Siemens S5-CPUs) 
    /// - Wird verwendet, um die Startadresse eines Label-Namens (String) zu finden.
    /// - Der Assembler speichert hier alle Label-Namen, die er zwischen den Code-Zeile findet. 
    /// 
    /// Benutzung: SPS_LabelListe SPS_LabelListe = new SPS_LabelListe();
    /// </summary>
    public class SPS_LabelListe
    {
        /// <summary>
        /// Each instance has its own labels. SortedList keeps keys in ordinal-culture sort order,
        /// which ToString relies on.
        /// </summary>
        private SortedList<string, int> SPSLabels = new SortedList<string, int>();
        // Methoden
        //--------------------------------------------------

        /// <summary>
        /// Befehl zum aufräumen, also das löschen der aktuell in der Klasse gespeicherten Sprungmarkendaten
        /// </summary>
        public void Clear()
        {
            SPSLabels.Clear();
        }

        /// <summary>
        /// Methode um ein Sprungmarke mit einer bestimmten Adresse in der Klasse zu hinterlegen
        /// </summary>
        /// <param name="Label">Sprungmarke (String)</param>
        /// <param name="Address">Adresse der Sprungmarke</param>
        /// <returns>true/false</returns>
        public bool Add(string Label, int Address)
        {
            try
            {
                // SortedList.Add throws on a duplicate or null label; both cases end up as false
                // here, so a second definition of a label never replaces the first address.
                SPSLabels.Add(Label, Address);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Methode um nach einer Sprungmarke zu suchen
        /// </summary>
        /// <param name="Label">(string):Sprungmarke</param>
        /// <returns>Adresse der Sprungmarke (int), -1 wenn nicht gefunden</returns>
        public int Find(string Label)
        {
            bool ret = false;
            int Wert;

            ret = SPSLabels.TryGetValue(Label, out Wert);
            if (ret == true)
                return Wert;
            // -1 signals an unknown label, so a real address of -1 cannot be told apart from a
            // miss.
            return (-1);
        }
        /// <summary>
        /// Methode um eine Liste von Sprungmarken als String zu bekommen
        /// </summary>
        public override string ToString()
        {
            string LabelString = "";

            for (int i = 0; i < SPSLabels.Count; i++)
                LabelString = LabelString + SPSLabels.Keys[i] + "\t" + SPSLabels.Values[i].ToString("X4") + "\r\n";

            return LabelString;
        }
    }
}
