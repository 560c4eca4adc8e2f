/*
 * Small file helpers that write a string to a file and read a file back as text or as bytes, plus
 * a plain record type holding a name with an offset and a length.
 */
using System;
using System.IO;

public class VirtualFile
{
    public  int offset;
    public  int lenght;
    public  string name;
}

public class LocalFileUtitlity
{
    /**
     *保存文件
     * */
    public static void save2File(string fileName, string content, string path)
    {
        // Path and name are joined with no separator, so path must end with one: "/data/" +
        // "a.txt" gives "/data/a.txt".
        string filePath = path + fileName;
        FileInfo info = new FileInfo(filePath);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);               
        }        
        StreamWriter write = info.CreateText();
        write.Write(content);
        write.Flush();
        write.Close();
    }

    /**
     * 获取文件
     * */
    public static string getFileString(string path)
    {
        if (File.Exists(path))
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader reader = new StreamReader(fs);
            string content = reader.ReadToEnd();
            reader.Close();
            return content;
        }
        // A missing file gives an empty string here, whereas in getFileByte the FileStream
        // constructor throws.
        return String.Empty;
    }

    public static byte[] getFileByte(string path)
    {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, (int)fs.Length);
        fs.Close();
        return buffer;
    }
}
