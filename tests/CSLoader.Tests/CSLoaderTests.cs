/*
 * Exercises the loader against a MySQL-compatible database on localhost, using a Diners config
 * file in the working directory.
 */
using EvlevexCSGenParser;
using System;
using System.IO;
using Xunit;

public class CSLoaderTests
{
    private const string strConnection = "Server=localhost;Database=cs;User Id=cs;Password=cs";

    [Fact]
    public void GenCSOutGoingNeedsConfigThenLicence()
    {
        Assert.Equal(-1, new TaltaTix.EJCSGenrator().GenCSOutGoing(Directory.CreateTempSubdirectory().FullName, "20261210", "Diners", out string strMessage));
        // An empty temporary folder gives -1, and the working directory, which holds a config,
        // gives -2: the config is checked first, then the licence.
        Assert.Equal(-2, new TaltaTix.EJCSGenrator().GenCSOutGoing(".", "20261210", "Diners", out strMessage));
    }

    [Fact]
    public void RecordsOfOneScheme()
    {
        string strFolder = Directory.CreateTempSubdirectory().FullName;
        CSGenericParser parser = new CSGenericParser(strFolder, "20261210");
        parser.Load("Diners_OutGoing_Config.xml", out string strResult);
        // Both statements run in one call; the Visa row must not appear, which shows the query
        // filters by scheme.
        new CSFileJobProcessor(strFolder, strConnection, "", "").Query("DELETE FROM TRANSACTIONS; INSERT INTO TRANSACTIONS VALUES ('Diners', '20261210', '36', 12), ('Visa', '20261210', '4', 9)");
        int intCount = 0;
        parser.prepareRecordsToWrite(strFolder, strConnection, "Diners", ref intCount);
        // WriteAllLines ends each line with the platform newline, so this expectation holds where
        // that is \n.
        Assert.Equal("36                 000000000012\n", File.ReadAllText(strFolder + "/" + parser.InputFileName));
        Assert.Equal(1, intCount);
    }

    [Fact]
    public void JobsAndFileLog()
    {
        CSFileJobProcessor processor = new CSFileJobProcessor(".", strConnection, "", "");
        processor.StartApplicationJob("20261210", "", "Job");
        Assert.True(processor.CheckIfJobRunning("Job"));
        processor.EndApplicationJob("Successful", "Job");
        Assert.False(processor.CheckIfJobRunning("Job"));
        file_process_log insLog = new file_process_log();
        insLog.FILE_ID = Guid.NewGuid().ToString();
        Assert.True(processor.Insert_File_Process_Log(insLog));
        Assert.True(processor.CheckFileProcessed(insLog.FILE_ID));
        // A second insert with the same FILE_ID fails, and the wrapper turns that failure into
        // false.
        Assert.False(processor.Insert_File_Process_Log(insLog));
        Assert.Equal(processor.GetNextFileID() + 1, processor.GetNextFileID());
    }
}
