/*
 * Holds one tree node: an arbitrary payload, a set of child nodes and display flags. Every flag
 * starts false and the child set starts empty.
 */
using System;
using System.Collections.Generic;

namespace JaltaFen.ClientLibrary.Entities
{
    public class Node
    {
        public object Object
        {
            get;
            set;
        }

        public ISet<Node> Children { get; set; }

        public bool IsCheckChildren { get; set; }
        public bool IsRoot { get; set; }
        public bool IsExpand { get; set; }
        public bool IsSelect { get; set; }
        public bool IsLast { get; set; }

        public Node()
        {
            this.Object = null;
            this.IsCheckChildren = false;
            this.IsRoot = false;
            this.IsExpand = false;
            this.IsSelect = false;
            this.IsLast = false;

            // Node does not override Equals, so the set compares by reference and adding the same
            // instance twice keeps one entry.
            this.Children = new HashSet<Node>();
        }
    }
}
