/*
 * Builds a mixed list of File and Folder objects from the root's direct children, in document
 * order. Children with any other name are skipped, and a null root yields an empty list.
 */
using System;
using System.Collections;

using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    public class FileList : ArrayList
    {
        public FileList(XmlElement root)
        {
            if (root != null)
            {
                foreach (XmlElement childnode in root.ChildNodes)
                {
                    // Names are compared case-insensitively, so "FILE" matches as well.
                    if (String.Compare(childnode.Name,"file",true) == 0)
                    {
                        File file = new File(childnode);
                        this.Add(file);
                    } 
                    else if (String.Compare(childnode.Name,"folder",true) == 0)
                    {
                        Folder folder = new Folder(childnode);
                        this.Add(folder);
                    }
                }
            }
        }
    }
}
