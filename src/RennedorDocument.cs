// RennedorDocument

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ClassLib
{
    /*
     * bool OnNewDocument(bShowWindows)
     * bool OnOpenDocument(stFileName)
     * bool OnSaveDocument(stFileName)
     * bool OnCloseDocument()
     */
    public class RennedorDocument
    {
        /// <summary>
        /// Main window: its title shows the document state, and it is passed to Profile whenever
        /// settings are read or written.
        /// </summary>
        public Form tFormMain;
        public string stDocName = string.Empty;
        public string stAppTitle = string.Empty;

        // FileOpenDialog
        public string stDialogFilter;
        /// <summary>
        /// Serves as the default folder only until a document directory has been stored in the
        /// profile.
        /// </summary>
        public string stDialogInitialDirectory;

        // Recent File Menu
        public ToolStripMenuItem toolStrip;
        /// <summary>
        /// toolStrip is the menu that holds the recent list, and enableRecentFileMenu must be true
        /// for entries to be shown there.
        /// </summary>
        public bool enableRecentFileMenu;

        public List<string> recentFiles = new List<string>();
        /// <summary>
        /// At most eight recent files are kept, saved and shown.
        /// </summary>
        const int recentCount = 8;

        /// <summary>
        /// Set through SetModified and cleared after a successful new, open or save. While it is
        /// set, the title gets " *" and CanClose asks before the document is discarded.
        /// </summary>
        bool modified;

        public RennedorDocument()
        {
            stDialogFilter = Resource1.FileDefaultFilter;
        }

        /// <summary>
        /// Loads the recent-file list and builds its menu, so set toolStrip, tFormMain and
        /// enableRecentFileMenu before calling this. The list is not cleared first, so a second
        /// call adds the entries again.
        /// </summary>
        public void Init() {
            RecentFileLoad();
        }

        public delegate bool dgOnNewDocument(bool bShowWindows);

        public delegate bool dgOnOpenDocument(string stFileName);

        public delegate bool dgOnSaveDocument(string stFileName);

        public delegate bool dgOnCloseDocument();

        /// <summary>
        /// Hooks supplied by the host. A null hook is skipped, and MenuSave and MenuSaveAs treat a
        /// missing save hook as success.
        /// </summary>
        public dgOnNewDocument OnNewDocument;
        public dgOnCloseDocument OnCloseDocument;
        public dgOnOpenDocument OnOpenDocument;
        public dgOnSaveDocument OnSaveDocument;

        /// <summary>
        /// Asks about unsaved changes, then closes the current document and starts a new one; the
        /// close hook's result is ignored here.
        /// </summary>
        public bool MenuNew(bool bShowWindows = true)
        {
            if (!CanClose())
                return false;

            if (OnCloseDocument != null)
                OnCloseDocument();

            if (OnNewDocument != null)
                OnNewDocument(bShowWindows);

            stDocName = string.Empty;
            modified = false;
            UpdateTitle();

            RecentFileMenuUpdate(toolStrip);

            return true;
        }

        // open a specific file
        public bool MenuOpen(string fileName)
        {
            // This overload does not prompt; MenuOpen() and the recent-file click call CanClose
            // before they get here.
            stDocName = string.Empty;

            if (OnCloseDocument != null)
                OnCloseDocument();

            if (OnOpenDocument != null)
            {
                // On failure the document stays unnamed, so the title falls back to the
                // application title alone.
                if (!OnOpenDocument(fileName))
                {
                    // remove this file from MRU list
                    RecentFilesRemove(fileName);
                    UpdateTitle();
                    return false;
                }
            }

            stDocName = fileName;
            modified = false;
            UpdateTitle();

            RecentFilesAdd(stDocName);
            RecentFileMenuUpdate(toolStrip);
            return true;
        }

        // open file dialog
        public bool MenuOpen()
        {
            if (!CanClose())
                return false;

            Profile prof = new Profile(tFormMain);
            // The last used folder is stored under Settings/DocumentDirectory, with
            // stDialogInitialDirectory as the fallback.
            string stDirectory = prof.ReadValue("Settings", "DocumentDirectory", stDialogInitialDirectory);

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = stDialogFilter;
            dlg.InitialDirectory = stDirectory;
            if (dlg.ShowDialog() != DialogResult.OK)
                return false;

            // Processes pending window messages and pauses 100 ms before the file work starts.
            Application.DoEvents();
            Thread.Sleep(100);
            stDirectory = Path.GetDirectoryName(dlg.FileName);
            prof.WriteValue("Settings", "DocumentDirectory", stDirectory);

            // The file is listed before it is opened; if the open fails, MenuOpen(fileName)
            // removes it again.
            RecentFilesAdd(dlg.FileName);
            RecentFileMenuUpdate(toolStrip);

            return MenuOpen(dlg.FileName);
        }

        /// <summary>
        /// Only runs the close hook and returns its result; it neither prompts nor clears the name
        /// or the modified flag.
        /// </summary>
        public bool MenuClose()
        {
            if (OnCloseDocument == null)
                return true;

            return OnCloseDocument();
        }

        // save dialog if new
        public bool MenuSave()
        {
            // An unnamed document always goes through the Save As dialog.
            if (stDocName == string.Empty)
                return MenuSaveAs();

            bool bReturn = true;

            if (OnSaveDocument != null)
            {
                bReturn = OnSaveDocument(stDocName);
                // A failed save leaves the document modified, so closing still asks.
                if (bReturn)
                    modified = false;
                UpdateTitle();
            }

            if (bReturn)
            {
                RecentFilesAdd(stDocName);
                RecentFileMenuUpdate(toolStrip);
            }

            return bReturn;
        }

        // save file dialog
        public bool MenuSaveAs()
        {
            // The document name and modified flag change only when the save hook succeeds; a
            // cancelled dialog returns false and changes nothing.
            Profile prof = new Profile(tFormMain);
            string stDirectory = prof.ReadValue("Settings", "DocumentDirectory", stDialogInitialDirectory);

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = stDialogFilter;
            dlg.InitialDirectory = stDirectory;

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            Application.DoEvents();
            Thread.Sleep(100);
            stDirectory = Path.GetDirectoryName(dlg.FileName);
            prof.WriteValue("Settings", "DocumentDirectory", stDirectory);

            bool bReturn = true;

            if (OnSaveDocument != null)
            {
                bReturn = OnSaveDocument(dlg.FileName);
            }

            if (bReturn)
            {
                modified = false;
                stDocName = dlg.FileName;
                UpdateTitle();

                RecentFilesAdd(stDocName);
                RecentFileMenuUpdate(toolStrip);
            }

            return bReturn;
        }

        public void SetModified(bool modified)
        {
            this.modified = modified;
            UpdateTitle();
        }

        public bool CanClose()
        {
            // Returns true without asking when nothing is modified; otherwise the user chooses,
            // and No discards the changes.
            if (!modified)
                return true;

            switch (MessageBox.Show(Resource1.FileAskSave, stAppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
            {
                case DialogResult.Cancel:
                    return false;

                case DialogResult.Yes:
                    // Closes only after a good save; a cancelled Save As or a failed save keeps it.
                    return MenuSave();

                case DialogResult.No:
                default:
                    return true;
            }

        }

        // private part

        void UpdateTitle()
        {
            if (tFormMain == null)
                return;
            
            // Example: stAppTitle "Editor" with document docs\a.txt, modified, gives "Editor -
            // a.txt *".
            string stTitle;
            if (stDocName != string.Empty)
                stTitle = string.Format("{0} - {1}", stAppTitle, Path.GetFileName(stDocName));
            else
                stTitle = stAppTitle;

            if (modified)
                stTitle += " *";

            // The form's Text is assigned only when it actually changes.
            if (stTitle != tFormMain.Text)
                tFormMain.Text = stTitle;
        }

        void RecentFilesAdd(string name)
        {
            // Matching ignores case and searches only the first eight entries. A match already at
            // the front changes nothing; any other match moves to the front under the new
            // spelling, so [a, b, c] plus "B" gives [B, a, c]. A new name goes first, and the list
            // is cut back to eight.
            int count = Math.Min(recentCount, recentFiles.Count);
            for (int i = 0; i < count; i++)
                if (name.ToLower() == recentFiles[i].ToLower())
                {
                    if (i > 0)
                    {
                        recentFiles.RemoveAt(i);
                        recentFiles.Insert(0, name);
                        RecentFileSave();
                    }
                    return;
                }

            recentFiles.Insert(0, name);
            if (recentFiles.Count > recentCount)
                recentFiles.RemoveRange(recentCount, recentFiles.Count - recentCount);

            RecentFileSave();
        }

        void RecentFilesRemove(string name)
        {
            // Removes the first case-insensitive match among the first eight entries and saves the
            // list even when nothing matched.
            int count = Math.Min(recentCount, recentFiles.Count);
            for (int i = 0; i < count; i++)
                if (name.ToLower() == recentFiles[i].ToLower())
                {
                    recentFiles.RemoveAt(i);
                    break;
                }

            RecentFileSave();
        }

        void RecentFileSave()
        {
            Profile profile = new Profile(tFormMain);
            // The section is named after the runtime type, for example
            // "RennedorDocument.RecentFiles", so a derived class keeps its own list; the keys run
            // from File1 to File8.
            string section = string.Format("{0}.RecentFiles", GetType().Name);

            // Every entry is written, an empty one past the end of the list, so no old entry stays.
            for (int i = 0; i < recentCount; i++)
            {
                string stKey = string.Format("File{0}", i + 1);
                profile.WriteValue(section, stKey, i < recentFiles.Count ? recentFiles[i] : "");
            }
        }

        void RecentFileLoad()
        {
            Profile profile = new Profile(tFormMain);
            string section = string.Format("{0}.RecentFiles", GetType().Name);

            // Empty values are skipped, so the blanks RecentFileSave writes do not become entries.
            for (int i = 1; i <= recentCount; i++)
            {
                string stKey = string.Format("File{0}", i);
                string stFile = profile.ReadValue(section, stKey, "");
                if (stFile != string.Empty)
                    recentFiles.Add(stFile);
            }

            RecentFileMenuUpdate(toolStrip);
        }

        /// <summary>
        /// The menu must contain a separator named "toolStripSeparatorExit". The recent block is a
        /// separator named "toolStripSeparatorRecent" followed by one item per file, and it always
        /// sits directly before the exit separator.
        /// </summary>
        public void RecentFileMenuUpdate(ToolStripMenuItem toolStrip)
        {
            if (toolStrip == null)
                return;


            int cCount = toolStrip.DropDownItems.Count;
            int separatorRecent = -1;
            int separatorExit = -1;
            for (int i = 0; i < cCount; i++)
            {
                ToolStripItem item = toolStrip.DropDownItems[i];
                if (item.Name == "toolStripSeparatorRecent")
                    separatorRecent = i;
                else if (item.Name == "toolStripSeparatorExit")
                    separatorExit = i;
            }

            // Removes the old block: everything from the recent separator up to, but not
            // including, the exit separator. Example: with the recent separator at 3 and the exit
            // separator at 7, four items are removed at index 3. A menu without a recent
            // separator, as on the first call, skips this step.
            if (separatorRecent >= 0 && separatorExit >= 0)
            {
                for (int i = 0; i < separatorExit - separatorRecent; i++)
                    toolStrip.DropDownItems.RemoveAt(separatorRecent);
            }


            // The block is rebuilt only when files are listed and the menu is enabled; otherwise
            // it stays removed.
            if (recentFiles.Count == 0)
                return;

            if (!enableRecentFileMenu)
                return;

            cCount = toolStrip.DropDownItems.Count;
            for (int i = 0; i < cCount; i++)
            {
                ToolStripItem item = toolStrip.DropDownItems[i] as ToolStripItem;
                if (item == null)
                    continue;
                if (item.Name != "toolStripSeparatorExit")
                    continue;

                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Name = "toolStripSeparatorRecent";
                // The new separator takes the exit separator's index and pushes it down. The items
                // follow at i + 1 onward, so the exit separator ends up after the last entry.
                toolStrip.DropDownItems.Insert(i, separator);

                for (int j = 0; j < recentFiles.Count; j++)
                {
                    ToolStripMenuItem recent = new ToolStripMenuItem();
                    recent.Name = string.Format("recentFile{0}", j + 1);
                    recent.Tag = recentFiles[j];
                    // Captions are numbered from 1, as in "1  path", and Tag keeps the full path
                    // for the click handler.
                    recent.Text = string.Format("{0}  {1}", j + 1, recentFiles[j]);
                    recent.Click += new EventHandler(recentToolStripMenuItem_Click);

                    toolStrip.DropDownItems.Insert(i + j + 1, recent);
                }

                break;
            }
        }

        /// <summary>
        /// Asks about unsaved changes, then disables the main form while the chosen file opens.
        /// </summary>
        void recentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CanClose())
                return;

            tFormMain.Enabled = false;
            // Processes pending messages and pauses 200 ms before opening.
            Application.DoEvents();
            Thread.Sleep(200);


            // This local toolStrip is the clicked item; this.toolStrip below is the menu that gets
            // rebuilt.
            ToolStripMenuItem toolStrip = sender as ToolStripMenuItem;
            if (toolStrip == null)
                return;
            string filename = (string)toolStrip.Tag;

            MenuOpen(filename);
            RecentFileMenuUpdate(this.toolStrip);

            tFormMain.Enabled = true;
        }
    }
}
