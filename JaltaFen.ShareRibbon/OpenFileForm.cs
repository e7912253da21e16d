/*
 * Lets the user pick a cloud file to open, either by browsing a folder tree that loads on demand
 * or from a recent-files list, and returns the choice through AskOpenFile. Folder listings are
 * fetched by ExpandNode on a background thread started with BeginInvoke and cached in Node
 * objects. Each time, RefreshTreeView then rebuilds the whole TreeView from that Node model on the
 * UI thread, so expansion, selection and scroll flags live on Node and survive rebuilds. Context
 * menus and the create-folder button create, rename and delete items through
 * BusinessManager.FileBusiness, and keep Node children and TreeNodes in step. isLoading blocks
 * closing while a listing runs, and isCreateFolder holds back a new-folder edit until the target
 * folder is loaded.
 */
using JaltaFen.Business;
using JaltaFen.ClientLibrary.Entities;
using JaltaFen.ShareRibbon.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace JaltaFen.ShareRibbon
{
    public partial class OpenFileForm : Form
    {
        /// <summary>
        /// Image keys for the generic file and folder icons; file-type icons are keyed by
        /// FileHelper.FileTypeName, so RefreshTreeViewWithNode can pick an icon straight from a
        /// file's type.
        /// </summary>
        string defaultFileKey = "DefaultFile";
        string defaultFolderKey = "DefaultFolder";

        /// <summary>
        /// isLoading spans a background ExpandNode run, during which FormClosing refuses to close.
        /// isInitialized stays false until Load has built rootNode, so the Checked assignment in
        /// the constructor does not trigger a rebuild.
        /// </summary>
        bool isLoading = false;
        bool isInitialized = false;

        public OpenFileForm()
        {
            InitializeComponent();

            // Unknown file types have no entry here and fall back to defaultFileKey.
            trvAllFiles.ImageList = new ImageList();
            trvAllFiles.ImageList.Images.Add(defaultFileKey, Resources.file);
            trvAllFiles.ImageList.Images.Add(defaultFolderKey, Resources.folder);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Excel), Resources.excel);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Word), Resources.word);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.PowerPoint), Resources.powerpoint);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Image), Resources.jpg);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.PDF), Resources.pdf);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Audio), Resources.MP3);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Video), Resources.RealPlayer);
            trvAllFiles.ImageList.Images.Add(FileHelper.FileTypeName(FileType.Archive), Resources.winrar);

            // The recent list shows only the host application's file type, so its ImageList holds
            // one image at index 0, which SetupRecentFiles gives every node.
            Bitmap bmp = null;
            string key = null;
            this.trvRecentFiles.ImageList = new ImageList();
            switch (BusinessManager.AddInType)
            {
                case ApplicationType.AddInForExcel:
                    key = FileHelper.FileTypeName(FileType.Excel);
                    bmp = Resources.excel;
                    break;
                case ApplicationType.AddInForWord:
                    key = FileHelper.FileTypeName(FileType.Word);
                    bmp = Resources.word;
                    break;
                case ApplicationType.AddInForPowerPoint:
                    key = FileHelper.FileTypeName(FileType.PowerPoint);
                    bmp = Resources.powerpoint;
                    break;
            }
            this.trvRecentFiles.ImageList.Images.Add(key, bmp);

            string appName = null;
            switch (BusinessManager.AddInType)
            {
                case ApplicationType.AddInForExcel:
                    appName = "Excel";
                    break;
                case ApplicationType.AddInForWord:
                    appName = "Word";
                    break;
                case ApplicationType.AddInForPowerPoint:
                    appName = "PowerPoint";
                    break;
            }
            this.ckbDocOnly.Text = string.Format("仅打开{0}文件", appName);
            // This raises CheckedChanged, but isInitialized is still false, so the handler does
            // nothing yet.
            this.ckbDocOnly.Checked = true;
        }

        /// <summary>
        /// Reads the recent files stored under the current user's login name and keeps those whose
        /// FileType value is numerically equal to the AddInType value. It orders them with
        /// RecentFileElement's own comparison and adds one node per file, with the element in Tag
        /// for btnOpen_Click to read.
        /// </summary>
        private void SetupRecentFiles()
        {
            // 10 is only the starting capacity; the list grows past it.
            List<RecentFileElement> files = new List<RecentFileElement>(10);

            User user = BusinessManager.UserBusiness.GetUserInfo();
            RecentFileCollection elements = AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName].RecentFiles;
            foreach (RecentFileElement file in elements)
            {
                FileType fType = FileHelper.TypeFromFileName(file.FileName);
                if ((int)fType == (int)BusinessManager.AddInType)
                    files.Add(file);
            }
            files.Sort();

            foreach (RecentFileElement file in files)
            {
                TreeNode node = new TreeNode();
                node.Name = file.FileName;
                node.Text = file.FileName;
                node.Tag = file;
                node.ImageIndex = 0;
                node.SelectedImageIndex = 0;

                this.trvRecentFiles.Nodes.Add(node);
            }
        }

        /// <summary>
        /// These fields carry btnOpen_Click's result back to AskOpenFile after the modal dialog
        /// returns.
        /// </summary>
        File openFile = null;
        long folderID = 0;
        string folderPath = null;
        bool isOpen = false;
        /// <summary>
        /// Resets the result, shows the form modally, and hands back the file with its folder id
        /// and tree path only if btnOpen_Click set isOpen. A cancel or close returns null, with
        /// folderID 0 and folderPath null. For a recent file, only id and name are filled on the
        /// returned File.
        /// </summary>
        public File AskOpenFile(out long folderID, out string folderPath)
        {
            isOpen = false;
            openFile = null;

            folderID = 0;
            folderPath = null;

            ShowDialog();

            if (isOpen)
            {
                folderID = this.folderID;
                folderPath = this.folderPath;

                return openFile;
            }
            return null;
        }

        /// <summary>
        /// ExpandNodeDelegate is started with BeginInvoke so that ExpandNode runs off the UI
        /// thread; UpdateNodeDelegate wraps the part that must run back on it.
        /// </summary>
        private delegate void ExpandNodeDelegate(Node node);
        private delegate void UpdateNodeDelegate();
        /// <summary>
        /// Loads a folder's children only once, because IsCheckChildren short-circuits later calls.
        /// The root is listed with id -11, and any other node with its Folder's id. Each listed
        /// object becomes a child Node; RefreshTreeViewWithNode later decides how to show it.
        /// </summary>
        private void ExpandNode(Node node)
        {
            if (node.IsCheckChildren) return;

            isLoading = true;

            long folderID = -11;
            if (!node.IsRoot)
                folderID = (node.Object as Folder).id;

            FileList fileList;
            try
            {
                fileList = BusinessManager.FileBusiness.ListFiles(folderID, false, 0, 1, 0, 0, 1, 65535);
            }
            catch (Exception)
            {
                // A listing that throws is shown empty, as ListFiles returns a failed one, so the
                // Invoke below still runs and isLoading is cleared.
                fileList = new FileList(null);
            }
            foreach (object obj in fileList)
            {
                Node n = new Node();
                n.Object = obj;
                node.Children.Add(n);
            }
            // Set before the UI rebuild, so RefreshTreeViewWithNode recurses into this folder
            // instead of giving it a dummy child.
            node.IsCheckChildren = true;

            // Stops the spinner, rebuilds the tree from the updated model, and runs a new-folder
            // edit that CreateFolder deferred until this folder was loaded.
            UpdateNodeDelegate deg = new UpdateNodeDelegate(
                delegate()
                {
                    this.circularProgress1.IsRunning = false;
                    this.circularProgress1.Visible = false;

                    RefreshTreeView();

                    if (isCreateFolder)
                    {
                        isCreateFolder = false;
                        _CreateFolder();
                    }

                    return;
                }
                );
            // Invoke blocks this worker until the UI delegate finishes, so isLoading stays true
            // through the rebuild as well.
            this.Invoke(deg);

            isLoading = false;
        }

        /// <summary>
        /// Recursively builds TreeNodes under treeNode from the Children of its Node, and restores
        /// each node's selection and expansion from the Node flags. A loaded folder is filled at
        /// once; an unloaded one gets a dummy child named "__Folder__", so that it shows an expand
        /// glyph and BeforeExpand can load it later.
        /// </summary>
        void RefreshTreeViewWithNode(TreeNode treeNode)
        {
            Node pNode = treeNode.Tag as Node;
            foreach (Node node in pNode.Children)
            {
                TreeNode tNode = new TreeNode();

                if (node.Object is File)
                {
                    File file = node.Object as File;
                    FileType fType = FileHelper.TypeFromFileName(file.name);

                    tNode.Tag = node;
                    tNode.Name = file.name;
                    tNode.Text = file.name;
                    tNode.ImageKey = defaultFileKey;
                    tNode.SelectedImageKey = defaultFileKey;

                    if (fType != FileType.Unknown)
                    {
                        tNode.ImageKey = FileHelper.FileTypeName(fType);
                        tNode.SelectedImageKey = FileHelper.FileTypeName(fType);
                    }
                    else
                    {
                        tNode.ImageKey = defaultFileKey;
                        tNode.SelectedImageKey = defaultFileKey;
                    }

                    // With the checkbox on, files of other types are skipped by continue before
                    // they are added; folders are always shown. Example: under AddInForWord, a
                    // file whose type is Excel is left out of the tree.
                    if (this.ckbDocOnly.Checked)
                    {
                        switch (BusinessManager.AddInType)
                        {
                            case ApplicationType.AddInForExcel:
                                if (fType != FileType.Excel)
                                    continue;
                                break;
                            case ApplicationType.AddInForWord:
                                if (fType != FileType.Word)
                                    continue;
                                break;
                            case ApplicationType.AddInForPowerPoint:
                                if (fType != FileType.PowerPoint)
                                    continue;
                                break;
                        }
                    }
                }
                else if (node.Object is Folder)
                {
                    Folder folder = node.Object as Folder;

                    tNode.Tag = node;
                    tNode.Name = folder.name;
                    tNode.Text = folder.name;
                    tNode.ImageKey = defaultFolderKey;
                    tNode.SelectedImageKey = defaultFolderKey;
                }

                treeNode.Nodes.Add(tNode);
                if (node.IsSelect)
                    this.trvAllFiles.SelectedNode = tNode;

                // IsLast marks a folder the user just expanded before it was loaded; the first
                // child rebuilt under it scrolls the folder into view, and the flag is cleared so
                // this happens once.
                if ((treeNode.Tag as Node).IsLast)
                {
                    (treeNode.Tag as Node).IsLast = false;
                    treeNode.EnsureVisible();
                }
                if (node.Object is Folder)
                {
                    if (node.IsCheckChildren)
                    {
                        RefreshTreeViewWithNode(tNode);
                    }
                    else
                    {
                        TreeNode subNode = new TreeNode();
                        subNode.Name = "__Folder__";
                        tNode.Nodes.Add(subNode);
                    }
                }
                // Expand raises BeforeExpand, which records IsExpand and then returns early
                // because isRefreshing is set, so no reload starts during the rebuild.
                if (node.IsExpand)
                {
                    tNode.Expand();
                }
            }
        }

        bool isRefreshing = false;
        /// <summary>
        /// Clears trvAllFiles and rebuilds it from rootNode under one top node with a fixed label;
        /// the root is selected if no Node carried IsSelect. isRefreshing tells BeforeExpand not to
        /// start loads while nodes are expanded here.
        /// </summary>
        void RefreshTreeView()
        {
            isRefreshing = true;
            TreeNode tree = null;
            this.trvAllFiles.Nodes.Clear();

            tree = new TreeNode();
            tree.Name = "文件管理";
            tree.Text = "文件管理";
            tree.Tag = rootNode;
            tree.ImageKey = defaultFolderKey;
            tree.SelectedImageKey = defaultFolderKey;
            this.trvAllFiles.Nodes.Add(tree);
            RefreshTreeViewWithNode(tree);
            if (this.trvAllFiles.SelectedNode == null)
                this.trvAllFiles.SelectedNode = tree;
            tree.Expand();

            isRefreshing = false;
        }

        /// <summary>
        /// Top of the Node model, with a null Object. Every TreeNode's Tag is a Node, apart from
        /// dummy children and the new-folder node while it is still being named.
        /// </summary>
        private Node rootNode;
        /// <summary>
        /// Runs after the constructor: it builds the root Node, shows the spinner, and starts the
        /// root listing in the background. It then marks the form initialized, so checkbox changes
        /// can rebuild from rootNode, and fills the recent list.
        /// </summary>
        private void OpenFileForm_Load(object sender, EventArgs e)
        {
            rootNode = new Node();
            rootNode.IsRoot = true;
            rootNode.IsExpand = true;

            this.circularProgress1.Visible = true;
            this.circularProgress1.IsRunning = true;

            ExpandNodeDelegate deg = new ExpandNodeDelegate(ExpandNode);
            deg.BeginInvoke(rootNode, null, null);

            isInitialized = true;

            SetupRecentFiles();
        }

        /// <summary>
        /// Records IsExpand for later rebuilds. For an unloaded folder, it drops the dummy child,
        /// marks IsLast and starts ExpandNode in the background; the folder opens empty, and the
        /// later rebuild fills it in. For a folder that is already loaded, it runs a pending
        /// new-folder edit instead.
        /// </summary>
        private void trvAllFiles_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            Node n = node.Tag as Node;
            n.IsExpand = true;

            if (isRefreshing)
                return;

            if (!n.IsCheckChildren)
            {
                node.Nodes.Clear();
                (node.Tag as Node).IsLast = true;

                this.circularProgress1.Visible = true;
                this.circularProgress1.IsRunning = true;

                ExpandNodeDelegate deg = new ExpandNodeDelegate(ExpandNode);
                deg.BeginInvoke(n, null, null);
            }
            else
            {
                if (isCreateFolder)
                {
                    isCreateFolder = false;
                    _CreateFolder();
                }
            }
        }

        /// <summary>
        /// Records the collapse so that the next rebuild leaves this folder closed.
        /// </summary>
        private void trvAllFiles_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            Node n = node.Tag as Node;
            n.IsExpand = false;
        }

        /// <summary>
        /// On the browse tab, the selection must be a file. Its folder id comes from the parent
        /// Node, or is -11 under the root. The path is the parent's FullPath, the tree labels
        /// joined by the TreeView's PathSeparator, such as the root label, a backslash and Reports.
        /// On the recent tab, all values come from the stored RecentFileElement.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedIndex == 0)
            {
                TreeNode tNode = this.trvAllFiles.SelectedNode;
                if (tNode == null)
                    return;

                Node node = tNode.Tag as Node;
                if (!(node.Object is File))
                {
                    MessageBox.Show("不能打开目录");
                    return;
                }
                TreeNode pNode = tNode.Parent;
                if (!(pNode.Tag as Node).IsRoot)
                    folderID = ((pNode.Tag as Node).Object as Folder).id;
                else
                    folderID = -11;
                folderPath = pNode.FullPath;

                openFile = node.Object as File;

                isOpen = true;

                // Close passes through FormClosing, which refuses it while a background listing is
                // running.
                this.Visible = false;
                this.Close();
            }
            else
            {
                TreeNode tNode = this.trvRecentFiles.SelectedNode;
                if (tNode == null)
                {
                    MessageBox.Show("请选择文件");
                    return;
                }

                RecentFileElement element = tNode.Tag as RecentFileElement;
                folderID = element.FolderID;
                folderPath = element.FolderPath;

                openFile = new File(null);
                openFile.id = element.FileID;
                openFile.name = element.FileName;

                isOpen = true;

                this.Visible = false;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Cancels any close while ExpandNode is running, so the form stays open until its Invoke
        /// callback has finished.
        /// </summary>
        private void OpenFileForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isLoading)
                e.Cancel = true;
        }

        /// <summary>
        /// Only file nodes open on double-click; folders keep the TreeView's own expand and
        /// collapse.
        /// </summary>
        private void trvAllFiles_DoubleClick(object sender, EventArgs e)
        {
            TreeNode node = this.trvAllFiles.SelectedNode;

            if ((node.Tag as Node).Object is File)
                btnOpen_Click(sender, e);
        }

        /// <summary>
        /// On right-click, attaches a menu that fits the node: a null Object (the root) or a Folder
        /// gets the folder menu, and a File gets the file menu. It then selects the node, because
        /// every menu handler acts on SelectedNode.
        /// </summary>
        private void trvAllFiles_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point point = new Point(e.X, e.Y);
                TreeNode tNode = this.trvAllFiles.GetNodeAt(point);
                Node node = tNode == null ? null : tNode.Tag as Node;

                if (node != null)
                {
                    if (node.Object == null || node.Object is Folder)
                    {
                        tNode.ContextMenuStrip = ContextMenuHelper.CreateFolderMenu(
                            new EventHandler(CreateFolder),
                            new EventHandler(RenameFolder),
                            new EventHandler(DeleteFolder));
                    }
                    else if (node.Object is File)
                    {
                        tNode.ContextMenuStrip = ContextMenuHelper.CreateFileMenu(
                            new EventHandler(RenameFile),
                            new EventHandler(DeleteFile));
                    }

                    this.trvAllFiles.SelectedNode = tNode;
                }
            }
        }

        /// <summary>
        /// Adds a temporary child named "__CreateFolder__" with the default label under the
        /// selected folder, expands it, and starts label editing; AfterLabelEdit then creates the
        /// folder on the server. CreateFolder and the isCreateFolder path make sure the parent's
        /// children are already loaded first.
        /// </summary>
        void _CreateFolder()
        {
            TreeNode pTreeNode = this.trvAllFiles.SelectedNode;

            TreeNode treeNode = new TreeNode();
            treeNode.Name = "__CreateFolder__";
            treeNode.Text = "新建文件夹";
            treeNode.ImageKey = defaultFolderKey;
            treeNode.SelectedImageKey = defaultFolderKey;
            pTreeNode.Nodes.Add(treeNode);
            if (!pTreeNode.IsExpanded)
                pTreeNode.Expand();
            treeNode.BeginEdit();
        }

        /// <summary>
        /// Set when a new folder is asked for inside a collapsed folder; ExpandNode's UI callback
        /// or BeforeExpand clears it and runs _CreateFolder once the folder is open.
        /// </summary>
        bool isCreateFolder = false;
        void CreateFolder(object sender, EventArgs e)
        {
            TreeNode tNode = this.trvAllFiles.SelectedNode;
            // Nothing is selected before the root listing has finished.
            if (tNode == null)
                return;
            // With a file selected, the folder is made beside it, in the file's folder.
            if ((tNode.Tag as Node).Object is File)
                this.trvAllFiles.SelectedNode = tNode = tNode.Parent;
            // A collapsed target is expanded first; BeforeExpand or the later load then runs
            // _CreateFolder.
            if (!(tNode.Tag as Node).IsExpand)
            {
                isCreateFolder = true;
                tNode.Expand();
                return;
            }

            _CreateFolder();
        }

        /// <summary>
        /// The root cannot be renamed; AfterLabelEdit applies the new name for any other folder.
        /// </summary>
        void RenameFolder(object sender, EventArgs e)
        {
            TreeNode node = this.trvAllFiles.SelectedNode;

            if (!(node.Tag as Node).IsRoot)
                node.BeginEdit();
        }

        /// <summary>
        /// After confirmation, deletes on the server first; only on success is the Node taken out
        /// of its parent's Children, so that later rebuilds do not bring it back, and the TreeNode
        /// removed.
        /// </summary>
        void DeleteFolder(object sender, EventArgs e)
        {
            TreeNode node = this.trvAllFiles.SelectedNode;
            if ((node.Tag as Node).IsRoot)
                return;

            string msg = string.Format("确定要删除\"{0}\"文件夹吗？", node.Text);
            if (MessageBox.Show(msg, "删除文件夹", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Node n = node.Tag as Node;
                Folder folder = n.Object as Folder;
                if (!BusinessManager.FileBusiness.DeleteFolder(folder.id))
                {
                    MessageBox.Show("删除文件夹失败");
                    return;
                }

                Node parentNode = node.Parent.Tag as Node;
                parentNode.Children.Remove(n);

                node.Remove();
            }
        }

        /// <summary>
        /// Starts editing only; the server rename happens in AfterLabelEdit.
        /// </summary>
        void RenameFile(object sender, EventArgs e)
        {
            TreeNode node = this.trvAllFiles.SelectedNode;
            node.BeginEdit();
        }

        /// <summary>
        /// Same flow as DeleteFolder: confirm, server delete, then drop the item from the Node
        /// model and the tree.
        /// </summary>
        void DeleteFile(object sender, EventArgs e)
        {
            TreeNode node = this.trvAllFiles.SelectedNode;

            string msg = string.Format("确定要删除\"{0}\"文件吗？", node.Text);
            if (MessageBox.Show(msg, "删除文件", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Node n = node.Tag as Node;
                File file = n.Object as File;
                if (!BusinessManager.FileBusiness.DeleteFile(file.id))
                {
                    MessageBox.Show("删除文件失败");
                    return;
                }

                Node parentNode = node.Parent.Tag as Node;
                parentNode.Children.Remove(n);

                node.Remove();
            }
        }

        /// <summary>
        /// Handles three cases: the temporary new-folder node, a folder rename and a file rename.
        /// e.Label is null when the edit ends with the text unchanged and empty when the user
        /// clears it. For a new folder, a null label is accepted and the default name is used.
        /// </summary>
        private void trvAllFiles_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeNode node = e.Node;

            if (node.Name.Equals("__CreateFolder__"))
            {
                if (e.Label == "")
                {
                    MessageBox.Show("请输入文件夹名称");
                    node.Text = "新建文件夹";
                    // Cancelled, so that the control does not apply the empty label afterwards.
                    e.CancelEdit = true;
                    node.BeginEdit();
                    return;
                }

                // SelectedNode is the parent, because CreateFolder selected it, and the new node
                // is its last child, so the loop stops at nodeCount - 1. Example: children A, B
                // and the new node; only A and B are compared. Every shown sibling label counts,
                // files included.
                TreeNode tNode = this.trvAllFiles.SelectedNode;
                int nodeCount = tNode.Nodes.Count;
                for (int i = 0; i < nodeCount - 1; i++)
                {
                    if ((e.Label == null && tNode.Nodes[i].Text.Equals("新建文件夹"))
                        || tNode.Nodes[i].Text.Equals(e.Label))
                    {
                        MessageBox.Show("已存在同名的文件夹");
                        node.Text = "新建文件夹";
                        e.CancelEdit = true;
                        node.BeginEdit();
                        return;
                    }
                }

                TreeNode pNode = node.Parent;
                Folder folder = (pNode.Tag as Node).Object as Folder;
                // A parent without a Folder object is the root, which is addressed as -11.
                long folderID = folder == null ? -11 : folder.id;
                string folderName = e.Label == null ? "新建文件夹" : e.Label;
                Folder f = BusinessManager.FileBusiness.CreateFolder(folderID, folderName, folderName);
                if (f == null)
                {
                    MessageBox.Show("创建文件夹失败");
                    node.BeginEdit();
                    return;
                }

                // The new folder starts unloaded, with a dummy child so that it can be expanded
                // and loaded later. Once Tag holds a Node, later edits of this node take the
                // rename path.
                Node n = new Node();
                n.IsCheckChildren = false;
                n.IsExpand = false;
                n.Object = f;
                n.IsLast = true;

                TreeNode subNode = new TreeNode();
                subNode.Name = "__Folder__";
                node.Nodes.Add(subNode);

                node.Tag = n;
                node.Name = f.name;
                node.Text = f.name;

                Node parentNode = pNode.Tag as Node;
                parentNode.Children.Add(n);

                this.trvAllFiles.SelectedNode = node;
            }
            else if (node.Tag != null)
            {
                // Name keeps the last saved name, so an unchanged or rejected edit restores Text
                // from it; on a server failure, editing restarts.
                if ((node.Tag as Node).Object is Folder)
                {
                    if (e.Label == "")
                    {
                        MessageBox.Show("请输入文件夹名称");
                        node.Text = node.Name;
                        e.CancelEdit = true;
                        node.BeginEdit();
                        return;
                    }
                    else if (e.Label == null)
                    {
                        node.Text = node.Name;
                        return;
                    }

                    Folder folder = (node.Tag as Node).Object as Folder;
                    string name = e.Label;
                    Folder newFolder = BusinessManager.FileBusiness.RenameFolder(folder.id, name);
                    if (newFolder == null)
                    {
                        MessageBox.Show("重命名文件夹失败");
                        node.BeginEdit();
                        return;
                    }
                    (node.Tag as Node).Object = newFolder;
                    node.Name = newFolder.name;
                    node.Text = newFolder.name;
                }
                else if ((node.Tag as Node).Object is File)
                {
                    if (e.Label == "")
                    {
                        MessageBox.Show("请输入文件名称");
                        node.Text = node.Name;
                        e.CancelEdit = true;
                        node.BeginEdit();
                        return;
                    }
                    else if (e.Label == null)
                    {
                        node.Text = node.Name;
                        return;
                    }

                    File file = (node.Tag as Node).Object as File;
                    string name = e.Label;
                    File f = BusinessManager.FileBusiness.RenameFile(file.id, name);
                    if (f == null)
                    {
                        MessageBox.Show("重命名文件失败");
                        node.BeginEdit();
                        return;
                    }
                    (node.Tag as Node).Object = f;
                    node.Name = f.name;
                    node.Text = f.name;
                }
                else
                {
                    // Anything else, such as the root with its null Object, refuses the edit.
                    e.CancelEdit = true;
                }
            }
        }

        private void btnCreateDir_Click(object sender, EventArgs e)
        {
            CreateFolder(sender, e);
        }

        /// <summary>
        /// Moves the IsSelect flag from the old selection to the new one, so that
        /// RefreshTreeViewWithNode can reselect it after a rebuild.
        /// </summary>
        private void trvAllFiles_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (this.trvAllFiles.SelectedNode != null)
                (this.trvAllFiles.SelectedNode.Tag as Node).IsSelect = false;
            (e.Node.Tag as Node).IsSelect = true;
        }

        /// <summary>
        /// Rebuilds from the cached Node model with the new filter; nothing is fetched from the
        /// server.
        /// </summary>
        private void ckbDocOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (isInitialized)
                RefreshTreeView();
        }

        private void trvRecentFiles_DoubleClick(object sender, EventArgs e)
        {
            btnOpen_Click(sender, e);
        }

        private void trvRecentFiles_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Folder creation applies only to the browse tab, so the button follows the selected tab.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedIndex == 0)
            {
                this.btnCreateDir.Enabled = true;
            }
            else
            {
                this.btnCreateDir.Enabled = false;
            }
        }
    }
}
