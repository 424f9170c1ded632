using System;
using System.Collections.Generic;
// ReSharper disable once RedundantUsingDirective
 using System.Linq;
// ReSharper disable once RedundantUsingDirective
using System.Configuration;

namespace Zbierak.Modele
{
    /// <summary>
    /// Klasa ze stałymi do konkrentych kluczy.
    /// </summary>
    public static class Konfiguracja
    {
        /// <summary>
        /// Keys read from appSettings; a missing key makes the properties below throw when used.
        /// </summary>
        private const string _waluty = "Waluty";
        private const string _zrodlo = "Zrodlo";
        private const string _wynik = "Wynik";

        /// <summary>
        /// Lista akronimów walut do pobrania.
        /// </summary>
        public static List<string> Waluty { get { return ConfigurationManager.AppSettings[_waluty].Split(';').ToList(); } }

        /// <summary>
        /// Pobiera ścieżkę do pliku z kursami.
        /// </summary>
        public static string Zrodlo(int rok)
        {
            // The setting is a format string whose {0} receives the year, e.g. a pattern ending
            // "{0}.xls" with 2015 gives a name ending "2015.xls".
            return string.Format(ConfigurationManager.AppSettings[_zrodlo], rok);
        }

        /// <summary>
        /// Ścieżka plku z posortowanymi kursami.
        /// </summary>
        public static string Wynik { get { return ConfigurationManager.AppSettings[_wynik]; } }
    }
}
