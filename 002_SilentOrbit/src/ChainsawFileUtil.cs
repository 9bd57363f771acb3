using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ChainsawFileUtil
{
	public ChainsawFileUtil()
	{
	}

    /// <summary>
    /// DISCLAIMER : Poor performance reading large files.
    /// 
    /// reads a file and puts the content as a byte array
    /// </summary>
    /// <param name="aFilePath">PATH OF THE FILE TO READ</param>
    public static byte[] ReadFileByteArray(string aFilePath)
    {
        FileStream fs = null;

        try
        {
            fs = File.OpenRead(aFilePath);
            byte[] content = new byte[fs.Length];
            // A single Read call is assumed to fill the buffer, and the length must fit in an int.
            fs.Read(content, 0, Convert.ToInt32(fs.Length));
            return content;
        }
        finally
        {
            // The stream is closed even when the open or the read throws; the exception still
            // propagates.
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
        }
    }
    /// <summary>
    /// SCANS FOR SPECIFIC FILES IN A GIVEN FOLDER WITH THE AID OF RECURSION
    /// </summary>
    /// <param name="sDir">DIRECTORY TO SEARCH IN</param>
    /// <param name="aCondition">THE CONDITION TO CHECKFOR IN EACH FILE EXAMINED</param>
    /// <returns></returns>
    public static List<string> TreeScanWithCondition(string sDir, Func<string, bool> aCondition)
    {
        // Depth-first search: files in this folder come first, then each subfolder's matches.
        List<string> files = new List<string>();

        //search for every file in the current directory
        foreach (string file in Directory.GetFiles(sDir))
        {
			if (aCondition(file))
            {
                // Backslashes are turned into forward slashes so returned paths look the same on
                // every platform.
                files.Add(file.Replace("\\","/"));
            }
        }

        //search in subdirectories
        foreach (string subDirectory in Directory.GetDirectories(sDir))
        {
            files.AddRange(TreeScanWithCondition(subDirectory, aCondition));
        }

        return files;
    }

}
