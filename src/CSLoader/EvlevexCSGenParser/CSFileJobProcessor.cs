/*
 * Wraps a MySQL-compatible database for job bookkeeping. Query runs parameterized SQL and returns
 * a filled table, or null after logging the error, and the other methods are single statements
 * built on it. Jobs are marked RUNNING in APPLICATION_JOB and later given a final status, files
 * are recorded in FILE_PROCESS_LOG by FILE_ID, and file numbers come from a database sequence.
 */
using MySqlConnector;
using System;
using System.Data;
using System.IO;

namespace EvlevexCSGenParser
{
    public class CSFileJobProcessor
    {
        private string strLogLocation, strConnection;

        public CSFileJobProcessor(string strLogLocation, string strConnection, string strCardScheme, string strDBDriverODAC)
        {
            this.strLogLocation = strLogLocation;
            this.strConnection = strConnection;
        }

        public DataTable Query(string strSql, params object[] args)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(strSql, new MySqlConnection(strConnection));
                for (int intArg = 0; intArg < args.Length; intArg++)
                {
                    cmd.Parameters.AddWithValue("@p" + intArg, args[intArg]);
                }
                DataTable dtResult = new DataTable();
                new MySqlDataAdapter(cmd).Fill(dtResult);
                return dtResult;
            }
            catch (Exception ex)
            {
                File.AppendAllText(Path.Combine(strLogLocation, "CSLoader.log"), DateTime.Now + " " + ex.Message + "\n");
                return null;
            }
        }

        public string GetJobName(string strCardScheme, string strJobType)
        {
            return strCardScheme + "_" + strJobType;
        }

        public bool CheckIfJobRunning(string strJobName)
        {
            // A failed query gives null, and the lifted comparison null > 0 is false, so an error
            // reads as not running.
            return Query("SELECT 1 FROM APPLICATION_JOB WHERE JOB_NAME = @p0 AND STATUS = 'RUNNING'", strJobName)?.Rows.Count > 0;
        }

        public bool StartApplicationJob(string strProcDate, string strFileName, string strJobName)
        {
            // REPLACE overwrites an existing row with the same key, and the values fill the
            // table's columns in definition order.
            return Query("REPLACE INTO APPLICATION_JOB VALUES (@p0, @p1, @p2, 'RUNNING')", strJobName, strProcDate, strFileName) != null;
        }

        public bool EndApplicationJob(string strMessage, string strJobName)
        {
            // The message becomes the status, so any value other than RUNNING ends the job for
            // CheckIfJobRunning.
            return Query("UPDATE APPLICATION_JOB SET STATUS = @p0 WHERE JOB_NAME = @p1", strMessage, strJobName) != null;
        }

        public int GetNextFileID()
        {
            return Convert.ToInt32(Query("SELECT NEXTVAL(FILE_NUMBER_SEQ)").Rows[0][0]);
        }

        public bool CheckFileProcessed(string strFileID)
        {
            return Query("SELECT 1 FROM FILE_PROCESS_LOG WHERE FILE_ID = @p0", strFileID)?.Rows.Count > 0;
        }

        public bool Insert_File_Process_Log(file_process_log insLog)
        {
            return Query("INSERT INTO FILE_PROCESS_LOG VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", insLog.FILE_ID, insLog.FILE_NAME, insLog.FILE_NUMBER, insLog.FILE_TYPE, insLog.NUM_RECORDS, insLog.PROCESSING_STATUS) != null;
        }

        public bool Upate_File_Process_Log(file_process_log insLog)
        {
            return Query("UPDATE FILE_PROCESS_LOG SET NUM_RECORDS = @p0, PROCESSING_STATUS = @p1 WHERE FILE_ID = @p2", insLog.NUM_RECORDS, insLog.PROCESSING_STATUS, insLog.FILE_ID) != null;
        }
    }
}
