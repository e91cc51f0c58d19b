/*
 * Reads start options through the AppSettings indexer after Load: a language given as a culture
 * name, falling back to the current culture, and a supervisor flag.
 */
using System.Globalization;
using Selvinex.Common;

namespace SolvoBex
{
    class StartOptions : AppSettings
    {
        const string LANGUAGE = "language";
        const string SUPERVISOR = "sm";

        public CultureInfo Language
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this[LANGUAGE]))
                    return CultureInfo.GetCultureInfo(this[LANGUAGE]);
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// True whenever the sm key exists, whatever its value.
        /// </summary>
        public bool Supervisor { get { return this[SUPERVISOR] != null; } }
                
        public void Load()
        {
            LoadFromArguments();
        }
   }
}
