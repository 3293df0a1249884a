/*
 * Reads a downloaded CSV byte array line by line and stores each key and text pair in the table
 * chosen by cType: error texts, buff texts, word data in DData, or general language texts.
 */
using System.IO;

// 웹에서 받은 언어 csv(키,문장)를 ReadDataManager.LoadFile 과 같이 나눠 넣는다.
public class CSVParser
{
    public static void LoadFile(EUtil.CSVType cType, byte[] bytes)
    {
        // The second argument lets the reader detect the text encoding from a byte-order mark.
        StreamReader sr = new StreamReader(new MemoryStream(bytes), true);
        string inputData = sr.ReadLine();
        while (inputData != null)
        {
            // Splits on every comma and uses only fields 0 and 1, so texts must write commas as
            // "@@"; for example "Hi@@ all" becomes "Hi, all". Lines with fewer than two fields are
            // skipped.
            string[] stringList = inputData.Split(',');
            if (stringList.Length >= 2)
            {
                stringList[1] = stringList[1].Replace("@@", ",");
                if (cType == EUtil.CSVType.Text_Error)
                {
                    LangData.SetError(stringList[0], stringList[1]);
                }
                else if (cType == EUtil.CSVType.Text_Buff)
                {
                    LangData.SetBuff(stringList[0], stringList[1]);
                }
                else if (cType == EUtil.CSVType.Text_Words)
                {
                    DData.Set(stringList[0], stringList[1]);
                }
                else
                {
                    LangData.Set(stringList[0], stringList[1]);
                }
            }
            inputData = sr.ReadLine();
        }
        sr.Dispose();
    }
}
