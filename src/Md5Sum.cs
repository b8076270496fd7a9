/*
 * Computes MD5 digests as 32-character lowercase hex strings, either for a UTF-8 string or for a
 * whole file stream, and compares two files by digest. GetMD5HashFromFile opens the file read-only
 * and hands it to the stream overload, and CompareTwoFileBinary hashes both paths and compares the
 * resulting strings.
 */
using System;
using System.IO;
using System.Text; // for StringBuilder
using System.Security.Cryptography;


public class Md5Sum
{
	public Md5Sum()
	{
	}
 
	//计算指定字符串的hash值
	public static string Calc(string input)
	{
		UTF8Encoding encode = new UTF8Encoding();
		byte[] bytes = encode.GetBytes(input);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashValue = md5.ComputeHash(bytes);
		string result = string.Empty;
		for (int i = 0;i<hashValue.Length;i++)
		{
			// Each byte becomes two hex digits, so 10 gives "a", which is padded to "0a"; 16 bytes
			// give 32 characters, so the final PadLeft leaves the length unchanged.
			result = result + System.Convert.ToString(hashValue[i],16).PadLeft(2,'0');
		}
		return result.PadLeft(32,'0');
	}
 	
    //计算指定文件的hash值
    public static string Calc(FileStream fileStream)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashValue = md5.ComputeHash(fileStream);
        string result = string.Empty;
        for (int i = 0;i<hashValue.Length;i++)
        {
            result = result + System.Convert.ToString(hashValue[i],16).PadLeft(2,'0');
        }
        return result.PadLeft(32,'0');
    }

    //由文件名得到hash
    public static string GetMD5HashFromFile(string fileName)
    {
        FileStream file;
        try
        {
            file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            string secondSum = Calc(file);
            file.Close();
            return secondSum;
        }
        catch(Exception ex) {
            // Any failure, such as a missing file, is rethrown as a plain Exception that carries
            // only the inner message.
            throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
        }
    }

    //比较两个文件的hash
    public static bool CompareTwoFileBinary(string filePath1,string filePath2)
    {
        string first = GetMD5HashFromFile(filePath1);
        string second = GetMD5HashFromFile(filePath2);
        return first.Equals(second);
    }
}
