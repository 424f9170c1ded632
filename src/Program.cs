/*
 * Initialises logging, parses the command-line options and downloads rates either for one whole
 * year or for a single day; bad arguments are only logged.
 */
using System;
using System.Globalization;
using CommandLine;
using Zbierak.Modele;
using Zbierak.Serwisy;

namespace Zbierak
{
    class Program
    {
        static void Main(string[] args)
        {
            LogSerwis.Utworz();
            var opcja = new Opcja();
            DateTime dzienOut = new DateTime();
            var wynik = Parser.Default.ParseArguments<Opcja>(args);
            wynik.WithParsed(p => opcja = p);
            // Because && short-circuits, the day is parsed only when Rok is 0, so a nonzero year
            // always wins over a given day.
            if (wynik.Tag == ParserResultType.NotParsed
                || (opcja.Rok == 0 && !(DateTime.TryParseExact(opcja.Dzien, "yyyy-MM-dd",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dzienOut))))
            {
                LogSerwis.Dodaj("Złe argumenty programu.");
                return;
            }
            var serwis = new PracaSerwis();
            // A default DateTime has zero ticks, so only a day parsed above takes this branch.
            if (dzienOut.Ticks > 0)
            {
                serwis.Pobierz(dzienOut);
            }
            else
            {
                serwis.Pobierz(opcja.Rok);
            }
        }
    }
}
