/*
 * Keeps a tree of named LinkTree folders under one root, each folder holding ShortCut items, and
 * performs the structural edits on it: adding, renaming, removing, moving and copying folders and
 * shortcuts, and converting between folders and backslash-separated paths. Every edit keeps both
 * sides of a link in step, adding the child to its parent's collection and setting its Parent
 * reference. Folder edits, and move or copy operations that succeed, raise OnTreeChanged through
 * Fire so listeners can refresh.
 */
using System;

namespace DralaLin.LinksLibrary {
  [Serializable]
  public class TreeManager {
    LinkTree root;
    public TreeManager() {
      root=new LinkTree("Link Library");
    }
    public TreeManager(LinkTree root) {
      this.root=root;
    }
    public LinkTree Root {
      get {
				return root;
      }
      set {
				root=value;
      }
    }
    public event EventHandler OnTreeChanged;
    public LinkTree AddTree(LinkTree tree) {
      return AddTree(tree,root);
    }
    public LinkTree AddTree(string name,LinkTree parent) {
      return AddTree(new LinkTree(name),parent);
    }
    public LinkTree AddTree(LinkTree tree,LinkTree parent) {
			parent.ChildTrees.Add(tree);
			tree.Parent=parent;
			Fire();
			return tree;
    }
    public void Rename(LinkTree tree,string name) {
			tree.Name=name;
			Fire();
    }
    public LinkTree this[int ndx] { 
      get {
				return root.ChildTrees[ndx];
      }
    }
    /// <summary>
    /// Walks from the node up through Parent to the root, prepending each name, so a folder Docs
    /// under the root gives "Link Library\Docs"; the separator is added only once res already holds
    /// a name.
    /// </summary>
    public string GetPath(LinkTree t) {
      string res=String.Empty;
      LinkTree node=t;
      while (node!=null) {
				res=node.Name+(res.Length>0?"\\"+res:String.Empty);
				node=node.Parent;
      }
      return res;
    }
    /// <summary>
    /// The first segment is matched against the root itself, through FindTree with a null tree, and
    /// each later segment against the children of the folder found so far. A segment with no match
    /// makes the whole lookup return null.
    /// </summary>
    public LinkTree GetTree(string path) {
      string p=path;
      string[] ps=p.Split(new char[] {'\\'});
      LinkTree tree=null;
      foreach (string s in ps) {
				LinkTree foundTree=FindTree(tree,s);
				if (foundTree!=null) {
					tree=foundTree;
				} else {
					return null;
				}
      }
      return tree;
    }
    /// <summary>
    /// Names are compared in lowercase and the first match wins, so among same-named siblings only
    /// the earliest is reachable by path.
    /// </summary>
    LinkTree FindTree(LinkTree tree,string name) {
      if (tree==null) {
				if (root.Name.ToLower().Equals(name.ToLower())) 
					return root;
      } else {
				foreach (LinkTree tr in tree.ChildTrees) {
					if (tr.Name.ToLower().Equals(name.ToLower())) 
						return tr;
				}
      }
      return null;
    }
    public void Remove(LinkTree t) {
      if (t==null) return;
      if (t.Parent==null) return;
			t.Parent.ChildTrees.Remove(t);
			Fire();
    }
    public void Remove(ShortCut s) {
      if (s==null) return;
      if (s.Parent==null) return;
			s.Parent.ShortCuts.Remove(s);
    }
    public ShortCut AddShortCut(ShortCut s,LinkTree t) {
      if (s==null) return s;
      if (s is ExeShortCut) {
				ExeShortCut es=(ExeShortCut)s;
				// A network logon to the shortcut's path is tried only when both credentials are
				// set; any exception from it is swallowed, so the shortcut is added either way.
				if (es.Login!=null && es.Password!=null) {
					try {
						NetUse.Logon(es.Path,es.Login,es.Password);
					} catch {
					}
				}
      }
      t.ShortCuts.Add(s);
      s.Parent=t;
      return s;
    }
    public bool MoveTree(LinkTree mover,LinkTree newparent) {
      if (mover==null) return false;
      if (mover.Parent==null) return false;
      if (newparent==null) return false;
      // Walks up from newparent so a folder cannot go under itself or a descendant: moving A under
      // A\B reaches A and returns false.
      for (LinkTree node=newparent;node!=null;node=node.Parent) {
        if (node==mover) return false;
      }
			// The old parent is still read from mover.Parent here, so Parent must be reassigned
			// only after the removal.
			newparent.ChildTrees.Add(mover);
			mover.Parent.ChildTrees.Remove(mover);
			mover.Parent=newparent;
      Fire();
      return true;
    }
    public bool CopyTree(LinkTree copier,LinkTree newparent) {
      if (copier==null) return false;
      if (copier.Parent==null) return false;
      if (newparent==null) return false;
			LinkTree copy=copier.Clone();
			newparent.ChildTrees.Add(copy);
			copy.Parent=newparent;
      Fire();
      return true;
    }
    public bool MoveShortCut(LinkTree lastparent,LinkTree newparent,ShortCut sc) {
      if (lastparent==null) return false;
      if (newparent==null) return false;
      if (sc==null) return false;
      // The shortcut must be in lastparent and not yet in newparent; a negative index from Add
      // counts as failure and leaves lastparent unchanged.
      if (!lastparent.ShortCuts.Contains(sc)) return false;
      if (newparent.ShortCuts.Contains(sc)) return false;
      int id=newparent.ShortCuts.Add(sc);
      if (id<0) return false;
      lastparent.ShortCuts.Remove(sc);
      sc.Parent=newparent;
      Fire();
      return true;
    }
    public bool CopyShortCut(LinkTree lastparent,LinkTree newparent,ShortCut sc) {
      if (lastparent==null) return false;
      if (newparent==null) return false;
      if (sc==null) return false;
      if (!lastparent.ShortCuts.Contains(sc)) return false;
      if (newparent.ShortCuts.Contains(sc)) return false;
      ShortCut copy=sc.Clone();
      int id=newparent.ShortCuts.Add(copy);
      if (id<0) return false;
      copy.Parent=newparent;
      Fire();
      return true;
    }
    public bool CopyShortCuts(LinkTree lastparent,LinkTree newparent,ShortCuts scs) {
      if (lastparent==null) return false;
      if (newparent==null) return false;
      if (scs==null) return false;
      // Items that fail a check are skipped rather than stopping the loop, and allok is cleared to
      // report them; Fire still runs once at the end, even if nothing was copied.
      bool allok=true;
      foreach (ShortCut sc in scs) {
				if (!lastparent.ShortCuts.Contains(sc)) {
					allok=false;
					continue;
				}
				if (newparent.ShortCuts.Contains(sc)) {
					allok=false;
					continue;
				}
				ShortCut copy=sc.Clone();
				int id=newparent.ShortCuts.Add(copy);
				if (id<0) {
					allok=false;
					continue;
				}
				copy.Parent=newparent;
      }
      Fire();
      return allok;
    }
		public bool MoveShortCuts(LinkTree lastparent,LinkTree newparent,ShortCuts scs) {
			if (lastparent==null) return false;
			if (newparent==null) return false;
			if (scs==null) return false;
			bool allok=true;
			foreach (ShortCut sc in scs) {
				if (!lastparent.ShortCuts.Contains(sc)) {
					allok=false;
					continue;
				}
				if (newparent.ShortCuts.Contains(sc)) {
					allok=false;
					continue;
				}
				int id=newparent.ShortCuts.Add(sc);
				if (id<0) {
					allok=false;
					continue;
				}
				sc.Parent=newparent;
				lastparent.ShortCuts.Remove(sc);
			}
			Fire();
			return allok;
		}
		private void Fire() {
			if (OnTreeChanged!=null) 
				OnTreeChanged(this,EventArgs.Empty);
		}
  }
}
