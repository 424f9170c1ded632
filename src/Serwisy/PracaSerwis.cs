/*
 * Downloads a year's exchange-rate workbook from the configured source, maps configured currency
 * codes to header columns, reads one rate per currency per data row and writes them as
 * semicolon-separated lines to the configured result path. Both public Pobierz overloads share
 * SciagnijKursy, and the single-day one filters the year's rates before saving.
 */
using System;
using System.Collections.Generic;
// ReSharper disable once RedundantUsingDirective
 using System.Linq;
// ReSharper disable once RedundantUsingDirective
using NPOI.HSSF.UserModel;
using System.Net;
using NPOI.SS.UserModel;
using Zbierak.Modele;
using System.IO;

// ReSharper disable once CheckNamespace
namespace Zbierak.Serwisy
{
    public class PracaSerwis
    {
        /// <summary>
        /// Pobiera i zapisuje kursy walut dla całego roku.
        /// </summary>
        public void Pobierz(int rok)
        {
            // Any failure is only logged; the caller gets no exception, and a failure before
            // Zapisz leaves the result file untouched.
            try
            {
                var kursy = SciagnijKursy(rok);
                Zapisz(Konfiguracja.Wynik, kursy);
            }
            catch (Exception ex)
            {
                LogSerwis.Dodaj("Błąd pracy programu. " + ex.Message);
            }
        }
        
        /// <summary>
        /// Pobiera i zapisuje kurs waluty dla pojedynczego dnia.
        /// </summary>
        public void Pobierz(DateTime dzien)
        {
            try
            {
                var rok = SciagnijKursy(dzien.Year);
                // Full DateTime equality: a row matches only when its date cell holds exactly
                // midnight of the requested day, and no match writes a file with just the header.
                var dzisiejsze = rok.Where(p => p.Dzien == dzien).ToList();
                Zapisz(Konfiguracja.Wynik, dzisiejsze);
            }
            catch (Exception ex)
            {
                LogSerwis.Dodaj("Błąd pracy programu. " + ex.Message);
            }
        }

        private List<Kurs> SciagnijKursy(int rok)
        {
            string sciezka = Konfiguracja.Zrodlo(rok);
            var waluty = Konfiguracja.Waluty.Distinct().ToList();

            using (var client = new WebClient())
            {
                byte[] databytes = client.DownloadData(sciezka);
                using (var mstream = new MemoryStream(databytes))
                {
                    // The whole download is held in memory and parsed as a binary .xls workbook,
                    // of which only the first sheet is read.
                    var book = new HSSFWorkbook(mstream);
                    var sheet = book.GetSheetAt(0);

                    var kolumnyWalutowe = ZnajdzKolumnyWalutowe(sheet, waluty);
                    return PobierzKursy(sheet, kolumnyWalutowe);
                }
            }
        }

        public void Zapisz(string sciezka, List<Kurs> kursy)
        {
            var linie = new List<string>();
            linie.Add("Data;Symbol;Kurs");
            // Dates are written as yyyy-MM-dd, while the rate uses the current culture's number
            // format.
            linie.AddRange(kursy.Select(p => string.Format("{0};{1};{2}", p.Dzien.ToString("yyyy-MM-dd"), p.Symbol, p.Wartosc)));
            File.WriteAllLines(sciezka, linie.ToArray());
        }

        /// <summary>
        /// Pobiera kursu dla wskazanych kolumn z walutami.
        /// </summary>
        /// <param name="zakladka">Zakładka excela z danymi.</param>
        /// <param name="kolumnyWalutowe">Lista akronimów walut i koresponduących z nimi kolumn.</param>
        /// <returns>Lista kursów walut.</returns>
        public List<Kurs> PobierzKursy(ISheet zakladka, Dictionary<string, int> kolumnyWalutowe)
        {
            var listaKursow = new List<Kurs>();
            // Rows 0 and 1 are headers; data starts at row 2.
            for (int i = 2; i <= zakladka.LastRowNum; i++)
            {
                var wiersz = zakladka.GetRow(i);
                // The first missing row, or a date cell that is empty or not numeric, ends the
                // data, so notes below the table are skipped.
                if (wiersz == null) break;
                var komorkaDatowa = wiersz.GetCell(0);
                if (komorkaDatowa == null || komorkaDatowa.CellType != CellType.Numeric) break;
                var dzien = komorkaDatowa.DateCellValue;
                foreach (var waluta in kolumnyWalutowe)
                {
                    // Each mapped currency adds one Kurs per row, e.g. two codes over 250 rows
                    // give 500 entries.
                    var wartosc = zakladka.GetRow(i).GetCell(waluta.Value).NumericCellValue;
                    listaKursow.Add(new Kurs {Dzien = dzien, Symbol = waluta.Key, Wartosc = wartosc});
                }
            }
            return listaKursow;
        }

        private Dictionary<string, int> ZnajdzKolumnyWalutowe(ISheet zakladka, List<string> waluty)
        {
            var slownik = new Dictionary<string, int>();
            // NPOI's LastCellNum is the last cell index plus one, so it serves as the column
            // count.
            var liczbaKolumn = zakladka.GetRow(0).LastCellNum;
            for (int i = 0; i < liczbaKolumn; i++)
            {
                string nazwaWaluty = zakladka.GetRow(0).GetCell(i)?.ToString() ?? "";
                nazwaWaluty = nazwaWaluty.ToUpper();
                foreach (var waluta in waluty)
                {
                    // Case-insensitive substring match, so a header such as '1 USD' maps code
                    // 'usd' to that column; within one column the first matching code in list
                    // order wins.
                    if (nazwaWaluty.Contains(waluta.ToUpper()))
                    {
                        slownik.Add(waluta, i);
                        break;
                    }
                }
            }
            return slownik;
        }
    }
}
