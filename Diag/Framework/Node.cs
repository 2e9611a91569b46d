/*
 * Gives script nodes a parent link and an upward search. A Node walks its chain of parents to find
 * the nearest ancestor of a given type, and ScriptRoot lookup is built on that search. Statement
 * sends its public Execute calls to abstract hooks that subclasses implement.
 */
namespace Alvovio.Diag.Framework
{
    public abstract class Node : INode
    {
        INode _Parent;

        public Node() { }
        public Node(INode parent) : this() { _Parent = parent; }

        public INode GetParent() { return _Parent; }
        public void SetParent(INode parent) { _Parent = parent; }

        public ScriptRoot GetScriptRoot() { return FindAncestor<ScriptRoot>(); }

        public T TryFindAncestor<T>() where T : Node
        {
            // The search starts at the parent, not at this node, so a node never finds itself. It
            // returns null when the chain ends without a match, and FindAncestor turns that null
            // into a NodeNotFoundException.
            for (INode node = GetParent(); node != null; node = node.GetParent())
            {
                var ancestor = node as T;
                if (ancestor != null) return ancestor;
            }
            return null;
        }

        public T FindAncestor<T>() where T : Node
        {
            var ancestor = TryFindAncestor<T>();
            if (ancestor == null)
                throw new NodeNotFoundException("Ancestor does not exist.");
            return ancestor;
        }
    }

    public abstract class Statement : CmdNode, IStatement, INode
    {
        protected Statement() { }
        protected Statement(INode parent) : base(parent) { }

        protected abstract object OnExecute();
        protected abstract object OnExecuteDeleteFromDb();

        public object Execute() { return OnExecute(); }
        public object ExecuteDeleteFromDb() { return OnExecuteDeleteFromDb(); }
    }
}
