// Stand-in for the host's external menus: menu files, where each menu is loaded, and the user values set in the scene.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Operation;

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu
{
    public partial class ExternalMenuField
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Default { get; set; }
    }

    /// <summary>A menu file: the menu id and one entry per field (GUID, name, default).</summary>
    public partial class ExternalMenuDefinition
    {
        public string FileName { get; set; }
        public string Id { get; set; }
        public List<ExternalMenuField> Fields { get; } = new List<ExternalMenuField>();

        public static ExternalMenuDefinition Load(string path)
        {
            var root = XElement.Load(path);
            var menu = new ExternalMenuDefinition { FileName = Path.GetFileNameWithoutExtension(path), Id = (string)root.Attribute("id") };
            menu.Fields.AddRange(root.Elements("Field").Select(f => new ExternalMenuField { Guid = (string)f.Attribute("guid"), Name = (string)f.Attribute("name"), Default = (string)f.Attribute("default") ?? "" }));
            return menu;
        }
    }

    public static partial class ExternalMenuManager
    {
        /// <summary>The menus loaded, by file name.</summary>
        public static Dictionary<string, ExternalMenuDefinition> Menus { get; } = new Dictionary<string, ExternalMenuDefinition>();
        public static HashSet<string> DeviceMenuIds { get; } = new HashSet<string>();
        public static Dictionary<CbtNode, HashSet<string>> ProcessMenuIds { get; } = new Dictionary<CbtNode, HashSet<string>>();
        public static Dictionary<ApplicationType, HashSet<string>> AuxiliaryMenuIds { get; } = new Dictionary<ApplicationType, HashSet<string>>();

        public static void Reset()
        {
            Menus.Clear();
            DeviceMenuIds.Clear();
            ProcessMenuIds.Clear();
            AuxiliaryMenuIds.Clear();
        }

        /// <summary>Reads Menus/NAME.xml from the folder given; null when there is no such file.</summary>
        public static ExternalMenuDefinition LoadMenu(string folder, string name)
        {
            if (Menus.TryGetValue(name, out var menu)) return menu;
            var path = Path.Combine(folder, "Menus", name + ".xml");
            if (!File.Exists(path)) return null;
            return Menus[name] = ExternalMenuDefinition.Load(path);
        }

        static IEnumerable<ExternalMenuField> Fields(string menuId) => Menus.Values.Where(m => m.Id == menuId).SelectMany(m => m.Fields);

        static Dictionary<string, string> Values(CbtNode node) => node.Get<Dictionary<string, string>>("MenuValues");

        public static bool IsExternalMenuLoaded(string menuId, CbtNode node)
        {
            if (DeviceMenuIds.Contains(menuId)) return true;
            var setup = node?.FindUp("Setup");
            if (setup != null && ProcessMenuIds.TryGetValue(setup, out var ids) && ids.Contains(menuId)) return true;
            var operation = node?.FindUp("Operation")?.Get<OperationData>("Operation");
            return operation != null && AuxiliaryMenuIds.TryGetValue(operation.ApplicationType, out var aux) && aux.Contains(menuId);
        }

        /// <summary>True where the scene sets a value of this menu at this very node.</summary>
        public static bool IsExternalMenuOverridden(string menuId, CbtNode node)
        {
            var values = Values(node);
            return values != null && Fields(menuId).Any(f => values.ContainsKey(f.Guid));
        }

        /// <summary>The value set at the node or its nearest ancestor, else the menu's default; null for an unknown field.</summary>
        public static string GetUserValueForProcessor(string guid, CbtNode node)
        {
            for (var n = node; n != null; n = n.Parent)
                if (Values(n) != null && Values(n).TryGetValue(guid, out var value)) return value;
            // The cell is no ancestor of the setups in the tree, yet its values stand for the whole scene.
            var cell = Host.Scene.Current?.Cell;
            if (Values(cell) != null && Values(cell).TryGetValue(guid, out var cellValue)) return cellValue;
            return Menus.Values.SelectMany(m => m.Fields).FirstOrDefault(f => f.Guid == guid)?.Default;
        }

        public static void SetUserValueForProcessor(CbtNode node, string guid, string value)
        {
            if (Values(node) == null) node.Components["MenuValues"] = new Dictionary<string, string>();
            Values(node)[guid] = value;
        }
    }

    /// <summary>Values read from menus, kept per field and node.</summary>
    public partial class SmsValueCache
    {
        private readonly Dictionary<(string, CbtNode), object> values = new Dictionary<(string, CbtNode), object>();

        public object GetValueFromCache(string id, CbtNode node) => values.TryGetValue((id, node), out var value) ? value : null;
        public void SetValueInCache(string id, CbtNode node, object value) => values[(id, node)] = value;
        public void Clear() => values.Clear();
    }

    public partial class ExternalMenuUiHandlerBehavior : Behavior.Behavior
    {
        protected virtual void SetupViewModel()
        {
        }
    }

    public partial class ExternalMenuUiHandlerViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The menu's parameters, by post variable name.</summary>
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public T GetParameterByPostVariable<T>(string postVariable) where T : class => Parameters.TryGetValue(postVariable, out var p) ? p as T : null;

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu.Model
{
    public partial class TextParameter
    {
        public string UserValue { get; set; }
    }

    public partial class ListParameter
    {
        public int SelectedIndex { get; set; }
    }
}
