using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Library
{
    /// <summary>
    /// Settings kept in a plain text file, one name=value a line.
    /// </summary>
    public class InitFile
    {
        private Dictionary<string,string> Entry;
        public InitFile()
        {
            Entry = new Dictionary<string,string>();
        }
        /// <summary>
        /// Reads the file's entries. A file that does not exist yet adds none.
        /// </summary>
        public void FileLoad(string path)
        {
            if(!File.Exists(path))
            {
                return;
            }
            foreach(string l in File.ReadAllLines(path))
            {
                int e = l.IndexOf('=');
                if(e > 0)
                {
                    Entry[l.Substring(0,e)] = l.Substring(e+1);
                }
            }
        }
        /// <summary>
        /// Writes every entry held, including those of other forms that were read from the file.
        /// </summary>
        public void FileSave(string path)
        {
            List<string> Lines = new List<string>();
            foreach(KeyValuePair<string,string> e in Entry)
            {
                Lines.Add(e.Key + "=" + e.Value);
            }
            File.WriteAllLines(path,Lines);
        }
        /// <summary>
        /// Moves the form to the position held for its name. Without one the form stays where it is.
        /// </summary>
        public void FormLoad(Form f)
        {
            string l;
            string t;
            if(Entry.TryGetValue(f.Name + ".Left",out l) && Entry.TryGetValue(f.Name + ".Top",out t))
            {
                f.Location = new Point(int.Parse(l),int.Parse(t));
            }
        }
        public void FormSave(Form f)
        {
            Entry[f.Name + ".Left"] = f.Left.ToString();
            Entry[f.Name + ".Top"] = f.Top.ToString();
        }
    }
}
