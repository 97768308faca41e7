/*
 * Saves and loads text under the documents path in a scrambled form. On write, each encoded byte
 * gets the key character at position i mod key length added, wrapping mod 256, and the result is
 * stored as Base64. On read, the Base64 is decoded, the same key bytes are subtracted and each
 * byte becomes one char. A missing file reads as null, while empty text is written as an empty
 * string.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class csFileManager
{
	private const string _obfuscator = "OBFUSCATION_KEY_PLACEHOLDER";

	/// <summary>
	/// write data
	/// </summary>
	public static void writeFile(string path, string str, Encoding encoding)
	{
		string filePath = ResourcesLoadFromLocal.pathForDocumentsFile(path);

		// Encription한다.
		string enc = EncriptString(str, encoding);
		
		try
		{
			File.WriteAllText(filePath, enc, encoding);
		}
		catch (System.Exception e)
		{
			// Write failures are handed to GameHandler.exceptionQuitFromFileIO instead of being
			// thrown.
			GameHandler.exceptionQuitFromFileIO(e);
		}
	}

	public static void writeFile(string path, string str)
	{
		writeFile(path, str, Encoding.UTF8);
	}
	
	/// <summary>
	/// read data
	/// </summary>
	public static string readFile(string path, Encoding encoding)
	{
		string filePath = ResourcesLoadFromLocal.pathForDocumentsFile(path);

		// A missing file returns null, whereas an empty file returns string.Empty through
		// DecriptString.
		if(File.Exists(filePath) == false)
		{
			return null;
		}

		string strText = File.ReadAllText(filePath);

		// DeReciption한다.
		return DecriptString(strText);
	}

	public static string readFile(string path)
	{
		return readFile(path, Encoding.UTF8);
	}

	/**
	 * 파일이 없으면 false를 리턴한다.
	 */
	public static bool deleteFile(string path)
	{
		string filePath = ResourcesLoadFromLocal.pathForDocumentsFile(path);

		if(File.Exists(filePath) == true)
		{
			File.Delete (filePath);
			
			return true;
		}
				
		return false;
	}

	/**
	 * 문자열 data를 암호화 후 base64의 결과를 리턴한다.
	 */
	public string Enc(string data)
	{
		data = EncriptString(data);

		return data;
	}

	/// <summary>
	/// 문자열 연산을 하여 해독한다.
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public static string DecriptString(string data)
	{
		if(string.IsNullOrEmpty(data) == true)
		{
			return string.Empty;
		}
		
		// r starts as a single space, so input that is not valid Base64 is logged and returns " ".
		char[] r = new char[]{' '};
		try
		{
			byte[] b = System.Convert.FromBase64String(data);
			r = new char[b.Length];
			for (int i = 0; i < b.Length; i++) 
			{
				byte bb = b[i];
				byte kk = (byte)_obfuscator[i%_obfuscator.Length];
				// Subtracting the key byte reverses the addition made in EncriptString. Each byte
				// becomes one char, so the result matches the written text character for character
				// only when each character encoded to a single byte.
				r[i] = (char)(bb-kk);
			}
		}
		catch(System.Exception e)
		{
			MyDebug.Log(e.Message);
		}

		return new string(r);
	}

	/**
	 * 문자열을 해독기를 가지고, Encription한다.
	 */
	public static string EncriptString(string data, Encoding encoding)
	{
		if(data == null || data.Equals(string.Empty))
		{
			return string.Empty;
		}

		int s = encoding.GetByteCount(data);
		
		byte[] b = encoding.GetBytes(data);

		// Base64 암호화
		byte[] r = new byte[s];
		for (int i = 0; i < s; i++) 
		{
			byte bb = b[i];
			
			byte kk = (byte)_obfuscator[i%_obfuscator.Length];
			// Byte addition wraps: a data byte of 200 plus a key byte of 100 gives 300, which is
			// stored as 44.
			r[i] = (byte)(bb + kk);
		}
		
		return System.Convert.ToBase64String(r);
	}

	public static string EncriptString(string data)
	{
		return EncriptString(data, Encoding.UTF8);
	}
}
