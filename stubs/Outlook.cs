// Stand-in for Microsoft.Office.Interop.Outlook, the Outlook mail client's interop assembly,
// which no registry here serves and whose program can't be had.
// The declarations only; the [indexers] issue gives them their behaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlBodyFormat
    {
        olFormatUnspecified = 0,
        olFormatPlain = 1,
        olFormatHTML = 2,
        olFormatRichText = 3
    }

    public class ApplicationClass
    {
        public NameSpace GetNamespace(string type) { throw new NotImplementedException(); }
    }

    public class NameSpace
    {
        public Folders Folders { get { throw new NotImplementedException(); } }
        public Stores Stores { get { throw new NotImplementedException(); } }
        public void AddStore(object store) { throw new NotImplementedException(); }
        public void RemoveStore(MAPIFolder folder) { throw new NotImplementedException(); }
        public void Logoff() { throw new NotImplementedException(); }
    }

    public class Stores
    {
        public Store this[object index] { get { throw new NotImplementedException(); } }
    }

    public class Store
    {
        public MAPIFolder GetRootFolder() { throw new NotImplementedException(); }
    }

    public class Folders : IEnumerable
    {
        public int Count { get { throw new NotImplementedException(); } }
        public MAPIFolder this[object index] { get { throw new NotImplementedException(); } }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }

    public class MAPIFolder
    {
        public string Name { get { throw new NotImplementedException(); } }
        public string FullFolderPath { get { throw new NotImplementedException(); } }
        public Folders Folders { get { throw new NotImplementedException(); } }
        public Items Items { get { throw new NotImplementedException(); } }
    }

    public class Items : IEnumerable
    {
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }

    public class MailItem
    {
        public string EntryID { get { throw new NotImplementedException(); } }
        public bool UnRead { get { throw new NotImplementedException(); } }
        public string SenderName { get { throw new NotImplementedException(); } }
        public string SenderEmailAddress { get { throw new NotImplementedException(); } }
        public string ReceivedByName { get { throw new NotImplementedException(); } }
        public string Subject { get { throw new NotImplementedException(); } }
        public DateTime SentOn { get { throw new NotImplementedException(); } }
        public DateTime ReceivedTime { get { throw new NotImplementedException(); } }
        public int Size { get { throw new NotImplementedException(); } }
        public OlBodyFormat BodyFormat { get { throw new NotImplementedException(); } }
        public string Body { get { throw new NotImplementedException(); } }
    }
}
