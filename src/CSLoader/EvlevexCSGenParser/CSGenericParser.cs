/*
 * Loads an XML job configuration, checks its licence against the card scheme, and writes the
 * records returned by the configured query to a text file, one line per row. CardScheme must be
 * set before Load, and Load must run before prepareRecordsToWrite, which uses the query and file
 * name it read.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace EvlevexCSGenParser
{
    public class CSGenericParser
    {
        public string CardScheme, ConnectionString, DBName, DBUser, DBPass, DBDriverODAC, InputFileName;
        private string strLogLocation, strProcDate, strQuery;

        public CSGenericParser(string strLogLocation, string strProcDate)
        {
            this.strLogLocation = strLogLocation;
            this.strProcDate = strProcDate;
        }

        public bool Load(string strConfigFile, out string strResult)
        {
            // The message stays Invalid License unless the decrypted License element equals
            // CardScheme. Load still returns true in that case, so callers must check this message
            // too.
            strResult = "Invalid License";
            XmlDocument xmlConfig = new XmlDocument();
            try
            {
                xmlConfig.Load(strConfigFile);
            }
            catch
            {
                return false;
            }
            string ReadElement(string strName)
            {
                // Searches the whole document for the first element of that name; a missing
                // element gives an empty string.
                return xmlConfig.SelectSingleNode("//" + strName)?.InnerText ?? "";
            }
            ConnectionString = ReadElement("ConnectionString");
            DBName = ReadElement("DBName");
            DBUser = ReadElement("DBUser");
            DBPass = ReadElement("DBPass");
            DBDriverODAC = ReadElement("DBDriverODAC");
            InputFileName = ReadElement("InputFileName");
            strQuery = ReadElement("Query");
            try
            {
                if (DecryptLibrary.DecryptLibrary.DecryptData(ReadElement("License")).Equals(CardScheme))
                {
                    strResult = "";
                }
            }
            catch
            {
            }
            return true;
        }

        public string[] prepareRecordsToWrite(string strOutLocation, string strConnection, string strCardScheme, ref int intNumRecords)
        {
            try
            {
                // The configured query receives the processing date as @p0 and the card scheme as
                // @p1. A null table from a failed query throws here and ends in the catch, leaving
                // intNumRecords unchanged.
                DataTable dtRecords = new CSFileJobProcessor(strLogLocation, strConnection, strCardScheme, DBDriverODAC).Query(strQuery, strProcDate, strCardScheme);
                string[] strRecords = new string[dtRecords.Rows.Count];
                for (int intRow = 0; intRow < strRecords.Length; intRow++)
                {
                    // Column values are joined with no separator, so a row of "36" and "12"
                    // becomes "3612".
                    strRecords[intRow] = string.Join("", dtRecords.Rows[intRow].ItemArray);
                }
                File.WriteAllLines(Path.Combine(strOutLocation, InputFileName), strRecords);
                intNumRecords = strRecords.Length;
                return strRecords;
            }
            catch
            {
                return null;
            }
        }
    }
}
