/*
 * Holds one FILE_PROCESS_LOG row; only PROCESSING_STATUS has a default, "001".
 */
namespace EvlevexCSGenParser
{
    public class file_process_log
    {
        public string FILE_ID, FILE_NAME, FILE_TYPE, PROCESSING_STATUS = "001";
        public int FILE_NUMBER, NUM_RECORDS;
    }
}
