using System.IO;

/// <summary>
/// Save file access; the content is written already encrypted and read back decrypted.
/// </summary>
public static class UtilFile
{
    //-----------------------------------------------------------------------
    public static bool IsExist(string path)
    {
        return File.Exists(path);
    }

    //-----------------------------------------------------------------------
    public static string ReadDecrypt(string path)
    {
        return UtilCryption.Decrypt(File.ReadAllText(path));
    }

    //-----------------------------------------------------------------------
    public static void Write(string path, string content)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
    }
}
