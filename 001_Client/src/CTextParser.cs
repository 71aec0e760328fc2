/*
 * A forward-only cursor over one string that reads characters, lines and separated rows. C yields
 * '\0' once the index passes the end. ReadUntil and ReadTabRows use that '\0' as their stop
 * signal, so a real '\0' in the text also ends a read. ReadTabRows builds on ReadUntil and
 * ReadLine, and on success leaves the index at the start of the next row.
 */
using System.Collections.Generic;


public class CTextParser
{
	private string m_text;
	private int m_index;
	public CTextParser( string text){
		m_text = text;
		m_index = 0;
	}
	
	#region Member access

	public int Index
	{
		get{return m_index;}
		set { m_index = value;}
	}

    /// <summary>
    /// current char
    /// </summary>
    public char C
    {
        get
        {
            if (IsEnd)
            {
                return '\0';
            }
            return m_text[m_index];
        }
    }

	public bool IsEnd{
		get { return m_index >= m_text.Length; }
	}
	#endregion
	
	public void Next(){		
		++m_index;
	}
	
	/// <summary>
	/// Moves forward and reports whether a character remains; at the end it neither moves nor
	/// returns true.
	/// </summary>
	public bool NextBool(){
		if (IsEnd) return false;
		++m_index;
		return !IsEnd;
	}
	
	public char ReadChar(){
		char c = C;
		Next();
		return c;
	}
	
	public string SubStr(int start){
		return m_text.Substring(start, m_index - start);
	}

	
	public string ReadUntil( string chars ){
		int start = m_index;
		while(true){
			char c = C;
			if (chars.IndexOf(c) >= 0 || c == '\0')
				return SubStr(start);
			Next();		
		}
	}
	
	public string ReadLine(){
		string line = ReadUntil("\r\n");
        // ReadChar consumes the stopping \r or \n, or nothing past the end. A following \n is
        // taken too, so \r\n counts as one break while \n\r counts as two.
        if (ReadChar() == '\r' && C == '\n')
        {
            Next();
        }
		return line;
	}
	
    /// <summary>
    /// 按分隔符读取一行，缺省是\t
    /// </summary>
    public string[] ReadTabRows(char split = '\t')
    {
        string splitStr = split + "\r\n";
        List<string> list = new List<string>();

        while (true)
        {
            string item;
            // For a quoted field, a doubled quote becomes one quote, e.g. "a""b" gives a"b, and a
            // missing closing quote makes the whole row null.
            if (C != '\"')
            {
                item = ReadUntil(splitStr);
            }
            else
            {
                item = string.Empty;
                Next();
                while (true)
                {
                    item += ReadUntil("\"");
                    if (ReadChar() != '\"')
                    {
                        return null;
                    }
                    if (C != '\"')
                    {
                        break;
                    }
                    item += '\"';
                    Next();
                }
                // Discards any text between the closing quote and the next separator or line end.
                string line = ReadUntil(splitStr);
            }
            list.Add(item);
            if (C == split)
            {
                Next();
            }
            else
            {
                // After the last field the rest of the line must be empty or the row is rejected
                // with null; reaching the end of the text also counts as empty.
                if (ReadLine() != string.Empty)
                {
                    return null;
                }
                else
                {
                    break;
                }               
            }
        }
        return list.ToArray();
    }	
	
	public override string ToString(){
		return m_text.Substring(m_index);
	}
}
