using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Zbierak.Serwisy
{
    /// <summary>
    /// Klasa odpowiedzialna za zapisywanie do pliku dziennika programu.
    /// </summary>
    public static class LogSerwis
    {
        private static ILog logger;
        
        /// <summary>
        /// Wstawia do dziennika dodatkową linię.
        /// </summary>
        public static void Dodaj(string tekst)
        {
            logger.Info(tekst);
        }

        /// <summary>
        /// Inicjuje dziennik program.
        /// </summary>
        public static void Utworz()
        {
            //jeżeli w dzienniku są zapisy, to znaczy, że dziennik skonfigurowany
            if (LogManager.GetCurrentLoggers().Length == 0)
            {
                // The config is looked up next to the executable, not in the working directory.
                var basePath = AppDomain.CurrentDomain.BaseDirectory;
                var configPath = basePath + "log4net.config";              
                XmlConfigurator.Configure(new FileInfo(configPath));
            }
            // Must run before Dodaj, which otherwise has no logger to write to.
            logger = LogManager.GetLogger(typeof (Program));
            logger.Info("Rozpoczęcie.");
        }
    }
}
