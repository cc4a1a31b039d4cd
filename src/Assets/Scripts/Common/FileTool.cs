/*
 * Creates the parent folder of a file path and writes a byte array to a file, replacing any file
 * already there.
 */
using System.IO;
using UnityEngine;

public class FileTool
{
    public static void CreateDirectory(string filePath)
{
    if (!string.IsNullOrEmpty(filePath))
    {
        string directoryName = Path.GetDirectoryName(filePath);
        if(!Directory.Exists(directoryName))
            Directory.CreateDirectory(directoryName);
    }
}
	/// <summary>
	/// FileInfo.Create throws if the folder is missing, so call CreateDirectory with the same path
	/// first.
	/// </summary>
	public static void CreatFile(string filePath, byte[] bytes)
	{
        Stream fileStream = new FileInfo(filePath).Create();
        fileStream.Write(bytes, 0, bytes.Length);
        fileStream.Close();
        fileStream.Dispose();
    }

}
