/*
 * Preferences dialog that copies stored settings from ConfigEditor into its controls when
 * constructed and writes them back when OK is clicked. The OK and Cancel buttons carry
 * DialogResult values, so either one closes the dialog, and only OK saves the main fields. The
 * detail-view field pickers, Clear database and Reconnect buttons act at once and persist their
 * effect even if the dialog is later cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace minermoleGUIcs.Forms
{
    public partial class Pref : Form
    {
        public Pref()
        {
            InitializeComponent();
            btTextColor.BackColor = System.Drawing.Color.FromArgb(ConfigEditor.ReadSettingInt("textcolor"));
            btBckColor.BackColor = System.Drawing.Color.FromArgb(ConfigEditor.ReadSettingInt("backcolor"));
            tbLDAPSrv.Text = ConfigEditor.ReadSetting("LDAPaddress");
            tbTextMiner.Text = ConfigEditor.ReadSetting("TextMinerApplication");

            tbDBAddr.Text = ConfigEditor.ReadSetting("server");
            tbDBName.Text = ConfigEditor.ReadSetting("database");
            // Only a stored value equal to "YES" in any letter case checks the box, so the "Yes"
            // written on save reads back as checked; any other value leaves it unchecked.
            cbLDAPall.Checked = ConfigEditor.ReadSetting("LDAPallFields").ToUpper() == "YES";
            cbEMailKeyw.Checked = ConfigEditor.ReadSetting("EMailKeywords").ToUpper() == "YES";
            cbEMailBody.Checked = ConfigEditor.ReadSetting("EMailStoreBody").ToUpper() == "YES";
            cbPdfMeta.Checked = ConfigEditor.ReadSetting("PdfOnlyMeta").ToUpper() == "YES";
            // The stored depth must lie between the control's Minimum of -1 and its default
            // Maximum of 100, otherwise this assignment throws.
            numDepth.Value = ConfigEditor.ReadSettingInt("maxdepth");
            tbBind.Text = ConfigEditor.ReadSetting("BindTo");
            cbEmailOutlook.Checked = ConfigEditor.ReadSetting("OpenEMailInOutlook").ToUpper() == "YES";
            
            // The combo lists only drive letters that are not in use, but the saved letter is
            // placed into the text even when it is not one of those items.
            List<string> vDriveLetters = FindAvailableDriveLetters();
            foreach(string vLetter in vDriveLetters)
            {
              cbRoot.Items.Add(vLetter.ToUpper());
            }
            cbRoot.Text = ConfigEditor.ReadSetting("driveletter").ToUpper();
        }

        private void btTextColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current colour, and the button keeps the result in BackColor
            // until save stores it.
            colorDialog1.Color = btTextColor.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btTextColor.BackColor = colorDialog1.Color;
            }
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            // Colours are stored as ARGB integers, so opaque white, for example, becomes "-1"; the
            // constructor reads them back with FromArgb.
            ConfigEditor.WriteSetting("textcolor", btTextColor.BackColor.ToArgb().ToString());
            ConfigEditor.WriteSetting("backcolor", btBckColor.BackColor.ToArgb().ToString());
            ConfigEditor.WriteSetting("LDAPaddress", tbLDAPSrv.Text);
            ConfigEditor.WriteSetting("TextMinerApplication", tbTextMiner.Text);

            ConfigEditor.WriteSetting("server", tbDBAddr.Text);
            ConfigEditor.WriteSetting("database", tbDBName.Text);
            ConfigEditor.WriteSetting("LDAPallFields", cbLDAPall.Checked ? "Yes" : "No");
            ConfigEditor.WriteSetting("EMailKeywords", cbEMailKeyw.Checked ? "Yes" : "No");
            ConfigEditor.WriteSetting("EMailStoreBody", cbEMailBody.Checked ? "Yes" : "No");
            ConfigEditor.WriteSetting("OpenEMailInOutlook", cbEmailOutlook.Checked ? "Yes" : "No");
            ConfigEditor.WriteSetting("PdfOnlyMeta", cbPdfMeta.Checked ? "Yes" : "No");
            ConfigEditor.WriteSetting("maxdepth", numDepth.Value.ToString());
            ConfigEditor.WriteSetting("BindTo", tbBind.Text);
            // Unlike the other values, which are only written here, the depth is also pushed into
            // the running instance.
            Program._bl.DefaultDepth = (int)numDepth.Value;

            ConfigEditor.WriteSetting("driveletter", cbRoot.Text);
        }

        private void btBckColor_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = btBckColor.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btBckColor.BackColor = colorDialog1.Color;
            }
        }

        private void btDetail_Click(object sender, EventArgs e)
        {
            // The picker is pre-filled from the same setting key it saves to, and the key is
            // written only on OK.
            DetailViewPrefs FS = new DetailViewPrefs();
            FS.PopulateFields("detailview");
            if (FS.ShowDialog() == DialogResult.OK)
            {
                ConfigEditor.WriteSetting("detailview", FS.GetString());
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            FS.Dispose();
        }

        private void btDetailUsers_Click(object sender, EventArgs e)
        {
            DetailViewPrefs FS = new DetailViewPrefs();
            FS.PopulateFields("detailviewUsers");
            if (FS.ShowDialog() == DialogResult.OK)
            {
                ConfigEditor.WriteSetting("detailviewUsers", FS.GetString());
            }
            FS.Dispose();
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            // The clear runs as soon as it is confirmed, and Cancel on this dialog does not undo
            // it.
            if (MessageBox.Show("Do you really want to clear the database?", "Clear", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                Program._bl.DeleteThings();
        }

        private void btRecon_Click(object sender, EventArgs e)
        {
            // Server and database are saved before connecting, so they stay persisted even if the
            // connection fails or the dialog is cancelled.
            ConfigEditor.WriteSetting("server", tbDBAddr.Text);
            ConfigEditor.WriteSetting("database", tbDBName.Text);
            if (!Program._bl.Connect())
            {
                MessageBox.Show("Can not connect to database!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private List<string> FindAvailableDriveLetters()
        {
            List<string> vDriveLetters = new List<string>();

            // Builds the 26 lowercase letters a to z, then removes the first character of each
            // existing drive's name, for example "C:\" removes "c".
            int ascii_a = Convert.ToInt16('a');
            int ascii_z = Convert.ToInt16('z');

            for (int i = ascii_a; i <= ascii_z; i++)
            {
                char c = (char)i;
                vDriveLetters.Add(c.ToString());
            }

            System.IO.DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();

            foreach (DriveInfo drive in allDrives)
                vDriveLetters.Remove(drive.Name.Substring(0, 1).ToLower());

            // If all 26 letters are taken, the exception propagates out of the constructor and the
            // dialog is never created.
            if (vDriveLetters.Count > 0)
                return vDriveLetters;
            else
                throw new ApplicationException("No drives available.");
        }

        private void btDetailEmail_Click(object sender, EventArgs e)
        {
            DetailViewPrefs FS = new DetailViewPrefs();
            FS.PopulateFields("detailviewEMail");
            if (FS.ShowDialog() == DialogResult.OK)
            {
                ConfigEditor.WriteSetting("detailviewEMail", FS.GetString());
            }
            FS.Dispose();
        }
    }
}
