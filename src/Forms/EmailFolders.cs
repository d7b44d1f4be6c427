using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using minermoleGUIcs.Indexers;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Lets the user check the mail folders to index: those of the mail client's profile, or of
    /// one archive file (.pst). Folders gives the checked ones as "Store\Folder\Subfolder", the
    /// form that EMailIndexer.SetFolders takes.
    /// </summary>
    public partial class EmailFolders : Form
    {
        private string _store = "";

        public EmailFolders(string pst)
        {
            InitializeComponent();
            try
            {
                if (String.IsNullOrEmpty(pst))
                {
                    EMailIndexer.GetFolders(tvFolders.Nodes);
                }
                else
                {
                    // The archive's folders are listed without its own root, whose name is the
                    // store's name among the profile's top-level folders.
                    _store = StoreName(pst) + tvFolders.PathSeparator;
                    EMailIndexer.GetFoldersPST(tvFolders.Nodes, pst);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Email folders", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string StoreName(string pst)
        {
            var ns = new ApplicationClass().GetNamespace("MAPI");
            ns.AddStore(pst);
            MAPIFolder root = ns.Stores[pst].GetRootFolder();
            string name = root.Name;
            ns.RemoveStore(root);
            ns.Logoff();
            return name;
        }

        public List<string> Folders
        {
            get
            {
                List<string> list = new List<string>();
                AddChecked(tvFolders.Nodes, list);
                return list;
            }
        }

        private void AddChecked(TreeNodeCollection nodes, List<string> list)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Checked)
                    list.Add(_store + n.FullPath);
                AddChecked(n.Nodes, list);
            }
        }
    }
}
