// Stand-in for the host's behavior tree, options and WPF helpers: plugging, messages, shared values and the option entries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Raltevio.Behavior
{
    [AttributeUsage(AttributeTargets.Method)]
    public partial class MessageHandlerAttribute : Attribute
    {
        public MessageHandlerAttribute(string message) { Message = message; }
        public string Message { get; }
    }

    public partial class Behavior
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Behavior Parent { get; private set; }
        public List<Behavior> Children { get; } = new List<Behavior>();

        public void Plug(Behavior parent)
        {
            Parent = parent;
            parent.Children.Add(this);
            OnPlug();
        }

        public void Unplug()
        {
            OnUnplug();
            Parent.Children.Remove(this);
            Parent = null;
        }

        protected virtual void OnPlug()
        {
        }

        protected virtual void OnUnplug()
        {
        }

        public void Set(string key, object value) => values[key] = value;

        /// <summary>The value stored under the key here or at the nearest parent.</summary>
        public T Get<T>(string key)
        {
            for (var b = this; b != null; b = b.Parent)
                if (b.values.TryGetValue(key, out var value)) return (T)value;
            return default;
        }

        /// <summary>Sends the message up: this behavior, then each parent.</summary>
        public void Bubble(string message, object data = null)
        {
            for (var b = this; b != null; b = b.Parent) b.Handle(message, this, data);
        }

        /// <summary>Sends the message to the whole tree, from the root down.</summary>
        public void Broadcast(string message, object data = null)
        {
            var root = this;
            while (root.Parent != null) root = root.Parent;
            root.Dispatch(message, this, data);
        }

        private void Dispatch(string message, Behavior source, object data)
        {
            Handle(message, source, data);
            foreach (var child in Children.ToList()) child.Dispatch(message, source, data);
        }

        private void Handle(string message, Behavior source, object data)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.GetCustomAttributes<MessageHandlerAttribute>().Any(a => a.Message == message))
                        method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { source } : new[] { source, data });
        }
    }
}

namespace Raltevio.Bootstrap.Option
{
    public partial class OptionDescription
    {
        public object Settings { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public Func<Wpf.ViewModels.Form.FormItemViewModel> GetFormItemViewModel { get; set; }
    }
}

namespace Raltevio.Wpf.ViewModels.Form
{
    public partial class FormItemViewModel
    {
        public string Name { get; set; }
        public string ToolTip { get; set; }
    }

    public partial class StringTextBoxFormItemViewModel : FormItemViewModel
    {
        public string Value { get; set; }
        public Action<string> Callback { get; set; }
    }

    public partial class CheckBoxFormItemViewModel : FormItemViewModel
    {
        public bool Value { get; set; }
        public Action<bool> Callback { get; set; }
    }

    public partial class FilePickerFormItemViewModel : FormItemViewModel
    {
        public Microsoft.Win32.OpenFileDialog OpenFileDialog { get; set; }
    }
}

namespace Raltevio.Wpf.Controls
{
    public enum MessageWindowResult
    {
        OK,
        CANCEL,
        Cancel = CANCEL,
    }

    /// <summary>No UI here: the text is printed and the answer is that of a user who confirms.</summary>
    public static partial class MessageWindow
    {
        public static MessageWindowResult Show(string message, string caption, bool isSticky)
        {
            Console.WriteLine($"[window] {message} [{caption}] -> OK");
            return MessageWindowResult.OK;
        }
    }
}

namespace Ookii.Dialogs.Wpf
{
    /// <summary>Stand-in folder dialog: no UI here, so it answers as a user who cancels.</summary>
    public partial class VistaFolderBrowserDialog
    {
        public string Description { get; set; }
        public bool UseDescriptionForTitle { get; set; }
        public string SelectedPath { get; set; }

        /// <summary>
        /// SelectedPath keeps whatever value it was given, because nothing here sets it; the Ookii
        /// dialog fills it in when the user picks a folder and returns true.
        /// </summary>
        public bool? ShowDialog()
        {
            Console.WriteLine($"[dialog] {Description} -> cancel");
            return false;
        }
    }
}
