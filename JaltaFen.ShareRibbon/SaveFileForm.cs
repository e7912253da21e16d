/*
 * Modal dialog that lets the user pick a folder in a tree listed by FileBusiness and a file name
 * for saving the active file. AskSaveFile fills in the name, picks the path to open to, and shows
 * the form. Load and BeforeExpand then list folders on a thread-pool thread through ExpandNode,
 * which stores the entries in a Node model and, through Invoke, rebuilds the whole TreeView from
 * that model on the UI thread. The Node flags IsExpand, IsSelect, IsCheckChildren and IsLast carry
 * view state across those rebuilds, while isLoading and isRefreshing guard closing and nested
 * expansion. Folders are created, renamed and deleted through the context menu and label editing,
 * with each change sent to FileBusiness before the model is updated, and saving stores the choice
 * in fields that AskSaveFile returns once ShowDialog ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using JaltaFen.ClientLibrary.Entities;
using JaltaFen.Business;

namespace JaltaFen.ShareRibbon
{
    public class SaveFileForm : Form
    {
        /// <summary>
        /// Key of the single folder icon in the tree's ImageList; every node, root included, uses
        /// it for both its normal and its selected image.
        /// </summary>
        private string defaultFolderKey = "DefaultFolder";

        /// <summary>
        /// 是否正在加载节点
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// 是否正在刷新树形列表
        /// </summary>
        private bool isRefreshing;

        /// <summary>
        /// 是否保存文件
        /// </summary>
        private bool isSave;

        /// <summary>
        /// 用户选定的文件夹ID
        /// </summary>
        private long folderID;

        /// <summary>
        /// 用户选定的文件夹路径
        /// </summary>
        private string folderPath;

        /// <summary>
        /// 用户输入的文件名称
        /// </summary>
        private string filename;

        /// <summary>
        /// 展开文件的全路径
        /// </summary>
        private string fullpath;

        /// <summary>
        /// 文件树根节点
        /// </summary>
        private Node rootNode;

        /// <summary>
        /// 创建文件夹
        /// </summary>
        private bool isCreateFolder;

        /// <summary>
        /// The tree gets its own ImageList here, after InitializeComponent has created the control,
        /// holding only the folder icon under defaultFolderKey.
        /// </summary>
        public SaveFileForm()
        {
            InitializeComponent();
            trvAllFolders.ImageList = new ImageList();
            trvAllFolders.ImageList.Images.Add(defaultFolderKey,
                Properties.Resources.open);
        }

        /// <summary>
        /// Returns true only when the user saved; the out values are then the chosen folder id (-11
        /// for the root), its tree path such as 文件管理\A\B, and the typed name, and otherwise stay 0
        /// and null.
        /// </summary>
        public bool AskSaveFile(out long folderID,
            out string folderPath, out string filename)
        {
            // Results are reset first so a cancelled or closed dialog reports nothing.
            isSave = false;
            folderID = 0;
            folderPath = null;
            filename = null;

            // With no active file name, the form is never shown and false is returned at once.
            string afName = BusinessManager.FileBusiness.AskActiveFileName();
            if (string.IsNullOrWhiteSpace(afName))
                return false;
            txbFileName.Text = afName;

            string afPath = BusinessManager.FileBusiness.AskActiveFilePath();
            User user = BusinessManager.UserBusiness.GetUserInfo();
            UserRecordElement ureUser =
                    AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName];
            // Chooses the path the tree opens to: a folder remembered for this file path wins,
            // else the user's default folder when IsUseDefault is set and it is not blank, else
            // the root 文件管理. Example: no remembered entry, IsUseDefault true and DefaultFolder
            // 文件管理\报告 make fullpath 文件管理\报告.
            UploadFileElement ufeUploadFile = ureUser.UploadFiles[afPath];
            string defaultPath = "文件管理";
            fullpath = defaultPath;
            defaultPath = ureUser.DefaultFolder;
            if (ufeUploadFile != null)
                fullpath = ufeUploadFile.FolderPath;
            else if (ureUser.IsUseDefault && !string.IsNullOrWhiteSpace(defaultPath))
                fullpath = defaultPath;
            // Blocks until the form closes; Load starts the first background listing, and
            // btnSave_Click fills the fields read below.
            ShowDialog();

            if (isSave)
            {
                folderID = this.folderID;
                folderPath = this.folderPath;
                filename = this.filename;
            }

            return isSave;
        }

        /// <summary>
        /// 展开全路径
        /// </summary>
        private void ExpandFullPath()
        {
            // Walks fullpath one folder name at a time from the root, listing each level not yet
            // listed, and marks the matching child selected and its parent expanded so the next
            // RefreshTreeView opens the tree there. Remove(0, 4) drops the four-character root
            // name 文件管理, so 文件管理\A\B becomes \A\B; each pass strips the leading backslash and
            // takes A, then B.
            fullpath = fullpath.Trim().Remove(0, 4);
            Node node = rootNode;
            long folderId = 0;
            while (fullpath.Length > 0)
            {
                //移除反斜杠
                fullpath = fullpath.Remove(0, 1);
                //获取文件夹名称
                int firstLeftSlash = fullpath.IndexOf('\\');
                string folderName = firstLeftSlash == -1 ? fullpath : fullpath.Substring(0, firstLeftSlash);
                //从全路径移除已取的文件夹名称
                fullpath = fullpath.Remove(0, folderName.Length);

                // Children are fetched only for levels not yet listed, using the id of the folder
                // matched in the previous pass.
                if (!node.IsCheckChildren)
                    ExpandNodeWithFiles(node, folderId);
                bool haveFind = false;
                // An empty level is marked unlisted again, so a later expand of it retries the
                // listing.
                if (node.Children.Count == 0)
                    node.IsCheckChildren = false;
                foreach (Node child in node.Children)
                {
                    if (child.Object is Folder)
                    {
                        Folder folder = child.Object as Folder;
                        if(folder.name == folderName)
                        {
                            node.IsExpand = true;
                            node.IsSelect = false;
                            child.IsSelect = true;
                            node = child;
                            folderId = folder.id;
                            haveFind = true;
                            break;
                        }
                    }
                }
                // A name that matches no child stops the walk and clears fullpath, leaving the
                // selection at the deepest level found.
                if(!haveFind)
                {
                    fullpath = null;
                    return;
                }
            }
        }

        /// <summary>
        /// 展开树节点（包含文件模式）
        /// </summary>
        /// <param name="node">树节点</param>
        /// <param name="id">文件夹ID</param>
        private void ExpandNodeWithFiles(Node node, long id)
        {
            // Appends one child Node per listing entry, folders and files alike, and marks the
            // node listed; it only adds, so callers check IsCheckChildren first to avoid duplicate
            // children.
            FileList listFile;
            try
            {
                listFile = BusinessManager.FileBusiness.ListFiles(
                    id, false, 2, 1, 0, 0, 1, 65535);
            }
            catch (Exception)
            {
                // A listing that throws is shown empty, as ListFiles returns a failed one, so
                // ExpandNode still reaches its end and clears isLoading.
                listFile = new FileList(null);
            }
            foreach (object fileEntity in listFile)
            {
                Node fileNode = new Node();
                fileNode.Object = fileEntity;
                node.Children.Add(fileNode);
            }
            // Set even when the listing came back empty; ExpandFullPath resets it for an empty
            // level.
            node.IsCheckChildren = true;
        }

        /// <summary>
        /// 展开树节点
        /// </summary>
        /// <param name="node">树节点</param>
        private void ExpandNode(Node node)
        {
            // Runs on a thread-pool thread started by BeginInvoke from Load or BeforeExpand; an
            // already listed node returns at once with isLoading unchanged.
            if (node.IsCheckChildren)
                return;

            // While this is true FormClosing cancels any close, which keeps the form alive until
            // the Invoke below has run.
            isLoading = true;
            // -11 is the folder id this form uses for the root, here, in btnSave_Click and in
            // AfterLabelEdit.
            long id = -11;
            if (!node.IsRoot)
                id = (node.Object as Folder).id;

            ExpandNodeWithFiles(node, id);
            // A pending start path is followed on this same thread, so the deeper levels are
            // listed before the tree is drawn.
            if (!string.IsNullOrWhiteSpace(fullpath))
                ExpandFullPath();

            // The tree and spinner are touched only on the UI thread, and Invoke waits for this to
            // finish before isLoading is cleared. A folder creation requested while the node was
            // loading starts here, after the rebuild.
            UpdateNodeDelegate update = delegate()
            {
                circularProgress1.IsRunning = false;
                circularProgress1.Visible = false;
                RefreshTreeView();
                if (isCreateFolder)
                {
                    isCreateFolder = false;
                    _CreateFolder();
                }
            };
            this.Invoke(update);
            isLoading = false;

        }

        /// <summary>
        /// 刷新树形列表（根据TreeNode）
        /// </summary>
        /// <param name="treeNode">树形列表节点</param>
        private void RefreshTreeViewWithNode(TreeNode treeNode)
        {
            // Adds a TreeNode for each folder child of the Node in treeNode.Tag and recurses into
            // listed children; expand and select state come from the Node flags, which is what
            // lets RefreshTreeView discard the whole view and rebuild it.
            Node node = treeNode.Tag as Node;
            foreach (Node child in node.Children)
            {
                // The listing also gives files, which this folder tree does not show.
                if (!(child.Object is Folder))
                    continue;
                TreeNode tnChild = new TreeNode();
                //当 child.Object 为 Folder 时
                if(child.Object is Folder)
                {
                    Folder folder = child.Object as Folder;
                    tnChild.Tag = child;
                    tnChild.Name = folder.name;
                    tnChild.Text = folder.name;
                    tnChild.ImageKey = defaultFolderKey;
                    tnChild.SelectedImageKey = defaultFolderKey;
                }
                treeNode.Nodes.Add(tnChild);
                if(child.IsSelect)
                    trvAllFolders.SelectedNode = tnChild;
                //让树节点可视化
                if ((treeNode.Tag as Node).IsLast)
                {
                    (treeNode.Tag as Node).IsLast = false;
                    // IsLast marks the node BeforeExpand started loading; it is scrolled into view
                    // once, at its first child, and the flag is cleared so later rebuilds do not
                    // scroll to it again.
                    treeNode.EnsureVisible();
                }
                if(child.Object is Folder)
                {
                    if (child.IsCheckChildren)
                        RefreshTreeViewWithNode(tnChild);
                    else
                    {
                        // An unlisted folder gets a dummy child named __Folder__ so the control
                        // draws an expand button; BeforeExpand clears it and loads the real
                        // children.
                        TreeNode tnTemp = new TreeNode();
                        tnTemp.Name = "__Folder__";
                        tnChild.Nodes.Add(tnTemp);
                    }
                }
                // Expand here raises BeforeExpand, which returns early because isRefreshing is
                // set.
                if (child.IsExpand)
                    tnChild.Expand();
                // fullpath is compared with FullPath, such as 文件管理\A, built from node texts with
                // the default backslash separator.
                if (fullpath == tnChild.FullPath)
                    trvAllFolders.SelectedNode = tnChild;
            }
        }

        /// <summary>
        /// 刷新树形列表
        /// </summary>
        private void RefreshTreeView()
        {
            // Rebuilds the whole view from rootNode; isRefreshing keeps the Expand calls made
            // during the rebuild from starting new loads in BeforeExpand.
            isRefreshing = true;
            TreeNode tnRoot = null;
            trvAllFolders.Nodes.Clear();
            tnRoot = new TreeNode();
            tnRoot.Name = "文件管理";
            tnRoot.Text = "文件管理";
            tnRoot.Tag = rootNode;
            tnRoot.ImageKey = defaultFolderKey;
            tnRoot.SelectedImageKey = defaultFolderKey;
            trvAllFolders.Nodes.Add(tnRoot);
            RefreshTreeViewWithNode(tnRoot);
            // If no Node was marked selected, the root is selected.
            if(trvAllFolders.SelectedNode == null)
                trvAllFolders.SelectedNode = tnRoot;
            tnRoot.Expand();
            isRefreshing = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private delegate void ExpandNodeDelegate(Node node);

        /// <summary>
        /// 窗体加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveFileForm_Load(object sender, EventArgs e)
        {
            // A fresh root Node with no Object; MouseDown and AfterLabelEdit use that null Object
            // to tell the root apart.
            rootNode = new Node();
            rootNode.IsRoot = true;
            rootNode.IsExpand = true;
            circularProgress1.Visible = true;
            circularProgress1.IsRunning = true;
            ExpandNodeDelegate del = ExpandNode;
            // The root listing runs on a thread-pool thread so the form appears at once with the
            // spinner running.
            del.BeginInvoke(rootNode, null, null);
        }

        /// <summary>
        /// 展开前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvAllFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode treeNode = e.Node;
            Node node = treeNode.Tag as Node;
            // IsExpand is recorded before the isRefreshing check so the Node model matches the
            // view even during a rebuild.
            node.IsExpand = true;
            if (isRefreshing)
                return;
            if(!node.IsCheckChildren)
            {
                // Unlisted folder: the __Folder__ dummy is removed and the listing started in the
                // background; ExpandNode's rebuild later fills in the real children.
                treeNode.Nodes.Clear();
                (treeNode.Tag as Node).IsLast = true;
                circularProgress1.Visible = true;
                circularProgress1.IsRunning = true;
                ExpandNodeDelegate del = ExpandNode;
                del.BeginInvoke(node, null, null);
            }
            else if(isCreateFolder)
            {
                // Already listed: a creation that CreateFolder deferred until this expansion
                // starts now.
                isCreateFolder = false;
                _CreateFolder();
            }
        }

        /// <summary>
        /// 收缩树节点前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvAllFolders_BeforeCollapse(object sender, 
            TreeViewCancelEventArgs e)
        {
            TreeNode treeNode = e.Node;
            Node node = treeNode.Tag as Node;
            // Recorded so the next rebuild leaves this folder collapsed.
            node.IsExpand = false;
        }

        /// <summary>
        /// 保存时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Also reached by double-clicking the tree.
            TreeNode selectTreeNode = trvAllFolders.SelectedNode;
            if(selectTreeNode == null)
            {
                // With no selection, the root is used, once the first load has added it.
                if (trvAllFolders.Nodes.Count == 0)
                    return;
                selectTreeNode = trvAllFolders.Nodes[0];
            }
            string newfilename = txbFileName.Text;
            {
                // The default folder is written to the user's config entry before the name is
                // checked, so it is set even when saving stops on an empty name.
                if (ckbDefaultDir.Checked)
                {
                    string fullPath = selectTreeNode.FullPath;
                    User user = BusinessManager.UserBusiness.GetUserInfo();
                    UserRecordElement ureUser =
                        AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName];
                    ureUser.DefaultFolder = fullPath;
                    ureUser.IsUseDefault = true;
                }
                if (string.IsNullOrWhiteSpace(newfilename))
                {
                    MessageBox.Show("请输入文件名");
                    return;
                }
                // Root saves use -11; any other node's id comes from its Folder.
                long folderId = -11;
                if (!(selectTreeNode.Tag as Node).IsRoot)
                {
                    Folder folder = (selectTreeNode.Tag as Node).Object as Folder;
                    folderId = folder.id;
                }
                // Results go to fields that AskSaveFile copies out after ShowDialog returns;
                // FormClosing cancels Close while a load runs.
                isSave = true;
                this.folderID = folderId;
                this.folderPath = selectTreeNode.FullPath;
                this.filename = newfilename;
                this.Visible = false;
                Close();
            }
        }

        /// <summary>
        /// 关闭窗体时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveFileForm_FormClosing(object sender, 
            FormClosingEventArgs e)
        {
            //正在加载节点时，不允许关闭窗体
            if (isLoading)
                e.Cancel = true;
        }

        private void trvAllFolders_DoubleClick(object sender, EventArgs e)
        {
            btnSave_Click(sender, e);
        }

        /// <summary>
        /// 右键单击时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvAllFolders_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-click selects the node under the pointer and, for the root or a folder,
            // attaches a fresh menu wired to CreateFolder, RenameFolder and DeleteFolder.
            if (e.Button == MouseButtons.Right)
            {
                Point p = new Point(e.X, e.Y);
                TreeNode tn = trvAllFolders.GetNodeAt(p);
                if (tn == null)
                    return;
                Node node = tn.Tag as Node;
                if(node != null)
                {
                    //当 node.Object 空或是 Folder 时
                    if(node.Object == null || node.Object is Folder)
                        tn.ContextMenuStrip = ContextMenuHelper.CreateFolderMenu(CreateFolder, RenameFolder, DeleteFolder);
                    trvAllFolders.SelectedNode = tn;
                }
            }
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        private void _CreateFolder()
        {
            // Adds a placeholder under the selection, named __CreateFolder__ so AfterLabelEdit
            // treats it as new, and opens its editor; the folder is created through FileBusiness
            // only when editing ends.
            TreeNode tn = trvAllFolders.SelectedNode;
            TreeNode tnNew = new TreeNode();
            tnNew.Name = "__CreateFolder__";
            tnNew.Text = "新建文件夹";
            tnNew.ImageKey = defaultFolderKey;
            tnNew.SelectedImageKey = defaultFolderKey;
            tn.Nodes.Add(tnNew);
            if (!tn.IsExpanded)
            {
                tn.Expand();
            }
            tnNew.BeginEdit();
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateFolder(object sender, EventArgs e)
        {
            TreeNode tn = trvAllFolders.SelectedNode;
            // Nothing is selected before the first load has added the root.
            if (tn == null)
                return;
            // The parent must be listed and open before the placeholder is added; when it is
            // collapsed the request is flagged and Expand is called, and BeforeExpand (already
            // listed) or ExpandNode's UI update (after loading) then calls _CreateFolder.
            if(!(tn.Tag as Node).IsExpand)
            {
                isCreateFolder = true;
                tn.Expand();
            }
            else
                _CreateFolder();
        }

        /// <summary>
        /// 重命名文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenameFolder(object sender, EventArgs e)
        {
            TreeNode tn = trvAllFolders.SelectedNode;
            // The root cannot be renamed; the new name is committed in AfterLabelEdit.
            if ((tn.Tag as Node).IsRoot)
                return;
            tn.BeginEdit();
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFolder(object sender, EventArgs e)
        {
            TreeNode tn = trvAllFolders.SelectedNode;
            // The root cannot be deleted.
            if ((tn.Tag as Node).IsRoot)
                return;
            string message = string.Format("确定要删除\"{0}\"文件夹吗？", tn.Text);
            DialogResult result = MessageBox.Show(message, 
                "删除文件夹", MessageBoxButtons.YesNo);
            if(result == DialogResult.Yes)
            {
                Node node = tn.Tag as Node;
                Folder folder = node.Object as Folder;
                // The delete goes to FileBusiness first; only on success is the Node removed from
                // its parent's Children, so the next rebuild does not bring it back, and the
                // TreeNode from the view.
                if(!BusinessManager.FileBusiness.DeleteFolder(folder.id))
                {
                    MessageBox.Show("删除文件夹失败");
                    return;
                }
                Node parent = tn.Parent.Tag as Node;
                parent.Children.Remove(node);
                tn.Remove();
            }
        }

        /// <summary>
        /// 选定节点结束编辑事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvAllFolders_AfterLabelEdit(object sender,
            NodeLabelEditEventArgs e)
        {
            // e.Label is null when editing ended with no change and empty when the text was
            // cleared; new placeholders, existing folders and other nodes each take their own
            // branch.
            TreeNode tn = e.Node;
            if(tn.Name.Equals("__CreateFolder__"))
            {
                if(e.Label == "")
                {
                    MessageBox.Show("请输入文件夹名称");
                    tn.Text = "新建文件夹";
                    // Cancelled, so that the control does not apply the empty label afterwards.
                    e.CancelEdit = true;
                    tn.BeginEdit();
                    return;
                }
                // The selection is still the parent the placeholder was added to. The placeholder
                // is its last child, so the loop stops one short: with siblings A, B and the new
                // node, Count is 3 and only A and B are compared. An unchanged label is checked as
                // the default name 新建文件夹.
                TreeNode tnParent = trvAllFolders.SelectedNode;
                int siblings = tnParent.Nodes.Count;
                for(int i = 0; i < siblings - 1; i++)
                {
                    if((e.Label == null && tnParent.Nodes[i].Text.Equals("新建文件夹"))
                    ||tnParent.Nodes[i].Text.Equals(e.Label))
                    {
                        MessageBox.Show("已存在同名的文件夹");
                        tn.Text = "新建文件夹";
                        e.CancelEdit = true;
                        tn.BeginEdit();
                        return;
                    }
                }
                TreeNode tnFolder = tn.Parent;
                Folder folder = 
                    (tnFolder.Tag as Node).Object as Folder;
                // The root has no Folder, which maps to -11.
                long parentId = folder == null ? -11 : folder.id;
                string newFoldername = (e.Label == null ? "新建文件夹" : e.Label);
                Folder newFolder = BusinessManager.FileBusiness.CreateFolder(
                    parentId, newFoldername, newFoldername);
                // On failure the editor reopens on the placeholder so another name can be tried.
                if(newFolder == null)
                {
                    MessageBox.Show("创建文件夹失败");
                    tn.BeginEdit();
                    return;
                }
                // The placeholder becomes a real unlisted folder: a new Node, a __Folder__ dummy
                // child for the expand button, and a changed Name so later edits take the rename
                // branch.
                Node node = new Node();
                node.IsCheckChildren = false;
                node.IsExpand = false;
                node.Object = newFolder;
                node.IsLast = true;
                TreeNode temp = new TreeNode();
                temp.Name = "__Folder__";
                tn.Nodes.Add(temp);
                tn.Tag = node;
                tn.Name = newFolder.name;
                tn.Text = newFolder.name;
                Node nodeParent = tnFolder.Tag as Node;
                // Added to the parent Node as well, so the folder survives the next
                // RefreshTreeView.
                nodeParent.Children.Add(node);
                trvAllFolders.SelectedNode =
                    tn;
            }
            else if (tn.Tag == null)
            {
                return;
            }
            else if((tn.Tag as Node).Object is Folder)
            {
                // An empty name restores the text from Name, which holds the last committed folder
                // name, and reopens the editor.
                if(e.Label == "")
                {
                    MessageBox.Show("请输入文件夹名称");
                    tn.Text = tn.Name;
                    e.CancelEdit = true;
                    tn.BeginEdit();
                    return;
                }
                else if(e.Label == null)
                {
                    tn.Text = tn.Name;
                    return;
                }
                Folder oldFolder = (tn.Tag as Node).Object as Folder;
                string newFoldername = e.Label;
                // The Node's Folder and the node's Name and Text take the returned folder only
                // when it is not null.
                Folder newFolder = BusinessManager.FileBusiness.RenameFolder(
                    oldFolder.id, newFoldername);
                if(newFolder == null)
                {
                    MessageBox.Show("重命名文件夹失败");
                    tn.BeginEdit();
                    return;
                }     
                (tn.Tag as Node).Object = newFolder;
                tn.Name = newFolder.name;
                tn.Text = newFolder.name;
            }
            else
            {
                // Any other node keeps its text.
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// 单击“新建文件夹”按钮时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateDir_Click(object sender, EventArgs e)
        {
            // Same path as the context-menu item.
            CreateFolder(sender, e);
        }

        /// <summary>
        /// 选择节点前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvAllFolders_BeforeSelect(object sender, 
            TreeViewCancelEventArgs e)
        {
            // Moves the IsSelect flag in the Node model to the node about to be selected, so
            // RefreshTreeView restores the same selection after a rebuild.
            if (trvAllFolders.SelectedNode != null)
            {
                (trvAllFolders.SelectedNode.Tag as Node).IsSelect = false;
            }
            (e.Node.Tag as Node).IsSelect = true;
        }
        #region IDisposable Members

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, if one was created, before the base
            // form cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveFileForm));
            this.trvAllFolders = new System.Windows.Forms.TreeView();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txbFileName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ckbDefaultDir = new System.Windows.Forms.CheckBox();
            this.btnCreateDir = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // trvAllFolders
            // 
            this.trvAllFolders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvAllFolders.LabelEdit = true;
            this.trvAllFolders.Location = new System.Drawing.Point(12, 62);
            this.trvAllFolders.Name = "trvAllFolders";
            this.trvAllFolders.Size = new System.Drawing.Size(345, 215);
            this.trvAllFolders.TabIndex = 1;
            this.trvAllFolders.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvAllFolders_AfterLabelEdit);
            this.trvAllFolders.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFolders_BeforeCollapse);
            this.trvAllFolders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFolders_BeforeExpand);
            this.trvAllFolders.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFolders_BeforeSelect);
            this.trvAllFolders.DoubleClick += new System.EventHandler(this.trvAllFolders_DoubleClick);
            this.trvAllFolders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trvAllFolders_MouseDown);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(201, 342);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(282, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txbFileName
            // 
            this.txbFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txbFileName.Location = new System.Drawing.Point(79, 315);
            this.txbFileName.Name = "txbFileName";
            this.txbFileName.Size = new System.Drawing.Size(274, 21);
            this.txbFileName.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Location = new System.Drawing.Point(12, 315);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 21);
            this.label3.TabIndex = 5;
            this.label3.Text = "文件名称：";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ckbDefaultDir
            // 
            this.ckbDefaultDir.AutoSize = true;
            this.ckbDefaultDir.Location = new System.Drawing.Point(12, 283);
            this.ckbDefaultDir.Name = "ckbDefaultDir";
            this.ckbDefaultDir.Size = new System.Drawing.Size(192, 16);
            this.ckbDefaultDir.TabIndex = 6;
            this.ckbDefaultDir.Text = "使用这个文件夹作为默认文件夹";
            this.ckbDefaultDir.UseVisualStyleBackColor = true;
            // 
            // btnCreateDir
            // 
            this.btnCreateDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateDir.Location = new System.Drawing.Point(278, 40);
            this.btnCreateDir.Name = "btnCreateDir";
            this.btnCreateDir.Size = new System.Drawing.Size(75, 20);
            this.btnCreateDir.TabIndex = 7;
            this.btnCreateDir.Text = "新建文件夹";
            this.btnCreateDir.UseVisualStyleBackColor = true;
            this.btnCreateDir.Click += new System.EventHandler(this.btnCreateDir_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(42, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 24);
            this.label1.TabIndex = 13;
            this.label1.Text = "保存至天翼云文件夹：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::JaltaFen.ShareRibbon.Properties.Resources.icon;
            this.pictureBox2.Location = new System.Drawing.Point(12, 10);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 12;
            this.pictureBox2.TabStop = false;
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress1.Location = new System.Drawing.Point(170, 153);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.circularProgress1.Size = new System.Drawing.Size(30, 30);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.circularProgress1.TabIndex = 14;
            // 
            // SaveFileForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(377, 388);
            this.Controls.Add(this.circularProgress1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btnCreateDir);
            this.Controls.Add(this.ckbDefaultDir);
            this.Controls.Add(this.txbFileName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.trvAllFolders);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(385, 415);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(385, 415);
            this.Name = "SaveFileForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "保存至天翼云";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaveFileForm_FormClosing);
            this.Load += new System.EventHandler(this.SaveFileForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shows folders only; each TreeNode's Tag is the Node it was built from, except __Folder__
        /// dummies and a __CreateFolder__ placeholder before it is committed.
        /// </summary>
        private TreeView trvAllFolders;
        private Button btnSave;
        private Button btnCancel;
        private TextBox txbFileName;
        private Label label3;
        private CheckBox ckbDefaultDir;
        /// <summary>
        /// Signature of the UI-thread update that ExpandNode passes to Invoke.
        /// </summary>
        private delegate void UpdateNodeDelegate();
        private Button btnCreateDir;
        private Label label1;
        private PictureBox pictureBox2;
        /// <summary>
        /// Spinner shown and started when a background listing begins, then stopped and hidden by
        /// ExpandNode's UI update.
        /// </summary>
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
    }
}
