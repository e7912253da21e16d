// Stand-in for the application object of Word, Excel and PowerPoint, which can't run here. It is
// named after Word's object model (Application.ActiveDocument, Documents.Open; Excel's workbooks and
// PowerPoint's presentations play the documents) and holds only what the add-in's start calls:
// the active document's Name, FullName and Saved, and opening a document, which becomes the active one.
using System.IO;

namespace Microsoft.Office.Interop
{
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        /// <summary>
        /// The active document; null when none is open.
        /// </summary>
        public Document ActiveDocument { get; internal set; }

        public Documents Documents { get; private set; }
    }

    public class Documents
    {
        private readonly Application application;

        internal Documents(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Opens the file at FileName; the opened document becomes the active one.
        /// </summary>
        public Document Open(string FileName)
        {
            var document = new Document(Path.GetFullPath(FileName));
            application.ActiveDocument = document;
            return document;
        }
    }

    public class Document
    {
        internal Document(string fullName)
        {
            FullName = fullName;
            Name = Path.GetFileName(fullName);
            Saved = true;
        }

        public string Name { get; private set; }

        public string FullName { get; private set; }

        /// <summary>
        /// False while the document has changes that are not saved.
        /// </summary>
        public bool Saved { get; set; }
    }
}
