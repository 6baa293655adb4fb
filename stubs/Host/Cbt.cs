// Stand-in for the host's component based tree: a named node with a parent, children and named components.
using System.Collections.Generic;

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        public CbtNode(string name) { Name = name; }

        public string Name { get; set; }
        public CbtNode Parent { get; private set; }
        public List<CbtNode> Children { get; } = new List<CbtNode>();
        public Dictionary<string, object> Components { get; } = new Dictionary<string, object>();

        public bool HasComponent(string name) => Components.ContainsKey(name);

        public T Get<T>(string name) where T : class => Components.TryGetValue(name, out var c) ? c as T : null;

        public CbtNode AddChild(CbtNode child)
        {
            child.Parent = this;
            Children.Add(child);
            return child;
        }

        /// <summary>This node or its nearest ancestor that holds the component, else null.</summary>
        public CbtNode FindUp(string component)
        {
            var node = this;
            while (node != null && !node.HasComponent(component)) node = node.Parent;
            return node;
        }

        public override string ToString() => Name;
    }
}
