/*
 * Extension method that copies all remaining data from one stream to another through a fixed
 * buffer.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ExtendUtility {

    /// <summary>
    /// 文件拷贝
    /// </summary>
    /// <param name="input">输入文件流</param>
    /// <param name="output">输出文件流</param>
    public static void CopyTo(this Stream input, Stream output)
    {
        byte[] buffer = new byte[16384]; // Fairly arbitrary size
        int bytesRead;
            
        // Read returns 0 only at the end of the stream, and each pass writes just the bytes it
        // read.
        while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, bytesRead);
        }
    }
}
