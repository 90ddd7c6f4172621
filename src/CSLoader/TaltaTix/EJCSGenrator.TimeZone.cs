/*
 * Reads the scheme's TIME_ZONE from CARD_SCHEME and puts it in TZ; with no row or a failed query,
 * nothing changes.
 */
using EvlevexCSGenParser;
using System;
using System.Data;

namespace TaltaTix
{
    public partial class EJCSGenrator
    {
        private static void SetTimeZone(string strConnection, string strLogLocation, string strCardScheme)
        {
            DataTable dtZone = new CSFileJobProcessor(strLogLocation, strConnection, strCardScheme, "").Query("SELECT TIME_ZONE FROM CARD_SCHEME WHERE NAME = @p0", strCardScheme);
            if (dtZone?.Rows.Count > 0)
            {
                Environment.SetEnvironmentVariable("TZ", dtZone.Rows[0][0].ToString());
                // Drops the cached local zone so later local-time conversions read the new TZ.
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
