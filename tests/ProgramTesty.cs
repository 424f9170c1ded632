/*
 * Runs Zbierak.exe end to end in a fresh application domain with command-line arguments, then
 * checks the kursy.csv it leaves in the working directory and the text it appended to Zbierak.log.
 * The constructor points the working directory at the test binaries folder and deletes kursy.csv,
 * so no test sees an earlier test's output. Uruchom reads only the log bytes written after the run
 * started. One test builds its own .xls workbook with NPOI before running the program.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Zbierak.Tests
{
    /// <summary>
    /// Testy zadań programu, uruchamianych przez jego punkt wejścia, jak przy starcie Zbierak.exe.
    /// </summary>
    public class ProgramTesty
    {
        /// <summary>
        /// The test binaries folder serves both as the working directory and as the ApplicationBase
        /// of the child domain.
        /// </summary>
        private readonly string katalog = AppDomain.CurrentDomain.BaseDirectory;

        public ProgramTesty()
        {
            // Zrodlo i Wynik w App.config testów są względne wobec katalogu roboczego.
            Environment.CurrentDirectory = katalog;
            // File.Delete does nothing when the file is missing, so the first test run needs no
            // guard here.
            File.Delete("kursy.csv");
        }

        /// <summary>
        /// Uruchamia Zbierak.exe z argumentami we własnej domenie, jak przy starcie programu
        /// (katalog programu z separatorem na końcu, App.config testów), i zwraca to, co dopisał
        /// do dziennika.
        /// </summary>
        private string Uruchom(params string[] argumenty)
        {
            var dziennik = Path.Combine(katalog, "Zbierak.log");
            // The log's length before the run is the read offset; a missing log gives 0, so the
            // whole file is read.
            var poczatek = File.Exists(dziennik) ? new FileInfo(dziennik).Length : 0;
            // ApplicationBase always gets exactly one trailing separator, and the child domain
            // reuses the test domain's config file.
            var domena = AppDomain.CreateDomain("Zbierak", null, new AppDomainSetup
            {
                ApplicationBase = katalog.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar,
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
            });
            try
            {
                domena.ExecuteAssembly(Path.Combine(katalog, "Zbierak.exe"), argumenty);
            }
            finally
            {
                // The domain is unloaded in finally, so an exception from the program still
                // releases it.
                AppDomain.Unload(domena);
            }
            // FileShare.ReadWrite lets the log be opened even if another handle still has it open
            // for writing.
            using (var strumien = new FileStream(dziennik, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                strumien.Seek(poczatek, SeekOrigin.Begin);
                var dopisane = new StreamReader(strumien).ReadToEnd();
                // Every run must log this line, which shows the program reached its logger at all.
                Assert.Contains("Rozpoczęcie.", dopisane);
                return dopisane;
            }
        }

        private static string Linia(string dzien, string symbol, double kurs)
        {
            // string.Format uses the current culture for the rate, so under a Polish culture
            // 3.5725 becomes "3,5725".
            return string.Format("{0};{1};{2}", dzien, symbol, kurs);
        }

        [Fact]
        public void Rok_ZapisujeKazdyDzienIKazdaWalute()
        {
            // Zaślepka ma nagłówki "1 USD", "1 EUR", "100 JPY", "1 CHF" i tekst pod danymi;
            // App.config testów podaje USD dwa razy.
            Uruchom("-r", "2015");

            Assert.Equal(new[]
            {
                "Data;Symbol;Kurs",
                Linia("2015-01-02", "USD", 3.5725), Linia("2015-01-02", "EUR", 4.3020),
                Linia("2015-01-05", "USD", 3.6154), Linia("2015-01-05", "EUR", 4.3179),
                Linia("2015-01-07", "USD", 3.6319), Linia("2015-01-07", "EUR", 4.3048),
                Linia("2015-01-08", "USD", 3.6427), Linia("2015-01-08", "EUR", 4.2914),
                Linia("2015-01-09", "USD", 3.6231), Linia("2015-01-09", "EUR", 4.2809),
            }, File.ReadAllLines("kursy.csv"));
        }

        [Fact]
        public void Dzien_ZapisujeTylkoTenDzien()
        {
            Uruchom("--dzien", "2015-01-07");

            Assert.Equal(new[] { "Data;Symbol;Kurs", Linia("2015-01-07", "USD", 3.6319), Linia("2015-01-07", "EUR", 4.3048) },
                File.ReadAllLines("kursy.csv"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("-d 07.01.2015")]
        public void ZleArgumenty_SaLogowaneBezPliku(string argumenty)
        {
            // "" splits into no arguments at all, and "-d 07.01.2015" into a flag and a date in
            // dotted day-first form.
            var dziennik = Uruchom(argumenty.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            Assert.Contains("Złe argumenty programu.", dziennik);
            Assert.False(File.Exists("kursy.csv"));
        }

        [Fact]
        public void RokBezPliku_JestLogowanyBezPliku()
        {
            var dziennik = Uruchom("-r", "1999");

            Assert.Contains("Błąd pracy programu.", dziennik);
            Assert.False(File.Exists("kursy.csv"));
        }

        [Fact]
        public void ArkuszZLukaWNaglowkuKonczacySieDniem_CzytaKolumnyIOstatniWiersz()
        {
            // Nagłówek: "data", pusta kolumna 1, liczba w kolumnie 2, "1 usd" w kolumnie 3.
            var ksiazka = new HSSFWorkbook();
            var arkusz = ksiazka.CreateSheet();
            arkusz.CreateRow(0).CreateCell(0).SetCellValue("data");
            arkusz.GetRow(0).CreateCell(2).SetCellValue(100);
            arkusz.GetRow(0).CreateCell(3).SetCellValue("1 usd");
            arkusz.CreateRow(1).CreateCell(3).SetCellValue("dolar amerykański");
            // Two data rows: 2001-01-02 with 4.1 and 2001-01-03 with 4.1 + 1 = 5.1, so the
            // requested day is the sheet's last row.
            for (var i = 0; i < 2; i++)
            {
                var wiersz = arkusz.CreateRow(2 + i);
                wiersz.CreateCell(0).SetCellValue(new DateTime(2001, 1, 2 + i));
                wiersz.CreateCell(3).SetCellValue(4.1 + i);
            }
            // The file is written to the working directory, where the relative Zrodlo path is
            // resolved.
            using (var plik = File.Create("archiwum_tab_a_2001.xls"))
            {
                ksiazka.Write(plik);
            }

            Uruchom("-d", "2001-01-03");

            // Only USD is expected, because "1 usd" is the sheet's only currency header.
            Assert.Equal(new[] { "Data;Symbol;Kurs", Linia("2001-01-03", "USD", 5.1) }, File.ReadAllLines("kursy.csv"));
        }
    }
}
