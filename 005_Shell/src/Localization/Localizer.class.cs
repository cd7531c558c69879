/*
 * Loads per-language message texts from a semicolon-separated messages.csv in MessageDir and
 * formats them on request. Translate calls LoadMessages each time. It reparses the file only when
 * the file's write time is newer than the last one seen or the language is not cached yet. Parsed
 * tables live in a static cache shared by every instance, keyed by the upper-cased language.
 */
using System;
using System.IO;
using System.Collections;
namespace Localization
{
	public class Localizer 
	{
    private static Hashtable cache=new Hashtable();
    private static DateTime lastWrite=new DateTime(2000,1,1,0,0,0);
    private string language;
    private string messageDir="dummy";
    public Localizer(string message)
		{
      language=message;
		}
    public string MessageDir
    {
      get{ return messageDir; }
      set{ messageDir=value; }      
    }
    public string Language
    {
      get{ return language;}
      set{ language=value; }
    }
    private void LoadMessages(string lg)
    {
      string path=Path.Combine(messageDir,"messages.csv");
      FileInfo info=new FileInfo(path);
      if (info.LastWriteTime<=lastWrite && cache.Contains(lg.ToUpper())) return;
      lastWrite=info.LastWriteTime;      
      Hashtable messages=new Hashtable();
      lock (typeof(Localizer))
      {
        StreamReader file=File.OpenText(path);
        string line=file.ReadLine();
        line=line.ToUpper();
        string[] sa=line.Split( new Char [] { ';' });      
        // The header row picks the column. With header KEY;EN;DE and language "de", ind is 2, so
        // the row Hello;Hi {0};Hallo {0} maps Hello to "Hallo {0}". Column 0 is the key, and a
        // repeated key makes Hashtable.Add throw.
        int ind=new ArrayList(sa).IndexOf(lg.ToUpper());
        if (ind==-1) throw new Exception(string.Format("Language\t'{0}' not found\tin '{1}'",lg.ToUpper(),path));
        while ((line = file.ReadLine() )!=null)
	{
	  string[] lsa=line.Split( new Char [] { ';' });
          if (lsa.Length<2) throw new Exception(string.Format("message parse error ({0}, Line:{1})",path,line));
	  messages.Add(lsa[0],lsa[ind]);	
	}
        file.Close();
        cache[lg.ToUpper()]=messages;
      }
    }
    public string Translate(string message, params object[] arg)
    {
      if (message==null || message.Length==0) return "";
      LoadMessages(Language);
      // A key missing from the table yields null, so the message itself is used as the format. If
      // formatting throws, the unformatted text is returned.
      string format=(string)((Hashtable)cache[Language.ToUpper()])[message];
      string m;
      if (format!=null)
      {
        try
        {
          m=string.Format(format,arg);
        }
        catch
        {
          m=format;
        }
      }
      else
      {
        try
        {
          m=string.Format(message,arg);
        }
        catch
        {
          m=message;
        }

      }      
      return m;
    }
	}   
}
