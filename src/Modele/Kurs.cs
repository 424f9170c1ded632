using System;

namespace Zbierak.Modele
{
    /// <summary>
    /// Reprezentuje pojedynczy kurs waluty wraz z dniem, którego dotyczy.
    /// </summary>
    public class Kurs
    {
        /// <summary>
        /// Dzień, którego dotyczy kurs.
        /// </summary>
        public DateTime Dzien { get; set; }

        /// <summary>
        /// Akronim waluty.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Wartość kursu.
        /// </summary>
        public double Wartosc { get; set; }
    }
}
