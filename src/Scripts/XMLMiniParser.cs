/*
 * Turns a table-shaped XML string into an ArrayList of Hashtables, one per tr under the root,
 * keying each td's text by the first row's td text at the same position.
 */
using System.Collections;
using System.Xml;

// 테이블 xml(<table><tr><td>..</td></tr></table>)을 행마다 Hashtable로 돌려줌, 0행은 Column명
public static class XMLMiniParser
{
    public static ArrayList ParseString(string text, EUtil.DataType type)
    {
        ArrayList rows = new ArrayList();
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(text);

        string[] names = null;
        foreach (XmlNode tr in doc.DocumentElement.SelectNodes("tr"))
        {
            XmlNodeList tds = tr.SelectNodes("td");
            if (names == null)
            {
                names = new string[tds.Count];
                for (int i = 0; i < tds.Count; i++)
                {
                    names[i] = tds[i].InnerText;
                }
            }

            Hashtable row = new Hashtable();
            for (int i = 0; i < tds.Count; i++)
            {
                // A row with more cells than the first row throws IndexOutOfRangeException; a
                // shorter row just lacks the trailing keys.
                row[names[i]] = tds[i].InnerText;
            }
            rows.Add(row);
        }
        return rows;
    }
}
