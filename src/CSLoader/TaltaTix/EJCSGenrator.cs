/*
 * Generates one outgoing card-scheme file for a processing date. It loads an XML configuration
 * from the log location and builds a database connection string from two decrypted credentials. It
 * then guards the run with an application job, records the file in a process log, prepares the
 * records and marks the log with status "002". Zero means success; each failing step returns its
 * own negative code and sets strResMsg. Once the job has started, every failure path ends the job
 * before returning, and a failure to end it returns a different code.
 */
using EvlevexCSGenParser;
using System;
using System.Text;


namespace TaltaTix
{
    public partial class EJCSGenrator
    {
        /// <summary>
        /// Binds the native decryption routine, which writes its result into the StringBuilder the
        /// caller supplies.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EncDecDLL.dll", EntryPoint = "rijndael_decrypt")]
        private static extern void rijndael_decrypt(string src, StringBuilder string_filled_in_dll);

        /// <summary>
        /// Decrypts in two layers: the managed DecryptData runs first and the native routine then
        /// decrypts that output, so the order of the two calls cannot be swapped.
        /// </summary>
        private static string decryptConnectionString(string strEncryptedString)
        {
            string strDecryptL1 = DecryptLibrary.DecryptLibrary.DecryptData(strEncryptedString);

            // The buffer's initial capacity is the length of the intermediate string, and the
            // native routine fills it.
            StringBuilder sb = new StringBuilder(strDecryptL1.Length);

            rijndael_decrypt(strDecryptL1, sb);

            return sb.ToString();
        }



        /// <summary>
        /// Example: if the configuration cannot be loaded, the method returns -1 with no job
        /// started and no database touched.
        /// </summary>
        public Int32 GenCSOutGoing(string strLogLocationIN, string strProcDate, string strCSName, out string strResMsg)


        {
            string[] strRecordsToWrite;
            string strResult = "";

            CSGenericParser parserOutGoing = new CSGenericParser(strLogLocationIN, strProcDate);
            parserOutGoing.CardScheme = strCSName;

            CSFileJobProcessor csFileJobProcessor;

            file_process_log insFileProcessLog;

            // Builds the configuration path from the scheme name, so "ABC" reads
            // "ABC_OutGoing_Config.xml". The license check compares strResult with the exact text
            // "Invalid License".
            if (!parserOutGoing.Load(System.IO.Path.Combine(strLogLocationIN, strCSName + "_OutGoing_Config.xml"), out strResult))
            {
                strResMsg = "The XML Configuration was not loadded!";
                return -1;
            }
            else if (strResult.Equals("Invalid License"))
            {
                strResMsg = "The Product License is tempered or is not valid for this CardScheme!";
                return -2;
            }
            else if (parserOutGoing.ConnectionString.Equals(""))
            {
                strResMsg = "The Card Scheme Connection String is not found in the specified path!";
                return -3;
            }
            else
            {

                // Only the user and password are decrypted; DBName is used as the Data Source
                // unchanged.
                string strConnection = "Data Source =" + parserOutGoing.DBName + "; User Id = " + decryptConnectionString(parserOutGoing.DBUser) + " ; Password =" + decryptConnectionString(parserOutGoing.DBPass) + ";";



                csFileJobProcessor = new CSFileJobProcessor(strLogLocationIN, strConnection, parserOutGoing.CardScheme, parserOutGoing.DBDriverODAC);


                // The same "Generate" job name is used to check, start and end the job. A running
                // job returns -4 without starting or ending anything.
                if (csFileJobProcessor.CheckIfJobRunning(csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                {
                    strResMsg = "Job is Already Running!";
                    return -4;
                }
                else if (!csFileJobProcessor.StartApplicationJob(strProcDate, parserOutGoing.InputFileName, csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                {
                    strResMsg = "Unable to Start Application Job!";
                    return -5;

                }
                else
                {
                    // Runs only after the job has started and before the process log entry is
                    // built.
                    SetTimeZone(strConnection, strLogLocationIN, parserOutGoing.CardScheme);
                    insFileProcessLog = new file_process_log();
                    // Example: scheme "ABC" and date "X" give FILE_ID "EIF_ABC_X" and FILE_NAME
                    // "ABC_OutGoing_X".
                    insFileProcessLog.FILE_ID = "EIF_" + strCSName + "_" + strProcDate;
                    insFileProcessLog.FILE_NAME = strCSName + "_OutGoing_" + strProcDate;
                    insFileProcessLog.FILE_NUMBER = csFileJobProcessor.GetNextFileID();
                    insFileProcessLog.FILE_TYPE = "EIF";
                    parserOutGoing.CardScheme = strCSName;
                    // Replaces the configured input file name, which StartApplicationJob has
                    // already received, with the generated file name.
                    parserOutGoing.InputFileName = insFileProcessLog.FILE_NAME;



                    // FILE_ID depends only on scheme and date, so a second run for the same pair
                    // returns -7, or -6 if the job cannot be ended.
                    if (csFileJobProcessor.CheckFileProcessed(insFileProcessLog.FILE_ID))
                    {
                        strResMsg = "File is Already Processed!";
                        if (!csFileJobProcessor.EndApplicationJob(strResMsg, csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                        {
                            strResMsg = "Unable to End Application Job!";
                            return -6;
                        }
                        return -7;

                    }
                    else if (!csFileJobProcessor.Insert_File_Process_Log(insFileProcessLog))
                    {
                        // If the log row cannot be inserted, the method returns -10, or -11 if
                        // ending the job also fails.
                        strResMsg = "Unable to add Process Log!";
                        if (!csFileJobProcessor.EndApplicationJob(strResMsg, csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                        {
                            strResMsg = "Unable to End Application Job!";
                            return -11;
                        }
                        return -10;

                    }
                    else if ((strRecordsToWrite = parserOutGoing.prepareRecordsToWrite(strLogLocationIN, strConnection, parserOutGoing.CardScheme, ref insFileProcessLog.NUM_RECORDS)) == null)
                    {
                        // A null result means record preparation failed, giving -12 or -13. On
                        // success the record count is written straight into the log's NUM_RECORDS
                        // field through the ref argument.
                        strResMsg = "Exception in Generating OutGoing Data, Abnormal Exit!";
                        if (!csFileJobProcessor.EndApplicationJob(strResMsg, csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                        {
                            strResMsg = "Unable to End Application Job!";
                            return -13;
                        }
                        return -12;


                    }
                    else
                    {
                        // Status "002" is set only after the records were prepared and is saved by
                        // the update that follows; a failed update returns -14 or -15.
                        insFileProcessLog.PROCESSING_STATUS = "002";

                        if (!csFileJobProcessor.Upate_File_Process_Log(insFileProcessLog))
                        {
                            strResMsg = "Unable to update Process Log!";
                            if (!csFileJobProcessor.EndApplicationJob(strResMsg, csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                            {
                                strResMsg = "Unable to End Application Job!";
                                return -15;
                            }
                            return -14;
                        }
                        else if (!csFileJobProcessor.EndApplicationJob("Successful", csFileJobProcessor.GetJobName(parserOutGoing.CardScheme, "Generate")))
                        {
                            // The job is ended with the message "Successful"; if that call fails,
                            // -20 is returned even though the log was already updated.
                            strResMsg = "Unable to End Application Job!";
                            return -20;
                        }
                        else
                        {
                            strResMsg = "Process Completed Successfully!!";

                            return 0;
                        }

                    }


                }


            }


        }
    }



}
