/*
 * Loads CSV text either as a Resources TextAsset or through ResourcesLoadFromLocal, chosen by
 * C.IsLoadResource. It splits the text on '\n' into lines and on ',' into fields, with no quote
 * handling. LoadCSVFileToList keeps only the first field of each line. LoadCSVFile builds a table
 * keyed by each row's first field, where each value maps header names to that row's fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csCSVParser : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}

    public List<string> LoadCSVFileToList(string path)
    {
        List<string> strLine = new List<string>();

        if (C.IsLoadResource)
        {
            string textAllData = string.Empty;
            // Resources.Load returns null for a missing asset, so reading csvText.text then
            // throws.
            TextAsset csvText = (TextAsset)Resources.Load(path);
            textAllData = csvText.text;
            // Only '\n' splits lines, so CRLF text keeps a '\r' on the last field of each line,
            // and a trailing newline yields an empty final line that adds "" to the list.
            string[] line = textAllData.Split('\n');
            foreach (string str in line)
            {
                strLine.Add(str.Split(',')[0]);
            }
            return strLine;
        }

        string[] linesGaia = ResourcesLoadFromLocal.LoadTextForDocumentsFile(path);
        foreach (string str in linesGaia)
        {
            strLine.Add(str.Split(',')[0]);
        }

        return strLine;
    }

    // csv파일을 읽어 Dictionary로 pasing해 준다.
    public Dictionary<string, Dictionary<string, string>> LoadCSVFile(string path)
    {
        if (C.IsLoadResource)
        {
            string textAllData = string.Empty;
            TextAsset csvText = (TextAsset)Resources.Load(path);
            textAllData = csvText.text;
            string[] line = textAllData.Split('\n');
            return this.ParseTString(line);
        }

        string[] linesGaia = ResourcesLoadFromLocal.LoadTextForDocumentsFile(path);
        Dictionary<string, Dictionary<string, string>> dic = ParseTString(linesGaia);
        return dic;
    }

    private Dictionary<string, Dictionary<string, string>> ParseTString(string[] strLine)
    {
        Dictionary<string, Dictionary<string, string>> returnDicAll
            = new Dictionary<string, Dictionary<string, string>>();

        int lineCount = 0;
        int topCount = 0;
        string[] topType = null;
        Dictionary<string, string> returnDicRow = null;

        foreach (string str in strLine)
        {
            string[] split = str.Split(','); // 분리된 배열

            if (lineCount == 0)
            {
                // The first CSV line supplies the keys used for every later row.
                topType = split; // csv파일 상단의 파라메터명
            }
            else if (lineCount > 1)
            {
                
                // The second CSV line (lineCount 1) is skipped; data rows start with the third.
                topCount = 0;
                returnDicRow = new Dictionary<string, string>();
                foreach (string data in split)
                {
                    // Fields map to header names by position. A row with more fields than the
                    // header throws IndexOutOfRangeException, a shorter row leaves later keys
                    // absent, and a repeated header name throws on Add.
                    returnDicRow.Add(topType[topCount], data);
                    topCount++;
                }
                // A repeated first field throws ArgumentException. For example, header "id,name"
                // and row "1,apple" add key "1" mapped to {id: "1", name: "apple"}, and an empty
                // trailing line adds key "" with the first header mapped to "".
                returnDicAll.Add(split[0], returnDicRow);
            }
            lineCount++;
        }

        return returnDicAll;
    }
}
