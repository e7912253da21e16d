/*
 * Builds WinForms right-click menus for folders and files. Each item has a fixed label and passes
 * its click to a handler the caller supplies, so the actual create, rename and delete work is done
 * elsewhere. Each call returns a new ContextMenuStrip with no image margin, and the caller
 * attaches and disposes it.
 */
using System;
using System.Windows.Forms;

namespace JaltaFen.ShareRibbon
{
    public class ContextMenuHelper
    {
        public static ContextMenuStrip CreateFolderMenu(EventHandler onCreateClick, EventHandler onRenameClick, EventHandler onDeleteClick)
        {
            ContextMenuStrip menuFolder = new ContextMenuStrip();
            menuFolder.ShowImageMargin = false;

            ToolStripItem menuItem = null;
            // Items show in the order they are added, and a null handler leaves its item clickable
            // but with no effect.
            menuItem = new ToolStripMenuItem("创建", null, onCreateClick);
            menuFolder.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("修改", null, onRenameClick);
            menuFolder.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("删除", null, onDeleteClick);
            menuFolder.Items.Add(menuItem);

            return menuFolder;
        }

        /// <summary>
        /// Like the folder menu, but without the create entry.
        /// </summary>
        public static ContextMenuStrip CreateFileMenu(EventHandler onRenameClick, EventHandler onDeleteClick)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.ShowImageMargin = false;

            ToolStripItem menuItem = null;
            menuItem = new ToolStripMenuItem("修改", null, onRenameClick);
            menu.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("删除", null, onDeleteClick);
            menu.Items.Add(menuItem);

            return menu;
        }
    }
}
