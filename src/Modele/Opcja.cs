// ReSharper disable once RedundantUsingDirective
using CommandLine;

namespace Zbierak.Modele
{
    /// <summary>
    /// Dostępne opcje w programie.
    /// </summary>
    public class Opcja
    {
        /// <summary>
        /// Rok do pobrania kursów.
        /// </summary>
        [Option('r', "rok", Required = false, HelpText = "Podaj rok, dla którego mają być pobierane kursy.")]
        public int Rok { get; set; }

        /// <summary>
        /// Dzień do pobrania kursu.
        /// </summary>
        [Option('d', "dzien", Required = false, HelpText = "Podaj dzien, dla którego mają być pobierane kursy.")]
        public string Dzien { get; set; }
    }
}
